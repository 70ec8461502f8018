using System;
using System.Drawing;
using System.Windows.Forms;

namespace DeployForge.Forms;

partial class AnalysisPanelForm
{
    private System.ComponentModel.IContainer components = null;
    private TabControl tabControl;
    private TabPage tabApplication;
    private TabPage tabCommands;
    private TabPage tabDetection;
    private TabPage tabDeployment;
    private TabPage tabSummary;
    private TabPage tabIntuneDeployment;
    private Panel panelBottom;
    private Label lblOverallConfidence;
    private Button btnUseRecommendations;
    private Button btnClose;
    private TextBox txtApplicationInfo;
    private GroupBox grpInstall;
    private Label lblInstallCmd;
    private TextBox txtInstallCommand;
    private TextBox txtInstallNotes;
    private Label lblInstallConfidence;
    private GroupBox grpUninstall;
    private Label lblUninstallConfidence;
    private TextBox txtUninstallNotes;
    private TextBox txtUninstallCommand;
    private Label lblUninstallCmd;
    private TextBox txtDetectionInfo;
    private TextBox txtDeploymentInfo;
    private TextBox txtSummary;
    private Button btnCopyToClipboard;
    private Button btnExportJson;
    private Button btnExportMarkdown;
    private TextBox txtIntuneDeployment;
    private Panel panelIntuneButtons;
    private Button btnCopyInstallCommand;
    private Button btnCopyUninstallCommand;
    private Button btnCopyDetectionRule;
    private Button btnCopyEntireConfig;
    private Button btnExportIntuneConfig;
    private Button btnCopyProductCode;
    private TabPage tabVerification;
    private Button btnVerifyInstallation;
    private GroupBox grpVerificationResults;
    private TextBox txtVerificationInfo;
    private Panel panelVerificationButtons;
    private Button btnCopyVerifiedDetectionRule;
    private Button btnCopyVerifiedUninstallCommand;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.tabControl = new TabControl();
        this.tabApplication = new TabPage();
        this.txtApplicationInfo = new TextBox();
        this.tabCommands = new TabPage();
        this.grpUninstall = new GroupBox();
        this.lblUninstallConfidence = new Label();
        this.txtUninstallNotes = new TextBox();
        this.txtUninstallCommand = new TextBox();
        this.lblUninstallCmd = new Label();
        this.grpInstall = new GroupBox();
        this.lblInstallConfidence = new Label();
        this.txtInstallNotes = new TextBox();
        this.txtInstallCommand = new TextBox();
        this.lblInstallCmd = new Label();
        this.tabDetection = new TabPage();
        this.txtDetectionInfo = new TextBox();
        this.tabDeployment = new TabPage();
        this.txtDeploymentInfo = new TextBox();
        this.tabSummary = new TabPage();
        this.btnExportMarkdown = new Button();
        this.btnExportJson = new Button();
        this.btnCopyToClipboard = new Button();
        this.txtSummary = new TextBox();
        this.tabVerification = new TabPage();
        this.grpVerificationResults = new GroupBox();
        this.txtVerificationInfo = new TextBox();
        this.panelVerificationButtons = new Panel();
        this.btnCopyVerifiedDetectionRule = new Button();
        this.btnCopyVerifiedUninstallCommand = new Button();
        this.btnVerifyInstallation = new Button();
        this.tabIntuneDeployment = new TabPage();
        this.panelIntuneButtons = new Panel();
        this.btnExportIntuneConfig = new Button();
        this.btnCopyEntireConfig = new Button();
        this.btnCopyDetectionRule = new Button();
        this.btnCopyUninstallCommand = new Button();
        this.btnCopyInstallCommand = new Button();
        this.btnCopyProductCode = new Button();
        this.txtIntuneDeployment = new TextBox();
        this.panelBottom = new Panel();
        this.btnClose = new Button();
        this.btnUseRecommendations = new Button();
        this.lblOverallConfidence = new Label();
        this.tabControl.SuspendLayout();
        this.tabApplication.SuspendLayout();
        this.tabCommands.SuspendLayout();
        this.grpUninstall.SuspendLayout();
        this.grpInstall.SuspendLayout();
        this.tabDetection.SuspendLayout();
        this.tabDeployment.SuspendLayout();
        this.tabSummary.SuspendLayout();
        this.tabVerification.SuspendLayout();
        this.grpVerificationResults.SuspendLayout();
        this.panelVerificationButtons.SuspendLayout();
        this.tabIntuneDeployment.SuspendLayout();
        this.panelIntuneButtons.SuspendLayout();
        this.panelBottom.SuspendLayout();
        this.SuspendLayout();

