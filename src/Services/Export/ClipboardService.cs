/*
 * Turns an IntuneDeploymentConfiguration, or one of its detection rules, into text and places it
 * on the Windows Forms clipboard. Every method is static and stateless; each builds its text in a
 * StringBuilder and ends with a single Clipboard.SetText call, which replaces whatever was on the
 * clipboard. The three rule formats differ. The single-rule copy uses long labels plus notes, and
 * the all-rules copy uses short indented labels. The full-configuration copy joins path and name
 * on one line and leaves out expected values, versions and notes. Windows Forms clipboard calls
 * need an STA thread, so callers must be on one, such as the UI thread.
 */
using System.Text;
using System.Windows.Forms;
using DeployForge.Models;

namespace DeployForge.Services.Export;

/// <summary>
/// Service for copying deployment configuration data to clipboard
/// </summary>
public class ClipboardService
{
    /// <summary>
    /// Copies the install command to clipboard
    /// </summary>
    public static void CopyInstallCommand(IntuneDeploymentConfiguration config)
    {
        // Clipboard.SetText rejects null or empty text, so a blank command is skipped and the
        // clipboard keeps its previous contents.
        if (!string.IsNullOrWhiteSpace(config.InstallCommand))
        {
            Clipboard.SetText(config.InstallCommand);
        }
    }

    /// <summary>
    /// Copies the uninstall command to clipboard
    /// </summary>
    public static void CopyUninstallCommand(IntuneDeploymentConfiguration config)
    {
        if (!string.IsNullOrWhiteSpace(config.UninstallCommand))
        {
            Clipboard.SetText(config.UninstallCommand);
        }
    }

    /// <summary>
    /// Copies a specific detection rule to clipboard in readable format
    /// </summary>
    public static void CopyDetectionRule(DetectionRule rule)
    {
        // The header lines are written for every type; only the block below depends on rule.Type,
        // and a type not listed in the switch gets the header alone.
        var sb = new StringBuilder();
        sb.AppendLine($"Detection Type: {rule.Type}");
        sb.AppendLine($"Confidence: {rule.Confidence}");
        sb.AppendLine();

        switch (rule.Type)
        {
            case DetectionRuleType.MsiProductCode:
                sb.AppendLine($"Product Code: {rule.MsiProductCode}");
                break;

            case DetectionRuleType.Registry:
                sb.AppendLine($"Registry Key: {rule.RegistryPath}");
                sb.AppendLine($"Value Name: {rule.RegistryValueName}");
                if (!string.IsNullOrWhiteSpace(rule.RegistryValue))
                    sb.AppendLine($"Expected Value: {rule.RegistryValue}");
                break;

            case DetectionRuleType.File:
                sb.AppendLine($"Path: {rule.FilePath}");
                sb.AppendLine($"File Name: {rule.FileName}");
                if (!string.IsNullOrWhiteSpace(rule.FileVersion))
                    sb.AppendLine($"Minimum Version: {rule.FileVersion}");
                break;

            // A script rule gets only a fixed placeholder line; no script text is taken from the
            // rule.
            case DetectionRuleType.Script:
                sb.AppendLine("PowerShell Script:");
                sb.AppendLine("# Custom detection script");
                break;
        }

        // Notes follow a blank separator line, and only when present.
        if (!string.IsNullOrWhiteSpace(rule.Notes))
        {
            sb.AppendLine();
            sb.AppendLine($"Notes: {rule.Notes}");
        }

        Clipboard.SetText(sb.ToString());
    }

