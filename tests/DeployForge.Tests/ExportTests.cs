/*
 * Checks the exporters end to end: every format written from the NSIS sample analysis, the
 * Microsoft Graph win32LobApp body built from a hand-made configuration, and validation of an
 * empty configuration. Values are read back through JsonDocument or as text, rather than compared
 * against whole files.
 */
using System.Text.Json;
using DeployForge.Models;
using DeployForge.Services.Export;

namespace DeployForge.Tests;

public class ExportTests
{
    [Fact]
    public void ExportAllFormats_WritesEachFormatAndTheGraphBody()
    {
        var config = ConfigurationExporter.CreateFromAnalysis(Analyses.Of(Installers.Nsis));
        var folder = Installers.TempFolder();

        // ExportAllFormatsAsync maps each format to its file path; the Graph body is read instead
        // by its file name in the same folder.
        var files = Task.Run(() => new ConfigurationExporter().ExportAllFormatsAsync(config, folder)).Result;

        Assert.Equal(Path.Combine(folder, "SampleSetup.md"), files[ExportFormat.Markdown]);
        var markdown = File.ReadAllText(files[ExportFormat.Markdown]);
        Assert.Contains("| Installer File | `SampleSetup.exe` |", markdown);
        // The fenced command is built with LF and converted to Environment.NewLine, the line
        // ending the markdown is expected to use.
        Assert.Contains("```\nSampleSetup.exe /S\n```".Replace("\n", Environment.NewLine), markdown);
        Assert.Contains("## Detection Rules", markdown);
        Assert.Contains("<h1>SampleSetup</h1>", File.ReadAllText(files[ExportFormat.Html]));
        Assert.Contains("INTUNE DEPLOYMENT SUMMARY", File.ReadAllText(files[ExportFormat.PlainText]));

        using var json = JsonDocument.Parse(File.ReadAllText(files[ExportFormat.Json]));
        Assert.Equal("SampleSetup", json.RootElement.GetProperty("applicationName").GetString());
        Assert.Equal("high", json.RootElement.GetProperty("installCommandConfidence").GetString());
        Assert.Equal("System", json.RootElement.GetProperty("installExperience").GetProperty("runAsAccount").GetString());

        using var graph = JsonDocument.Parse(File.ReadAllText(Path.Combine(folder, "SampleSetup.graph.json")));
        var body = graph.RootElement;
        Assert.Equal("#microsoft.graph.win32LobApp", body.GetProperty("@odata.type").GetString());
        Assert.Equal("SampleSetup.exe /S", body.GetProperty("installCommandLine").GetString());
        Assert.Equal("SampleSetup.exe", body.GetProperty("fileName").GetString());
        // Defaults from the NSIS configuration: a 60-minute run limit, and softReboot as the third
        // return code.
        Assert.Equal(60, body.GetProperty("installExperience").GetProperty("maxRunTimeInMinutes").GetInt32());
        Assert.Equal("softReboot", body.GetProperty("returnCodes")[2].GetProperty("type").GetString());
        Assert.Equal(new[] { "registry", "file" }, body.GetProperty("detectionRules").EnumerateArray().Select(r => r.GetProperty("type").GetString()).ToArray());
    }

    [Fact]
    public void GraphBody_TypesProductCodeAndVersionRules()
    {
        // Of these three rules, the Graph body drops the Unknown one, leaving two. The file rule
        // with CheckFileVersion becomes a version check: greater than or equal to 2.0.
        var config = new IntuneDeploymentConfiguration
        {
            DetectionRules =
            {
                new DetectionRule { Type = DetectionRuleType.MsiProductCode, MsiProductCode = Installers.MsiProductCode },
                new DetectionRule { Type = DetectionRuleType.File, FilePath = @"C:\App", FileName = "app.exe", CheckFileVersion = true, FileVersion = "2.0" },
                new DetectionRule { Type = DetectionRuleType.Unknown }
            }
        };

        using var graph = JsonDocument.Parse(new JsonExporter().ExportGraphBody(config));
        var rules = graph.RootElement.GetProperty("detectionRules");
        Assert.Equal(2, rules.GetArrayLength());
        Assert.Equal("msi", rules[0].GetProperty("type").GetString());
        Assert.Equal(Installers.MsiProductCode, rules[0].GetProperty("productCode").GetString());
        Assert.Equal("version", rules[1].GetProperty("detectionType").GetString());
        Assert.Equal("greaterThanOrEqual", rules[1].GetProperty("operator").GetString());
        Assert.Equal("2.0", rules[1].GetProperty("detectionValue").GetString());
    }

    [Fact]
    public void Validate_ReportsEachMissingFieldForEveryFormat()
    {
        // An empty configuration fails validation with 12 errors, each tagged in brackets with the
        // format it came from.
        Assert.False(new ConfigurationExporter().Validate(new IntuneDeploymentConfiguration(), out var errors));
        Assert.Equal(12, errors.Count);
        Assert.Contains("[Markdown] Install command is required", errors);
        Assert.Contains("[Json] At least one detection rule is required", errors);
    }
}