        // tabControl
        this.tabControl.Controls.Add(this.tabApplication);
        this.tabControl.Controls.Add(this.tabCommands);
        this.tabControl.Controls.Add(this.tabDetection);
        this.tabControl.Controls.Add(this.tabDeployment);
        this.tabControl.Controls.Add(this.tabVerification);
        this.tabControl.Controls.Add(this.tabSummary);
        this.tabControl.Controls.Add(this.tabIntuneDeployment);
        this.tabControl.Dock = DockStyle.Fill;
        this.tabControl.Location = new Point(0, 0);
        this.tabControl.Name = "tabControl";
        this.tabControl.SelectedIndex = 0;
        this.tabControl.Size = new Size(900, 550);
        this.tabControl.TabIndex = 0;

        // tabApplication
        this.tabApplication.Controls.Add(this.txtApplicationInfo);
        this.tabApplication.Location = new Point(4, 24);
        this.tabApplication.Name = "tabApplication";
        this.tabApplication.Padding = new Padding(3);
        this.tabApplication.Size = new Size(892, 522);
        this.tabApplication.TabIndex = 0;
        this.tabApplication.Text = "Application";
        this.tabApplication.UseVisualStyleBackColor = true;

        // txtApplicationInfo
        this.txtApplicationInfo.Dock = DockStyle.Fill;
        this.txtApplicationInfo.Font = new Font("Consolas", 9.75F, FontStyle.Regular, GraphicsUnit.Point);
        this.txtApplicationInfo.Location = new Point(3, 3);
        this.txtApplicationInfo.Multiline = true;
        this.txtApplicationInfo.Name = "txtApplicationInfo";
        this.txtApplicationInfo.ReadOnly = true;
        this.txtApplicationInfo.ScrollBars = ScrollBars.Vertical;
        this.txtApplicationInfo.Size = new Size(886, 516);
        this.txtApplicationInfo.TabIndex = 0;

        // tabCommands
        this.tabCommands.Controls.Add(this.grpUninstall);
        this.tabCommands.Controls.Add(this.grpInstall);
        this.tabCommands.Location = new Point(4, 24);
        this.tabCommands.Name = "tabCommands";
        this.tabCommands.Padding = new Padding(3);
        this.tabCommands.Size = new Size(892, 522);
        this.tabCommands.TabIndex = 1;
        this.tabCommands.Text = "Commands";
        this.tabCommands.UseVisualStyleBackColor = true;

        // grpUninstall
        this.grpUninstall.Controls.Add(this.lblUninstallConfidence);
        this.grpUninstall.Controls.Add(this.txtUninstallNotes);
        this.grpUninstall.Controls.Add(this.txtUninstallCommand);
        this.grpUninstall.Controls.Add(this.lblUninstallCmd);
        this.grpUninstall.Location = new Point(15, 270);
        this.grpUninstall.Name = "grpUninstall";
        this.grpUninstall.Size = new Size(862, 240);
        this.grpUninstall.TabIndex = 1;
        this.grpUninstall.TabStop = false;
        this.grpUninstall.Text = "Recommended Uninstall Command";

        // lblUninstallConfidence
        this.lblUninstallConfidence.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
        this.lblUninstallConfidence.Location = new Point(15, 205);
        this.lblUninstallConfidence.Name = "lblUninstallConfidence";
        this.lblUninstallConfidence.Size = new Size(832, 23);
        this.lblUninstallConfidence.TabIndex = 3;
        this.lblUninstallConfidence.Text = "🟢 High Confidence";

        // txtUninstallNotes
        this.txtUninstallNotes.Location = new Point(15, 85);
        this.txtUninstallNotes.Multiline = true;
        this.txtUninstallNotes.Name = "txtUninstallNotes";
        this.txtUninstallNotes.ReadOnly = true;
        this.txtUninstallNotes.ScrollBars = ScrollBars.Vertical;
        this.txtUninstallNotes.Size = new Size(832, 110);
        this.txtUninstallNotes.TabIndex = 2;

