/*
 * Drives MainForm through MainWindow and Ui. Each test body runs on the shared UI thread through
 * Ui.Run, clicks handlers by name, answers the dialogs they open, then checks the text boxes, the
 * log and the dialog captions. Tests that change the saved tool path wrap themselves in
 * SavedToolPath. The exit test sits in its own collection.
 */
using System.IO.Compression;
using DeployForge.Models;

namespace DeployForge.Tests;

public class MainFormTests
{
    [Fact]
    public void Start_LogReportsToolLookupAndInitialized()
    {
        Ui.Run(() =>
        {
            using var window = new MainWindow();
            var log = window.Text("txtLogs");
            Assert.Contains("IntuneWinAppUtil.exe detected at:", log);
            Assert.Contains("DeployForge initialized", log);
        });
    }

    [Fact]
    public void Pick_InstallerFillsPathAndTypeAndFolderFillsOutput()
    {
        Ui.Run(() =>
        {
            using var window = new MainWindow();
            // PickInstaller types the path into the Browse dialog, so the path and type boxes are
            // filled by the handler, not by Type.
            window.PickInstaller(Installers.Msi);
            Assert.Equal(Installers.Msi, window.Text("txtInstallerPath"));
            Assert.Equal("MSI", window.Text("txtInstallerType"));

            window.PickInstaller(Installers.Nsis);
            // A setup .exe starts as plain "EXE"; the framework name appears only after analysis
            // and Use Recommendations.
            Assert.Equal("EXE", window.Text("txtInstallerType"));

            // The folder dialog is answered by selecting the Personal node, so the box must hold
            // the Personal folder path.
            window.Click("btnBrowseOutput_Click", Ui.AnswerHomeFolder);
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.Personal), window.Text("txtOutputFolder"));
        });
    }

    [Fact]
    public void AnalyzeMsi_FillsBoxesFromProperties_AndRejectsANonMsiFile()
    {
        Ui.Run(() =>
        {
            using var window = new MainWindow();
            window.PickInstaller(Installers.Msi);
            // Exactly one dialog, captioned Analysis Complete, is expected; any second box would
            // make the arrays differ.
            Assert.Equal(new[] { "Analysis Complete" }, window.Click("btnAnalyze_Click"));
            Assert.Equal("Sample Tool", window.Text("txtPackageName"));
            Assert.Equal("Contoso Labs", window.Text("txtPublisher"));
            Assert.Equal("2.3.4", window.Text("txtVersion"));
            // The install command quotes only the file name, not the full temp path, and the
            // uninstall and detection texts carry Installers.MsiProductCode.
            Assert.Equal("msiexec /i \"sample.msi\" /qn /norestart", window.Text("txtInstallCommand"));
            Assert.Equal($"msiexec /x {Installers.MsiProductCode} /qn /norestart", window.Text("txtUninstallCommand"));
            Assert.Equal($"MSI Product Code: {Installers.MsiProductCode}", window.Text("txtDetectionRule"));

            window.PickInstaller(Installers.NotMsi);
            var messages = new List<string>();
            // Every dialog's text is collected, so Assert.Single below also proves that only one
            // message box opened for the fake file.
            window.Click("btnAnalyze_Click", f => { messages.Add(Ui.MessageText(f)); Ui.Close(f); });
            Assert.StartsWith("Failed to read MSI metadata", Assert.Single(messages));
        });
    }

    [Fact]
    public void AnalyzeExe_UseRecommendationsFillsBoxes_CloseKeepsNameAndTypeOnly()
    {
        Ui.Run(() =>
        {
            using var window = new MainWindow();
            window.PickInstaller(Installers.Nsis);
            string? detection = null;
            // This runs inside the analysis panel's modal loop, reading the detection text before
            // Use Recommendations fills the main window's boxes.
            var captions = window.Click("btnAnalyze_Click", f =>
            {
                detection = Ui.Find<TextBox>(f, "txtDetectionInfo").Text;
                Ui.Click(f, "btnUseRecommendations_Click");
            });
            // Only the panel itself is captured; Use Recommendations opens no further dialog.
            Assert.Single(captions);
            Assert.Contains("Registry", detection);
            Assert.Equal("SampleSetup.exe /S", window.Text("txtInstallCommand"));
            Assert.Equal("EXE (NSIS (Nullsoft Scriptable Install System))", window.Text("txtInstallerType"));
            Assert.Equal(@"Registry: HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\SampleSetup\DisplayName", window.Text("txtDetectionRule"));

            // The second pass closes the panel instead. The boxes then show what picking and
            // analysis alone leave: the name from the file, plain EXE, and the hand-typed
            // publisher untouched.
            window.PickInstaller(Installers.Nsis);
            window.Type("txtPublisher", "Typed Publisher");
            window.Click("btnAnalyze_Click", f => Ui.Click(f, "btnClose_Click"));
            Assert.Equal("SampleSetup", window.Text("txtPackageName"));
            Assert.Equal("EXE", window.Text("txtInstallerType"));
            Assert.Equal("Typed Publisher", window.Text("txtPublisher"));
        });
    }

    [Fact]
    public void Create_RefusesMissingInputs_ThenPackagesTheInstaller()
    {
        Ui.Run(() =>
        {
            using var window = new MainWindow();
            // The first refusal has no installer; the second has an installer but no output
            // folder.
            Assert.Equal(new[] { "Validation Error" }, window.Click("btnCreatePackage_Click"));
            window.PickInstaller(Installers.Msi);
            Assert.Equal(new[] { "Validation Error" }, window.Click("btnCreatePackage_Click"));

            var output = Installers.TempFolder();
            window.Type("txtOutputFolder", output);
            // The package is named after the installer without its extension and is read as a zip
            // that holds the installer.
            Assert.Equal(new[] { "Success" }, window.Click("btnCreatePackage_Click"));
            using var package = ZipFile.OpenRead(Path.Combine(output, "sample.intunewin"));
            Assert.Contains(package.Entries, e => e.Name == "sample.msi");
        });
    }

    [Fact]
    public void Clear_EmptiesEveryBoxAndStartsAFreshPackage()
    {
        Ui.Run(() =>
        {
            using var window = new MainWindow();
            window.PickInstaller(Installers.Msi);
            window.Click("btnAnalyze_Click");
            window.Type("txtOutputFolder", "/tmp/out");
            window.Click("btnClear_Click");

            foreach (var box in new[] { "txtInstallerPath", "txtOutputFolder", "txtPackageName", "txtPublisher", "txtVersion",
                         "txtInstallerType", "txtInstallCommand", "txtUninstallCommand", "txtDetectionRule" })
            {
                Assert.Equal("", window.Text(box));
            }
            // Clear empties the log too, so even the start message is gone.
            Assert.DoesNotContain("DeployForge initialized", window.Text("txtLogs"));
            // _currentPackage is private, so reflection reads it; an empty ProductCode shows it no
            // longer holds the analyzed MSI's code.
            var package = (PackageInfo)typeof(Forms.MainForm).GetField("_currentPackage", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!.GetValue(window.Form)!;
            Assert.Equal("", package.ProductCode);
        });
    }

    [Fact]
    public void ConfigureToolPath_IsUsedForPackagingAndSelfTest()
    {
        // Created outside Ui.Run, so the saved path is restored on the test thread even when the
        // body fails.
        using var config = new SavedToolPath();
        var tool = Path.Combine(Installers.TempFolder(), "IntuneWinAppUtil.exe");
        // A copy in a fresh folder has a path that differs from the bundled tool's path, so the
        // log and the report show which copy was used.
        File.Copy(Path.Combine(AppContext.BaseDirectory, "Tools", "IntuneWinAppUtil.exe"), tool);
        Ui.Run(() =>
        {
            using var window = new MainWindow();
            window.Click("configureIntuneWinAppUtilPathToolStripMenuItem_Click", f =>
            {
                // Configure may open more than one dialog: only the file dialog with this title
                // gets the path, and any other dialog is closed with OK.
                if (f.Text == "Select IntuneWinAppUtil.exe") Ui.AnswerFile(f, tool); else Ui.Close(f);
            });
            Assert.Equal(tool, File.ReadAllText(SavedToolPath.File));

            window.PickInstaller(Installers.Msi);
            window.Type("txtOutputFolder", Installers.TempFolder());
            window.Click("btnCreatePackage_Click");
            Assert.Contains($"Running: {tool}", window.Text("txtLogs"));

            var report = "";
            window.Click("runSelfTestToolStripMenuItem_Click", f => { report = Ui.MessageText(f); Ui.Close(f); });
            Assert.Contains($"Path: {tool}", report);
        });
    }

    [Fact]
    public void SelfTest_ReportsChecks_AndOffersThePathDialogWhenTheToolIsMissing()
    {
        using var config = new SavedToolPath();
        // With no saved path, the first self-test is expected to pass with the bundled copy under
        // Tools.
        File.Delete(SavedToolPath.File);
        Ui.Run(() =>
        {
            using var window = new MainWindow();
            var report = "";
            window.Click("runSelfTestToolStripMenuItem_Click", f => { report = Ui.MessageText(f); Ui.Close(f); });
            Assert.Contains("IntuneWinAppUtil.exe Found: YES", report);
            Assert.Contains("Output Folder Writable: YES", report);
            Assert.Contains("Temp Folder Writable: YES", report);
            Assert.Contains("Overall Status: PASSED", report);

            var bundled = Path.Combine(AppContext.BaseDirectory, "Tools", "IntuneWinAppUtil.exe");
            // Hiding the bundled copy makes the lookup fail; finally puts it back so later tests
            // still find the tool.
            File.Move(bundled, bundled + ".away");
            try
            {
                // Every dialog is answered No, so exactly the results box and the Configure Tool
                // Path question may open.
                var captions = window.Click("runSelfTestToolStripMenuItem_Click", f => Ui.Close(f, DialogResult.No));
                Assert.Equal(new[] { "Self-Test Results", "Configure Tool Path" }, captions);
            }
            finally
            {
                File.Move(bundled + ".away", bundled);
            }
        });
    }
}

