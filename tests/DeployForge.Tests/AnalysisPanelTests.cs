/*
 * Drives AnalysisPanelForm over one shared NSIS analysis, plus an MSI one for the product code. It
 * invokes the panel's button handlers by name and checks tab text, clipboard contents, dialog
 * captions and written files. Click answers each dialog a handler opens and returns the captions,
 * so tests can assert which dialogs appeared. All form and clipboard work runs inside Ui.Run.
 */
using System.Text.Json;
using DeployForge.Forms;
using DeployForge.Models;
using DeployForge.Services.Export;

namespace DeployForge.Tests;

public class AnalysisPanelTests
{
    /// <summary>
    /// Lazy runs the NSIS analysis once, on the first read of Value, and hands the same result to
    /// every later read in the class.
    /// </summary>
    private static readonly Lazy<ExeAnalysisResult> Nsis = new(() => Analyses.Of(Installers.Nsis));

    private static string Tab(Form panel, string textBox) => Ui.Find<TextBox>(panel, textBox).Text;

    /// <summary>
    /// Clicks a button of the panel and answers the dialogs it opens; returns their captions
    /// </summary>
    private static List<string> Click(Form panel, string handler, Action<Form>? answer = null, int dialogs = 0) =>
        Ui.Answering(answer ?? (f => Ui.Close(f)), () => Ui.Click(panel, handler), dialogs);

    [Fact]
    public void ReadTheAnalysis_EachTabShowsWhatWasFound()
    {
        Ui.Run(() =>
        {
            using var panel = new AnalysisPanelForm(Nsis.Value);
            Assert.Contains("Installer Framework: NSIS (Nullsoft Scriptable Install System)", Tab(panel, "txtApplicationInfo"));
            Assert.Contains("32-bit (x86)", Tab(panel, "txtApplicationInfo"));
            Assert.Contains(Nsis.Value.Sha256Hash, Tab(panel, "txtApplicationInfo"));
            Assert.Equal("SampleSetup.exe /S", Tab(panel, "txtInstallCommand"));
            Assert.Contains("Alternative: SampleSetup.exe /SILENT", Tab(panel, "txtInstallNotes"));
            Assert.Contains("Detection Rule #1", Tab(panel, "txtDetectionInfo"));
            Assert.Contains("Install Context:     System", Tab(panel, "txtDeploymentInfo"));
            Assert.Contains("SampleSetup.exe /S", Tab(panel, "txtSummary"));
            Assert.Contains("MICROSOFT INTUNE WIN32 APPLICATION DEPLOYMENT CONFIGURATION", Tab(panel, "txtIntuneDeployment"));
            Assert.Contains("Category:          Productivity", Tab(panel, "txtIntuneDeployment"));
            // Layout check: the deployment text box must end at or above the top of the button
            // panel, so the two don't overlap.
            Assert.True(Ui.Find<TextBox>(panel, "txtIntuneDeployment").Bottom <= Ui.Find<Panel>(panel, "panelIntuneButtons").Top);
        });
    }

    [Fact]
    public void SummaryTab_CopiesAndExportsGuideAndProfile()
    {
        var folder = Installers.TempFolder();
        Ui.Run(() =>
        {
            using var panel = new AnalysisPanelForm(Nsis.Value);
            Assert.Equal(new[] { "Success" }, Click(panel, "btnCopyToClipboard_Click"));
            // Line endings are made uniform first: CRLF becomes LF, then each LF becomes
            // Environment.NewLine. A clipboard holding either CRLF or bare LF line breaks then
            // compares equal to the summary text.
            Assert.Equal(Tab(panel, "txtSummary"), Clipboard.GetText().Replace("\r\n", "\n").Replace("\n", Environment.NewLine));

            var guide = Path.Combine(folder, "guide.md");
            // Dialogs are told apart by caption: the Success message is closed, and any other
            // dialog, the save dialog here, is given the guide path.
            Click(panel, "btnExportMarkdown_Click", f => { if (f.Text == "Success") Ui.Close(f); else Ui.AnswerFile(f, guide); });
            Assert.StartsWith("# Intune Deployment Guide: SampleSetup", File.ReadAllText(guide));

            var profile = Path.Combine(folder, "profile.json");
            Click(panel, "btnExportJson_Click", f => { if (f.Text == "Success") Ui.Close(f); else Ui.AnswerFile(f, profile); });
            using var json = JsonDocument.Parse(File.ReadAllText(profile));
            Assert.Equal("SampleSetup.exe /S", json.RootElement.GetProperty("installCommand").GetString());
        });
    }