        // txtUninstallCommand
        this.txtUninstallCommand.Font = new Font("Consolas", 10F, FontStyle.Regular, GraphicsUnit.Point);
        this.txtUninstallCommand.Location = new Point(15, 50);
        this.txtUninstallCommand.Name = "txtUninstallCommand";
        this.txtUninstallCommand.ReadOnly = true;
        this.txtUninstallCommand.Size = new Size(832, 23);
        this.txtUninstallCommand.TabIndex = 1;

        // lblUninstallCmd
        this.lblUninstallCmd.AutoSize = true;
        this.lblUninstallCmd.Location = new Point(15, 30);
        this.lblUninstallCmd.Name = "lblUninstallCmd";
        this.lblUninstallCmd.Size = new Size(67, 15);
        this.lblUninstallCmd.TabIndex = 0;
        this.lblUninstallCmd.Text = "Command:";

        // grpInstall
        this.grpInstall.Controls.Add(this.lblInstallConfidence);
        this.grpInstall.Controls.Add(this.txtInstallNotes);
        this.grpInstall.Controls.Add(this.txtInstallCommand);
        this.grpInstall.Controls.Add(this.lblInstallCmd);
        this.grpInstall.Location = new Point(15, 15);
        this.grpInstall.Name = "grpInstall";
        this.grpInstall.Size = new Size(862, 240);
        this.grpInstall.TabIndex = 0;
        this.grpInstall.TabStop = false;
        this.grpInstall.Text = "Recommended Install Command";

        // lblInstallConfidence
        this.lblInstallConfidence.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
        this.lblInstallConfidence.Location = new Point(15, 205);
        this.lblInstallConfidence.Name = "lblInstallConfidence";
        this.lblInstallConfidence.Size = new Size(832, 23);
        this.lblInstallConfidence.TabIndex = 3;
        this.lblInstallConfidence.Text = "🟢 High Confidence";

        // txtInstallNotes
        this.txtInstallNotes.Location = new Point(15, 85);
        this.txtInstallNotes.Multiline = true;
        this.txtInstallNotes.Name = "txtInstallNotes";
        this.txtInstallNotes.ReadOnly = true;
        this.txtInstallNotes.ScrollBars = ScrollBars.Vertical;
        this.txtInstallNotes.Size = new Size(832, 110);
        this.txtInstallNotes.TabIndex = 2;

        // txtInstallCommand
        this.txtInstallCommand.Font = new Font("Consolas", 10F, FontStyle.Regular, GraphicsUnit.Point);
        this.txtInstallCommand.Location = new Point(15, 50);
        this.txtInstallCommand.Name = "txtInstallCommand";
        this.txtInstallCommand.ReadOnly = true;
        this.txtInstallCommand.Size = new Size(832, 23);
        this.txtInstallCommand.TabIndex = 1;

        // lblInstallCmd
        this.lblInstallCmd.AutoSize = true;
        this.lblInstallCmd.Location = new Point(15, 30);
        this.lblInstallCmd.Name = "lblInstallCmd";
        this.lblInstallCmd.Size = new Size(67, 15);
        this.lblInstallCmd.TabIndex = 0;
        this.lblInstallCmd.Text = "Command:";

        // tabDetection
        this.tabDetection.Controls.Add(this.txtDetectionInfo);
        this.tabDetection.Location = new Point(4, 24);
        this.tabDetection.Name = "tabDetection";
        this.tabDetection.Size = new Size(892, 522);
        this.tabDetection.TabIndex = 2;
        this.tabDetection.Text = "Detection";
        this.tabDetection.UseVisualStyleBackColor = true;

        // txtDetectionInfo
        this.txtDetectionInfo.Dock = DockStyle.Fill;
        this.txtDetectionInfo.Font = new Font("Consolas", 9.75F, FontStyle.Regular, GraphicsUnit.Point);
        this.txtDetectionInfo.Location = new Point(0, 0);
        this.txtDetectionInfo.Multiline = true;
        this.txtDetectionInfo.Name = "txtDetectionInfo";
        this.txtDetectionInfo.ReadOnly = true;
        this.txtDetectionInfo.ScrollBars = ScrollBars.Vertical;
        this.txtDetectionInfo.Size = new Size(892, 522);
        this.txtDetectionInfo.TabIndex = 0;

