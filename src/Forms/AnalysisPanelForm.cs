/*
 * Shows the analysis of one installer as a modal dialog of read-only text tabs and lets the user
 * copy, export or verify it. The constructor takes one ExeAnalysisResult and uses
 * DeploymentSummaryGenerator to derive a deployment profile and an Intune configuration from it.
 * If either step throws, it substitutes a low-confidence fallback, then fills every tab once. The
 * Summary tab and its copy, Markdown and JSON buttons read the profile, the Intune tab and its
 * buttons read the configuration, and the other tabs read the analysis directly. The verification
 * tab is filled only on demand, and its result is kept in a field that the two verification copy
 * buttons depend on.
 */
using System.Text;
using DeployForge.Models;
using DeployForge.Services;
using DeployForge.Services.Export;
using DeployForge.Utilities;

namespace DeployForge.Forms;

/// <summary>
/// Displays installer analysis results and deployment recommendations.
/// </summary>
public partial class AnalysisPanelForm : Form
{
    /// <summary>
    /// The analysis passed to the constructor; every tab and handler reads its properties, and this
    /// form never assigns to them.
    /// </summary>
    private readonly ExeAnalysisResult _analysisResult;
    /// <summary>
    /// Built once in the constructor, either by the generator or by CreateFallbackProfile. It feeds
    /// the Summary tab, the clipboard copy and the Markdown and JSON exports, so those always work
    /// from the same data.
    /// </summary>
    private readonly DeploymentProfile _deploymentProfile;
    /// <summary>
    /// Built once in the constructor, either by the generator or by CreateFallbackIntuneConfig. The
    /// Intune tab, its copy buttons and the multi-format export all read this object rather than
    /// the raw analysis.
    /// </summary>
    private readonly IntuneDeploymentConfiguration _intuneConfig;
    /// <summary>
    /// Used in the constructor to build the two objects above and, later, to render the profile as
    /// clipboard text, a Markdown guide or JSON.
    /// </summary>
    private readonly DeploymentSummaryGenerator _summaryGenerator;
    /// <summary>
    /// Writes the Intune configuration to files in the chosen formats; only the export-dialog
    /// handler uses it.
    /// </summary>
    private readonly ConfigurationExporter _configExporter;
    /// <summary>
    /// Looks for the analysed application on this machine; it is called again on every click of the
    /// verify button.
    /// </summary>
    private readonly InstalledApplicationVerifier _verifier;
    /// <summary>
    /// Null until the first verification assigns it, and replaced by each later run; the
    /// verification copy buttons check it before use.
    /// </summary>
    private VerificationResult? _verificationResult;

    /// <summary>
    /// Read-only access to the analysis the dialog was opened with.
    /// </summary>
    public ExeAnalysisResult AnalysisResult => _analysisResult;
    /// <summary>
    /// Set only by the two bottom buttons: true together with DialogResult.OK from Use
    /// Recommendations, and false with Cancel from Close. If the window is closed any other way it
    /// keeps its default, false, so the code that opened the dialog can read it after the dialog
    /// returns.
    /// </summary>
    public bool UseRecommendations { get; private set; }

    public AnalysisPanelForm(ExeAnalysisResult analysisResult)
    {
        // The designer controls must exist before anything below writes to them, so this call
        // comes first.
        InitializeComponent();

        _analysisResult = analysisResult;
        _summaryGenerator = new DeploymentSummaryGenerator();
        _configExporter = new ConfigurationExporter();
        // Created up front so every button handler can rely on these three being non-null.
        _verifier = new InstalledApplicationVerifier();

        // Set application icon
        SetApplicationIcon();

        // Each derived object is built inside its own try, so a failure in one does not stop the
        // other. Because both the try and the catch assign, the readonly fields are always set by
        // the end of the constructor.
        try
        {
            _deploymentProfile = _summaryGenerator.CreateProfile(analysisResult);
        }
        catch (Exception ex)
        {
            // Only the message is logged. The fallback copies whatever the analysis already holds
            // and marks itself as Low confidence.
            Logger.Error($"Failed to create deployment profile: {ex.Message}");
            // Create a minimal fallback profile
            _deploymentProfile = CreateFallbackProfile(analysisResult);
        }

        try
        {
            // This is derived straight from the analysis, not from the profile above, so the two
            // objects are built independently.
            _intuneConfig = _summaryGenerator.CreateIntuneConfiguration(analysisResult);
        }
        catch (Exception ex)
        {
            Logger.Error($"Failed to create Intune configuration: {ex.Message}");
            // Create a minimal fallback config
            _intuneConfig = CreateFallbackIntuneConfig(analysisResult);
        }

        // Runs only after both derived objects exist, because the Summary and Intune tabs read
        // them.
        try
        {
            PopulateAnalysis();
        }
        catch (Exception ex)
        {
            Logger.Error($"Failed to populate analysis panel: {ex.Message}");
            Logger.Error($"Stack trace: {ex.StackTrace}");
            // Puts the error text into the Application tab so the dialog still opens instead of
            // the constructor throwing.
            ShowErrorInPanel(ex);
        }
    }

    /// <summary>
    /// Fills the profile only from fields the analysis already holds, using placeholder text or
    /// fixed defaults for missing values. For example, a null ProductVersion becomes "1.0.0", and a
    /// missing install command falls back to the installer's file name. The System context, the
    /// 60-minute limit, the EXE type and Low confidence are fixed regardless of the input.
    /// </summary>
    private DeploymentProfile CreateFallbackProfile(ExeAnalysisResult analysis)
    {
        return new DeploymentProfile
        {
            ApplicationName = analysis.ProductName ?? "Unknown Application",
            Publisher = analysis.Company ?? "Unknown Publisher",
            Version = analysis.ProductVersion ?? "1.0.0",
            Description = analysis.Description ?? "No description available",
            InstallCommand = analysis.InstallCommand?.Command ?? analysis.FileName,
            UninstallCommand = analysis.UninstallCommand?.Command ?? "Needs verification",
            InstallContext = "System",
            Architecture = analysis.GetArchitectureDisplayName(),
            MinimumOsVersion = "Windows 10 22H2",
            RestartBehavior = "No specific action",
            MaxInstallTimeMinutes = 60,
            InstallerType = "EXE",
            InstallerFramework = analysis.Framework?.FrameworkName ?? "Unknown",
            FileSizeBytes = analysis.FileSize,
            Sha256Hash = analysis.Sha256Hash ?? "Unknown",
            CreatedDate = DateTime.Now,
            OverallConfidence = ConfidenceLevel.Low
        };
    }