    [Fact]
    public void IntuneTab_CopiesCommandsRulesConfigurationAndProductCode()
    {
        var msi = Analyses.Of(Installers.Msi);
        Ui.Run(() =>
        {
            using var panel = new AnalysisPanelForm(Nsis.Value);
            Click(panel, "btnCopyInstallCommand_Click");
            Assert.Equal("SampleSetup.exe /S", Clipboard.GetText());
            Click(panel, "btnCopyUninstallCommand_Click");
            // No uninstall command is known for the NSIS sample, so the placeholder text is
            // copied.
            Assert.Equal("Needs verification", Clipboard.GetText());
            Click(panel, "btnCopyDetectionRule_Click");
            Assert.StartsWith("Detection Rules", Clipboard.GetText());
            Assert.Contains("[Registry]", Clipboard.GetText());
            Click(panel, "btnCopyEntireConfig_Click");
            Assert.Contains("APPLICATION INFORMATION", Clipboard.GetText());
            Assert.Equal(new[] { "Product Code Not Available" }, Click(panel, "btnCopyProductCode_Click"));

            using var msiPanel = new AnalysisPanelForm(msi);
            Click(msiPanel, "btnCopyProductCode_Click");
            Assert.Equal(Installers.MsiProductCode, Clipboard.GetText());
        });
    }

    [Fact]
    public void IntuneExport_WritesEachFormatAndOpensTheFolder()
    {
        // Five folders up from the test binaries lies the stubs folder. Putting it first on PATH
        // for this process makes a PATH search for IntuneWinAppUtil.exe find the one there before
        // any other.
        var stubs = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "..", "stubs"));
        Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        var folder = ConfigurationExporter.GetDefaultExportDirectory("SampleSetup");
        // Emptying the export folder first means the final file list holds only what this export
        // wrote.
        Directory.Delete(folder, true);
        Ui.Run(() =>
        {
            using var panel = new AnalysisPanelForm(Nsis.Value);
            // Exactly two dialogs are expected, each closed, with these captions in this order.
            var captions = Click(panel, "btnExportIntuneConfig_Click", dialogs: 2);
            Assert.Equal(new[] { "Export Intune Configuration", "Export Complete" }, captions);
            // The loop then runs for two more seconds, closing any form that appears; the empty
            // caption list proves that no further dialog opened.
            var end = DateTime.Now.AddSeconds(2);
            Assert.Empty(Ui.Answering(f => Ui.Close(f), () => Ui.WaitFor(() => DateTime.Now > end)));
        });
        var files = Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f);
        Assert.Equal(new[] { "SampleSetup.graph.json", "SampleSetup.html", "SampleSetup.json", "SampleSetup.md", "SampleSetup.txt" }, files);
    }

    [Fact]
    public void VerifyTab_ShowsAndCopiesTheMatchedInstallation_OrSaysNotFound()
    {
        Ui.Run(() =>
        {
            using var panel = new AnalysisPanelForm(Nsis.Value);
            Click(panel, "btnVerifyInstallation_Click");
            Assert.Contains("APPLICATION NOT FOUND", Tab(panel, "txtVerificationInfo"));
            Assert.Equal(new[] { "Information" }, Click(panel, "btnCopyVerifiedUninstallCommand_Click"));

            // While entry is in scope, verifying again must match SampleSetup from Contoso Labs
            // and show its install location. The copied uninstall command then uses the entry's
            // product code.
            using var entry = new InstalledEntry("SampleSetup", "Contoso Labs");
            Click(panel, "btnVerifyInstallation_Click");
            var text = Tab(panel, "txtVerificationInfo");
            Assert.Contains("MATCHED APPLICATION", text);
            Assert.Contains($"Install Location:   {entry.InstallLocation}", text);
            Assert.Contains("PRIMARY EXECUTABLE", text);
            Assert.Contains("★ DeployForge.exe", text);

            Click(panel, "btnCopyVerifiedDetectionRule_Click");
            Assert.StartsWith("Verified Detection Rules (Prioritized):", Clipboard.GetText());
            Click(panel, "btnCopyVerifiedUninstallCommand_Click");
            Assert.Equal($"MsiExec.exe /X{entry.ProductCode} /qn", Clipboard.GetText());
        });
    }
}