        // tabDeployment
        this.tabDeployment.Controls.Add(this.txtDeploymentInfo);
        this.tabDeployment.Location = new Point(4, 24);
        this.tabDeployment.Name = "tabDeployment";
        this.tabDeployment.Size = new Size(892, 522);
        this.tabDeployment.TabIndex = 3;
        this.tabDeployment.Text = "Deployment";
        this.tabDeployment.UseVisualStyleBackColor = true;

        // txtDeploymentInfo
        this.txtDeploymentInfo.Dock = DockStyle.Fill;
        this.txtDeploymentInfo.Font = new Font("Consolas", 9.75F, FontStyle.Regular, GraphicsUnit.Point);
        this.txtDeploymentInfo.Location = new Point(0, 0);
        this.txtDeploymentInfo.Multiline = true;
        this.txtDeploymentInfo.Name = "txtDeploymentInfo";
        this.txtDeploymentInfo.ReadOnly = true;
        this.txtDeploymentInfo.ScrollBars = ScrollBars.Vertical;
        this.txtDeploymentInfo.Size = new Size(892, 522);
        this.txtDeploymentInfo.TabIndex = 0;

        // tabVerification
        this.tabVerification.Controls.Add(this.grpVerificationResults);
        this.tabVerification.Controls.Add(this.btnVerifyInstallation);
        this.tabVerification.Location = new Point(4, 24);
        this.tabVerification.Name = "tabVerification";
        this.tabVerification.Size = new Size(892, 522);
        this.tabVerification.TabIndex = 6;
        this.tabVerification.Text = "Verify Installation";
        this.tabVerification.UseVisualStyleBackColor = true;

        // btnVerifyInstallation
        this.btnVerifyInstallation.Font = new Font("Segoe UI", 10F, FontStyle.Bold, GraphicsUnit.Point);
        this.btnVerifyInstallation.Location = new Point(15, 15);
        this.btnVerifyInstallation.Name = "btnVerifyInstallation";
        this.btnVerifyInstallation.Size = new Size(250, 40);
        this.btnVerifyInstallation.TabIndex = 0;
        this.btnVerifyInstallation.Text = "🔍 Verify Installed Application";
        this.btnVerifyInstallation.UseVisualStyleBackColor = true;
        this.btnVerifyInstallation.Click += new EventHandler(this.btnVerifyInstallation_Click);

        // grpVerificationResults
        this.grpVerificationResults.Controls.Add(this.txtVerificationInfo);
        this.grpVerificationResults.Controls.Add(this.panelVerificationButtons);
        this.grpVerificationResults.Location = new Point(15, 65);
        this.grpVerificationResults.Name = "grpVerificationResults";
        this.grpVerificationResults.Size = new Size(862, 445);
        this.grpVerificationResults.TabIndex = 1;
        this.grpVerificationResults.TabStop = false;
        this.grpVerificationResults.Text = "Verification Results";
        this.grpVerificationResults.Visible = false;

        // txtVerificationInfo
        this.txtVerificationInfo.Dock = DockStyle.Fill;
        this.txtVerificationInfo.Font = new Font("Consolas", 9.75F, FontStyle.Regular, GraphicsUnit.Point);
        this.txtVerificationInfo.Location = new Point(3, 19);
        this.txtVerificationInfo.Multiline = true;
        this.txtVerificationInfo.Name = "txtVerificationInfo";
        this.txtVerificationInfo.ReadOnly = true;
        this.txtVerificationInfo.ScrollBars = ScrollBars.Vertical;
        this.txtVerificationInfo.Size = new Size(856, 373);
        this.txtVerificationInfo.TabIndex = 0;

        // panelVerificationButtons
        this.panelVerificationButtons.Controls.Add(this.btnCopyVerifiedDetectionRule);
        this.panelVerificationButtons.Controls.Add(this.btnCopyVerifiedUninstallCommand);
        this.panelVerificationButtons.Dock = DockStyle.Bottom;
        this.panelVerificationButtons.Location = new Point(3, 392);
        this.panelVerificationButtons.Name = "panelVerificationButtons";
        this.panelVerificationButtons.Size = new Size(856, 50);
        this.panelVerificationButtons.TabIndex = 1;

        // btnCopyVerifiedDetectionRule
        this.btnCopyVerifiedDetectionRule.Location = new Point(10, 10);
        this.btnCopyVerifiedDetectionRule.Name = "btnCopyVerifiedDetectionRule";
        this.btnCopyVerifiedDetectionRule.Size = new Size(200, 30);
        this.btnCopyVerifiedDetectionRule.TabIndex = 0;
        this.btnCopyVerifiedDetectionRule.Text = "📋 Copy Detection Rule";
        this.btnCopyVerifiedDetectionRule.UseVisualStyleBackColor = true;
        this.btnCopyVerifiedDetectionRule.Click += new EventHandler(this.btnCopyVerifiedDetectionRule_Click);