    /// <summary>
    /// Sets only the naming and command fields plus Low confidence. Every other property keeps
    /// whatever the IntuneDeploymentConfiguration type initialises it to, and the Intune tab
    /// renders those values as they are.
    /// </summary>
    private IntuneDeploymentConfiguration CreateFallbackIntuneConfig(ExeAnalysisResult analysis)
    {
        return new IntuneDeploymentConfiguration
        {
            ApplicationName = analysis.ProductName ?? "Unknown Application",
            Publisher = analysis.Company ?? "Unknown Publisher",
            Description = analysis.Description ?? "No description available",
            Version = analysis.ProductVersion ?? "1.0.0",
            InstallCommand = analysis.InstallCommand?.Command ?? analysis.FileName,
            UninstallCommand = analysis.UninstallCommand?.Command ?? "Needs verification",
            OverallConfidence = ConfidenceLevel.Low
        };
    }

    /// <summary>
    /// Writes only to the Application tab; the other tabs keep whatever they held when the error
    /// occurred.
    /// </summary>
    private void ShowErrorInPanel(Exception ex)
    {
        txtApplicationInfo.Text = $"⚠️ Error displaying analysis results:\r\n\r\n{ex.Message}\r\n\r\nPlease check the logs for details.";
    }

    private void SetApplicationIcon()
    {
        try
        {
            // The icon is looked up in a Tools folder under the application's base directory
            // rather than the working directory, so the location does not depend on how the
            // program was started.
            string toolsDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tools");
            string iconPath = Path.Combine(toolsDir, "favicon.ico");

            // A missing icon file is not treated as an error; the form simply keeps its default
            // icon.
            if (File.Exists(iconPath))
            {
                this.Icon = new Icon(iconPath);
            }
        }
        catch (Exception ex)
        {
            // An icon file that cannot be loaded is logged as a warning and otherwise ignored, so
            // the dialog still opens.
            Logger.Warning($"Could not load application icon: {ex.Message}");
        }
    }

    private void PopulateAnalysis()
    {
        try
        {
            // The emoji comes from the install command's own confidence, while the text after it
            // is the analysis's OverallConfidence. When there is no install command, the emoji
            // falls back to ⚪.
            lblOverallConfidence.Text = $"Overall Confidence: {_analysisResult.InstallCommand?.GetConfidenceEmoji() ?? "⚪"} {_analysisResult.OverallConfidence}";
        }
        catch (Exception ex)
        {
            Logger.Warning($"Failed to set overall confidence label: {ex.Message}");
            // Keeps the label readable if building its text throws.
            lblOverallConfidence.Text = "Overall Confidence: Unknown";
        }

        // Populate each tab with individual error handling
        SafePopulateTab("Application", PopulateApplicationTab);
        // The order of these calls does not matter: each filler writes only to its own tab's
        // controls, and a failure in one is logged without stopping the rest. The Verify
        // Installation tab is not part of this sequence, because it is filled only when the user
        // runs a verification.
        SafePopulateTab("Commands", PopulateCommandsTab);
        SafePopulateTab("Detection", PopulateDetectionTab);
        SafePopulateTab("Deployment", PopulateDeploymentTab);
        SafePopulateTab("Summary", PopulateSummaryTab);
        SafePopulateTab("Intune Deployment", PopulateIntuneDeploymentTab);
    }

    /// <summary>
    /// Runs one tab's filler and swallows any exception after logging its message and stack trace.
    /// A failed tab keeps whatever it held before, usually the designer placeholder, or is partly
    /// filled if the failure came after some writes. tabName is used only in the log text.
    /// </summary>
    private void SafePopulateTab(string tabName, Action populateAction)
    {
        try
        {
            populateAction();
        }
        catch (Exception ex)
        {
            Logger.Error($"Failed to populate {tabName} tab: {ex.Message}");
            Logger.Error($"Stack trace: {ex.StackTrace}");
        }
    }

    private void PopulateApplicationTab()
    {
        // The whole tab is built as one string and assigned at the end, so a failure part-way
        // through leaves the text box untouched.
        var sb = new StringBuilder();

        sb.AppendLine("═══════════════════════════════════════════════════════════════════════════");
        sb.AppendLine("APPLICATION INFORMATION");
        sb.AppendLine("═══════════════════════════════════════════════════════════════════════════");
        sb.AppendLine();
        // Null identity fields show placeholder text here. The signature and file-detail lines
        // further down print their values as they are, and interpolating a null prints nothing
        // after the label.
        sb.AppendLine($"Name:                {_analysisResult.ProductName ?? "Unknown"}");
        sb.AppendLine($"Publisher:           {_analysisResult.Company ?? "Unknown Publisher"}");
        sb.AppendLine($"Version:             {_analysisResult.ProductVersion ?? "Unknown"}");
        sb.AppendLine($"Description:         {_analysisResult.Description ?? "No description available"}");
        sb.AppendLine();

        sb.AppendLine("───────────────────────────────────────────────────────────────────────────");
        sb.AppendLine("TECHNICAL DETAILS");
        sb.AppendLine("───────────────────────────────────────────────────────────────────────────");
        sb.AppendLine();
        sb.AppendLine($"Architecture:        {_analysisResult.GetArchitectureDisplayName()}");
        // This line is fixed text, so every analysed installer is labelled EXE on this tab.
        sb.AppendLine($"Installer Type:      EXE");
        sb.AppendLine($"Installer Framework: {_analysisResult.Framework?.FrameworkName ?? "Unknown"}");
        // The emoji and the level fall back independently when Framework is null, which gives "⚪
        // Unknown".
        sb.AppendLine($"Framework Confidence: {_analysisResult.Framework?.GetConfidenceEmoji() ?? "⚪"} {_analysisResult.Framework?.Confidence.ToString() ?? "Unknown"}");
        sb.AppendLine();

        // MSI Product Code (if available)
        if (!string.IsNullOrWhiteSpace(_analysisResult.MsiProductCode))
        {
            // This section is written only when MsiProductCode has a non-whitespace value; an
            // empty or blank code omits the whole block.
            sb.AppendLine("───────────────────────────────────────────────────────────────────────────");
            sb.AppendLine("MSI PRODUCT CODE");
            sb.AppendLine("───────────────────────────────────────────────────────────────────────────");
            sb.AppendLine();
            sb.AppendLine($"Product Code:        {_analysisResult.MsiProductCode}");
            sb.AppendLine();
            sb.AppendLine("ℹ️  This installer contains MSI metadata. Use the MSI Product Code");
            sb.AppendLine("   for reliable detection in Intune deployments.");
            sb.AppendLine();
        }

        sb.AppendLine("───────────────────────────────────────────────────────────────────────────");
        sb.AppendLine("DIGITAL SIGNATURE");
        sb.AppendLine("───────────────────────────────────────────────────────────────────────────");
        sb.AppendLine();

        // Signer, thumbprint and validity appear only for signed files. An unsigned file gets a
        // warning line instead, and IsSignatureValid is not read in that case.
        if (_analysisResult.IsSigned)
        {
            sb.AppendLine("Signed:              ✓ Yes");
            sb.AppendLine($"Signer:              {_analysisResult.SignerName}");
            sb.AppendLine($"Thumbprint:          {_analysisResult.SignerCertificateThumbprint}");
            sb.AppendLine($"Valid:               {(_analysisResult.IsSignatureValid ? "✓ Yes" : "✗ No")}");
        }
        else
        {
            sb.AppendLine("Signed:              ✗ No");
            sb.AppendLine("Warning:             File is not digitally signed");
        }

        sb.AppendLine();
        sb.AppendLine("───────────────────────────────────────────────────────────────────────────");
        sb.AppendLine("FILE DETAILS");
        sb.AppendLine("───────────────────────────────────────────────────────────────────────────");
        sb.AppendLine();
        sb.AppendLine($"File Name:           {_analysisResult.FileName}");
        sb.AppendLine($"File Size:           {_analysisResult.FormattedFileSize}");
        sb.AppendLine($"Original Filename:   {_analysisResult.OriginalFilename}");
        sb.AppendLine($"File Version:        {_analysisResult.FileVersion}");
        sb.AppendLine($"Copyright:           {_analysisResult.Copyright}");
        sb.AppendLine();
        sb.AppendLine("SHA256 Hash:");
        // The hash goes on its own line under the label instead of in the aligned value column
        // used by the other lines.
        sb.AppendLine($"{_analysisResult.Sha256Hash}");
        sb.AppendLine();

        // The warnings section appears only when the analysis has at least one warning, and each
        // warning is printed exactly as stored.
        if (_analysisResult.Warnings.Any())
        {
            sb.AppendLine("───────────────────────────────────────────────────────────────────────────");
            sb.AppendLine("WARNINGS");
            sb.AppendLine("───────────────────────────────────────────────────────────────────────────");
            sb.AppendLine();
            foreach (var warning in _analysisResult.Warnings)
            {
                sb.AppendLine(warning);
            }
            sb.AppendLine();
        }

        txtApplicationInfo.Text = sb.ToString();
    }

