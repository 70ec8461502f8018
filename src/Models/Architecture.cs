/*
 * Declares the shared value sets for architecture, assignment type, confidence, detection rule
 * kind, export format, installer framework, match confidence and return code kind. None of the
 * members has an explicit number, so each takes its declaration position starting at zero.
 * Reordering members therefore changes any stored or compared integer values.
 */
namespace DeployForge.Models;

/// <summary>
/// Target architecture for the installer.
/// </summary>
public enum Architecture
{
    /// <summary>
    /// Unknown is the zero value, so an unset or default Architecture reads as Unknown rather than
    /// as a real target.
    /// </summary>
    Unknown,
    x86,
    x64,
    ARM,
    ARM64,
    AnyCPU
}

/// <summary>
/// Type of Intune deployment assignment.
/// </summary>
public enum AssignmentType
{
    Required,
    Available,
    Uninstall
}

/// <summary>
/// Confidence level for analysis results.
/// </summary>
public enum ConfidenceLevel
{
    /// <summary>
    /// These are declared in rising order, with Low as 0 and High as 2, so numeric comparisons
    /// follow confidence strength.
    /// </summary>
    Low,
    Medium,
    High
}

/// <summary>
/// Type of detection rule used for Win32 app verification.
/// </summary>
public enum DetectionRuleType
{
    /// <summary>
    /// Check registry key/value presence.
    /// </summary>
    Registry,

    /// <summary>
    /// Check file existence or version.
    /// </summary>
    File,

    /// <summary>
    /// Check MSI Product Code.
    /// </summary>
    MsiProductCode,

    /// <summary>
    /// Run detection script.
    /// </summary>
    Script,

    /// <summary>
    /// Unknown or custom detection.
    /// </summary>
    Unknown
}

/// <summary>
/// Output format for configuration export.
/// </summary>
public enum ExportFormat
{
    Markdown,
    Json,
    Html,
    PlainText
}

/// <summary>
/// Detected installer framework type.
/// </summary>
public enum InstallerFramework
{
    /// <summary>
    /// Unknown comes first, so default(InstallerFramework) is Unknown.
    /// </summary>
    Unknown,
    InnoSetup,
    NSIS,
    InstallShield,
    WixBurn,
    AdvancedInstaller,
    Squirrel,
    MsiBoostrapper,
    Electron,
    ClickOnce
}

/// <summary>
/// Represents the confidence level when matching MSI ProductCode to registry DisplayName.
/// </summary>
public enum MatchConfidence
{
    /// <summary>
    /// No match found between ProductCode and registry keys.
    /// </summary>
    NoMatch,

    /// <summary>
    /// Low confidence match based on fuzzy name similarity.
    /// </summary>
    Low,

    /// <summary>
    /// Medium confidence match based on partial field matches.
    /// </summary>
    Medium,

    /// <summary>
    /// High confidence match from HKCU registry location.
    /// </summary>
    High,

    /// <summary>
    /// Exact match - ProductCode found directly in registry key name.
    /// </summary>
    Exact
}

/// <summary>
/// Standard return code types for installer exit codes.
/// </summary>
public enum ReturnCodeType
{
    /// <summary>
    /// Success is 0, which makes it the default value of any ReturnCodeType field.
    /// </summary>
    Success,
    SoftReboot,
    HardReboot,
    Retry,
    Failed
}