    /// <summary>
    /// Copies all detection rules to clipboard
    /// </summary>
    public static void CopyAllDetectionRules(IntuneDeploymentConfiguration config)
    {
        // An empty rule list still puts a message on the clipboard rather than leaving its old
        // contents in place.
        if (!config.DetectionRules.Any())
        {
            Clipboard.SetText("No detection rules configured");
            return;
        }

        var sb = new StringBuilder();
        sb.AppendLine("Detection Rules");
        sb.AppendLine("═══════════════════════════════════════════════════════════");
        sb.AppendLine();

        foreach (var rule in config.DetectionRules)
        {
            sb.AppendLine($"[{rule.Type}] Confidence: {rule.Confidence}");
            
            switch (rule.Type)
            {
                case DetectionRuleType.MsiProductCode:
                    sb.AppendLine($"  Product Code: {rule.MsiProductCode}");
                    break;

                case DetectionRuleType.Registry:
                    sb.AppendLine($"  Key: {rule.RegistryPath}");
                    sb.AppendLine($"  Value: {rule.RegistryValueName}");
                    if (!string.IsNullOrWhiteSpace(rule.RegistryValue))
                        sb.AppendLine($"  Data: {rule.RegistryValue}");
                    break;

                case DetectionRuleType.File:
                    sb.AppendLine($"  Path: {rule.FilePath}");
                    sb.AppendLine($"  File: {rule.FileName}");
                    if (!string.IsNullOrWhiteSpace(rule.FileVersion))
                        sb.AppendLine($"  Version: {rule.FileVersion}");
                    break;

                case DetectionRuleType.Script:
                    sb.AppendLine("  Script:");
                    sb.AppendLine("  # Custom detection script");
                    break;
            }

            // A blank line after each rule separates entries in the pasted text.
            sb.AppendLine();
        }

        Clipboard.SetText(sb.ToString());
    }

