namespace DeployForge.Models;

/// <summary>
/// Represents a potentially superseded application
/// </summary>
public class SupersedenceInfo
{
    /// <summary>
    /// Gets or sets the name of the application being superseded
    /// </summary>
    public string ApplicationName { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the version of the application being superseded
    /// </summary>
    public string Version { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the reason for supersedence recommendation
    /// </summary>
    public string Reason { get; set; } = string.Empty;
}