    private void PopulateCommandsTab()
    {
        // Install and uninstall are handled independently, so either command can be missing
        // without affecting the other group box.
        if (_analysisResult.InstallCommand != null)
        {
            // If a command exists but its Command or Notes is null, the box shows empty rather
            // than a placeholder.
            txtInstallCommand.Text = _analysisResult.InstallCommand.Command ?? string.Empty;
            txtInstallNotes.Text = _analysisResult.InstallCommand.Notes ?? string.Empty;
            lblInstallConfidence.Text = $"{_analysisResult.InstallCommand.GetConfidenceEmoji()} {_analysisResult.InstallCommand.GetConfidenceText()}";

            // An alternative command is appended after the notes with a blank line between them.
            // For example, notes "Silent install" and alternative "setup.exe /quiet" appear as
            // "Silent install", an empty line, then "Alternative: setup.exe /quiet".
            if (!string.IsNullOrWhiteSpace(_analysisResult.InstallCommand.AlternativeCommand))
            {
                txtInstallNotes.Text += $"{Environment.NewLine}{Environment.NewLine}Alternative: {_analysisResult.InstallCommand.AlternativeCommand}";
            }
        }
        else
        {
            // Without an analysed install command, the installer's file name is offered as the
            // command under a red low-confidence label. This red circle is a literal and differs
            // from the orange that GetConfidenceEmoji uses for Low.
            txtInstallCommand.Text = _analysisResult.FileName ?? "Unknown";
            txtInstallNotes.Text = "Install command not available - manual configuration required";
            lblInstallConfidence.Text = "🔴 Low Confidence";
        }

        if (_analysisResult.UninstallCommand != null)
        {
            txtUninstallCommand.Text = _analysisResult.UninstallCommand.Command ?? string.Empty;
            txtUninstallNotes.Text = _analysisResult.UninstallCommand.Notes ?? string.Empty;
            lblUninstallConfidence.Text = $"{_analysisResult.UninstallCommand.GetConfidenceEmoji()} {_analysisResult.UninstallCommand.GetConfidenceText()}";

            if (!string.IsNullOrWhiteSpace(_analysisResult.UninstallCommand.AlternativeCommand))
            {
                txtUninstallNotes.Text += $"{Environment.NewLine}{Environment.NewLine}Alternative: {_analysisResult.UninstallCommand.AlternativeCommand}";
            }
        }
        else
        {
            // Uninstall has no file-name fallback: the box shows a placeholder that has to be
            // replaced by hand.
            txtUninstallCommand.Text = "Needs verification";
            txtUninstallNotes.Text = "Uninstall command not available - manual verification required";
            lblUninstallConfidence.Text = "🔴 Low Confidence";
        }
    }

    private void PopulateDetectionTab()
    {
        var sb = new StringBuilder();

        sb.AppendLine("═══════════════════════════════════════════════════════════════════════════");
        sb.AppendLine("RECOMMENDED DETECTION RULES");
        sb.AppendLine("═══════════════════════════════════════════════════════════════════════════");
        sb.AppendLine();

        // Rules are listed in the order the analysis holds them, numbered from 1 by adding one to
        // the index.
        if (_analysisResult.DetectionRules.Any())
        {
            for (int i = 0; i < _analysisResult.DetectionRules.Count; i++)
            {
                var rule = _analysisResult.DetectionRules[i];

                sb.AppendLine($"Detection Rule #{i + 1}");
                sb.AppendLine("───────────────────────────────────────────────────────────────────────────");
                sb.AppendLine();
                sb.AppendLine($"Type:       {rule.Type}");
                sb.AppendLine($"Confidence: {rule.Confidence}");
                sb.AppendLine();

                // Each rule type prints its own location fields. Any type not listed in this
                // switch shows only the shared Type, Confidence and Notes lines.
                switch (rule.Type)
                {
                    case DetectionRuleType.Registry:
                        sb.AppendLine($"Registry Path:   {rule.RegistryPath}");
                        sb.AppendLine($"Value Name:      {rule.RegistryValueName}");
                        sb.AppendLine($"Expected Value:  {rule.RegistryValue}");
                        break;

                    case DetectionRuleType.File:
                        sb.AppendLine($"File Path:       {rule.FilePath}");
                        sb.AppendLine($"File Name:       {rule.FileName}");
                        // The expected version is shown only when the rule asks for a version
                        // check.
                        if (rule.CheckFileVersion)
                        {
                            sb.AppendLine($"Check Version:   Yes");
                            sb.AppendLine($"Expected Version: {rule.FileVersion}");
                        }
                        break;

                    case DetectionRuleType.MsiProductCode:
                        sb.AppendLine($"MSI Product Code: {rule.MsiProductCode}");
                        break;
                }

                sb.AppendLine();
                sb.AppendLine("Notes:");
                // The Notes heading is written for every rule; an empty or null note leaves it
                // with a blank line underneath.
                sb.AppendLine(rule.Notes);
                sb.AppendLine();

                // Adds an extra blank line between rules but not after the last one. With three
                // rules, the extra line follows #1 and #2 only.
                if (i < _analysisResult.DetectionRules.Count - 1)
                {
                    sb.AppendLine();
                }
            }
        }
        else
        {
            // Shown when the analysis holds no detection rules at all.
            sb.AppendLine("No detection rules were automatically generated.");
            sb.AppendLine();
            sb.AppendLine("Manual configuration required after installation.");
        }

        txtDetectionInfo.Text = sb.ToString();
    }

