/*
 * Builds a deployment configuration from an installer analysis result and hands it to one of four
 * format writers held in a table keyed by format. The constructor fills that table once. Every
 * export, validation and extension lookup dispatches through it, so the set of supported formats
 * is fixed for each instance. The static factory and the folder helper need no instance. The
 * exports take a configuration and, for file output, a folder that the helper can supply.
 */
using DeployForge.Models;

namespace DeployForge.Services.Export;

/// <summary>
/// Main service for exporting deployment configurations to various formats.
/// </summary>
public class ConfigurationExporter
{
    /// <summary>
    /// Maps each format to the writer that produces it. It is filled only in the constructor and
    /// never changed, so its keys are exactly the formats this class supports.
    /// </summary>
    private readonly Dictionary<ExportFormat, IConfigurationExporter> _exporters;

    public ConfigurationExporter()
    {
        _exporters = new Dictionary<ExportFormat, IConfigurationExporter>
        {
            { ExportFormat.Markdown, new MarkdownExporter() },
            { ExportFormat.Json, new JsonExporter() },
            { ExportFormat.Html, new HtmlExporter() },
            { ExportFormat.PlainText, new TextExporter() }
        };
    }

    /// <summary>
    /// Exports a deployment configuration to the specified format.
    /// </summary>
    public string Export(IntuneDeploymentConfiguration config, ExportFormat format)
    {
        // An enum value outside the four registered keys, such as an integer cast to the enum,
        // throws here instead of producing empty output.
        if (!_exporters.TryGetValue(format, out var exporter))
        {
            throw new NotSupportedException($"Export format '{format}' is not supported");
        }

        return exporter.Export(config);
    }

    /// <summary>
    /// Exports a deployment configuration to a file.
    /// </summary>
    public async Task<string> ExportToFileAsync(
        IntuneDeploymentConfiguration config,
        ExportFormat format,
        string outputDirectory)
    {
        if (!_exporters.TryGetValue(format, out var exporter))
        {
            throw new NotSupportedException($"Export format '{format}' is not supported");
        }

        // The writer picks the file name and returns the path it wrote, and this method passes
        // that path straight back.
        return await exporter.ExportToFileAsync(config, outputDirectory);
    }

    /// <summary>
    /// Exports to all supported formats at once.
    /// </summary>
    public async Task<Dictionary<ExportFormat, string>> ExportAllFormatsAsync(
        IntuneDeploymentConfiguration config,
        string outputDirectory)
    {
        var results = new Dictionary<ExportFormat, string>();

        // Formats are written one after another, and each is awaited before the next one starts.
        foreach (var (format, exporter) in _exporters)
        {
            try
            {
                var path = await exporter.ExportToFileAsync(config, outputDirectory);
                results[format] = path;
            }
            catch (Exception ex)
            {
                // A failure in one format is logged and skipped, so the remaining formats are
                // still written. The failed format is simply missing from the returned map, and
                // comparing its keys with GetAvailableFormats shows which formats failed.
                Utilities.Logger.Error($"Failed to export {format}: {ex.Message}");
            }
        }

        return results;
    }

    /// <summary>
    /// Validates configuration against all applicable exporters.
    /// </summary>
    public bool Validate(IntuneDeploymentConfiguration config, out List<string> allErrors)
    {
        allErrors = new List<string>();

        foreach (var (format, exporter) in _exporters)
        {
            // Every writer is asked even after an earlier one failed, so the list gathers errors
            // from all formats in one pass.
            if (!exporter.Validate(config, out var errors))
            {
                // The format prefix, as in "[Json] ...", keeps identical messages from different
                // writers apart.
                allErrors.AddRange(errors.Select(e => $"[{format}] {e}"));
            }
        }

        // Returns true only when no prefixed error was collected.
        return allErrors.Count == 0;
    }

    /// <summary>
    /// Gets the default output directory for exports.
    /// </summary>
    public static string GetDefaultExportDirectory(string applicationName)
    {
        // Resolves to the user's local application data folder, then a fixed app folder, then
        // Exports, then the sanitized name, so each application gets its own folder.
        var baseDir = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "DeployForge", "Exports", SanitizeDirectoryName(applicationName));

