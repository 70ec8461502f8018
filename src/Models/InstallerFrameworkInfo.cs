/*
 * Records which installer framework was detected, with an optional version, a confidence level and
 * notes. It also provides helpers that turn a framework value or the confidence level into display
 * text.
 */
namespace DeployForge.Models;

/// <summary>
/// Represents information about a detected installer framework
/// </summary>
public class InstallerFrameworkInfo
{
    /// <summary>
    /// Gets or sets the detected installer framework
    /// </summary>
    public InstallerFramework Framework { get; set; }

    /// <summary>
    /// Gets or sets the detected version (if available)
    /// </summary>
    public string? DetectedVersion { get; set; }

    /// <summary>
    /// Gets or sets the confidence level of this detection
    /// </summary>
    public ConfidenceLevel Confidence { get; set; }

    /// <summary>
    /// Gets or sets additional notes about the detection
    /// </summary>
    public string Notes { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the name of the framework
    /// </summary>
    public string FrameworkName { get; set; } = "Unknown";

    /// <summary>
    /// This method is static and uses only its argument, so it reads neither Framework nor
    /// FrameworkName. Any value without a case maps to "Unknown", the same text FrameworkName
    /// defaults to.
    /// </summary>
    public static string GetFrameworkDisplayName(InstallerFramework framework) => framework switch
    {
        InstallerFramework.InnoSetup => "Inno Setup",
        InstallerFramework.NSIS => "NSIS (Nullsoft Scriptable Install System)",
        InstallerFramework.InstallShield => "InstallShield",
        InstallerFramework.WixBurn => "WiX Burn",
        InstallerFramework.AdvancedInstaller => "Advanced Installer",
        InstallerFramework.Squirrel => "Squirrel",
        InstallerFramework.MsiBoostrapper => "MSI Bootstrapper",
        InstallerFramework.Electron => "Electron",
        InstallerFramework.ClickOnce => "ClickOnce",
        _ => "Unknown"
    };

    /// <summary>
    /// Gets a display string for the confidence level
    /// </summary>
    public string GetConfidenceEmoji() => Confidence switch
    {
        ConfidenceLevel.High => "🟢",
        ConfidenceLevel.Medium => "🟡",
        ConfidenceLevel.Low => "🔴",
        _ => "⚪"
    };
}
