/*
 * Holds the installer and the values that go into one .intunewin package: where the installer is,
 * what it is, the names and commands shown in the main window, the detection rule as display text,
 * the output folder and, for an MSI, its product code. MainForm and MsiReader fill it, and
 * IntuneWinService packages from it.
 */
namespace DeployForge.Models;

/// <summary>
/// Represents the installer and package details for one .intunewin package
/// </summary>
public class PackageInfo
{
    /// <summary>
    /// Gets or sets the full path to the installer file
    /// </summary>
    public string InstallerPath { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the installer type (MSI or EXE)
    /// </summary>
    public string InstallerType { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the package (application) name
    /// </summary>
    public string PackageName { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the publisher
    /// </summary>
    public string Publisher { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the version
    /// </summary>
    public string Version { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the silent install command
    /// </summary>
    public string InstallCommand { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the silent uninstall command
    /// </summary>
    public string UninstallCommand { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the detection rule as display text
    /// </summary>
    public string DetectionRule { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the folder that receives the .intunewin package
    /// </summary>
    public string OutputFolder { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the MSI product code (MSI installers only)
    /// </summary>
    public string ProductCode { get; set; } = string.Empty;
}
