using DeployForge.Models;

namespace DeployForge.Services.Export;

/// <summary>
/// Interface for exporting Intune deployment configurations.
/// </summary>
public interface IConfigurationExporter
{
    /// <summary>
    /// Gets the export format supported by this exporter.
    /// </summary>
    ExportFormat Format { get; }

    /// <summary>
    /// Gets the file extension for this format.
    /// </summary>
    string FileExtension { get; }

    /// <summary>
    /// Exports the configuration to a string.
    /// </summary>
    string Export(IntuneDeploymentConfiguration config);

    /// <summary>
    /// Exports the configuration to a file.
    /// </summary>
    Task<string> ExportToFileAsync(IntuneDeploymentConfiguration config, string outputDirectory);

    /// <summary>
    /// Validates that the configuration is complete enough to export.
    /// </summary>
    bool Validate(IntuneDeploymentConfiguration config, out List<string> errors);
}
