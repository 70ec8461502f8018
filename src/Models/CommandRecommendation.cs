namespace DeployForge.Models;

/// <summary>
/// Represents a recommended install or uninstall command
/// </summary>
public class CommandRecommendation
{
    /// <summary>
    /// Gets or sets the recommended command
    /// </summary>
    public string Command { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the confidence level in this recommendation
    /// </summary>
    public ConfidenceLevel Confidence { get; set; }

    /// <summary>
    /// Gets or sets any notes or warnings about this command
    /// </summary>
    public string Notes { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets alternative commands that could be used
    /// </summary>
    public string? AlternativeCommand { get; set; }

    /// <summary>
    /// Gets a display-friendly representation of the confidence level
    /// </summary>
    public string GetConfidenceEmoji() =>
        Confidence switch
        {
            ConfidenceLevel.High => "🟢",
            ConfidenceLevel.Medium => "🟡",
            ConfidenceLevel.Low => "🔴",
            _ => "⚪"
        };

    /// <summary>
    /// Gets a display-friendly representation of the confidence level with text
    /// </summary>
    public string GetConfidenceText() =>
        Confidence switch
        {
            ConfidenceLevel.High => "High Confidence",
            ConfidenceLevel.Medium => "Medium Confidence",
            ConfidenceLevel.Low => "Low Confidence",
            _ => "Unknown"
        };
}
