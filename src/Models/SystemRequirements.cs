namespace DeployForge.Models;

/// <summary>
/// Represents recommended system requirements for the application
/// </summary>
public class SystemRequirements
{
    /// <summary>
    /// Gets or sets the supported architecture (x86, x64, ARM, ARM64, Any)
    /// </summary>
    public string Architecture { get; set; } = "x64";

    /// <summary>
    /// Gets or sets the minimum Windows OS version required
    /// </summary>
    public string MinimumOsVersion { get; set; } = "Windows 10 22H2";

    /// <summary>
    /// Gets or sets minimum disk space in MB
    /// </summary>
    public long MinimumDiskSpaceMB { get; set; } = 100;

    /// <summary>
    /// Gets or sets minimum RAM in MB
    /// </summary>
    public long MinimumMemoryMB { get; set; } = 512;

    /// <summary>
    /// Gets or sets minimum CPU cores
    /// </summary>
    public int MinimumCpuCores { get; set; } = 1;

    /// <summary>
    /// Gets or sets additional requirements description
    /// </summary>
    public string AdditionalRequirements { get; set; } = string.Empty;
}