        // CreateDirectory also creates missing parent folders and does nothing if the folder
        // already exists, so repeated calls return the same ready path.
        Directory.CreateDirectory(baseDir);
        return baseDir;
    }

    /// <summary>
    /// Gets a list of all supported export formats.
    /// </summary>
    public IEnumerable<ExportFormat> GetAvailableFormats() => _exporters.Keys;

    /// <summary>
    /// Gets the file extension for a format.
    /// </summary>
    public string GetFileExtension(ExportFormat format)
    {
        // An unregistered format falls back to ".txt" instead of throwing, unlike the export
        // methods.
        return _exporters.TryGetValue(format, out var exporter) ? exporter.FileExtension : ".txt";
    }

    /// <summary>
    /// Exports to a string directly (for preview purposes).
    /// </summary>
    public string ExportToString(IntuneDeploymentConfiguration config, ExportFormat format)
    {
        if (!_exporters.TryGetValue(format, out var exporter))
        {
            throw new NotSupportedException($"Export format '{format}' is not supported");
        }

        return exporter.Export(config);
    }

    /// <summary>
    /// Creates an IntuneDeploymentConfiguration from an analysis result.
    /// </summary>
    public static IntuneDeploymentConfiguration CreateFromAnalysis(ExeAnalysisResult analysisResult)
    {
        // Missing analysis values are replaced with fixed defaults so every string field is
        // non-null. Version tries the product version, then the file version, then "1.0.0". Disk
        // space is twice the whole megabytes, with a floor of 100. A 350 MB installer gives 700,
        // while a 1.5 MB installer truncates to 1, doubles to 2 and is raised to 100.
        var config = new IntuneDeploymentConfiguration
        {
            ApplicationName = analysisResult.ProductName ?? "Unknown Application",
            Publisher = analysisResult.Company ?? "Unknown Publisher",
            Version = analysisResult.ProductVersion ?? analysisResult.FileVersion ?? "1.0.0",
            Description = analysisResult.Description ?? string.Empty,
            Category = "Productivity", // Default

            // Installer info
            InstallerFile = Path.GetFileName(analysisResult.FilePath ?? string.Empty),
            InstallerType = "EXE",
            Architecture = analysisResult.GetArchitectureDisplayName(),
            FileSizeBytes = analysisResult.FileSize,
            FormattedFileSize = FormatBytes(analysisResult.FileSize),
            Sha256Hash = analysisResult.Sha256Hash ?? string.Empty,

            // Publisher info
            IsDigitallySigned = analysisResult.IsSigned,
            SignerCompany = analysisResult.SignerName ?? string.Empty,
            OriginalFilename = analysisResult.OriginalFilename ?? string.Empty,

            // Commands
            InstallCommand = analysisResult.InstallCommand?.Command ?? string.Empty,
            UninstallCommand = analysisResult.UninstallCommand?.Command ?? string.Empty,
            InstallCommandConfidence = analysisResult.InstallCommand?.Confidence ?? ConfidenceLevel.Low,
            UninstallCommandConfidence = analysisResult.UninstallCommand?.Confidence ?? ConfidenceLevel.Low,

            // Install experience
            InstallExperience = new InstallExperienceInfo
            {
                RunAsAccount = analysisResult.RecommendedInstallContext ?? "system",
                DeviceRestartBehavior = analysisResult.RecommendedRestartBehavior ?? "basedOnReturnCode",
                MaxRunTimeMinutes = analysisResult.RecommendedTimeoutMinutes
            },

            // Return codes
            ReturnCodes = ReturnCodeInfo.GetDefaultReturnCodes(),

            // Requirements
            Requirements = new SystemRequirements
            {
                Architecture = analysisResult.GetArchitectureDisplayName(),
                MinimumOsVersion = analysisResult.RecommendedMinimumOs ?? "Windows 10 22H2",
                MinimumDiskSpaceMB = Math.Max(100, analysisResult.FileSize / (1024 * 1024) * 2),
                MinimumMemoryMB = 512,
                MinimumCpuCores = 1
            },

            // Detection rules
            DetectionRules = analysisResult.DetectionRules?.ToList() ?? new List<DetectionRule>(),

            // Assignments
            SuggestedAssignments = new List<AssignmentRecommendation>
            {
                new AssignmentRecommendation
                {
                    // Exactly one default assignment is produced: Available to all devices at
                    // medium confidence.
                    Type = AssignmentType.Available,
                    TargetGroup = "All Devices",
                    Reason = "Default recommendation for new applications",
                    Confidence = ConfidenceLevel.Medium
                }
            },

            // Dependencies and supersedence
            SuggestedDependencies = new List<DependencyInfo>(),
            PossibleSupersedence = new List<SupersedenceInfo>(),

            // Analysis data
            InstallerFramework = analysisResult.Framework?.FrameworkName ?? "Unknown",
            FrameworkConfidence = analysisResult.Framework?.Confidence ?? ConfidenceLevel.Low,
            OverallConfidence = analysisResult.OverallConfidence,
            Warnings = analysisResult.Warnings?.ToList() ?? new List<string>(),
            Recommendations = new List<string>(),
            Notes = analysisResult.Notes?.ToList() ?? new List<string>(),

            // Metadata
            CreatedDate = DateTime.Now,
            CreatedBy = "DeployForge v2.0"
        };

        // Add recommendations based on analysis
        if (analysisResult.Framework != null)
        {
            // Recommendations are added after the initializer because they depend on whether
            // framework data exists. Without it the list stays empty.
            config.Recommendations.Add($"Detected {analysisResult.Framework.FrameworkName} installer framework");

            // The reliability note is added only for High confidence. Medium or Low adds just the
            // detection line.
            if (analysisResult.Framework.Confidence == ConfidenceLevel.High)
            {
                config.Recommendations.Add("Install and uninstall commands are highly reliable for this framework");
            }
        }

        return config;
    }

    /// <summary>
    /// Divides by 1024 until the value is below 1024 or GB is reached. For example, 1536 gives "1.5
    /// KB", 5368709120 gives "5 GB", and 2 TB stays in GB as "2048 GB". The "0.##" format drops
    /// trailing zeros.
    /// </summary>
    private static string FormatBytes(long bytes)
    {
        string[] sizes = { "B", "KB", "MB", "GB" };
        double size = bytes;
        int order = 0;

        // Values below 1024, including negative ones, skip the loop and are shown in bytes.
        while (size >= 1024 && order < sizes.Length - 1)
        {
            order++;
            size /= 1024;
        }

        return $"{size:0.##} {sizes[order]}";
    }

    private static string SanitizeDirectoryName(string name)
    {
        var invalidChars = Path.GetInvalidFileNameChars();
        // Splitting on invalid characters and removing empty entries collapses runs of them.
        // "My:App?" becomes "My_App" and "A<>B" becomes "A_B". Trailing dots are trimmed, so
        // "App." becomes "App".
        var sanitized = string.Join("_", name.Split(invalidChars, StringSplitOptions.RemoveEmptyEntries)).TrimEnd('.');
        // A name made only of invalid characters or dots leaves nothing behind and falls back to
        // "UnknownApp".
        return string.IsNullOrWhiteSpace(sanitized) ? "UnknownApp" : sanitized;
    }
}
