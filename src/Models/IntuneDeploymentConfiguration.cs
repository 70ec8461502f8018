/*
 * Holds everything needed to create one Win32 app in Intune: application details, installer
 * details, commands with their confidence, install experience, return codes, requirements,
 * detection rules, suggested assignments, dependencies and supersedence, and the analysis notes.
 * ConfigurationExporter.CreateFromAnalysis fills it; the exporters, ClipboardService and the
 * analysis dialog read it. Every property starts with a usable default, so a partly filled
 * configuration still renders.
 */
using System.Text;

namespace DeployForge.Models;

/// <summary>
/// Represents a complete Intune Win32 application deployment configuration
/// </summary>
public class IntuneDeploymentConfiguration
{
    /// <summary>
    /// Gets or sets the application name
    /// </summary>
    public string ApplicationName { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the publisher
    /// </summary>
    public string Publisher { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the application version
    /// </summary>
    public string Version { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the description
    /// </summary>
    public string Description { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the Company Portal category
    /// </summary>
    public string Category { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the installer file name
    /// </summary>
    public string InstallerFile { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the installer type (MSI or EXE)
    /// </summary>
    public string InstallerType { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the architecture display name
    /// </summary>
    public string Architecture { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the installer size in bytes
    /// </summary>
    public long FileSizeBytes { get; set; }

    /// <summary>
    /// Gets or sets the installer size as display text
    /// </summary>
    public string FormattedFileSize { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the installer's SHA256 hash
    /// </summary>
    public string Sha256Hash { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets whether the installer is digitally signed
    /// </summary>
    public bool IsDigitallySigned { get; set; }

    /// <summary>
    /// Gets or sets the signing company
    /// </summary>
    public string SignerCompany { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the original file name from the version resource
    /// </summary>
    public string OriginalFilename { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the silent install command
    /// </summary>
    public string InstallCommand { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the silent uninstall command
    /// </summary>
    public string UninstallCommand { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the confidence in the install command
    /// </summary>
    public ConfidenceLevel InstallCommandConfidence { get; set; }

    /// <summary>
    /// Gets or sets the confidence in the uninstall command
    /// </summary>
    public ConfidenceLevel UninstallCommandConfidence { get; set; }

    /// <summary>
    /// Gets or sets the install experience settings
    /// </summary>
    public InstallExperienceInfo InstallExperience { get; set; } = new();

    /// <summary>
    /// Gets or sets the return codes
    /// </summary>
    public List<ReturnCodeInfo> ReturnCodes { get; set; } = new();

    /// <summary>
    /// Gets or sets the system requirements
    /// </summary>
    public SystemRequirements Requirements { get; set; } = new();

    /// <summary>
    /// Gets or sets the detection rules
    /// </summary>
    public List<DetectionRule> DetectionRules { get; set; } = new();

    /// <summary>
    /// Gets or sets the suggested assignments
    /// </summary>
    public List<AssignmentRecommendation> SuggestedAssignments { get; set; } = new();

    /// <summary>
    /// Gets or sets the suggested dependencies
    /// </summary>
    public List<DependencyInfo> SuggestedDependencies { get; set; } = new();

    /// <summary>
    /// Gets or sets the applications this one may supersede
    /// </summary>
    public List<SupersedenceInfo> PossibleSupersedence { get; set; } = new();

    /// <summary>
    /// Gets or sets the detected installer framework name
    /// </summary>
    public string InstallerFramework { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the confidence in the framework detection
    /// </summary>
    public ConfidenceLevel FrameworkConfidence { get; set; }

    /// <summary>
    /// Gets or sets the overall confidence of the analysis
    /// </summary>
    public ConfidenceLevel OverallConfidence { get; set; }

    /// <summary>
    /// Gets or sets the analysis warnings
    /// </summary>
    public List<string> Warnings { get; set; } = new();

    /// <summary>
    /// Gets or sets the recommendations
    /// </summary>
    public List<string> Recommendations { get; set; } = new();

    /// <summary>
    /// Gets or sets the analysis notes
    /// </summary>
    public List<string> Notes { get; set; } = new();

    /// <summary>
    /// Gets or sets when the configuration was created
    /// </summary>
    public DateTime CreatedDate { get; set; } = DateTime.Now;

    /// <summary>
    /// Gets or sets the tool that created the configuration
    /// </summary>
    public string CreatedBy { get; set; } = string.Empty;

    /// <summary>
    /// Gets a short plain-text summary: application, version, publisher, both commands and the
    /// first detection rule
    /// </summary>
    public string GetSummary()
    {
        var sb = new StringBuilder();
        sb.AppendLine($"Application: {ApplicationName}");
        sb.AppendLine($"Version: {Version}");
        sb.AppendLine($"Publisher: {Publisher}");
        sb.AppendLine($"Install: {InstallCommand}");
        sb.AppendLine($"Uninstall: {UninstallCommand}");
        sb.AppendLine($"Detection: {DetectionRules.FirstOrDefault()?.GetDisplayText() ?? "No detection rule configured"}");
        return sb.ToString();
    }
}

/// <summary>
/// Represents the Intune install experience settings
/// </summary>
public class InstallExperienceInfo
{
    /// <summary>
    /// Gets or sets the install context (system or user)
    /// </summary>
    public string RunAsAccount { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the device restart behavior
    /// </summary>
    public string DeviceRestartBehavior { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the maximum run time in minutes
    /// </summary>
    public int MaxRunTimeMinutes { get; set; }
}
