/*
 * Hosts the one window in which an installer is chosen, analyzed, edited and packaged. Picking a
 * file sets the installer type from its extension. Analyze then fills the text boxes either from
 * MSI metadata or from an EXE analysis that the user confirms in a modal panel. Create copies
 * whatever the text boxes hold into the shared _currentPackage and hands it to IntuneWinService.
 * ToolLocator is shared by the packaging and self-test services, so a path saved from the File
 * menu reaches both. Lines from the Logger event are marshalled onto the UI thread and appended to
 * the log box until the form closes.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DeployForge.Models;
using DeployForge.Services;
using DeployForge.Utilities;

namespace DeployForge.Forms
{
    /// <summary>
    /// Main window; owns the service instances and keeps the package being built in _currentPackage
    /// across the analyze, edit and create steps.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Returns a filled PackageInfo, and AnalyzeMsiInstaller treats a null return as a failed
        /// read.
        /// </summary>
        private readonly MsiReader _msiReader;
        /// <summary>
        /// This one locator instance is passed to both services below, so a path saved through it
        /// applies to packaging and self-test alike.
        /// </summary>
        private readonly ToolLocator _toolLocator;
        private readonly IntuneWinService _intuneWinService;
        private readonly SelfTestService _selfTestService;
        /// <summary>
        /// Package under construction: each analysis replaces it whole, Create overwrites it field
        /// by field from the text boxes, and Clear resets it to a fresh instance.
        /// </summary>
        private PackageInfo _currentPackage;

        /// <summary>
        /// Disposed in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Label lblTitle;
        private GroupBox grpInstallerInfo;
        private TextBox txtInstallerPath;
        private Label lblInstallerPath;
        private TextBox txtSourceFolder;
        private Label lblSourceFolder;
        private Button btnBrowseOutput;
        private TextBox txtOutputFolder;
        private Label lblOutputFolder;
        private Button btnBrowseInstaller;
        private GroupBox grpPackageDetails;
        private TextBox txtVersion;
        private Label lblVersion;
        private TextBox txtPublisher;
        private Label lblPublisher;
        private TextBox txtPackageName;
        private Label lblPackageName;
        private GroupBox grpCommands;
        private TextBox txtDetectionRule;
        private Label lblDetectionRule;
        private TextBox txtUninstallCommand;
        private Label lblUninstallCommand;
        private TextBox txtInstallCommand;
        private Label lblInstallCommand;
        private GroupBox grpActions;
        private Button btnClear;
        private Button btnCreatePackage;
        private Button btnAnalyze;
        private ProgressBar progressBar;
        private GroupBox grpLogs;
        private TextBox txtLogs;
        private TextBox txtInstallerType;
        private Label lblInstallerType;
        private MenuStrip menuStrip;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem configureIntuneWinAppUtilPathToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem runSelfTestToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;

        public MainForm()
        {
            // The controls must exist before the Logger subscription below, because OnLogMessage
            // writes to txtLogs.
            InitializeComponent();
            _msiReader = new MsiReader();
            _toolLocator = new ToolLocator();
            // Both services take the locator created on the line above, so that line must run
            // first.
            _intuneWinService = new IntuneWinService(_toolLocator);
            _selfTestService = new SelfTestService(_toolLocator);
            _currentPackage = new PackageInfo();

            SetApplicationIcon();

            // Subscribing before InitializeToolLocation lets the tool-search messages that follow
            // show in the log box; OnFormClosing removes the subscription.
            Logger.LogMessage += OnLogMessage;
            InitializeToolLocation();
            Logger.Info("DeployForge initialized");
        }

        /// <summary>
        /// Loads the window icon from the Tools folder beside the executable. A missing file is
        /// skipped silently and a load failure only logs a warning, so this step cannot stop the
        /// form from opening.
        /// </summary>
        private void SetApplicationIcon()
        {
            try
            {
                var iconPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tools", "favicon.ico");
                if (File.Exists(iconPath))
                {
                    this.Icon = new System.Drawing.Icon(iconPath);
                }
            }
            catch (Exception ex)
            {
                Logger.Warning($"Could not load application icon: {ex.Message}");
            }
        }

        /// <summary>
        /// Reports at startup where the packaging tool was found and tells the bundled copy apart
        /// from a user-configured path. Nothing is stored here, because btnCreatePackage_Click asks
        /// the service for the path again.
        /// </summary>
        private void InitializeToolLocation()
        {
            Logger.Info("========================================");

            // Locate IntuneWinAppUtil.exe using ToolLocator
            var toolPath = _toolLocator.LocateIntuneWinAppUtil();

            if (!string.IsNullOrEmpty(toolPath))
            {
                Logger.Success($"IntuneWinAppUtil.exe detected at: {toolPath}");

                // Determine if it's the bundled version or custom path
                var bundledPath = _toolLocator.GetBundledToolPath();
                // The match ignores letter case, so "C:\Tools\X.exe" and "c:\tools\x.exe" both
                // count as the bundled copy.
                if (toolPath.Equals(bundledPath, StringComparison.OrdinalIgnoreCase))
                {
                    Logger.Info("Using bundled IntuneWinAppUtil.exe");
                }
                else
                {
                    Logger.Info("Using IntuneWinAppUtil.exe from custom location");
                }
            }
            else
            {
                // When the locator returns null or empty, the form still opens; the path check in
                // btnCreatePackage_Click blocks packaging later.
                Logger.Warning("IntuneWinAppUtil.exe not found!");
                Logger.Info("Please download from: https://github.com/microsoft/Microsoft-Win32-Content-Prep-Tool");
                Logger.Info($"Place it in: {_toolLocator.GetBundledToolPath()}");
                Logger.Info("Or configure a custom path via File > Configure IntuneWinAppUtil.exe Path");
            }

            Logger.Info("========================================");
        }

        /// <summary>
        /// Handles Logger messages, which can be raised from worker threads during async analysis
        /// or packaging.
        /// </summary>
        private void OnLogMessage(string message)
        {
            // Off the UI thread, the method calls itself again through Invoke, which waits until
            // the UI thread has appended the line; the return that follows stops the text being
            // appended twice.
            if (txtLogs.InvokeRequired)
            {
                txtLogs.Invoke(new Action<string>(OnLogMessage), message);
                return;
            }

            txtLogs.AppendText(message + Environment.NewLine);
            // Moving the caret to the end and scrolling to it keeps the newest line visible.
            txtLogs.SelectionStart = txtLogs.Text.Length;
            txtLogs.ScrollToCaret();
        }

        /// <summary>
        /// Sets only the installer path and type; no analysis runs until Analyze is clicked, and
        /// _currentPackage keeps whatever an earlier analysis left in it.
        /// </summary>
        private void btnBrowseInstaller_Click(object sender, EventArgs e)
        {
            using var openFileDialog = new OpenFileDialog
            {
                Title = "Select Installer File",
                Filter = "Installer Files (*.msi;*.exe)|*.msi;*.exe|MSI Files (*.msi)|*.msi|EXE Files (*.exe)|*.exe|All Files (*.*)|*.*",
                FilterIndex = 1,
                CheckFileExists = true
            };

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                txtInstallerPath.Text = openFileDialog.FileName;
                // Lower-casing makes "SETUP.MSI" count as MSI; every other extension, including
                // files picked under "All Files", is labelled EXE.
                var extension = Path.GetExtension(openFileDialog.FileName).ToLowerInvariant();
                txtInstallerType.Text = extension == ".msi" ? "MSI" : "EXE";

                Logger.Info($"Selected installer: {openFileDialog.FileName}");
                Logger.Info("A clean temporary source folder will be created during packaging");
            }
        }

        /// <summary>
        /// The chosen folder only goes into the text box, which also accepts a typed path; it
        /// reaches _currentPackage when a package is created.
        /// </summary>
        private void btnBrowseOutput_Click(object sender, EventArgs e)
        {
            using var folderBrowserDialog = new FolderBrowserDialog
            {
                Description = "Select Output Folder for .intunewin Package",
                ShowNewFolderButton = true
            };

            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                txtOutputFolder.Text = folderBrowserDialog.SelectedPath;
                Logger.Info($"Output folder set to: {folderBrowserDialog.SelectedPath}");
            }
        }

        /// <summary>
        /// Checks the path, then dispatches on the installer type text set by
        /// btnBrowseInstaller_Click; a type that is not "MSI" or does not start with "EXE" runs no
        /// analysis.
        /// </summary>
        private void btnAnalyze_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtInstallerPath.Text))
            {
                MessageBox.Show("Please select an installer file first.", "No Installer Selected",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Checked again because the file may have been moved or deleted after it was chosen.
            if (!File.Exists(txtInstallerPath.Text))
            {
                MessageBox.Show("The selected installer file does not exist.", "File Not Found",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Logger.Info("Analyzing installer...");
            progressBar.Style = ProgressBarStyle.Marquee;

            var installerType = txtInstallerType.Text;

            if (installerType == "MSI")
            {
                AnalyzeMsiInstaller();
                progressBar.Style = ProgressBarStyle.Continuous;
            }
            else if (installerType.StartsWith("EXE", StringComparison.Ordinal))
            {
                // The type also reads "EXE (framework)" once recommendations were applied.
                // AnalyzeExeInstaller is async void, so this call returns at its first await while
                // the analysis is still going; that method sets and resets the progress style
                // itself.
                AnalyzeExeInstaller();
            }
        }

        /// <summary>
        /// Synchronous MSI path: on success every field, including the commands and detection rule,
        /// comes from the returned PackageInfo, which then becomes _currentPackage.
        /// </summary>
        private void AnalyzeMsiInstaller()
        {
            var metadata = _msiReader.ReadMsiMetadata(txtInstallerPath.Text);

            if (metadata != null)
            {
                // The package is replaced, not merged, so values from an earlier analysis are
                // dropped.
                _currentPackage = metadata;
                txtPackageName.Text = metadata.PackageName;
                txtPublisher.Text = metadata.Publisher;
                txtVersion.Text = metadata.Version;
                txtInstallCommand.Text = metadata.InstallCommand;
                txtUninstallCommand.Text = metadata.UninstallCommand;
                txtDetectionRule.Text = metadata.DetectionRule;

                Logger.Success("MSI analysis completed successfully");
                MessageBox.Show("MSI metadata extracted successfully!", "Analysis Complete",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                Logger.Error("Failed to analyze MSI file");
                MessageBox.Show("Failed to read MSI metadata. Please check the logs for details.",
                    "Analysis Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Runs the EXE analyzer, fills gaps in its result with defaults, builds detection rules,
        /// and lets the user accept or decline the recommendations in AnalysisPanelForm. An
        /// exception from the analysis, the defaults or the panel goes to the outer catch, which
        /// shows a low-confidence fallback result so the user still sees a panel.
        /// </summary>
        private async void AnalyzeExeInstaller()
        {
            Logger.Info("Starting intelligent EXE analysis...");

            // Everything from here on runs inside try, so the finally at the end re-enables the
            // buttons disabled at its start whether analysis succeeds or throws.
            try
            {
                // Show analyzing state
                SetControlsEnabled(false);
                progressBar.Style = ProgressBarStyle.Marquee;

                // Create analysis engines
                var exeAnalyzer = new ExeAnalyzer();
                var detectionRuleBuilder = new DetectionRuleBuilder();

                // Create progress reporter
                var progress = new Progress<string>(message =>
                {
                    // The Progress<string> was created on the UI thread, so each report is posted
                    // back to that thread before it reaches the logger.
                    Logger.Info(message);
                });

                // Run deep analysis
                ExeAnalysisResult analysisResult = await exeAnalyzer.AnalyzeAsync(txtInstallerPath.Text, progress);

                // Ensure minimum values for UI display
                analysisResult.ProductName = string.IsNullOrWhiteSpace(analysisResult.ProductName) || analysisResult.ProductName == "Unknown"
                    ? Path.GetFileNameWithoutExtension(txtInstallerPath.Text)
                    : analysisResult.ProductName;

                // These defaults run in this order because Description falls back to ProductName,
                // which has already been replaced by the file name if it was blank or "Unknown".
                // For example, blank name and description for "C:\dl\setup_x64.exe" give
                // "setup_x64" for both.
                analysisResult.Company = string.IsNullOrWhiteSpace(analysisResult.Company)
                    ? "Unknown Publisher"
                    : analysisResult.Company;

                analysisResult.ProductVersion = string.IsNullOrWhiteSpace(analysisResult.ProductVersion)
                    ? "Unknown"
                    : analysisResult.ProductVersion;

                analysisResult.Description = string.IsNullOrWhiteSpace(analysisResult.Description)
                    ? analysisResult.ProductName
                    : analysisResult.Description;

                // Ensure framework detection has valid values
                if (analysisResult.Framework == null)
                {
                    // A missing framework result becomes an Unknown, low-confidence entry, so
                    // later reads of FrameworkName and Confidence, in txtInstallerType and the log
                    // line, do not hit null.
                    analysisResult.Framework = new InstallerFrameworkInfo
                    {
                        Framework = InstallerFramework.Unknown,
                        FrameworkName = "Unknown",
                        Confidence = ConfidenceLevel.Low,
                        Notes = "Framework detection failed"
                    };
                }

                // Ensure command recommendations are valid
                if (analysisResult.InstallCommand == null)
                {
                    // The fallback install command is only the installer's file name with no
                    // switches, marked low confidence.
                    analysisResult.InstallCommand = new CommandRecommendation
                    {
                        Command = Path.GetFileName(txtInstallerPath.Text),
                        Confidence = ConfidenceLevel.Low,
                        Notes = "Install command not available - manual configuration required"
                    };
                }

                if (analysisResult.UninstallCommand == null)
                {
                    // The placeholder "Needs verification" is what lands in the uninstall box if
                    // the user accepts it.
                    analysisResult.UninstallCommand = new CommandRecommendation
                    {
                        Command = "Needs verification",
                        Confidence = ConfidenceLevel.Low,
                        Notes = "Uninstall command must be determined manually"
                    };
                }

                // Generate detection rule recommendations
                AnalysisPanelForm panel;
                // Rule generation has its own try, so a failure here still opens the panel with
                // one low-confidence registry rule and a warning instead of dropping into the
                // outer fallback.
                try
                {
                    analysisResult.DetectionRules = detectionRuleBuilder.BuildDetectionRules(analysisResult);
                }
                catch (Exception ruleEx)
                {
                    Logger.Error($"Detection rule generation failed: {ruleEx.Message}");
                    Logger.Error($"Stack trace: {ruleEx.StackTrace}");

                    // Add a fallback generic detection rule
                    analysisResult.DetectionRules = new System.Collections.Generic.List<Models.DetectionRule>
                    {
                        new Models.DetectionRule
                        {
                            Type = Models.DetectionRuleType.Registry,
                            Confidence = ConfidenceLevel.Low,
                            Notes = "Detection rule generation failed. Manual configuration required after installation."
                        }
                    };

                    analysisResult.Warnings.Add("⚠️ Detection rule generation failed - manual configuration required");
                }

                // Show analysis panel with comprehensive data
                panel = new AnalysisPanelForm(analysisResult);
                try
                {
                    // Recommendations apply only when the dialog returns OK and the panel's
                    // UseRecommendations is set; any other outcome takes the else branch.
                    if (panel.ShowDialog() == DialogResult.OK && panel.UseRecommendations)
                    {
                        // The new PackageInfo and the text boxes take the same values; when
                        // DetectionRules is empty, FirstOrDefault gives null and both get
                        // "Configure manually".
                        Logger.Info("Applying recommended settings to package configuration");

                        // Apply all recommendations to package config
                        _currentPackage = new PackageInfo
                {
                    InstallerPath = txtInstallerPath.Text,
                    InstallerType = "EXE",
                    PackageName = analysisResult.ProductName,
                    Publisher = analysisResult.Company,
                    Version = analysisResult.ProductVersion,
                    InstallCommand = analysisResult.InstallCommand.Command,
                    UninstallCommand = analysisResult.UninstallCommand.Command,
                    DetectionRule = analysisResult.DetectionRules.FirstOrDefault()?.GetDisplayText() ?? "Configure manually"
                };

                        // Update UI fields
                        txtPackageName.Text = analysisResult.ProductName;
                        txtPublisher.Text = analysisResult.Company;
                        txtVersion.Text = analysisResult.ProductVersion;
                        // Shows the detected framework next to the type, for example "EXE
                        // (Unknown)" when framework detection fell back.
                        txtInstallerType.Text = $"EXE ({analysisResult.Framework.FrameworkName})";
                        txtInstallCommand.Text = analysisResult.InstallCommand.Command;
                        txtUninstallCommand.Text = analysisResult.UninstallCommand.Command;
                        txtDetectionRule.Text = analysisResult.DetectionRules.FirstOrDefault()?.GetDisplayText() ?? "Configure manually";

                        Logger.Success("Recommended settings applied");
                        Logger.Info($"Framework detected: {analysisResult.Framework.FrameworkName} (Confidence: {analysisResult.Framework.Confidence})");
                    }
                else
                {
                    // Declining keeps only the path, the type and the name taken from the file
                    // name; the publisher, version and command boxes keep their earlier text, and
                    // Create later copies that text into the package.
                    Logger.Info("Analysis complete - user did not apply recommendations");

                    // Still set basic info from the installer file name
                    var fileName = Path.GetFileNameWithoutExtension(txtInstallerPath.Text);
                    _currentPackage = new PackageInfo
                    {
                        InstallerPath = txtInstallerPath.Text,
                        InstallerType = "EXE",
                        PackageName = fileName
                    };
                    txtPackageName.Text = fileName;
                    txtInstallerType.Text = "EXE";
                }
                }
                finally
                {
                    // Disposed here because a form shown with ShowDialog is not disposed when it
                    // closes.
                    panel?.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Reached on any exception from the analyzer, the defaults above or the panel; the
                // file size below is 0 when the installer file no longer exists.
                Logger.Error($"EXE analysis encountered an error: {ex.Message}");
                Logger.Error($"Stack trace: {ex.StackTrace}");

                // Show partial results panel with comprehensive fallback data
                var fileName = Path.GetFileNameWithoutExtension(txtInstallerPath.Text);

                // The fallback result is filled with low-confidence placeholders, so no field the
                // success path reads is null here either.
                var errorResult = new ExeAnalysisResult
                {
                    FilePath = txtInstallerPath.Text,
                    FileName = Path.GetFileName(txtInstallerPath.Text),
                    ProductName = fileName,
                    Company = "Unknown Publisher",
                    ProductVersion = "Unknown",
                    Description = "Analysis incomplete - manual entry required",
                    FileSize = File.Exists(txtInstallerPath.Text) ? new FileInfo(txtInstallerPath.Text).Length : 0,
                    Framework = new InstallerFrameworkInfo
                    {
                        Framework = InstallerFramework.Unknown,
                        FrameworkName = "Unknown",
                        Confidence = ConfidenceLevel.Low,
                        Notes = "Framework detection failed"
                    },
                    Architecture = Architecture.Unknown,
                    IsSigned = false,
                    InstallCommand = new CommandRecommendation
                    {
                        Command = Path.GetFileName(txtInstallerPath.Text),
                        Confidence = ConfidenceLevel.Low,
                        Notes = "Analysis failed - manual configuration required. Please test the installer manually to determine the correct silent install switches."
                    },
                    UninstallCommand = new CommandRecommendation
                    {
                        Command = "Needs verification",
                        Confidence = ConfidenceLevel.Low,
                        Notes = "Uninstall command must be determined manually after installation."
                    },
                    OverallConfidence = ConfidenceLevel.Low
                };

                errorResult.Warnings.Add("⚠️ Analysis encountered errors - showing partial results");
                errorResult.Warnings.Add($"⚠️ Error details: {ex.Message}");
                errorResult.Notes.Add("Analysis did not complete successfully. Please manually verify all settings before deployment.");
                errorResult.Notes.Add("Recommended: Test the installer manually to determine correct silent install parameters.");

                // Add generic detection rule for manual configuration
                var detectionRuleBuilder = new DetectionRuleBuilder();
                // Rules are built from the fallback result so that the panel can still offer a
                // detection rule to configure by hand.
                errorResult.DetectionRules = detectionRuleBuilder.BuildDetectionRules(errorResult);

                Logger.Info("Displaying analysis results with manual entry required...");

                using (var panel = new AnalysisPanelForm(errorResult))
                {
                    // Accepting here sets version "1.0.0" as a starting value, although the panel
                    // showed "Unknown"; the command and detection rule boxes are left unchanged.
                    if (panel.ShowDialog() == DialogResult.OK && panel.UseRecommendations)
                    {
                        // Apply minimal settings
                        _currentPackage = new PackageInfo
                        {
                            InstallerPath = txtInstallerPath.Text,
                            InstallerType = "EXE",
                            PackageName = fileName,
                            Publisher = "Unknown Publisher",
                            Version = "1.0.0"
                        };
                        txtPackageName.Text = fileName;
                        txtPublisher.Text = "Unknown Publisher";
                        txtVersion.Text = "1.0.0";
                        txtInstallerType.Text = "EXE (Manual Configuration Required)";

                        Logger.Warning("Applied minimal settings - manual configuration required");
                    }
                }
            }
            finally
            {
                // Runs after success, failure and the fallback path alike, and leaves the bar in
                // Blocks style.
                SetControlsEnabled(true);
                progressBar.Style = ProgressBarStyle.Blocks;
            }
        }

        /// <summary>
        /// Checks the inputs and the tool path, copies the text boxes into _currentPackage and
        /// awaits the packaging service; the buttons stay disabled until the finally.
        /// </summary>
        private async void btnCreatePackage_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtInstallerPath.Text))
            {
                MessageBox.Show("Please select an installer file.", "Validation Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (string.IsNullOrWhiteSpace(txtOutputFolder.Text))
            {
                MessageBox.Show("Please select an output folder.", "Validation Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Checked before anything is copied or disabled, so a missing tool changes nothing on
            // the form apart from showing the locator's message.
            var intuneWinAppUtilPath = _intuneWinService.GetIntuneWinAppUtilPath();
            if (string.IsNullOrWhiteSpace(intuneWinAppUtilPath))
            {
                MessageBox.Show(_toolLocator.GetToolLocationMessage(), "IntuneWinAppUtil.exe Not Found",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Text box values overwrite what analysis stored, so edits made by hand take priority;
            // InstallerType is not copied and stays as analysis or a fresh PackageInfo left it.
            _currentPackage.InstallerPath = txtInstallerPath.Text;
            _currentPackage.OutputFolder = txtOutputFolder.Text;
            _currentPackage.PackageName = txtPackageName.Text;
            _currentPackage.Publisher = txtPublisher.Text;
            _currentPackage.Version = txtVersion.Text;
            _currentPackage.InstallCommand = txtInstallCommand.Text;
            _currentPackage.UninstallCommand = txtUninstallCommand.Text;
            _currentPackage.DetectionRule = txtDetectionRule.Text;

            SetControlsEnabled(false);
            progressBar.Style = ProgressBarStyle.Marquee;

            try
            {
                Logger.Info("Starting package creation...");

                // Progress reports are discarded here; anything the service writes through Logger
                // still reaches the log box.
                var progress = new Progress<string>(_ => { });

                // Create prompt callback for large package warnings
                Func<string, bool> promptCallback = (warningMessage) =>
                {
                    // The service passes a warning text to this callback, which returns true only
                    // when the user answers Yes, so No stops the large package.
                    var result = MessageBox.Show(
                        $"{warningMessage}\n\nDo you want to continue?",
                        "Large Package Warning",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning);

                    return result == DialogResult.Yes;
                };

                // On success the output folder stored in the package is shown; a false result
                // points the user to the log, and an exception is caught below.
                var success = await _intuneWinService.CreateIntuneWinPackageAsync(_currentPackage, progress, promptCallback);

                if (success)
                {
                    MessageBox.Show(
                        $"Package created successfully!\n\nOutput location:\n{_currentPackage.OutputFolder}",
                        "Success",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show(
                        "Package creation failed. Please check the logs for details.",
                        "Error",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                Logger.Error($"Unexpected error: {ex.Message}");
                MessageBox.Show(
                    $"An unexpected error occurred:\n\n{ex.Message}",
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            finally
            {
                // Restores the bar and the buttons whether packaging succeeded, failed or threw.
                progressBar.Style = ProgressBarStyle.Continuous;
                SetControlsEnabled(true);
            }
        }

        /// <summary>
        /// Empties every visible text box and the log, and starts a new empty package so that
        /// values from an earlier analysis are not carried into the next create.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            txtInstallerPath.Clear();
            txtOutputFolder.Clear();
            txtPackageName.Clear();
            txtPublisher.Clear();
            txtVersion.Clear();
            txtInstallerType.Clear();
            txtInstallCommand.Clear();
            txtUninstallCommand.Clear();
            txtDetectionRule.Clear();
            txtLogs.Clear();
            _currentPackage = new PackageInfo();
            Logger.Info("Form cleared");
        }

        /// <summary>
        /// Also reached from the self-test handler. The service refresh comes after the save so
        /// that the service reads the path just stored by the shared locator.
        /// </summary>
        private void configureIntuneWinAppUtilPathToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using var openFileDialog = new OpenFileDialog
            {
                Title = "Select IntuneWinAppUtil.exe",
                Filter = "IntuneWinAppUtil.exe|IntuneWinAppUtil.exe|Executable Files (*.exe)|*.exe|All Files (*.*)|*.*",
                FilterIndex = 1,
                CheckFileExists = true,
                FileName = "IntuneWinAppUtil.exe"
            };

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                _toolLocator.SaveToolPath(openFileDialog.FileName);
                _intuneWinService.RefreshToolPath();
                Logger.Success($"Custom IntuneWinAppUtil.exe path configured: {openFileDialog.FileName}");
                MessageBox.Show(
                    $"IntuneWinAppUtil.exe path configured:\n\n{openFileDialog.FileName}\n\nThis custom path will be used instead of the bundled version.",
                    "Configuration Saved",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Application.Exit closes all open forms, which raises OnFormClosing on this one.
            Application.Exit();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show(
                "DeployForge v1.0\n\n" +
                "An internal IT admin tool for packaging MSI and EXE installers\n" +
                "into .intunewin files for Microsoft Intune Win32 app deployment.\n\n" +
                "Built with .NET 10 and Windows Forms\n\n" +
                "─────────────────────────────────\n\n" +
                "Contact Information:\n\n" +
                "Phone/Text/SMS: (555) 010-0100\n" +
                "Email: info@vendor.example",
                "About DeployForge",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
        }

        /// <summary>
        /// Shows the summary, with a warning icon when any test failed, then offers path
        /// configuration only when the tool itself was not found.
        /// </summary>
        private void runSelfTestToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Logger.Info("User initiated self-test");

            var testResult = _selfTestService.RunAllTests();

            MessageBox.Show(
                testResult.GetSummary(),
                "Self-Test Results",
                MessageBoxButtons.OK,
                testResult.AllTestsPassed ? MessageBoxIcon.Information : MessageBoxIcon.Warning);

            // If tool is missing, offer to configure it
            if (!testResult.ToolExists)
            {
                var result = MessageBox.Show(
                    "IntuneWinAppUtil.exe was not found.\n\nWould you like to configure a custom path now?",
                    "Configure Tool Path",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);

                if (result == DialogResult.Yes)
                {
                    // Calls the menu handler directly, passing along this handler's sender and
                    // event arguments, which that handler does not use.
                    configureIntuneWinAppUtilPathToolStripMenuItem_Click(sender, e);
                }
            }
        }

        /// <summary>
        /// Only the five action buttons are toggled; text boxes and menu items stay usable while
        /// work runs.
        /// </summary>
        private void SetControlsEnabled(bool enabled)
        {
            btnBrowseInstaller.Enabled = enabled;
            btnBrowseOutput.Enabled = enabled;
            btnAnalyze.Enabled = enabled;
            btnCreatePackage.Enabled = enabled;
            btnClear.Enabled = enabled;
        }

        /// <summary>
        /// Removes the Logger subscription so that a message raised after closing does not try to
        /// write to this form's disposed log box.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            Logger.LogMessage -= OnLogMessage;
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Releases the components container only when called with disposing true, then lets the
        /// base form release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds all controls in code: layout is suspended while positions, sizes and tab order
        /// are set, then resumed once at the end. The installer path and type boxes are read-only,
        /// so only the browse dialog and analysis fill them, while the output folder box also
        /// accepts typed paths. The hidden source folder row has the same coordinates as the output
        /// folder row. Click handlers and menu items are wired here, and the window has a fixed
        /// border with maximize turned off.
        /// </summary>
        private void InitializeComponent()
        {
            lblTitle = new Label();
            grpInstallerInfo = new GroupBox();
            btnBrowseInstaller = new Button();
            txtInstallerPath = new TextBox();
            lblInstallerPath = new Label();
            txtSourceFolder = new TextBox();
            lblSourceFolder = new Label();
            btnBrowseOutput = new Button();
            txtOutputFolder = new TextBox();
            lblOutputFolder = new Label();
            grpPackageDetails = new GroupBox();
            txtInstallerType = new TextBox();
            lblInstallerType = new Label();
            txtVersion = new TextBox();
            lblVersion = new Label();
            txtPublisher = new TextBox();
            lblPublisher = new Label();
            txtPackageName = new TextBox();
            lblPackageName = new Label();
            grpCommands = new GroupBox();
            txtDetectionRule = new TextBox();
            lblDetectionRule = new Label();
            txtUninstallCommand = new TextBox();
            lblUninstallCommand = new Label();
            txtInstallCommand = new TextBox();
            lblInstallCommand = new Label();
            grpActions = new GroupBox();
            btnClear = new Button();
            btnCreatePackage = new Button();
            btnAnalyze = new Button();
            progressBar = new ProgressBar();
            grpLogs = new GroupBox();
            txtLogs = new TextBox();
            menuStrip = new MenuStrip();
            fileToolStripMenuItem = new ToolStripMenuItem();
            configureIntuneWinAppUtilPathToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            exitToolStripMenuItem = new ToolStripMenuItem();
            toolsToolStripMenuItem = new ToolStripMenuItem();
            runSelfTestToolStripMenuItem = new ToolStripMenuItem();
            helpToolStripMenuItem = new ToolStripMenuItem();
            aboutToolStripMenuItem = new ToolStripMenuItem();
            grpInstallerInfo.SuspendLayout();
            grpPackageDetails.SuspendLayout();
            grpCommands.SuspendLayout();
            grpActions.SuspendLayout();
            grpLogs.SuspendLayout();
            menuStrip.SuspendLayout();
            SuspendLayout();
            //
            // lblTitle
            //
            lblTitle.AutoSize = true;
            lblTitle.Font = new System.Drawing.Font("Segoe UI", 18F, System.Drawing.FontStyle.Bold);
            lblTitle.Location = new System.Drawing.Point(12, 30);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new System.Drawing.Size(155, 32);
            lblTitle.TabIndex = 0;
            lblTitle.Text = "DeployForge";
            //
            // grpInstallerInfo
            //
            grpInstallerInfo.Controls.Add(btnBrowseInstaller);
            grpInstallerInfo.Controls.Add(txtInstallerPath);
            grpInstallerInfo.Controls.Add(lblInstallerPath);
            grpInstallerInfo.Controls.Add(txtSourceFolder);
            grpInstallerInfo.Controls.Add(lblSourceFolder);
            grpInstallerInfo.Controls.Add(btnBrowseOutput);
            grpInstallerInfo.Controls.Add(txtOutputFolder);
            grpInstallerInfo.Controls.Add(lblOutputFolder);
            grpInstallerInfo.Location = new System.Drawing.Point(12, 70);
            grpInstallerInfo.Name = "grpInstallerInfo";
            grpInstallerInfo.Size = new System.Drawing.Size(760, 95);
            grpInstallerInfo.TabIndex = 1;
            grpInstallerInfo.TabStop = false;
            grpInstallerInfo.Text = "Installer Information";
            //
            // btnBrowseInstaller
            //
            btnBrowseInstaller.Location = new System.Drawing.Point(650, 25);
            btnBrowseInstaller.Name = "btnBrowseInstaller";
            btnBrowseInstaller.Size = new System.Drawing.Size(90, 23);
            btnBrowseInstaller.TabIndex = 7;
            btnBrowseInstaller.Text = "Browse...";
            btnBrowseInstaller.UseVisualStyleBackColor = true;
            btnBrowseInstaller.Click += btnBrowseInstaller_Click;
            //
            // txtInstallerPath
            //
            txtInstallerPath.Location = new System.Drawing.Point(120, 25);
            txtInstallerPath.Name = "txtInstallerPath";
            txtInstallerPath.ReadOnly = true;
            txtInstallerPath.Size = new System.Drawing.Size(520, 23);
            txtInstallerPath.TabIndex = 6;
            //
            // lblInstallerPath
            //
            lblInstallerPath.AutoSize = true;
            lblInstallerPath.Location = new System.Drawing.Point(15, 28);
            lblInstallerPath.Name = "lblInstallerPath";
            lblInstallerPath.Size = new System.Drawing.Size(77, 15);
            lblInstallerPath.TabIndex = 5;
            lblInstallerPath.Text = "Installer File:";
            //
            // txtSourceFolder
            //
            txtSourceFolder.Location = new System.Drawing.Point(120, 60);
            txtSourceFolder.Name = "txtSourceFolder";
            txtSourceFolder.ReadOnly = true;
            txtSourceFolder.Size = new System.Drawing.Size(520, 23);
            txtSourceFolder.TabIndex = 4;
            txtSourceFolder.Visible = false;
            //
            // lblSourceFolder
            //
            lblSourceFolder.AutoSize = true;
            lblSourceFolder.Location = new System.Drawing.Point(15, 63);
            lblSourceFolder.Name = "lblSourceFolder";
            lblSourceFolder.Size = new System.Drawing.Size(87, 15);
            lblSourceFolder.TabIndex = 3;
            lblSourceFolder.Text = "Source Folder:";
            lblSourceFolder.Visible = false;
            //
            // btnBrowseOutput
            //
            btnBrowseOutput.Location = new System.Drawing.Point(650, 60);
            btnBrowseOutput.Name = "btnBrowseOutput";
            btnBrowseOutput.Size = new System.Drawing.Size(90, 23);
            btnBrowseOutput.TabIndex = 2;
            btnBrowseOutput.Text = "Browse...";
            btnBrowseOutput.UseVisualStyleBackColor = true;
            btnBrowseOutput.Click += btnBrowseOutput_Click;
            //
            // txtOutputFolder
            //
            txtOutputFolder.Location = new System.Drawing.Point(120, 60);
            txtOutputFolder.Name = "txtOutputFolder";
            txtOutputFolder.Size = new System.Drawing.Size(520, 23);
            txtOutputFolder.TabIndex = 1;
            //
            // lblOutputFolder
            //
            lblOutputFolder.AutoSize = true;
            lblOutputFolder.Location = new System.Drawing.Point(15, 63);
            lblOutputFolder.Name = "lblOutputFolder";
            lblOutputFolder.Size = new System.Drawing.Size(90, 15);
            lblOutputFolder.TabIndex = 0;
            lblOutputFolder.Text = "Output Folder:";
            //
            // grpPackageDetails
            //
            grpPackageDetails.Controls.Add(txtInstallerType);
            grpPackageDetails.Controls.Add(lblInstallerType);
            grpPackageDetails.Controls.Add(txtVersion);
            grpPackageDetails.Controls.Add(lblVersion);
            grpPackageDetails.Controls.Add(txtPublisher);
            grpPackageDetails.Controls.Add(lblPublisher);
            grpPackageDetails.Controls.Add(txtPackageName);
            grpPackageDetails.Controls.Add(lblPackageName);
            grpPackageDetails.Location = new System.Drawing.Point(12, 175);
            grpPackageDetails.Name = "grpPackageDetails";
            grpPackageDetails.Size = new System.Drawing.Size(760, 130);
            grpPackageDetails.TabIndex = 2;
            grpPackageDetails.TabStop = false;
            grpPackageDetails.Text = "Package Details";
            //
            // txtInstallerType
            //
            txtInstallerType.Location = new System.Drawing.Point(570, 25);
            txtInstallerType.Name = "txtInstallerType";
            txtInstallerType.ReadOnly = true;
            txtInstallerType.Size = new System.Drawing.Size(170, 23);
            txtInstallerType.TabIndex = 7;
            //
            // lblInstallerType
            //
            lblInstallerType.AutoSize = true;
            lblInstallerType.Location = new System.Drawing.Point(470, 28);
            lblInstallerType.Name = "lblInstallerType";
            lblInstallerType.Size = new System.Drawing.Size(82, 15);
            lblInstallerType.TabIndex = 6;
            lblInstallerType.Text = "Installer Type:";
            //
            // txtVersion
            //
            txtVersion.Location = new System.Drawing.Point(120, 95);
            txtVersion.Name = "txtVersion";
            txtVersion.Size = new System.Drawing.Size(620, 23);
            txtVersion.TabIndex = 5;
            //
            // lblVersion
            //
            lblVersion.AutoSize = true;
            lblVersion.Location = new System.Drawing.Point(15, 98);
            lblVersion.Name = "lblVersion";
            lblVersion.Size = new System.Drawing.Size(51, 15);
            lblVersion.TabIndex = 4;
            lblVersion.Text = "Version:";
            //
            // txtPublisher
            //
            txtPublisher.Location = new System.Drawing.Point(120, 60);
            txtPublisher.Name = "txtPublisher";
            txtPublisher.Size = new System.Drawing.Size(620, 23);
            txtPublisher.TabIndex = 3;
            //
            // lblPublisher
            //
            lblPublisher.AutoSize = true;
            lblPublisher.Location = new System.Drawing.Point(15, 63);
            lblPublisher.Name = "lblPublisher";
            lblPublisher.Size = new System.Drawing.Size(61, 15);
            lblPublisher.TabIndex = 2;
            lblPublisher.Text = "Publisher:";
            //
            // txtPackageName
            //
            txtPackageName.Location = new System.Drawing.Point(120, 25);
            txtPackageName.Name = "txtPackageName";
            txtPackageName.Size = new System.Drawing.Size(330, 23);
            txtPackageName.TabIndex = 1;
            //
            // lblPackageName
            //
            lblPackageName.AutoSize = true;
            lblPackageName.Location = new System.Drawing.Point(15, 28);
            lblPackageName.Name = "lblPackageName";
            lblPackageName.Size = new System.Drawing.Size(92, 15);
            lblPackageName.TabIndex = 0;
            lblPackageName.Text = "Package Name:";
            //
            // grpCommands
            //
            grpCommands.Controls.Add(txtDetectionRule);
            grpCommands.Controls.Add(lblDetectionRule);
            grpCommands.Controls.Add(txtUninstallCommand);
            grpCommands.Controls.Add(lblUninstallCommand);
            grpCommands.Controls.Add(txtInstallCommand);
            grpCommands.Controls.Add(lblInstallCommand);
            grpCommands.Location = new System.Drawing.Point(12, 315);
            grpCommands.Name = "grpCommands";
            grpCommands.Size = new System.Drawing.Size(760, 130);
            grpCommands.TabIndex = 3;
            grpCommands.TabStop = false;
            grpCommands.Text = "Commands && Detection";
            //
            // txtDetectionRule
            //
            txtDetectionRule.Location = new System.Drawing.Point(140, 95);
            txtDetectionRule.Name = "txtDetectionRule";
            txtDetectionRule.Size = new System.Drawing.Size(600, 23);
            txtDetectionRule.TabIndex = 5;
            //
            // lblDetectionRule
            //
            lblDetectionRule.AutoSize = true;
            lblDetectionRule.Location = new System.Drawing.Point(15, 98);
            lblDetectionRule.Name = "lblDetectionRule";
            lblDetectionRule.Size = new System.Drawing.Size(90, 15);
            lblDetectionRule.TabIndex = 4;
            lblDetectionRule.Text = "Detection Rule:";
            //
            // txtUninstallCommand
            //
            txtUninstallCommand.Location = new System.Drawing.Point(140, 60);
            txtUninstallCommand.Name = "txtUninstallCommand";
            txtUninstallCommand.Size = new System.Drawing.Size(600, 23);
            txtUninstallCommand.TabIndex = 3;
            //
            // lblUninstallCommand
            //
            lblUninstallCommand.AutoSize = true;
            lblUninstallCommand.Location = new System.Drawing.Point(15, 63);
            lblUninstallCommand.Name = "lblUninstallCommand";
            lblUninstallCommand.Size = new System.Drawing.Size(122, 15);
            lblUninstallCommand.TabIndex = 2;
            lblUninstallCommand.Text = "Uninstall Command:";
            //
            // txtInstallCommand
            //
            txtInstallCommand.Location = new System.Drawing.Point(140, 25);
            txtInstallCommand.Name = "txtInstallCommand";
            txtInstallCommand.Size = new System.Drawing.Size(600, 23);
            txtInstallCommand.TabIndex = 1;
            //
            // lblInstallCommand
            //
            lblInstallCommand.AutoSize = true;
            lblInstallCommand.Location = new System.Drawing.Point(15, 28);
            lblInstallCommand.Name = "lblInstallCommand";
            lblInstallCommand.Size = new System.Drawing.Size(107, 15);
            lblInstallCommand.TabIndex = 0;
            lblInstallCommand.Text = "Install Command:";
            //
            // grpActions
            //
            grpActions.Controls.Add(btnClear);
            grpActions.Controls.Add(btnCreatePackage);
            grpActions.Controls.Add(btnAnalyze);
            grpActions.Controls.Add(progressBar);
            grpActions.Location = new System.Drawing.Point(12, 455);
            grpActions.Name = "grpActions";
            grpActions.Size = new System.Drawing.Size(760, 90);
            grpActions.TabIndex = 4;
            grpActions.TabStop = false;
            grpActions.Text = "Actions";
            //
            // btnClear
            //
            btnClear.Location = new System.Drawing.Point(450, 25);
            btnClear.Name = "btnClear";
            btnClear.Size = new System.Drawing.Size(120, 30);
            btnClear.TabIndex = 3;
            btnClear.Text = "Clear";
            btnClear.UseVisualStyleBackColor = true;
            btnClear.Click += btnClear_Click;
            //
            // btnCreatePackage
            //
            btnCreatePackage.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            btnCreatePackage.Location = new System.Drawing.Point(180, 25);
            btnCreatePackage.Name = "btnCreatePackage";
            btnCreatePackage.Size = new System.Drawing.Size(150, 30);
            btnCreatePackage.TabIndex = 2;
            btnCreatePackage.Text = "Create .intunewin";
            btnCreatePackage.UseVisualStyleBackColor = true;
            btnCreatePackage.Click += btnCreatePackage_Click;
            //
            // btnAnalyze
            //
            btnAnalyze.Location = new System.Drawing.Point(20, 25);
            btnAnalyze.Name = "btnAnalyze";
            btnAnalyze.Size = new System.Drawing.Size(140, 30);
            btnAnalyze.TabIndex = 1;
            btnAnalyze.Text = "Analyze Installer";
            btnAnalyze.UseVisualStyleBackColor = true;
            btnAnalyze.Click += btnAnalyze_Click;
            //
            // progressBar
            //
            progressBar.Location = new System.Drawing.Point(20, 60);
            progressBar.Name = "progressBar";
            progressBar.Size = new System.Drawing.Size(720, 20);
            progressBar.TabIndex = 0;
            //
            // grpLogs
            //
            grpLogs.Controls.Add(txtLogs);
            grpLogs.Location = new System.Drawing.Point(12, 555);
            grpLogs.Name = "grpLogs";
            grpLogs.Size = new System.Drawing.Size(760, 150);
            grpLogs.TabIndex = 5;
            grpLogs.TabStop = false;
            grpLogs.Text = "Logs";
            //
            // txtLogs
            //
            txtLogs.BackColor = System.Drawing.Color.Black;
            txtLogs.Font = new System.Drawing.Font("Consolas", 9F);
            txtLogs.ForeColor = System.Drawing.Color.LightGreen;
            txtLogs.Location = new System.Drawing.Point(15, 20);
            txtLogs.Multiline = true;
            txtLogs.Name = "txtLogs";
            txtLogs.ReadOnly = true;
            txtLogs.ScrollBars = ScrollBars.Vertical;
            txtLogs.Size = new System.Drawing.Size(730, 120);
            txtLogs.TabIndex = 0;
            //
            // menuStrip
            //
            menuStrip.Items.AddRange(new ToolStripItem[] { fileToolStripMenuItem, toolsToolStripMenuItem, helpToolStripMenuItem });
            menuStrip.Location = new System.Drawing.Point(0, 0);
            menuStrip.Name = "menuStrip";
            menuStrip.Size = new System.Drawing.Size(784, 24);
            menuStrip.TabIndex = 6;
            menuStrip.Text = "menuStrip1";
            //
            // fileToolStripMenuItem
            //
            fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { configureIntuneWinAppUtilPathToolStripMenuItem, toolStripSeparator1, exitToolStripMenuItem });
            fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            fileToolStripMenuItem.Text = "File";
            //
            // configureIntuneWinAppUtilPathToolStripMenuItem
            //
            configureIntuneWinAppUtilPathToolStripMenuItem.Name = "configureIntuneWinAppUtilPathToolStripMenuItem";
            configureIntuneWinAppUtilPathToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            configureIntuneWinAppUtilPathToolStripMenuItem.Text = "Configure IntuneWinAppUtil.exe Path...";
            configureIntuneWinAppUtilPathToolStripMenuItem.Click += configureIntuneWinAppUtilPathToolStripMenuItem_Click;
            //
            // toolStripSeparator1
            //
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(267, 6);
            //
            // exitToolStripMenuItem
            //
            exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            exitToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            exitToolStripMenuItem.Text = "Exit";
            exitToolStripMenuItem.Click += exitToolStripMenuItem_Click;
            //
            // toolsToolStripMenuItem
            //
            toolsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { runSelfTestToolStripMenuItem });
            toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            toolsToolStripMenuItem.Size = new System.Drawing.Size(46, 20);
            toolsToolStripMenuItem.Text = "Tools";
            //
            // runSelfTestToolStripMenuItem
            //
            runSelfTestToolStripMenuItem.Name = "runSelfTestToolStripMenuItem";
            runSelfTestToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
            runSelfTestToolStripMenuItem.Text = "Run Self-Test...";
            runSelfTestToolStripMenuItem.Click += runSelfTestToolStripMenuItem_Click;
            //
            // helpToolStripMenuItem
            //
            helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { aboutToolStripMenuItem });
            helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            helpToolStripMenuItem.Text = "Help";
            //
            // aboutToolStripMenuItem
            //
            aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            aboutToolStripMenuItem.Size = new System.Drawing.Size(116, 22);
            aboutToolStripMenuItem.Text = "About...";
            aboutToolStripMenuItem.Click += aboutToolStripMenuItem_Click;
            //
            // MainForm
            //
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(784, 716);
            Controls.Add(grpLogs);
            Controls.Add(grpActions);
            Controls.Add(grpCommands);
            Controls.Add(grpPackageDetails);
            Controls.Add(grpInstallerInfo);
            Controls.Add(lblTitle);
            Controls.Add(menuStrip);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MainMenuStrip = menuStrip;
            MaximizeBox = false;
            Name = "MainForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "DeployForge - Intune Win32 Package Creator";
            grpInstallerInfo.ResumeLayout(false);
            grpInstallerInfo.PerformLayout();
            grpPackageDetails.ResumeLayout(false);
            grpPackageDetails.PerformLayout();
            grpCommands.ResumeLayout(false);
            grpCommands.PerformLayout();
            grpActions.ResumeLayout(false);
            grpLogs.ResumeLayout(false);
            grpLogs.PerformLayout();
            menuStrip.ResumeLayout(false);
            menuStrip.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
