/*
 * Models one Add/Remove Programs entry and offers two views derived only from its properties: a
 * one-line summary and an MSI check. IsMsi treats the entry as MSI-based when ProductCode is
 * non-empty or when UninstallString contains MsiExec in any letter case, so "msiexec.exe /x ..."
 * qualifies even without a product code. A null UninstallString counts as false.
 */
namespace DeployForge.Models;

/// <summary>
/// Represents an application installed on the system (Add/Remove Programs entry)
/// </summary>
public class InstalledApplication
{
    /// <summary>
    /// Gets or sets the display name of the application
    /// </summary>
    public string DisplayName { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the publisher of the application
    /// </summary>
    public string Publisher { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the version of the application
    /// </summary>
    public string DisplayVersion { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the uninstall command line
    /// </summary>
    public string UninstallString { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the quiet uninstall command line (if available)
    /// </summary>
    public string? QuietUninstallString { get; set; }

    /// <summary>
    /// Gets or sets the MSI Product Code (if MSI-based)
    /// </summary>
    public string? ProductCode { get; set; }

    /// <summary>
    /// Gets or sets the installation location
    /// </summary>
    public string InstallLocation { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the architecture (x86, x64, or Any/Unknown)
    /// </summary>
    public Architecture ArchitectureHint { get; set; }

    /// <summary>
    /// Gets or sets the estimated size in bytes
    /// </summary>
    public long? EstimatedSize { get; set; }

    /// <summary>
    /// Gets or sets the install date
    /// </summary>
    public DateTime? InstallDate { get; set; }

    /// <summary>
    /// Gets or sets the source registry path
    /// </summary>
    public string RegistryPath { get; set; } = string.Empty;

    /// <summary>
    /// Returns a summary string for logging/display
    /// </summary>
    public string GetSummary()
    {
        // Parts are added only when non-empty and always in the order name, version, publisher.
        // DisplayName "Tool" with DisplayVersion "2.1" and no publisher gives "Tool v2.1". With
        // all three empty, the fallback text is returned.
        var parts = new List<string>();
        if (!string.IsNullOrEmpty(DisplayName)) parts.Add(DisplayName);
        if (!string.IsNullOrEmpty(DisplayVersion)) parts.Add($"v{DisplayVersion}");
        if (!string.IsNullOrEmpty(Publisher)) parts.Add($"by {Publisher}");
        return parts.Count > 0 ? string.Join(" ", parts) : "Unknown Application";
    }

    /// <summary>
    /// Checks if this application has an MSI product code
    /// </summary>
    public bool IsMsi() => !string.IsNullOrEmpty(ProductCode) || 
            (UninstallString?.Contains("MsiExec", StringComparison.OrdinalIgnoreCase) ?? false);
}
