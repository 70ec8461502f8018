namespace DeployForge.Models;

/// <summary>
/// Result of analyzing an EXE installer
/// </summary>
public class ExeAnalysisResult
{
    /// <summary>
    /// Gets or sets the file path
    /// </summary>
    public string FilePath { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the file name
    /// </summary>
    public string FileName { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the file size in bytes
    /// </summary>
    public long FileSize { get; set; }

    /// <summary>
    /// Gets or sets the formatted file size
    /// </summary>
    public string FormattedFileSize { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the SHA256 hash
    /// </summary>
    public string Sha256Hash { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the product name
    /// </summary>
    public string ProductName { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the product version
    /// </summary>
    public string ProductVersion { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the company name
    /// </summary>
    public string Company { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the description
    /// </summary>
    public string Description { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the original filename from resources
    /// </summary>
    public string OriginalFilename { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the file version
    /// </summary>
    public string FileVersion { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the copyright
    /// </summary>
    public string Copyright { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the MSI product code (if applicable)
    /// </summary>
    public string? MsiProductCode { get; set; }

    /// <summary>
    /// Gets or sets the detected installer framework information
    /// </summary>
    public InstallerFrameworkInfo Framework { get; set; } = new();

    /// <summary>
    /// Gets or sets the recommended install command
    /// </summary>
    public CommandRecommendation InstallCommand { get; set; } = new();

    /// <summary>
    /// Gets or sets the recommended uninstall command
    /// </summary>
    public CommandRecommendation UninstallCommand { get; set; } = new();

    /// <summary>
    /// Gets or sets the detection rules
    /// </summary>
    public List<DetectionRule> DetectionRules { get; set; } = new();

    /// <summary>
    /// Gets or sets the architecture this executable targets
    /// </summary>
    public Architecture Architecture { get; set; }

    /// <summary>
    /// Gets or sets whether the executable is digitally signed
    /// </summary>
    public bool IsSigned { get; set; }

    /// <summary>
    /// Gets or sets the signer name if signed
    /// </summary>
    public string? SignerName { get; set; }

    /// <summary>
    /// Gets or sets the signer certificate thumbprint if signed
    /// </summary>
    public string? SignerCertificateThumbprint { get; set; }

    /// <summary>
    /// Gets or sets the signature timestamp if signed
    /// </summary>
    public DateTime? SignatureTimestamp { get; set; }

    /// <summary>
    /// Gets or sets whether the signature is valid
    /// </summary>
    public bool IsSignatureValid { get; set; }

    /// <summary>
    /// Gets or sets deployment recommendations
    /// </summary>
    public string RecommendedInstallContext { get; set; } = "System";

    /// <summary>
    /// Gets or sets restart behavior recommendation
    /// </summary>
    public string RecommendedRestartBehavior { get; set; } = "No specific action";

    /// <summary>
    /// Gets or sets timeout recommendation in minutes
    /// </summary>
    public int RecommendedTimeoutMinutes { get; set; } = 60;

    /// <summary>
    /// Gets or sets minimum OS version recommendation
    /// </summary>
    public string RecommendedMinimumOs { get; set; } = "Windows 10 22H2";

    /// <summary>
    /// Gets the architecture display name
    /// </summary>
    public string GetArchitectureDisplayName() => Architecture switch
    {
        Architecture.x86 => "32-bit (x86)",
        Architecture.x64 => "64-bit (x64)",
        Architecture.ARM => "ARM",
        Architecture.ARM64 => "ARM64",
        Architecture.AnyCPU => "Any CPU",
        _ => "Unknown"
    };

    /// <summary>
    /// Gets or sets any warnings about the analysis
    /// </summary>
    public List<string> Warnings { get; set; } = new();

    /// <summary>
    /// Gets or sets additional notes
    /// </summary>
    public List<string> Notes { get; set; } = new();

    /// <summary>
    /// Gets or sets overall confidence level
    /// </summary>
    public ConfidenceLevel OverallConfidence { get; set; }
}