        // btnCopyVerifiedUninstallCommand
        this.btnCopyVerifiedUninstallCommand.Location = new Point(220, 10);
        this.btnCopyVerifiedUninstallCommand.Name = "btnCopyVerifiedUninstallCommand";
        this.btnCopyVerifiedUninstallCommand.Size = new Size(220, 30);
        this.btnCopyVerifiedUninstallCommand.TabIndex = 1;
        this.btnCopyVerifiedUninstallCommand.Text = "📋 Copy Uninstall Command";
        this.btnCopyVerifiedUninstallCommand.UseVisualStyleBackColor = true;
        this.btnCopyVerifiedUninstallCommand.Click += new EventHandler(this.btnCopyVerifiedUninstallCommand_Click);

        // tabSummary
        this.tabSummary.Controls.Add(this.btnExportMarkdown);
        this.tabSummary.Controls.Add(this.btnExportJson);
        this.tabSummary.Controls.Add(this.btnCopyToClipboard);
        this.tabSummary.Controls.Add(this.txtSummary);
        this.tabSummary.Location = new Point(4, 24);
        this.tabSummary.Name = "tabSummary";
        this.tabSummary.Size = new Size(892, 522);
        this.tabSummary.TabIndex = 4;
        this.tabSummary.Text = "Summary";
        this.tabSummary.UseVisualStyleBackColor = true;

        // btnExportMarkdown
        this.btnExportMarkdown.Location = new Point(310, 480);
        this.btnExportMarkdown.Name = "btnExportMarkdown";
        this.btnExportMarkdown.Size = new Size(140, 30);
        this.btnExportMarkdown.TabIndex = 3;
        this.btnExportMarkdown.Text = "Export Markdown...";
        this.btnExportMarkdown.UseVisualStyleBackColor = true;
        this.btnExportMarkdown.Click += new EventHandler(this.btnExportMarkdown_Click);

        // btnExportJson
        this.btnExportJson.Location = new Point(460, 480);
        this.btnExportJson.Name = "btnExportJson";
        this.btnExportJson.Size = new Size(140, 30);
        this.btnExportJson.TabIndex = 2;
        this.btnExportJson.Text = "Export JSON...";
        this.btnExportJson.UseVisualStyleBackColor = true;
        this.btnExportJson.Click += new EventHandler(this.btnExportJson_Click);

        // btnCopyToClipboard
        this.btnCopyToClipboard.Location = new Point(160, 480);
        this.btnCopyToClipboard.Name = "btnCopyToClipboard";
        this.btnCopyToClipboard.Size = new Size(140, 30);
        this.btnCopyToClipboard.TabIndex = 1;
        this.btnCopyToClipboard.Text = "Copy to Clipboard";
        this.btnCopyToClipboard.UseVisualStyleBackColor = true;
        this.btnCopyToClipboard.Click += new EventHandler(this.btnCopyToClipboard_Click);

        // txtSummary
        this.txtSummary.Font = new Font("Consolas", 9.75F, FontStyle.Regular, GraphicsUnit.Point);
        this.txtSummary.Location = new Point(15, 15);
        this.txtSummary.Multiline = true;
        this.txtSummary.Name = "txtSummary";
        this.txtSummary.ReadOnly = true;
        this.txtSummary.ScrollBars = ScrollBars.Vertical;
        this.txtSummary.Size = new Size(862, 450);
        this.txtSummary.TabIndex = 0;

        // tabIntuneDeployment
        this.tabIntuneDeployment.Controls.Add(this.txtIntuneDeployment);
        this.tabIntuneDeployment.Controls.Add(this.panelIntuneButtons);
        this.tabIntuneDeployment.Location = new Point(4, 24);
        this.tabIntuneDeployment.Name = "tabIntuneDeployment";
        this.tabIntuneDeployment.Padding = new Padding(3);
        this.tabIntuneDeployment.Size = new Size(892, 522);
        this.tabIntuneDeployment.TabIndex = 5;
        this.tabIntuneDeployment.Text = "📋 Intune Deployment";
        this.tabIntuneDeployment.UseVisualStyleBackColor = true;