    private void PopulateDeploymentTab()
    {
        var sb = new StringBuilder();

        sb.AppendLine("═══════════════════════════════════════════════════════════════════════════");
        sb.AppendLine("RECOMMENDED INTUNE DEPLOYMENT SETTINGS");
        sb.AppendLine("═══════════════════════════════════════════════════════════════════════════");
        sb.AppendLine();

        sb.AppendLine("INSTALLATION BEHAVIOR");
        sb.AppendLine("───────────────────────────────────────────────────────────────────────────");
        sb.AppendLine();
        sb.AppendLine($"Install Context:     {_analysisResult.RecommendedInstallContext}");
        sb.AppendLine($"Install Behavior:    {_analysisResult.RecommendedInstallContext}");
        sb.AppendLine();

        sb.AppendLine("RESTART BEHAVIOR");
        sb.AppendLine("───────────────────────────────────────────────────────────────────────────");
        sb.AppendLine();
        sb.AppendLine($"Device Restart:      {_analysisResult.RecommendedRestartBehavior}");
        sb.AppendLine();

        sb.AppendLine("TIMEOUT");
        sb.AppendLine("───────────────────────────────────────────────────────────────────────────");
        sb.AppendLine();
        // The timeout is printed in minutes exactly as the analysis gives it, with no conversion.
        sb.AppendLine($"Maximum Install Time: {_analysisResult.RecommendedTimeoutMinutes} minutes");
        sb.AppendLine();

        sb.AppendLine("REQUIREMENTS");
        sb.AppendLine("───────────────────────────────────────────────────────────────────────────");
        sb.AppendLine();
        sb.AppendLine($"Architecture:        {_analysisResult.GetArchitectureDisplayName()}");

        // Only x64 and ARM64 installers get an explicit requirement line; every other architecture
        // shows just the display name above.
        if (_analysisResult.Architecture == Architecture.x64)
        {
            sb.AppendLine($"Requirement:         Set architecture requirement to 'x64' in Intune");
        }
        else if (_analysisResult.Architecture == Architecture.ARM64)
        {
            sb.AppendLine($"Requirement:         Set architecture requirement to 'ARM64' in Intune");
        }

        sb.AppendLine($"Minimum OS:          {_analysisResult.RecommendedMinimumOs}");
        sb.AppendLine();

        // The heading appears whenever the notes list has any entry, and blank entries are skipped
        // when the bullets are written.
        if (_analysisResult.Notes.Any())
        {
            sb.AppendLine("NOTES");
            sb.AppendLine("───────────────────────────────────────────────────────────────────────────");
            sb.AppendLine();
            foreach (var note in _analysisResult.Notes)
            {
                if (!string.IsNullOrWhiteSpace(note))
                {
                    sb.AppendLine($"• {note}");
                }
            }
        }

        txtDeploymentInfo.Text = sb.ToString();
    }

    private void PopulateSummaryTab()
    {
        // Uses the same generator call as the Copy to Clipboard button, so this tab shows exactly
        // the text that button copies.
        txtSummary.Text = _summaryGenerator.ExportToClipboard(_deploymentProfile);
    }

    private void btnUseRecommendations_Click(object? sender, EventArgs e)
    {
        // Marks the dialog as accepted. Setting DialogResult.OK is what makes ShowDialog return OK
        // to the code that opened this form.
        UseRecommendations = true;
        DialogResult = DialogResult.OK;
        Close();
    }

    private void btnClose_Click(object? sender, EventArgs e)
    {
        // The cancel path explicitly resets UseRecommendations to false and returns
        // DialogResult.Cancel.
        UseRecommendations = false;
        DialogResult = DialogResult.Cancel;
        Close();
    }

