namespace DeployForge.Models;

/// <summary>
/// Represents a deployment assignment recommendation
/// </summary>
public class AssignmentRecommendation
{
    /// <summary>
    /// Gets or sets the assignment type (Required, Available, Uninstall)
    /// </summary>
    public AssignmentType Type { get; set; } = AssignmentType.Available;

    /// <summary>
    /// Gets or sets the target group description
    /// </summary>
    public string TargetGroup { get; set; } = "All Devices";

    /// <summary>
    /// Gets or sets the reason for this recommendation
    /// </summary>
    public string Reason { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the confidence in this recommendation
    /// </summary>
    public ConfidenceLevel Confidence { get; set; } = ConfidenceLevel.Medium;
}
