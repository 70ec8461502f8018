/*
 * Holds a flattened snapshot of one deployment that can be written as Markdown or JSON. It keeps
 * at most one DetectionRule, and it stores install context, restart behavior and architecture as
 * plain strings with defaults. ToMarkdown builds headed bullet sections from the properties, using
 * FormatBytes for the size and DetectionRule.GetDisplayText for the rule. ToJson serializes the
 * whole object, nested rule included.
 */
using System.Text;
using System.Text.Json;

namespace DeployForge.Models;

/// <summary>
/// Represents a saved deployment profile or template for future deployments
/// </summary>
public class DeploymentProfile
{
    /// <summary>
    /// Gets or sets the application name
    /// </summary>
    public string ApplicationName { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the publisher name
    /// </summary>
    public string Publisher { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the application version
    /// </summary>
    public string Version { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the application description
    /// </summary>
    public string Description { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the install command
    /// </summary>
    public string InstallCommand { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the uninstall command
    /// </summary>
    public string UninstallCommand { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the detection rule
    /// </summary>
    public DetectionRule? DetectionRule { get; set; }

    /// <summary>
    /// Gets or sets the install context (System or User)
    /// </summary>
    public string InstallContext { get; set; } = "System";

    /// <summary>
    /// Gets or sets the architecture
    /// </summary>
    public string Architecture { get; set; } = "x64";

    /// <summary>
    /// Gets or sets the minimum OS version
    /// </summary>
    public string MinimumOsVersion { get; set; } = "Windows 10 22H2";

    /// <summary>
    /// Gets or sets the restart behavior
    /// </summary>
    public string RestartBehavior { get; set; } = "No specific action";

    /// <summary>
    /// Gets or sets the maximum install time in minutes
    /// </summary>
    public int MaxInstallTimeMinutes { get; set; } = 60;

    /// <summary>
    /// Gets or sets the installer type
    /// </summary>
    public string InstallerType { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the installer framework
    /// </summary>
    public string InstallerFramework { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the file size in bytes
    /// </summary>
    public long FileSizeBytes { get; set; }

    /// <summary>
    /// Gets or sets the SHA256 hash
    /// </summary>
    public string Sha256Hash { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the creation date
    /// </summary>
    public DateTime CreatedDate { get; set; } = DateTime.Now;

    /// <summary>
    /// Gets or sets the overall confidence level
    /// </summary>
    public ConfidenceLevel OverallConfidence { get; set; }

    /// <summary>
    /// Gets or sets custom notes
    /// </summary>
    public List<string> Notes { get; set; } = new();

    /// <summary>
    /// Exports the profile to Markdown format
    /// </summary>
    public string ToMarkdown()
    {
        var sb = new StringBuilder();

        sb.AppendLine($"# {ApplicationName}");
        sb.AppendLine();
        sb.AppendLine("## Application Information");
        sb.AppendLine($"- **Name**: {ApplicationName}");
        sb.AppendLine($"- **Publisher**: {Publisher}");
        sb.AppendLine($"- **Version**: {Version}");
        sb.AppendLine($"- **Description**: {Description}");
        sb.AppendLine();
        sb.AppendLine("## Installation");
        // Commands, like the hash below, are wrapped in backticks so Markdown shows them as inline
        // code and leaves characters such as * and _ unformatted.
        sb.AppendLine($"- **Install Command**: `{InstallCommand}`");
        sb.AppendLine($"- **Uninstall Command**: `{UninstallCommand}`");
        sb.AppendLine($"- **Install Context**: {InstallContext}");
        sb.AppendLine();
        sb.AppendLine("## Detection");
        // A null rule gives a placeholder bullet. Otherwise the Rule line's content depends on the
        // rule's Type, as chosen in GetDisplayText.
        if (DetectionRule != null)
        {
            sb.AppendLine($"- **Type**: {DetectionRule.Type}");
            sb.AppendLine($"- **Rule**: {DetectionRule.GetDisplayText()}");
        }
        else
        {
            sb.AppendLine("- No detection rule configured");
        }
        sb.AppendLine();
        sb.AppendLine("## Requirements");
        sb.AppendLine($"- **Architecture**: {Architecture}");
        sb.AppendLine($"- **Minimum OS**: {MinimumOsVersion}");
        sb.AppendLine();
        sb.AppendLine("## Behavior");
        sb.AppendLine($"- **Restart Behavior**: {RestartBehavior}");
        sb.AppendLine($"- **Maximum Install Time**: {MaxInstallTimeMinutes} minutes");
        sb.AppendLine();
        sb.AppendLine("## Package Details");
        sb.AppendLine($"- **Installer Type**: {InstallerType}");
        sb.AppendLine($"- **Framework**: {InstallerFramework}");
        // For example, FileSizeBytes of 1536 is shown here as 1.5 KB.
        sb.AppendLine($"- **File Size**: {FormatBytes(FileSizeBytes)}");
        sb.AppendLine($"- **SHA256**: `{Sha256Hash}`");
        sb.AppendLine();
        // The Notes heading is always written, so an empty Notes list leaves the document ending
        // on a bare heading.
        sb.AppendLine("## Notes");
        foreach (var note in Notes)
        {
            sb.AppendLine($"- {note}");
        }

        return sb.ToString();
    }

    /// <summary>
    /// Exports the profile to JSON format
    /// </summary>
    public string ToJson()
    {
        // Options are created on each call. Property names become camelCase, so
        // MaxInstallTimeMinutes is written as maxInstallTimeMinutes, and the output is indented.
        return JsonSerializer.Serialize(this, new JsonSerializerOptions
        {
            WriteIndented = true,
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase
        });
    }

    private static string FormatBytes(long bytes)
    {
        string[] sizes = { "B", "KB", "MB", "GB", "TB" };
        double len = bytes;
        int order = 0;
        // The loop divides by 1024 until the value is under 1024 or TB is reached. 1536 needs one
        // pass and becomes 1.5 KB; anything past TB stays in TB as a large number. Zero or
        // negative input skips the loop and prints in B.
        while (len >= 1024 && order < sizes.Length - 1)
        {
            order++;
            len /= 1024;
        }
        // The format "0.##" keeps at most two decimals and drops trailing zeros, so 1024 prints as
        // "1 KB". The decimal separator follows the current culture.
        return $"{len:0.##} {sizes[order]}";
    }
}