        // panelIntuneButtons
        this.panelIntuneButtons.Controls.Add(this.btnExportIntuneConfig);
        this.panelIntuneButtons.Controls.Add(this.btnCopyEntireConfig);
        this.panelIntuneButtons.Controls.Add(this.btnCopyProductCode);
        this.panelIntuneButtons.Controls.Add(this.btnCopyDetectionRule);
        this.panelIntuneButtons.Controls.Add(this.btnCopyUninstallCommand);
        this.panelIntuneButtons.Controls.Add(this.btnCopyInstallCommand);
        this.panelIntuneButtons.Dock = DockStyle.Bottom;
        this.panelIntuneButtons.Location = new Point(3, 472);
        this.panelIntuneButtons.Name = "panelIntuneButtons";
        this.panelIntuneButtons.Size = new Size(886, 80);
        this.panelIntuneButtons.TabIndex = 1;

        // btnExportIntuneConfig
        this.btnExportIntuneConfig.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
        this.btnExportIntuneConfig.Location = new Point(720, 8);
        this.btnExportIntuneConfig.Name = "btnExportIntuneConfig";
        this.btnExportIntuneConfig.Size = new Size(160, 32);
        this.btnExportIntuneConfig.TabIndex = 4;
        this.btnExportIntuneConfig.Text = "📤 Export Configuration...";
        this.btnExportIntuneConfig.UseVisualStyleBackColor = true;
        this.btnExportIntuneConfig.Click += new EventHandler(this.btnExportIntuneConfig_Click);

        // btnCopyEntireConfig
        this.btnCopyEntireConfig.Location = new Point(540, 8);
        this.btnCopyEntireConfig.Name = "btnCopyEntireConfig";
        this.btnCopyEntireConfig.Size = new Size(170, 32);
        this.btnCopyEntireConfig.TabIndex = 3;
        this.btnCopyEntireConfig.Text = "Copy Entire Configuration";
        this.btnCopyEntireConfig.UseVisualStyleBackColor = true;
        this.btnCopyEntireConfig.Click += new EventHandler(this.btnCopyEntireConfig_Click);

        // btnCopyDetectionRule
        this.btnCopyDetectionRule.Location = new Point(370, 8);
        this.btnCopyDetectionRule.Name = "btnCopyDetectionRule";
        this.btnCopyDetectionRule.Size = new Size(160, 32);
        this.btnCopyDetectionRule.TabIndex = 2;
        this.btnCopyDetectionRule.Text = "Copy Detection Rule";
        this.btnCopyDetectionRule.UseVisualStyleBackColor = true;
        this.btnCopyDetectionRule.Click += new EventHandler(this.btnCopyDetectionRule_Click);

        // btnCopyUninstallCommand
        this.btnCopyUninstallCommand.Location = new Point(190, 8);
        this.btnCopyUninstallCommand.Name = "btnCopyUninstallCommand";
        this.btnCopyUninstallCommand.Size = new Size(170, 32);
        this.btnCopyUninstallCommand.TabIndex = 1;
        this.btnCopyUninstallCommand.Text = "Copy Uninstall Command";
        this.btnCopyUninstallCommand.UseVisualStyleBackColor = true;
        this.btnCopyUninstallCommand.Click += new EventHandler(this.btnCopyUninstallCommand_Click);

        // btnCopyInstallCommand
        this.btnCopyInstallCommand.Location = new Point(10, 8);
        this.btnCopyInstallCommand.Name = "btnCopyInstallCommand";
        this.btnCopyInstallCommand.Size = new Size(170, 32);
        this.btnCopyInstallCommand.TabIndex = 0;
        this.btnCopyInstallCommand.Text = "Copy Install Command";
        this.btnCopyInstallCommand.UseVisualStyleBackColor = true;
        this.btnCopyInstallCommand.Click += new EventHandler(this.btnCopyInstallCommand_Click);

        // btnCopyProductCode
        this.btnCopyProductCode.Location = new Point(10, 45);
        this.btnCopyProductCode.Name = "btnCopyProductCode";
        this.btnCopyProductCode.Size = new Size(170, 32);
        this.btnCopyProductCode.TabIndex = 5;
        this.btnCopyProductCode.Text = "🔑 Copy Product Code";
        this.btnCopyProductCode.UseVisualStyleBackColor = true;
        this.btnCopyProductCode.Click += new EventHandler(this.btnCopyProductCode_Click);