    /// <summary>
    /// Copies the entire configuration to clipboard (human-readable format)
    /// </summary>
    public static void CopyEntireConfiguration(IntuneDeploymentConfiguration config)
    {
        // Sections appear in a fixed order: header, application, program, requirements and
        // detection rules. Assignments and notes follow only when non-empty, and the footer comes
        // last.
        var sb = new StringBuilder();

        // Header
        sb.AppendLine("═══════════════════════════════════════════════════════════");
        sb.AppendLine($"{config.ApplicationName}");
        sb.AppendLine("Microsoft Intune Win32 Application Deployment Configuration");
        sb.AppendLine("═══════════════════════════════════════════════════════════");
        sb.AppendLine();

        // Application Information
        sb.AppendLine("APPLICATION INFORMATION");
        sb.AppendLine("───────────────────────────────────────────────────────────");
        sb.AppendLine($"Application Name:     {config.ApplicationName}");
        sb.AppendLine($"Publisher:            {config.Publisher}");
        sb.AppendLine($"Version:              {config.Version}");
        sb.AppendLine($"Description:          {config.Description}");
        sb.AppendLine($"Installer Type:       {config.InstallerType}");
        sb.AppendLine($"Architecture:         {config.Architecture}");
        sb.AppendLine($"File Size:            {config.FormattedFileSize}");
        sb.AppendLine();

        // Program
        sb.AppendLine("PROGRAM");
        sb.AppendLine("───────────────────────────────────────────────────────────");
        sb.AppendLine($"Install Command (Confidence: {config.InstallCommandConfidence}):");
        sb.AppendLine($"  {config.InstallCommand}");
        sb.AppendLine();
        sb.AppendLine($"Uninstall Command (Confidence: {config.UninstallCommandConfidence}):");
        sb.AppendLine($"  {config.UninstallCommand}");
        sb.AppendLine();
        sb.AppendLine($"Install Context:          {config.InstallExperience.RunAsAccount}");
        sb.AppendLine($"Device Restart Behavior:  {config.InstallExperience.DeviceRestartBehavior}");
        sb.AppendLine($"Maximum Run Time:         {config.InstallExperience.MaxRunTimeMinutes} minutes");
        sb.AppendLine();

        // Requirements
        sb.AppendLine("REQUIREMENTS");
        sb.AppendLine("───────────────────────────────────────────────────────────");
        sb.AppendLine($"Architecture:         {config.Requirements.Architecture}");
        sb.AppendLine($"Minimum OS:           {config.Requirements.MinimumOsVersion}");
        sb.AppendLine($"Disk Space:           {config.Requirements.MinimumDiskSpaceMB} MB");
        sb.AppendLine($"Memory:               {config.Requirements.MinimumMemoryMB} MB");
        sb.AppendLine($"CPU Cores:            {config.Requirements.MinimumCpuCores}");
        sb.AppendLine();

        // Detection Rules
        sb.AppendLine("DETECTION RULES");
        sb.AppendLine("───────────────────────────────────────────────────────────");
        // Unlike CopyAllDetectionRules, an empty list here prints the heading with nothing beneath
        // it.
        foreach (var rule in config.DetectionRules)
        {
            sb.AppendLine($"{rule.Type} (Confidence: {rule.Confidence})");
            
            switch (rule.Type)
            {
                case DetectionRuleType.MsiProductCode:
                    sb.AppendLine($"  Product Code: {rule.MsiProductCode}");
                    break;
                case DetectionRuleType.Registry:
                    // Key and value name are joined with a backslash: a RegistryPath of
                    // HKLM\Software\App and a value name of Version give
                    // HKLM\Software\App\Version. Expected data is not shown in this format.
                    sb.AppendLine($"  Key: {rule.RegistryPath}\\{rule.RegistryValueName}");
                    break;
                case DetectionRuleType.File:
                    sb.AppendLine($"  File: {rule.FilePath}\\{rule.FileName}");
                    break;
                case DetectionRuleType.Script:
                    sb.AppendLine($"  Detection via PowerShell script");
                    break;
            }
        }
        sb.AppendLine();

        // Suggested Assignments
        if (config.SuggestedAssignments.Any())
        {
            sb.AppendLine("SUGGESTED ASSIGNMENTS");
            sb.AppendLine("───────────────────────────────────────────────────────────");
            foreach (var assignment in config.SuggestedAssignments)
            {
                sb.AppendLine($"{assignment.Type}: {assignment.TargetGroup} (Confidence: {assignment.Confidence})");
            }
            sb.AppendLine();
        }

        // Notes
        if (config.Warnings.Any() || config.Recommendations.Any())
        {
            // The NOTES heading is written once when either list has items, and each sub-list
            // appears only if it has entries.
            sb.AppendLine("NOTES");
            sb.AppendLine("───────────────────────────────────────────────────────────");
            
            if (config.Warnings.Any())
            {
                sb.AppendLine("Warnings:");
                foreach (var warning in config.Warnings)
                {
                    sb.AppendLine($"  ⚠ {warning}");
                }
                sb.AppendLine();
            }

            if (config.Recommendations.Any())
            {
                sb.AppendLine("Recommendations:");
                foreach (var recommendation in config.Recommendations)
                {
                    sb.AppendLine($"  💡 {recommendation}");
                }
                sb.AppendLine();
            }
        }

        // Footer
        sb.AppendLine("═══════════════════════════════════════════════════════════");
        // The footer always formats CreatedDate with a year-month-day pattern and a 24-hour clock.
        sb.AppendLine($"Generated by: {config.CreatedBy} on {config.CreatedDate:yyyy-MM-dd HH:mm:ss}");
        sb.AppendLine($"Overall Confidence: {config.OverallConfidence}");
        sb.AppendLine("═══════════════════════════════════════════════════════════");

        Clipboard.SetText(sb.ToString());
    }

    /// <summary>
    /// Copies configuration summary to clipboard
    /// </summary>
    public static void CopySummary(IntuneDeploymentConfiguration config)
    {
        // The text comes entirely from the configuration's own GetSummary, so any change to that
        // format shows up here unchanged.
        Clipboard.SetText(config.GetSummary());
    }

    /// <summary>
    /// Formats and copies a specific property value
    /// </summary>
    public static void CopyProperty(string propertyName, string value)
    {
        // As with the command copies, blank values are skipped, so SetText never receives empty
        // text and the clipboard keeps its previous contents.
        if (!string.IsNullOrWhiteSpace(value))
        {
            Clipboard.SetText(value);
        }
    }
}
