/*
 * Holds the outcome of checking an analysed installer against the applications installed on this
 * machine: the matched uninstall entry with how and how well it matched, the executables found in
 * its install folder and the primary one, the detection rules and uninstall command verified from
 * the real installation, and warnings and notes. InstalledApplicationVerifier fills it in place;
 * IsInstalled is derived from the match, so it cannot disagree with it.
 */
namespace DeployForge.Models;

/// <summary>
/// Represents the result of verifying an analysed installer against the installed applications
/// </summary>
public class VerificationResult
{
    /// <summary>
    /// Gets or sets the matched uninstall entry, or null when nothing matched
    /// </summary>
    public InstalledApplication? MatchedApplication { get; set; }

    /// <summary>
    /// Gets or sets how well the entry matched
    /// </summary>
    public MatchConfidence MatchConfidence { get; set; }

    /// <summary>
    /// Gets or sets why the entry matched
    /// </summary>
    public string MatchReason { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the executables found under the install location
    /// </summary>
    public List<ExecutableDetails> EnumeratedExecutables { get; set; } = new();

    /// <summary>
    /// Gets or sets the executable identified as the application's main one
    /// </summary>
    public ExecutableDetails? PrimaryExecutable { get; set; }

    /// <summary>
    /// Gets or sets the detection rules built from the installation, strongest first
    /// </summary>
    public List<DetectionRule> VerifiedDetectionRules { get; set; } = new();

    /// <summary>
    /// Gets or sets the uninstall command read from the registry
    /// </summary>
    public string? VerifiedUninstallCommand { get; set; }

    /// <summary>
    /// Gets or sets the overall confidence of the verification
    /// </summary>
    public ConfidenceLevel OverallConfidence { get; set; }

    /// <summary>
    /// Gets or sets the warnings
    /// </summary>
    public List<string> Warnings { get; set; } = new();

    /// <summary>
    /// Gets or sets the notes
    /// </summary>
    public List<string> Notes { get; set; } = new();

    /// <summary>
    /// Gets whether an installed application was matched
    /// </summary>
    public bool IsInstalled => MatchedApplication != null;

    /// <summary>
    /// Gets an emoji for the match confidence
    /// </summary>
    public string GetConfidenceEmoji() => MatchConfidence switch
    {
        MatchConfidence.Exact => "✅",
        MatchConfidence.High => "🟢",
        MatchConfidence.Medium => "🟡",
        MatchConfidence.Low => "🟠",
        _ => "❌"
    };
}
