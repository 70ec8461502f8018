/*
 * Describes one install-detection check whose relevant fields depend on Type. Registry uses the
 * key path and value, File uses path, name and an optional version, and MsiProductCode uses the
 * product code. Fields that a type does not use are left null, and GetDisplayText uses Type to
 * choose which fields to show.
 */
namespace DeployForge.Models;

/// <summary>
/// Represents a detection rule for Intune deployment
/// </summary>
public class DetectionRule
{
    /// <summary>
    /// Gets or sets the type of detection rule
    /// </summary>
    public DetectionRuleType Type { get; set; } = DetectionRuleType.Unknown;

    /// <summary>
    /// Gets or sets the confidence level in this detection rule
    /// </summary>
    public ConfidenceLevel Confidence { get; set; }

    /// <summary>
    /// Gets or sets the registry key path (for Registry type)
    /// </summary>
    public string? RegistryPath { get; set; }

    /// <summary>
    /// Gets or sets the registry value name (for Registry type)
    /// </summary>
    public string? RegistryValueName { get; set; }

    /// <summary>
    /// Gets or sets the registry value to check for (for Registry type)
    /// </summary>
    public string? RegistryValue { get; set; }

    /// <summary>
    /// Gets or sets the file path (for File type)
    /// </summary>
    public string? FilePath { get; set; }

    /// <summary>
    /// Gets or sets the file name (for File type)
    /// </summary>
    public string? FileName { get; set; }

    /// <summary>
    /// Gets or sets whether to check file version (for File type)
    /// </summary>
    public bool CheckFileVersion { get; set; }

    /// <summary>
    /// Gets or sets the file version to check for (for File type)
    /// </summary>
    public string? FileVersion { get; set; }

    /// <summary>
    /// Gets or sets the MSI Product Code (for MsiProductCode type)
    /// </summary>
    public string? MsiProductCode { get; set; }

    /// <summary>
    /// Gets or sets notes about this detection rule
    /// </summary>
    public string Notes { get; set; } = string.Empty;

    /// <summary>
    /// Gets a human-readable display text for this detection rule
    /// </summary>
    public string GetDisplayText()
    {
        // The File text shows only FilePath, never FileName, and adds the version only when
        // CheckFileVersion is true, even if FileVersion is set. Registry joins path and value name
        // with one backslash. Unknown and any other type fall through to the fixed default text.
        return Type switch
        {
            DetectionRuleType.Registry => $"Registry: {RegistryPath}\\{RegistryValueName}",
            DetectionRuleType.File => CheckFileVersion
                ? $"File: {FilePath} (Version: {FileVersion})"
                : $"File: {FilePath}",
            DetectionRuleType.MsiProductCode => $"MSI Product Code: {MsiProductCode}",
            DetectionRuleType.Script => "Custom PowerShell Script",
            _ => "No detection rule generated"
        };
    }
}