/// <summary>
/// Keeps the user's saved tool path (File > Configure writes it) and puts it back at the end
/// </summary>
internal sealed class SavedToolPath : IDisposable
{
    /// <summary>
    /// The file the tests expect File &gt; Configure to write; it is the user's real settings file.
    /// </summary>
    public static readonly string File = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DeployForge", "config.txt");

    /// <summary>
    /// Read at construction; null means no file existed, not an empty one.
    /// </summary>
    private readonly string? _saved = System.IO.File.Exists(File) ? System.IO.File.ReadAllText(File) : null;

    public void Dispose()
    {
        if (_saved == null) System.IO.File.Delete(File); else System.IO.File.WriteAllText(File, _saved);
    }
}

/// <summary>
/// Exit closes the main window, so LastCollectionOrderer puts this collection after all others.
/// </summary>
[Collection("Last")]
public class ExitTests
{
    [Fact]
    public void AboutShowsTheAboutBox_ExitClosesTheWindow()
    {
        Ui.Run(() =>
        {
            using var window = new MainWindow();
            Assert.Equal(new[] { "About DeployForge" }, window.Click("aboutToolStripMenuItem_Click"));
            Ui.Click(window.Form, "exitToolStripMenuItem_Click");
            // The wait ends whether the exit handler disposes the window or only hides it, and it
            // fails after 10 seconds.
            Ui.WaitFor(() => window.Form.IsDisposed || !window.Form.Visible, 10);
        });
    }
}