    private void btnCopyToClipboard_Click(object? sender, EventArgs e)
    {
        try
        {
            // The text is regenerated from the stored profile on every click rather than read back
            // from the Summary text box.
            string summary = _summaryGenerator.ExportToClipboard(_deploymentProfile);
            // Clipboard.SetText can throw, for example when another process holds the clipboard
            // open. The catch below turns that into an error message instead of letting it leave
            // the handler.
            Clipboard.SetText(summary);
            Logger.Success("Deployment summary copied to clipboard");
            MessageBox.Show("Deployment summary copied to clipboard successfully!",
                "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            Logger.Error($"Failed to copy to clipboard: {ex.Message}");
            MessageBox.Show($"Failed to copy to clipboard: {ex.Message}",
                "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private void btnExportMarkdown_Click(object? sender, EventArgs e)
    {
        try
        {
            // The using declaration disposes the dialog when the handler returns. The suggested
            // name is built from ProductName, so "MyApp" gives "MyApp - Deployment Guide.md", and
            // a null ProductName gives " - Deployment Guide.md".
            using var saveDialog = new SaveFileDialog
            {
                Filter = "Markdown files (*.md)|*.md|All files (*.*)|*.*",
                FileName = $"{_analysisResult.ProductName} - Deployment Guide.md",
                Title = "Export Deployment Guide"
            };

            // Nothing is generated or written unless the user confirms a file; cancelling shows no
            // message.
            if (saveDialog.ShowDialog() == DialogResult.OK)
            {
                string markdown = _summaryGenerator.GenerateDeploymentGuide(_deploymentProfile);
                // File.WriteAllText replaces any existing file at the chosen path, relying on the
                // save dialog's overwrite prompt to have asked first.
                File.WriteAllText(saveDialog.FileName, markdown);

                Logger.Success($"Exported deployment guide to: {saveDialog.FileName}");
                MessageBox.Show($"Deployment guide exported successfully!\n\n{saveDialog.FileName}",
                    "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        catch (Exception ex)
        {
            Logger.Error($"Failed to export Markdown: {ex.Message}");
            MessageBox.Show($"Failed to export Markdown: {ex.Message}",
                "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private void btnExportJson_Click(object? sender, EventArgs e)
    {
        try
        {
            // Follows the same pattern as the Markdown export, suggesting a name such as "MyApp -
            // Deployment.json".
            using var saveDialog = new SaveFileDialog
            {
                Filter = "JSON files (*.json)|*.json|All files (*.*)|*.*",
                FileName = $"{_analysisResult.ProductName} - Deployment.json",
                Title = "Export Deployment Configuration"
            };

            if (saveDialog.ShowDialog() == DialogResult.OK)
            {
                // This JSON comes from the deployment profile, not from the Intune configuration
                // that the Intune tab's export writes.
                string json = _summaryGenerator.ExportToJson(_deploymentProfile);
                File.WriteAllText(saveDialog.FileName, json);

                Logger.Success($"Exported deployment configuration to: {saveDialog.FileName}");
                MessageBox.Show($"Deployment configuration exported successfully!\n\n{saveDialog.FileName}",
                    "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        catch (Exception ex)
        {
            Logger.Error($"Failed to export JSON: {ex.Message}");
            MessageBox.Show($"Failed to export JSON: {ex.Message}",
                "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Renders the Intune tab entirely from _intuneConfig, except for the MSI product code, which
    /// is read from the analysis result.
    /// </summary>
    private void PopulateIntuneDeploymentTab()
    {
        var sb = new StringBuilder();

        sb.AppendLine("═══════════════════════════════════════════════════════════════════════════");
        sb.AppendLine("MICROSOFT INTUNE WIN32 APPLICATION DEPLOYMENT CONFIGURATION");
        sb.AppendLine("═══════════════════════════════════════════════════════════════════════════");
        sb.AppendLine();
        sb.AppendLine($"Application: {_intuneConfig.ApplicationName}");
        // CreatedDate is formatted with a four-digit year, two-digit month and day, and 24-hour
        // time.
        sb.AppendLine($"Generated: {_intuneConfig.CreatedDate:yyyy-MM-dd HH:mm:ss}");
        // Confidence emojis on this tab come from this form's GetConfidenceEmoji mapping, not from
        // the model objects' own emoji methods.
        sb.AppendLine($"Confidence: {GetConfidenceEmoji(_intuneConfig.OverallConfidence)} {_intuneConfig.OverallConfidence}");
        sb.AppendLine();

        sb.AppendLine("───────────────────────────────────────────────────────────────────────────");
        sb.AppendLine("📦 APPLICATION INFORMATION");
        sb.AppendLine("───────────────────────────────────────────────────────────────────────────");
        sb.AppendLine();
        sb.AppendLine($"  Name:              {_intuneConfig.ApplicationName}");
        sb.AppendLine($"  Publisher:         {_intuneConfig.Publisher}");
        sb.AppendLine($"  Version:           {_intuneConfig.Version}");
        sb.AppendLine($"  Description:       {_intuneConfig.Description}");
        sb.AppendLine($"  Category:          {_intuneConfig.Category}");
        sb.AppendLine($"  Architecture:      {_intuneConfig.Architecture}");
        sb.AppendLine($"  File Size:         {_intuneConfig.FormattedFileSize}");

        // Uses the same rule as the Application tab: the product code line appears only when the
        // analysis has a non-whitespace code.
        if (!string.IsNullOrWhiteSpace(_analysisResult.MsiProductCode))
        {
            sb.AppendLine();
            sb.AppendLine($"  🔑 MSI Product Code: {_analysisResult.MsiProductCode}");
        }

        sb.AppendLine();

        sb.AppendLine("───────────────────────────────────────────────────────────────────────────");
        sb.AppendLine("⚙️  PROGRAM");
        sb.AppendLine("───────────────────────────────────────────────────────────────────────────");
        sb.AppendLine();
        sb.AppendLine($"  Install Command ({GetConfidenceEmoji(_intuneConfig.InstallCommandConfidence)} {_intuneConfig.InstallCommandConfidence}):");
        sb.AppendLine($"    {_intuneConfig.InstallCommand}");
        sb.AppendLine();
        sb.AppendLine($"  Uninstall Command ({GetConfidenceEmoji(_intuneConfig.UninstallCommandConfidence)} {_intuneConfig.UninstallCommandConfidence}):");
        sb.AppendLine($"    {_intuneConfig.UninstallCommand}");
        sb.AppendLine();
        // InstallExperience and Requirements are dereferenced directly. If either is null, the
        // resulting exception stops this tab's text from being assigned, and SafePopulateTab logs
        // it.
        sb.AppendLine($"  Install Context:          {_intuneConfig.InstallExperience.RunAsAccount}");
        sb.AppendLine($"  Device Restart Behavior:  {_intuneConfig.InstallExperience.DeviceRestartBehavior}");
        sb.AppendLine($"  Maximum Run Time:         {_intuneConfig.InstallExperience.MaxRunTimeMinutes} minutes");
        sb.AppendLine();

        sb.AppendLine("───────────────────────────────────────────────────────────────────────────");
        sb.AppendLine("📋 REQUIREMENTS");
        sb.AppendLine("───────────────────────────────────────────────────────────────────────────");
        sb.AppendLine();
        sb.AppendLine($"  Architecture:      {_intuneConfig.Requirements.Architecture}");
        sb.AppendLine($"  Minimum OS:        {_intuneConfig.Requirements.MinimumOsVersion}");
        sb.AppendLine($"  Disk Space:        {_intuneConfig.Requirements.MinimumDiskSpaceMB} MB");
        sb.AppendLine($"  Memory:            {_intuneConfig.Requirements.MinimumMemoryMB} MB");
        sb.AppendLine($"  CPU Cores:         {_intuneConfig.Requirements.MinimumCpuCores}");
        sb.AppendLine();

        sb.AppendLine("───────────────────────────────────────────────────────────────────────────");
        sb.AppendLine("🔍 DETECTION RULES");
        sb.AppendLine("───────────────────────────────────────────────────────────────────────────");
        sb.AppendLine();

        // Every rule gets its type and confidence. The switch then adds location lines for the
        // three known types; registry rules here show the key and value name but not the expected
        // value that the Detection tab prints.
        foreach (var rule in _intuneConfig.DetectionRules)
        {
            sb.AppendLine($"  [{rule.Type}] Confidence: {GetConfidenceEmoji(rule.Confidence)} {rule.Confidence}");

            switch (rule.Type)
            {
                case DetectionRuleType.MsiProductCode:
                    sb.AppendLine($"    Product Code: {rule.MsiProductCode}");
                    break;
                case DetectionRuleType.Registry:
                    sb.AppendLine($"    Key: {rule.RegistryPath}");
                    sb.AppendLine($"    Value: {rule.RegistryValueName}");
                    break;
                case DetectionRuleType.File:
                    sb.AppendLine($"    Path: {rule.FilePath}");
                    sb.AppendLine($"    File: {rule.FileName}");
                    break;
            }

            sb.AppendLine();
        }

        sb.AppendLine("───────────────────────────────────────────────────────────────────────────");
        sb.AppendLine("👥 SUGGESTED ASSIGNMENTS");
        sb.AppendLine("───────────────────────────────────────────────────────────────────────────");
        sb.AppendLine();

        // Assignments are printed in stored order, and the Reason line is left out when it is
        // blank.
        foreach (var assignment in _intuneConfig.SuggestedAssignments)
        {
            sb.AppendLine($"  {assignment.Type}: {assignment.TargetGroup}");
            sb.AppendLine($"    Confidence: {GetConfidenceEmoji(assignment.Confidence)} {assignment.Confidence}");
            if (!string.IsNullOrWhiteSpace(assignment.Reason))
            {
                sb.AppendLine($"    Reason: {assignment.Reason}");
            }
            sb.AppendLine();
        }

        // This section is static text that points the user at the buttons below the text box.
        sb.AppendLine("───────────────────────────────────────────────────────────────────────────");
        sb.AppendLine("📝 EXPORT OPTIONS");
        sb.AppendLine("───────────────────────────────────────────────────────────────────────────");
        sb.AppendLine();
        sb.AppendLine("  This configuration can be exported to:");
        sb.AppendLine("    • Markdown (.md) - Documentation and reference");
        sb.AppendLine("    • JSON (.json) - Standard format + Graph API ready");
        sb.AppendLine("    • HTML (.html) - Styled web page");
        sb.AppendLine("    • Plain Text (.txt) - Simple text format");
        sb.AppendLine();
        sb.AppendLine("  Use the Export buttons below to save in your preferred format.");
        sb.AppendLine();

        // The text is assigned only when the designer control exists.
        if (txtIntuneDeployment != null)
        {
            txtIntuneDeployment.Text = sb.ToString();
        }
    }

    /// <summary>
    /// ClipboardService decides what text is copied from the configuration; the success message is
    /// shown once the call returns.
    /// </summary>
    private void btnCopyInstallCommand_Click(object? sender, EventArgs e)
    {
        ClipboardService.CopyInstallCommand(_intuneConfig);
        MessageBox.Show("Install command copied to clipboard!", "Success",
            MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    /// <summary>
    /// Passes the whole configuration, and ClipboardService picks out the uninstall command.
    /// </summary>
    private void btnCopyUninstallCommand_Click(object? sender, EventArgs e)
    {
        ClipboardService.CopyUninstallCommand(_intuneConfig);
        MessageBox.Show("Uninstall command copied to clipboard!", "Success",
            MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    /// <summary>
    /// Passes the whole configuration, so ClipboardService chooses which rules to copy and how to
    /// format them.
    /// </summary>
    private void btnCopyDetectionRule_Click(object? sender, EventArgs e)
    {
        ClipboardService.CopyAllDetectionRules(_intuneConfig);
        MessageBox.Show("Detection rules copied to clipboard!", "Success",
            MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    private void btnCopyProductCode_Click(object? sender, EventArgs e)
    {
        // Clipboard.SetText rejects a null or empty string, and a blank code would be useless to
        // paste. A missing or whitespace-only code is therefore turned away with an information
        // message before the clipboard is touched.
        if (string.IsNullOrWhiteSpace(_analysisResult.MsiProductCode))
        {
            MessageBox.Show("No MSI Product Code is available for this installer.",
                "Product Code Not Available", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }

        Clipboard.SetText(_analysisResult.MsiProductCode);
        MessageBox.Show($"MSI Product Code copied to clipboard!\n\n{_analysisResult.MsiProductCode}",
            "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    /// <summary>
    /// Passes the whole configuration for ClipboardService to render as one clipboard text.
    /// </summary>
    private void btnCopyEntireConfig_Click(object? sender, EventArgs e)
    {
        ClipboardService.CopyEntireConfiguration(_intuneConfig);
        MessageBox.Show("Entire configuration copied to clipboard!", "Success",
            MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    /// <summary>
    /// Declared async void because it is an event handler. The try wraps every await, so an
    /// exception from the exporter lands in the catch below instead of escaping to the message
    /// loop.
    /// </summary>
    private async void btnExportIntuneConfig_Click(object? sender, EventArgs e)
    {
        try
        {
            // Create export format selection dialog
            using var dialog = new Form
            {
                Text = "Export Intune Configuration",
                Size = new Size(450, 300),
                StartPosition = FormStartPosition.CenterParent,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                MaximizeBox = false,
                MinimizeBox = false
            };

            var label = new Label
            {
                Text = "Select export format(s):",
                AutoSize = true,
                Location = new Point(20, 20)
            };

            // All four formats start checked, so confirming straight away exports everything.
            var chkMarkdown = new CheckBox
            {
                Text = "Markdown (.md)",
                Location = new Point(30, 50),
                Checked = true
            };

            var chkJson = new CheckBox
            {
                Text = "JSON (.json + .graph.json)",
                Location = new Point(30, 80),
                Checked = true
            };

            var chkHtml = new CheckBox
            {
                Text = "HTML (.html)",
                Location = new Point(30, 110),
                Checked = true
            };

            var chkText = new CheckBox
            {
                Text = "Plain Text (.txt)",
                Location = new Point(30, 140),
                Checked = true
            };

            // Buttons that carry a DialogResult close the modal dialog and make ShowDialog return
            // that value without needing a click handler.
            var btnOk = new Button
            {
                Text = "Export",
                DialogResult = DialogResult.OK,
                Location = new Point(250, 200),
                Size = new Size(80, 30)
            };

            var btnCancel = new Button
            {
                Text = "Cancel",
                DialogResult = DialogResult.Cancel,
                Location = new Point(340, 200),
                Size = new Size(80, 30)
            };

            // Setting AcceptButton and CancelButton maps Enter to Export and Esc to Cancel.
            dialog.Controls.AddRange(new Control[] { label, chkMarkdown, chkJson, chkHtml, chkText, btnOk, btnCancel });
            dialog.AcceptButton = btnOk;
            dialog.CancelButton = btnCancel;

            // The check boxes are still readable after ShowDialog returns, because the dialog is
            // disposed only when the handler ends.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Every chosen format is written to one directory, which ConfigurationExporter
                // derives from the application name.
                string outputDir = ConfigurationExporter.GetDefaultExportDirectory(_intuneConfig.ApplicationName);
                List<string> results = new();

                // Formats are exported one after another, each awaited before the next starts. If
                // one throws, the catch reports it and the remaining formats are skipped, while
                // files already written stay on disk.
                if (chkMarkdown.Checked)
                {
                    string mdPath = await _configExporter.ExportToFileAsync(_intuneConfig, ExportFormat.Markdown, outputDir);
                    results.Add($"Markdown: {mdPath}");
                }

                if (chkJson.Checked)
                {
                    string jsonPath = await _configExporter.ExportToFileAsync(_intuneConfig, ExportFormat.Json, outputDir);
                    results.Add($"JSON: {jsonPath}");
                    // The Graph API path is built by replacing every ".json" in the returned path
                    // rather than being returned by the exporter; for example, "...\MyApp.json"
                    // becomes "...\MyApp.graph.json".
                    results.Add($"Graph API: {jsonPath.Replace(".json", ".graph.json")}");
                }

                if (chkHtml.Checked)
                {
                    string htmlPath = await _configExporter.ExportToFileAsync(_intuneConfig, ExportFormat.Html, outputDir);
                    results.Add($"HTML: {htmlPath}");
                }

                if (chkText.Checked)
                {
                    string txtPath = await _configExporter.ExportToFileAsync(_intuneConfig, ExportFormat.PlainText, outputDir);
                    results.Add($"Text: {txtPath}");
                }

                // results holds one line per reported file, so JSON counts twice: Markdown plus
                // JSON reports 3 file(s). With no box checked the count is 0, and Explorer is
                // still started on the folder after the message box is dismissed.
                Logger.Success($"Exported {results.Count} file(s) to: {outputDir}");
                MessageBox.Show($"Export completed successfully!\n\nFiles created:\n{string.Join("\n", results.Select(r => $"  • {r}"))}",
                    "Export Complete", MessageBoxButtons.OK, MessageBoxIcon.Information);

                // Open export folder
                System.Diagnostics.Process.Start("explorer.exe", outputDir);
            }
        }
        catch (Exception ex)
        {
            Logger.Error($"Failed to export configuration: {ex.Message}");
            MessageBox.Show($"Failed to export configuration:\n\n{ex.Message}",
                "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Maps a level to a coloured circle for this form's text: Low is orange here, and any value
    /// other than High, Medium or Low gets a white circle.
    /// </summary>
    private string GetConfidenceEmoji(ConfidenceLevel level)
    {
        return level switch
        {
            ConfidenceLevel.High => "🟢",
            ConfidenceLevel.Medium => "🟡",
            ConfidenceLevel.Low => "🟠",
            _ => "⚪"
        };
    }

    private void btnVerifyInstallation_Click(object? sender, EventArgs e)
    {
        try
        {
            // The steps below run in order on the UI thread. The result is stored in
            // _verificationResult before it is displayed, so the copy buttons see the newest
            // result even if displaying it fails.
            Logger.Info("Starting application verification...");

            // Disable button during verification
            btnVerifyInstallation.Enabled = false;
            // The button is disabled and recaptioned first so the user sees that work is in
            // progress.
            btnVerifyInstallation.Text = "🔄 Verifying...";
            // DoEvents processes pending messages so the disabled button and its new caption
            // repaint before the verification, which runs synchronously and blocks the window
            // until it returns. It also handles any other input already queued at that moment.
            Application.DoEvents();

            // Perform verification
            _verificationResult = _verifier.VerifyInstallation(_analysisResult);

            // Display results
            DisplayVerificationResults(_verificationResult);

            // Show results group
            grpVerificationResults.Visible = true;

            // Update button text
            btnVerifyInstallation.Text = "🔍 Verify Again";

            // Reached only when both verification and display succeeded. The results group stays
            // hidden until the first such run and then stays visible.
            Logger.Success("Verification completed");
        }
        catch (Exception ex)
        {
            Logger.Error($"Verification failed: {ex.Message}");
            MessageBox.Show($"Verification failed:\n\n{ex.Message}",
                "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            // On failure the caption returns to the initial text, even after earlier successful
            // runs. _verificationResult keeps whatever the last assignment left, which is the new
            // result if only the display failed.
            btnVerifyInstallation.Text = "🔍 Verify Installed Application";
        }
        finally
        {
            // Re-enabled on every path so a failed run never leaves the button disabled.
            btnVerifyInstallation.Enabled = true;
        }
    }

    /// <summary>
    /// Builds the whole report as one string. The matched-application block needs both IsInstalled
    /// and a non-null MatchedApplication; otherwise the not-found explanation is written. Warnings
    /// and notes follow in either case.
    /// </summary>
    private void DisplayVerificationResults(VerificationResult result)
    {
        var sb = new StringBuilder();

        // Header
        sb.AppendLine("═══════════════════════════════════════════════════════════════════════════════");
        sb.AppendLine("  INSTALLED APPLICATION VERIFICATION");
        sb.AppendLine("═══════════════════════════════════════════════════════════════════════════════");
        sb.AppendLine();

        // Match status
        sb.AppendLine($"Match Status: {result.GetConfidenceEmoji()} {result.MatchConfidence}");
        // The match status uses the result's own emoji method, while the overall line uses this
        // form's mapping.
        sb.AppendLine($"Overall Confidence: {GetConfidenceEmoji(result.OverallConfidence)} {result.OverallConfidence}");
        sb.AppendLine($"Match Reason: {result.MatchReason}");
        sb.AppendLine();

        if (result.IsInstalled && result.MatchedApplication != null)
        {
            var app = result.MatchedApplication;

            // Matched Application Info
            sb.AppendLine("───────────────────────────────────────────────────────────────────────────────");
            sb.AppendLine("  MATCHED APPLICATION");
            sb.AppendLine("───────────────────────────────────────────────────────────────────────────────");
            sb.AppendLine($"Display Name:       {app.DisplayName}");
            sb.AppendLine($"Publisher:          {app.Publisher}");
            sb.AppendLine($"Version:            {app.DisplayVersion}");
            sb.AppendLine($"Install Location:   {app.InstallLocation}");
            sb.AppendLine($"Registry Path:      {app.RegistryPath}");
            // Product code and install date lines are left out when absent rather than printed
            // blank.
            if (!string.IsNullOrEmpty(app.ProductCode))
            {
                sb.AppendLine($"Product Code:       {app.ProductCode}");
            }
            if (app.InstallDate != null)
            {
                sb.AppendLine($"Install Date:       {app.InstallDate:yyyy-MM-dd}");
            }
            sb.AppendLine($"Architecture:       {app.ArchitectureHint}");
            sb.AppendLine($"MSI Installation:   {(app.IsMsi() ? "Yes" : "No")}");
            sb.AppendLine();

            // Verified Commands
            sb.AppendLine("───────────────────────────────────────────────────────────────────────────────");
            sb.AppendLine("  VERIFIED UNINSTALL COMMAND");
            sb.AppendLine("───────────────────────────────────────────────────────────────────────────────");
            // An empty or null verified uninstall command is shown as a "not found" note instead
            // of a blank line.
            if (!string.IsNullOrEmpty(result.VerifiedUninstallCommand))
            {
                sb.AppendLine($"{result.VerifiedUninstallCommand}");
            }
            else
            {
                sb.AppendLine("(Not found in registry)");
            }
            sb.AppendLine();

            // Primary Executable Details
            if (result.PrimaryExecutable != null)
            {
                var exe = result.PrimaryExecutable;
                sb.AppendLine("───────────────────────────────────────────────────────────────────────────────");
                sb.AppendLine("  PRIMARY EXECUTABLE");
                sb.AppendLine("───────────────────────────────────────────────────────────────────────────────");
                sb.AppendLine($"File Name:          {exe.FileName}");
                sb.AppendLine($"File Path:          {exe.FilePath}");
                sb.AppendLine($"Product Name:       {exe.ProductName}");
                sb.AppendLine($"File Version:       {exe.FileVersion}");
                sb.AppendLine($"Product Version:    {exe.ProductVersion}");
                sb.AppendLine($"Company:            {exe.Company}");
                sb.AppendLine($"Digital Signature:  {(exe.IsSigned ? $"✓ Signed by {exe.SignerName}" : "Not signed")}");
                sb.AppendLine($"Signature Valid:    {(exe.IsSignatureValid ? "Yes" : "No")}");
                // The size is printed with thousands separators in the current culture, so 1234567
                // shows as "1,234,567 bytes" under an English culture.
                sb.AppendLine($"File Size:          {exe.FileSize:N0} bytes");
                sb.AppendLine();
            }

            // Enumerated Executables
            if (result.EnumeratedExecutables.Any())
            {
                sb.AppendLine("───────────────────────────────────────────────────────────────────────────────");
                sb.AppendLine($"  ENUMERATED EXECUTABLES ({result.EnumeratedExecutables.Count} found)");
                sb.AppendLine("───────────────────────────────────────────────────────────────────────────────");
                // Only the first ten executables are listed, while the header shows the full
                // total. With 14 found, ten lines appear followed by "... and 4 more".
                foreach (var exe in result.EnumeratedExecutables.Take(10))
                {
                    // A star marks executables flagged as primary; the others get a space so the
                    // names stay aligned.
                    var starPrefix = exe.IsPrimaryExecutable ? "★" : " ";
                    sb.AppendLine($"{starPrefix} {exe.GetDisplayName()}");
                }
                if (result.EnumeratedExecutables.Count > 10)
                {
                    sb.AppendLine($"  ... and {result.EnumeratedExecutables.Count - 10} more");
                }
                sb.AppendLine();
            }

            // Verified Detection Rules
            if (result.VerifiedDetectionRules.Any())
            {
                sb.AppendLine("───────────────────────────────────────────────────────────────────────────────");
                sb.AppendLine($"  VERIFIED DETECTION RULES ({result.VerifiedDetectionRules.Count} rules, prioritized)");
                sb.AppendLine("───────────────────────────────────────────────────────────────────────────────");

                // Priority numbers are simply positions in VerifiedDetectionRules as the verifier
                // ordered them, starting at 1.
                int priority = 1;
                foreach (var rule in result.VerifiedDetectionRules)
                {
                    sb.AppendLine($"Priority {priority}: {GetConfidenceEmoji(rule.Confidence)} {rule.Type}");
                    sb.AppendLine($"  {rule.GetDisplayText()}");
                    if (!string.IsNullOrEmpty(rule.Notes))
                    {
                        sb.AppendLine($"  Notes: {rule.Notes}");
                    }
                    sb.AppendLine();
                    priority++;
                }
            }
        }
        else
        {
            // Reached when the verifier reports no installation or supplies no matched entry.
            sb.AppendLine("───────────────────────────────────────────────────────────────────────────────");
            sb.AppendLine("  APPLICATION NOT FOUND");
            sb.AppendLine("───────────────────────────────────────────────────────────────────────────────");
            sb.AppendLine("The application does not appear to be installed on this system.");
            sb.AppendLine();
            sb.AppendLine("This could mean:");
            sb.AppendLine("  • The application has not been installed yet");
            sb.AppendLine("  • The application is a portable/standalone app");
            sb.AppendLine("  • The application doesn't register in Windows uninstall registry");
            sb.AppendLine();
            sb.AppendLine("To use verification features, install the application first.");
            sb.AppendLine();
        }

        // Warnings
        if (result.Warnings.Any())
        {
            // Warnings and notes come after both branches, so they appear whether or not a match
            // was found.
            sb.AppendLine("───────────────────────────────────────────────────────────────────────────────");
            sb.AppendLine("  WARNINGS");
            sb.AppendLine("───────────────────────────────────────────────────────────────────────────────");
            foreach (var warning in result.Warnings)
            {
                sb.AppendLine($"⚠ {warning}");
            }
            sb.AppendLine();
        }

        // Notes
        if (result.Notes.Any())
        {
            sb.AppendLine("───────────────────────────────────────────────────────────────────────────────");
            sb.AppendLine("  NOTES");
            sb.AppendLine("───────────────────────────────────────────────────────────────────────────────");
            foreach (var note in result.Notes)
            {
                sb.AppendLine($"ℹ {note}");
            }
            sb.AppendLine();
        }

        // Assigned once at the end, so an exception while building leaves the previous report in
        // place.
        txtVerificationInfo.Text = sb.ToString();
    }

    private void btnCopyVerifiedDetectionRule_Click(object? sender, EventArgs e)
    {
        // One test covers both cases: no verification has run yet (null result), or a run produced
        // no rules.
        if (_verificationResult?.VerifiedDetectionRules == null || !_verificationResult.VerifiedDetectionRules.Any())
        {
            MessageBox.Show("No verified detection rules available.", "Information",
                MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }

        try
        {
            var sb = new StringBuilder();

            sb.AppendLine("Verified Detection Rules (Prioritized):");
            sb.AppendLine();

            int priority = 1;
            foreach (var r in _verificationResult.VerifiedDetectionRules)
            {
                // Uses the same prioritised order as the displayed report, but writes confidence
                // as a word rather than this form's emoji.
                sb.AppendLine($"Priority {priority}: {r.Type} (Confidence: {r.Confidence})");
                sb.AppendLine($"  {r.GetDisplayText()}");
                if (!string.IsNullOrEmpty(r.Notes))
                {
                    sb.AppendLine($"  Notes: {r.Notes}");
                }
                sb.AppendLine();
                priority++;
            }

            Clipboard.SetText(sb.ToString());
            Logger.Success("Verified detection rules copied to clipboard");
            MessageBox.Show("Verified detection rules copied to clipboard!", "Success",
                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            Logger.Error($"Failed to copy detection rules: {ex.Message}");
            MessageBox.Show($"Failed to copy:\n\n{ex.Message}", "Error",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private void btnCopyVerifiedUninstallCommand_Click(object? sender, EventArgs e)
    {
        // The null-conditional makes this one test cover both a missing verification and an empty
        // uninstall command, so the SetText call below never receives null or empty text.
        if (string.IsNullOrEmpty(_verificationResult?.VerifiedUninstallCommand))
        {
            MessageBox.Show("No verified uninstall command available.", "Information",
                MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }

        try
        {
            Clipboard.SetText(_verificationResult.VerifiedUninstallCommand);
            Logger.Success("Verified uninstall command copied to clipboard");
            // The copied command is repeated in the confirmation so the user can check what went
            // onto the clipboard.
            MessageBox.Show($"Uninstall command copied to clipboard:\n\n{_verificationResult.VerifiedUninstallCommand}",
                "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            Logger.Error($"Failed to copy uninstall command: {ex.Message}");
            MessageBox.Show($"Failed to copy:\n\n{ex.Message}", "Error",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
