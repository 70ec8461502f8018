/*
 * Turns an installer analysis into a flat DeploymentProfile, then renders that profile as text for
 * people: a boxed plain-text sheet, Markdown and JSON delegated to the profile itself, and a
 * Markdown step-by-step Intune guide. CreateProfile must come first, because every export reads
 * only the profile, never the analysis. Missing analysis strings are replaced with fixed defaults
 * when the profile is created, so the renderers print the strings as they stand. The Intune
 * configuration path is separate and hands the analysis straight to ConfigurationExporter. Each
 * public method reports its progress through Logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeployForge.Models;
using DeployForge.Services.Export;

namespace DeployForge.Services;

/// <summary>
/// Generates deployment summary and documentation
/// </summary>
public class DeploymentSummaryGenerator
{
    /// <summary>
    /// Create a deployment profile from EXE analysis result
    /// </summary>
    public DeploymentProfile CreateProfile(ExeAnalysisResult analysis)
    {
        Utilities.Logger.Info("Creating deployment profile...");

        // Each fallback covers only a null field; an empty ProductName passes through as empty.
        // Only the first detection rule is kept, so the order in which DetectionRuleBuilder
        // appends rules decides which one appears. A null or empty rule list leaves DetectionRule
        // null, and both renderers handle that case. InstallerType is always "EXE", whatever the
        // analysis says.
        var profile = new DeploymentProfile
        {
            // Basic Information
            ApplicationName = analysis.ProductName ?? "Unknown Application",
            Publisher = analysis.Company ?? "Unknown Publisher",
            Version = analysis.ProductVersion ?? "1.0.0",
            Description = analysis.Description ?? string.Empty,

            // Commands - use Command property from InstallCommand
            InstallCommand = analysis.InstallCommand?.Command ?? string.Empty,
            UninstallCommand = analysis.UninstallCommand?.Command ?? string.Empty,
            InstallContext = analysis.RecommendedInstallContext ?? "System",

            // Detection
            DetectionRule = analysis.DetectionRules?.FirstOrDefault(),

            // Requirements
            Architecture = analysis.GetArchitectureDisplayName(),
            MinimumOsVersion = analysis.RecommendedMinimumOs ?? "Windows 10 22H2",

            // Behavior
            RestartBehavior = analysis.RecommendedRestartBehavior ?? "No specific action",
            MaxInstallTimeMinutes = analysis.RecommendedTimeoutMinutes,

            // Package Details
            InstallerType = "EXE",
            InstallerFramework = analysis.Framework?.FrameworkName ?? "Unknown",
            FileSizeBytes = analysis.FileSize,
            Sha256Hash = analysis.Sha256Hash ?? string.Empty,

            // Metadata
            CreatedDate = DateTime.Now,
            OverallConfidence = analysis.OverallConfidence,
        };

        // Add notes from analysis
        if (analysis.Notes != null)
        {
            // Analysis notes come first and warnings after them, so the warnings block always ends
            // the list.
            profile.Notes.AddRange(analysis.Notes);
        }

        // Add warnings to notes
        if (analysis.Warnings != null && analysis.Warnings.Any())
        {
            // The empty entry is a visual separator. The plain-text sheet prints it as a blank
            // line, while the guide skips blank notes, so there the header becomes a bullet of its
            // own.
            profile.Notes.Add(""); // Blank line
            profile.Notes.Add("⚠️ Warnings:");
            profile.Notes.AddRange(analysis.Warnings);
        }

        Utilities.Logger.Success("Deployment profile created");

        return profile;
    }

    /// <summary>
    /// Create an Intune deployment configuration with v2.0 format
    /// </summary>
    public IntuneDeploymentConfiguration CreateIntuneConfiguration(ExeAnalysisResult analysis)
    {
        Utilities.Logger.Info("Creating Intune deployment configuration v2.0...");

        // Use the v2.0 ConfigurationExporter
        var config = ConfigurationExporter.CreateFromAnalysis(analysis);

        // This is reached only if the exporter returns normally; an exception propagates to the
        // caller without the success log.
        Utilities.Logger.Success("Intune deployment configuration created");

        return config;
    }

    /// <summary>
    /// Export deployment profile to clipboard format
    /// </summary>
    public string ExportToClipboard(DeploymentProfile profile)
    {
        // Builds the text only; putting it on the clipboard is left to the caller. Sections appear
        // in a fixed order, and a profile with no notes omits the NOTES section entirely.
        var sb = new System.Text.StringBuilder();

        sb.AppendLine("═══════════════════════════════════════════════════════");
        sb.AppendLine($"  {profile.ApplicationName}");
        sb.AppendLine("  Intune Deployment Configuration");
        sb.AppendLine("═══════════════════════════════════════════════════════");
        sb.AppendLine();

        sb.AppendLine("APPLICATION INFORMATION");
        sb.AppendLine("───────────────────────────────────────────────────────");
        sb.AppendLine($"Name:        {profile.ApplicationName}");
        sb.AppendLine($"Publisher:   {profile.Publisher}");
        sb.AppendLine($"Version:     {profile.Version}");
        sb.AppendLine($"Description: {profile.Description}");
        sb.AppendLine();

        sb.AppendLine("INSTALLATION COMMANDS");
        sb.AppendLine("───────────────────────────────────────────────────────");
        sb.AppendLine($"Install:     {profile.InstallCommand}");
        sb.AppendLine($"Uninstall:   {profile.UninstallCommand}");
        sb.AppendLine($"Context:     {profile.InstallContext}");
        sb.AppendLine();

        sb.AppendLine("DETECTION");
        sb.AppendLine("───────────────────────────────────────────────────────");
        // A null rule gets a manual-configuration line. Any non-null rule prints its type, display
        // text and confidence, even one whose Type is Unknown, unlike the guide's Step 5.
        if (profile.DetectionRule != null)
        {
            sb.AppendLine($"Type:        {profile.DetectionRule.Type}");
            sb.AppendLine($"Rule:        {profile.DetectionRule.GetDisplayText()}");
            sb.AppendLine($"Confidence:  {profile.DetectionRule.Confidence}");
        }
        else
        {
            sb.AppendLine("Type:        Manual configuration required");
        }
        sb.AppendLine();

        sb.AppendLine("REQUIREMENTS");
        sb.AppendLine("───────────────────────────────────────────────────────");
        sb.AppendLine($"Architecture:  {profile.Architecture}");
        sb.AppendLine($"Minimum OS:    {profile.MinimumOsVersion}");
        sb.AppendLine();

        sb.AppendLine("BEHAVIOR");
        sb.AppendLine("───────────────────────────────────────────────────────");
        sb.AppendLine($"Restart:       {profile.RestartBehavior}");
        sb.AppendLine($"Timeout:       {profile.MaxInstallTimeMinutes} minutes");
        sb.AppendLine();

        sb.AppendLine("PACKAGE DETAILS");
        sb.AppendLine("───────────────────────────────────────────────────────");
        sb.AppendLine($"Installer:     {profile.InstallerType}");
        sb.AppendLine($"Framework:     {profile.InstallerFramework}");
        sb.AppendLine($"Size:          {FormatBytes(profile.FileSizeBytes)}");
        sb.AppendLine($"SHA256:        {profile.Sha256Hash}");
        sb.AppendLine();

        if (profile.Notes.Any())
        {
            sb.AppendLine("NOTES");
            sb.AppendLine("───────────────────────────────────────────────────────");
            foreach (var note in profile.Notes)
            {
                sb.AppendLine(note);
            }
            sb.AppendLine();
        }

        sb.AppendLine("═══════════════════════════════════════════════════════");
        // CreatedDate is the time CreateProfile ran, not the time of this export.
        sb.AppendLine($"Generated: {profile.CreatedDate:yyyy-MM-dd HH:mm:ss}");
        sb.AppendLine($"Confidence: {GetConfidenceEmoji(profile.OverallConfidence)} {profile.OverallConfidence}");
        sb.AppendLine("═══════════════════════════════════════════════════════");

        Utilities.Logger.Info("Exported to clipboard format");
        return sb.ToString();
    }

    /// <summary>
    /// Export deployment profile to Markdown format
    /// </summary>
    public string ExportToMarkdown(DeploymentProfile profile)
    {
        // The message is logged before the conversion runs, so it appears even if ToMarkdown
        // throws; the formatting itself lives in DeploymentProfile.
        Utilities.Logger.Info("Exported to Markdown format");
        return profile.ToMarkdown();
    }

    /// <summary>
    /// Export deployment profile to JSON format
    /// </summary>
    public string ExportToJson(DeploymentProfile profile)
    {
        // Same pattern as the Markdown export: log first, then delegate to the profile's own JSON
        // conversion.
        Utilities.Logger.Info("Exported to JSON format");
        return profile.ToJson();
    }

    /// <summary>
    /// Generate step-by-step deployment guide
    /// </summary>
    public string GenerateDeploymentGuide(DeploymentProfile profile)
    {
        // Assembles a Markdown guide whose six numbered steps follow the Intune Win32 app
        // workflow. The notes section is optional, and every other section is always emitted with
        // the profile's values inserted as they stand.
        var sb = new System.Text.StringBuilder();

        sb.AppendLine($"# Intune Deployment Guide: {profile.ApplicationName}");
        sb.AppendLine();
        // The two trailing spaces force a Markdown line break, so Generated and Confidence render
        // on separate lines inside the quote.
        sb.AppendLine($"> **Generated:** {profile.CreatedDate:yyyy-MM-dd HH:mm:ss}  ");
        sb.AppendLine($"> **Confidence:** {GetConfidenceEmoji(profile.OverallConfidence)} {profile.OverallConfidence}");
        sb.AppendLine();

        sb.AppendLine("## Overview");
        sb.AppendLine();
        sb.AppendLine($"This guide provides step-by-step instructions for deploying " +
                     $"**{profile.ApplicationName} {profile.Version}** to Windows devices via Microsoft Intune.");
        sb.AppendLine();
        sb.AppendLine("---");
        sb.AppendLine();

        sb.AppendLine("## Step 1: Create .intunewin Package");
        sb.AppendLine();
        sb.AppendLine("1. Use DeployForge or IntuneWinAppUtil.exe to package the installer");
        sb.AppendLine("2. Source file: Your installer executable");
        // The package name uses ApplicationName unchanged, so characters that are invalid in file
        // names are not removed here.
        sb.AppendLine($"3. Output: `{profile.ApplicationName}.intunewin`");
        sb.AppendLine();
        sb.AppendLine("---");
        sb.AppendLine();

        sb.AppendLine("## Step 2: Add App to Intune");
        sb.AppendLine();
        sb.AppendLine("1. Sign in to the [Microsoft Intune admin center](https://intune.microsoft.com)");
        sb.AppendLine("2. Go to **Apps** → **Windows** → **Add**");
        sb.AppendLine("3. Select app type: **Windows app (Win32)**");
        sb.AppendLine("4. Upload the `.intunewin` package file");
        sb.AppendLine();

        sb.AppendLine("### App Information");
        sb.AppendLine();
        sb.AppendLine($"- **Name:** `{profile.ApplicationName}`");
        sb.AppendLine($"- **Description:** `{profile.Description}`");
        sb.AppendLine($"- **Publisher:** `{profile.Publisher}`");
        sb.AppendLine($"- **Version:** `{profile.Version}`");
        sb.AppendLine();
        sb.AppendLine("---");
        sb.AppendLine();

        sb.AppendLine("## Step 3: Configure Installation");
        sb.AppendLine();
        sb.AppendLine("### Install Command");
        sb.AppendLine("```");
        // Commands go verbatim into fenced code blocks, and an empty command yields an empty
        // block.
        sb.AppendLine(profile.InstallCommand);
        sb.AppendLine("```");
        sb.AppendLine();

        sb.AppendLine("### Uninstall Command");
        sb.AppendLine("```");
        sb.AppendLine(profile.UninstallCommand);
        sb.AppendLine("```");
        sb.AppendLine();

        sb.AppendLine($"- **Install behavior:** `{profile.InstallContext}`");
        sb.AppendLine($"- **Device restart behavior:** `{profile.RestartBehavior}`");
        sb.AppendLine();
        sb.AppendLine("---");
        sb.AppendLine();

        sb.AppendLine("## Step 4: Configure Requirements");
        sb.AppendLine();
        sb.AppendLine($"- **Operating system architecture:** `{profile.Architecture}`");
        sb.AppendLine($"- **Minimum operating system:** `{profile.MinimumOsVersion}`");
        sb.AppendLine();
        sb.AppendLine("---");
        sb.AppendLine();

        sb.AppendLine("## Step 5: Configure Detection Rules");
        sb.AppendLine();

        // Null or Unknown-typed rules fall through to the manual instructions; any other type
        // prints the header followed by a section from the switch.
        if (profile.DetectionRule != null && profile.DetectionRule.Type != DetectionRuleType.Unknown)
        {
            sb.AppendLine($"**Detection method:** `{profile.DetectionRule.Type}`");
            sb.AppendLine();

            // Only the three listed types get a section, so any other type prints just the
            // detection method line. The registry section always says "String comparison",
            // whatever the rule holds.
            switch (profile.DetectionRule.Type)
            {
                case DetectionRuleType.Registry:
                    sb.AppendLine("### Registry Detection");
                    sb.AppendLine($"- **Key path:** `{profile.DetectionRule.RegistryPath}`");
                    sb.AppendLine($"- **Value name:** `{profile.DetectionRule.RegistryValueName}`");
                    sb.AppendLine($"- **Detection method:** String comparison");
                    sb.AppendLine($"- **Value:** `{profile.DetectionRule.RegistryValue}`");
                    break;

                case DetectionRuleType.File:
                    sb.AppendLine("### File Detection");
                    sb.AppendLine($"- **Path:** `{profile.DetectionRule.FilePath}`");
                    sb.AppendLine($"- **File or folder:** `{profile.DetectionRule.FileName}`");
                    sb.AppendLine($"- **Detection method:** File or folder exists");
                    // Version lines appear only when the rule asks for a version check, for
                    // example a file rule built from a known ProductVersion.
                    if (profile.DetectionRule.CheckFileVersion)
                    {
                        sb.AppendLine($"- **Check version:** Yes");
                        sb.AppendLine($"- **Version:** `{profile.DetectionRule.FileVersion}`");
                    }
                    break;

                case DetectionRuleType.MsiProductCode:
                    sb.AppendLine("### MSI Product Code Detection");
                    sb.AppendLine($"- **Product code:** `{profile.DetectionRule.MsiProductCode}`");
                    break;
            }

            sb.AppendLine();
            // Whitespace-only notes are skipped; otherwise the whole notes string follows a single
            // quoted Note prefix.
            if (!string.IsNullOrWhiteSpace(profile.DetectionRule.Notes))
            {
                sb.AppendLine($"> **Note:** {profile.DetectionRule.Notes}");
                sb.AppendLine();
            }
        }
        else
        {
            // Shown whenever the profile has no usable rule. The registry key path is a fixed hint
            // and does not depend on the profile.
            sb.AppendLine("> ⚠️ **Manual configuration required**  ");
            sb.AppendLine("> Detection rule could not be automatically generated. After installation:");
            sb.AppendLine("> 1. Check `HKLM\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall` for registry keys");
            sb.AppendLine("> 2. Note the installation path and main executable");
            sb.AppendLine("> 3. Configure detection in Intune based on your findings");
            sb.AppendLine();
        }

        sb.AppendLine("---");
        sb.AppendLine();

        sb.AppendLine("## Step 6: Assign to Devices or Groups");
        sb.AppendLine();
        sb.AppendLine("1. Choose assignment type:");
        sb.AppendLine("   - **Required:** Installs automatically");
        sb.AppendLine("   - **Available:** Users install from Company Portal");
        sb.AppendLine("   - **Uninstall:** Removes the application");
        sb.AppendLine("2. Select target groups");
        sb.AppendLine("3. Review and create");
        sb.AppendLine();
        sb.AppendLine("---");
        sb.AppendLine();

        // Blank notes are dropped here, so the separator added by CreateProfile disappears. For
        // example, the notes "A", "", "⚠️ Warnings:" and "W" render as three bullets.
        if (profile.Notes.Any())
        {
            sb.AppendLine("## Important Notes");
            sb.AppendLine();
            foreach (var note in profile.Notes)
            {
                if (!string.IsNullOrWhiteSpace(note))
                {
                    sb.AppendLine($"- {note}");
                }
            }
            sb.AppendLine();
            sb.AppendLine("---");
            sb.AppendLine();
        }

        sb.AppendLine("## Package Details");
        sb.AppendLine();
        sb.AppendLine($"- **Installer type:** {profile.InstallerType}");
        sb.AppendLine($"- **Framework:** {profile.InstallerFramework}");
        sb.AppendLine($"- **File size:** {FormatBytes(profile.FileSizeBytes)}");
        sb.AppendLine($"- **SHA256:** `{profile.Sha256Hash}`");
        sb.AppendLine($"- **Maximum install time:** {profile.MaxInstallTimeMinutes} minutes");
        sb.AppendLine();
        sb.AppendLine("---");
        sb.AppendLine();

        sb.AppendLine("## Resources");
        sb.AppendLine();
        sb.AppendLine("- [Microsoft Intune Documentation](https://docs.microsoft.com/en-us/mem/intune/)");
        sb.AppendLine("- [Win32 app management in Intune](https://docs.microsoft.com/en-us/mem/intune/apps/apps-win32-app-management)");
        sb.AppendLine();

        Utilities.Logger.Info("Generated comprehensive deployment guide");
        return sb.ToString();
    }

    private string GetConfidenceEmoji(ConfidenceLevel confidence)
    {
        // Any value other than High, Medium or Low maps to the white circle.
        return confidence switch
        {
            ConfidenceLevel.High => "🟢",
            ConfidenceLevel.Medium => "🟡",
            ConfidenceLevel.Low => "🔴",
            _ => "⚪"
        };
    }

    /// <summary>
    /// Divides by 1024 until the value falls below 1024 or reaches TB. For example, 1536 bytes
    /// gives 1.5, printed "1.5 KB", and 1,572,864 gives 1536 and then 1.5, printed "1.5 MB". Values
    /// past the TB range stay in TB, and zero or negative inputs skip the loop and print in bytes,
    /// for example "0 B".
    /// </summary>
    private static string FormatBytes(long bytes)
    {
        string[] sizes = { "B", "KB", "MB", "GB", "TB" };
        double len = bytes;
        int order = 0;
        while (len >= 1024 && order < sizes.Length - 1)
        {
            order++;
            len = len / 1024;
        }
        // The 0.## format keeps at most two decimals, drops trailing zeros and uses the current
        // culture's decimal separator. For example, 1024 bytes prints "1 KB" and 1100 bytes prints
        // "1.07 KB".
        return $"{len:0.##} {sizes[order]}";
    }
}
