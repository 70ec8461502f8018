/*
 * Writes an IntuneDeploymentConfiguration as JSON in two forms. Export gives the whole
 * configuration, indented, with camelCase names and enums as their names. ExportToFileAsync writes
 * that as <name>.json and, beside it, <name>.graph.json: the request body for creating a
 * win32LobApp through Microsoft Graph, with the values as the configuration holds them and each
 * detection rule typed msi, file, registry or script. The file name and the validation rules are
 * the plain-text exporter's.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using DeployForge.Models;
using DeployForge.Models.GraphApi;

namespace DeployForge.Services.Export;

/// <summary>
/// Exports deployment configuration to JSON (.json) and a Graph API request body (.graph.json)
/// </summary>
public class JsonExporter : IConfigurationExporter
{
    /// <summary>
    /// Indented camelCase JSON with enums written by name
    /// </summary>
    private static readonly JsonSerializerOptions Options = new()
    {
        WriteIndented = true,
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        Converters = { new JsonStringEnumConverter(JsonNamingPolicy.CamelCase) }
    };

    /// <summary>
    /// Gets the export format
    /// </summary>
    public ExportFormat Format => ExportFormat.Json;

    /// <summary>
    /// Gets the file extension for JSON exports
    /// </summary>
    public string FileExtension => ".json";

    /// <summary>
    /// Exports the whole configuration to JSON
    /// </summary>
    public string Export(IntuneDeploymentConfiguration config) => JsonSerializer.Serialize(config, Options);

    /// <summary>
    /// Writes the configuration JSON and the Graph API body beside it; returns the .json path
    /// </summary>
    public async Task<string> ExportToFileAsync(IntuneDeploymentConfiguration config, string outputDirectory)
    {
        var name = TextExporter.SanitizeFileName(config.ApplicationName);
        var filePath = Path.Combine(outputDirectory, $"{name}{FileExtension}");
        Directory.CreateDirectory(outputDirectory);

        await File.WriteAllTextAsync(filePath, Export(config));
        await File.WriteAllTextAsync(Path.Combine(outputDirectory, $"{name}.graph.json"), ExportGraphBody(config));
        return filePath;
    }

    /// <summary>
    /// Validates that a configuration has all required fields
    /// </summary>
    public bool Validate(IntuneDeploymentConfiguration config, out List<string> errors) =>
        new TextExporter().Validate(config, out errors);

    /// <summary>
    /// Builds the Microsoft Graph win32LobApp request body
    /// </summary>
    public string ExportGraphBody(IntuneDeploymentConfiguration config)
    {
        var body = new Dictionary<string, object?>
        {
            ["@odata.type"] = "#microsoft.graph.win32LobApp",
            ["displayName"] = config.ApplicationName,
            ["description"] = config.Description,
            ["publisher"] = config.Publisher,
            ["displayVersion"] = config.Version,
            ["fileName"] = config.InstallerFile,
            ["installCommandLine"] = config.InstallCommand,
            ["uninstallCommandLine"] = config.UninstallCommand,
            ["installExperience"] = new
            {
                runAsAccount = config.InstallExperience.RunAsAccount,
                deviceRestartBehavior = config.InstallExperience.DeviceRestartBehavior,
                maxRunTimeInMinutes = config.InstallExperience.MaxRunTimeMinutes
            },
            ["returnCodes"] = config.ReturnCodes.Select(rc => new { returnCode = rc.Code, type = rc.Type }).ToList(),
            ["detectionRules"] = config.DetectionRules.Select(ToGraphRule).Where(r => r != null).ToList()
        };

        return JsonSerializer.Serialize(body, Options);
    }

    /// <summary>
    /// Maps a detection rule to its Graph form; a rule of unknown type has none and gives null
    /// </summary>
    private static object? ToGraphRule(DetectionRule rule) => rule.Type switch
    {
        DetectionRuleType.MsiProductCode => new { type = GraphDetectionRuleType.Msi, productCode = rule.MsiProductCode },
        DetectionRuleType.File => new
        {
            type = GraphDetectionRuleType.File,
            path = rule.FilePath,
            fileOrFolderName = rule.FileName,
            detectionType = rule.CheckFileVersion ? "version" : "exists",
            @operator = rule.CheckFileVersion ? "greaterThanOrEqual" : "notConfigured",
            detectionValue = rule.CheckFileVersion ? rule.FileVersion : null
        },
        DetectionRuleType.Registry => new
        {
            type = GraphDetectionRuleType.Registry,
            keyPath = rule.RegistryPath,
            valueName = rule.RegistryValueName,
            detectionType = string.IsNullOrWhiteSpace(rule.RegistryValue) ? "exists" : "string",
            @operator = string.IsNullOrWhiteSpace(rule.RegistryValue) ? "notConfigured" : "equal",
            detectionValue = rule.RegistryValue
        },
        DetectionRuleType.Script => new { type = GraphDetectionRuleType.Script, notes = rule.Notes },
        _ => null
    };
}