        // txtIntuneDeployment
        this.txtIntuneDeployment.Dock = DockStyle.Fill;
        this.txtIntuneDeployment.Font = new Font("Consolas", 9.75F, FontStyle.Regular, GraphicsUnit.Point);
        this.txtIntuneDeployment.Location = new Point(3, 3);
        this.txtIntuneDeployment.Multiline = true;
        this.txtIntuneDeployment.Name = "txtIntuneDeployment";
        this.txtIntuneDeployment.ReadOnly = true;
        this.txtIntuneDeployment.ScrollBars = ScrollBars.Vertical;
        this.txtIntuneDeployment.Size = new Size(886, 516);
        this.txtIntuneDeployment.TabIndex = 0;

        // panelBottom
        this.panelBottom.Controls.Add(this.btnClose);
        this.panelBottom.Controls.Add(this.btnUseRecommendations);
        this.panelBottom.Controls.Add(this.lblOverallConfidence);
        this.panelBottom.Dock = DockStyle.Bottom;
        this.panelBottom.Location = new Point(0, 550);
        this.panelBottom.Name = "panelBottom";
        this.panelBottom.Size = new Size(900, 60);
        this.panelBottom.TabIndex = 1;

        // btnClose
        this.btnClose.Location = new Point(785, 15);
        this.btnClose.Name = "btnClose";
        this.btnClose.Size = new Size(100, 30);
        this.btnClose.TabIndex = 2;
        this.btnClose.Text = "Close";
        this.btnClose.UseVisualStyleBackColor = true;
        this.btnClose.Click += new EventHandler(this.btnClose_Click);

        // btnUseRecommendations
        this.btnUseRecommendations.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
        this.btnUseRecommendations.Location = new Point(600, 15);
        this.btnUseRecommendations.Name = "btnUseRecommendations";
        this.btnUseRecommendations.Size = new Size(170, 30);
        this.btnUseRecommendations.TabIndex = 1;
        this.btnUseRecommendations.Text = "Use Recommendations";
        this.btnUseRecommendations.UseVisualStyleBackColor = true;
        this.btnUseRecommendations.Click += new EventHandler(this.btnUseRecommendations_Click);

        // lblOverallConfidence
        this.lblOverallConfidence.Font = new Font("Segoe UI", 11F, FontStyle.Bold, GraphicsUnit.Point);
        this.lblOverallConfidence.Location = new Point(15, 15);
        this.lblOverallConfidence.Name = "lblOverallConfidence";
        this.lblOverallConfidence.Size = new Size(500, 30);
        this.lblOverallConfidence.TabIndex = 0;
        this.lblOverallConfidence.Text = "Overall Confidence: 🟢 High";
        this.lblOverallConfidence.TextAlign = ContentAlignment.MiddleLeft;

        // AnalysisPanelForm
        this.AutoScaleDimensions = new SizeF(7F, 15F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(900, 610);
        this.Controls.Add(this.tabControl);
        this.Controls.Add(this.panelBottom);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "AnalysisPanelForm";
        this.StartPosition = FormStartPosition.CenterParent;
        this.Text = "Installer Analysis";
        this.tabControl.ResumeLayout(false);
        this.tabApplication.ResumeLayout(false);
        this.tabApplication.PerformLayout();
        this.tabCommands.ResumeLayout(false);
        this.grpUninstall.ResumeLayout(false);
        this.grpUninstall.PerformLayout();
        this.grpInstall.ResumeLayout(false);
        this.grpInstall.PerformLayout();
        this.tabDetection.ResumeLayout(false);
        this.tabDetection.PerformLayout();
        this.tabDeployment.ResumeLayout(false);
        this.tabDeployment.PerformLayout();
        this.tabSummary.ResumeLayout(false);
        this.tabSummary.PerformLayout();
        this.tabVerification.ResumeLayout(false);
        this.grpVerificationResults.ResumeLayout(false);
        this.grpVerificationResults.PerformLayout();
        this.panelVerificationButtons.ResumeLayout(false);
        this.tabIntuneDeployment.ResumeLayout(false);
        this.tabIntuneDeployment.PerformLayout();
        this.panelIntuneButtons.ResumeLayout(false);
        this.panelBottom.ResumeLayout(false);
        this.ResumeLayout(false);
    }
}
