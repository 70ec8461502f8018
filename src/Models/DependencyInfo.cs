namespace DeployForge.Models;

/// <summary>
/// Represents a recommended dependency for the application
/// </summary>
public class DependencyInfo
{
    /// <summary>
    /// Gets or sets the name of the dependency
    /// </summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the version of the dependency
    /// </summary>
    public string Version { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the reason why this dependency is recommended
    /// </summary>
    public string Reason { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the confidence level of this recommendation
    /// </summary>
    public ConfidenceLevel Confidence { get; set; }
}
