/*
 * Chooses Intune detection rules for an analysed installer, with BuildDetectionRules as the entry
 * point. A vendor match on the product or company name is checked first, then a framework match,
 * and each returns a single High-confidence file rule at once. Otherwise the method gathers an MSI
 * product-code rule, a registry DisplayName rule and a file rule, in that order, skipping any
 * attempt that returns null; the order matters because the summary generator's CreateProfile keeps
 * only the first rule. File rules rest on a guessed path and executable name, which
 * GuessInstallPath and GuessExecutableName build from the company and product names through
 * SanitizePathComponent. BuildMsiProductCodeRule is a separate entry for a product code supplied
 * on its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DeployForge.Models;

namespace DeployForge.Services;

/// <summary>
/// Builds Intune detection rules from installer analysis
/// </summary>
public class DetectionRuleBuilder
{
    /// <summary>
    /// Return the trimmed value, or the fallback when the value is null, empty or whitespace
    /// </summary>
    private static string Safe(string? value, string fallback = "")
    {
        // Trims only when something remains: "  Widget " gives "Widget", while null, "" or "   "
        // give the fallback, which is returned untrimmed.
        if (!string.IsNullOrWhiteSpace(value))
            return value.Trim();
        
        return fallback;
    }

    /// <summary>
    /// Build detection rules from EXE analysis
    /// </summary>
    public List<DetectionRule> BuildDetectionRules(ExeAnalysisResult analysis)
    {
        Utilities.Logger.Info("Building detection rules...");

        var rules = new List<DetectionRule>();

        // Prioritize vendor-specific detection for known vendors
        if (IsTeamViewer(analysis))
        {
            // The vendor branch returns before the MSI, registry and file checks, so even an
            // analysis with a product code gets only this fixed file rule.
            var teamViewerRule = BuildTeamViewerDetection(analysis);
            rules.Add(teamViewerRule);
            Utilities.Logger.Success($"Generated TeamViewer-specific detection rule (Confidence: {teamViewerRule.Confidence})");
            return rules;
        }

        // Handle Inno Setup framework with robust fallback
        if (IsInnoSetup(analysis))
        {
            // The framework branch short-circuits the same way. It runs only when the vendor check
            // has failed, so a vendor installer built with this framework still gets the vendor
            // rule.
            var innoSetupRule = BuildInnoSetupDetection(analysis);
            rules.Add(innoSetupRule);
            Utilities.Logger.Success($"Generated Inno Setup-specific detection rule (Confidence: {innoSetupRule.Confidence})");
            return rules;
        }

        // Priority 1: MSI Product Code (most reliable for MSI-based installers)
        var msiRule = TryBuildMsiDetection(analysis);
        // From here on, rules accumulate rather than compete. An analysis with a product code and
        // a usable name yields MSI, registry and file rules in that order, and the first one stays
        // the preferred rule.
        if (msiRule != null)
        {
            rules.Add(msiRule);
            Utilities.Logger.Success($"Generated MSI product code detection rule (Confidence: {msiRule.Confidence})");
        }

        // Priority 2: Registry detection (good for applications that write registry keys)
        var registryRule = TryBuildRegistryDetection(analysis);
        if (registryRule != null)
        {
            rules.Add(registryRule);
            Utilities.Logger.Success($"Generated registry detection rule (Confidence: {registryRule.Confidence})");
        }

        // Priority 3: File detection (less reliable but better than nothing)
        var fileRule = TryBuildFileDetection(analysis);
        if (fileRule != null)
        {
            rules.Add(fileRule);
            Utilities.Logger.Success($"Generated file detection rule (Confidence: {fileRule.Confidence})");
        }

        // If no rules could be generated, create a guidance rule
        if (rules.Count == 0)
        {
            // This is added only when all three attempts produced nothing, so the caller always
            // receives at least one rule.
            var guidanceRule = CreateGuidanceRule(analysis);
            rules.Add(guidanceRule);
            Utilities.Logger.Warning("Could not automatically generate detection rule - added manual guidance");
        }

        return rules;
    }

    /// <summary>
    /// Check if analysis is for TeamViewer
    /// </summary>
    private bool IsTeamViewer(ExeAnalysisResult analysis)
    {
        // Returns false at once when both names are blank. Otherwise it is enough for either name
        // to contain the vendor string, ignoring case, so a blank product name with a matching
        // company still matches.
        if (string.IsNullOrWhiteSpace(analysis.ProductName) && string.IsNullOrWhiteSpace(analysis.Company))
            return false;
            
        var productName = analysis.ProductName?.ToLowerInvariant() ?? string.Empty;
        var company = analysis.Company?.ToLowerInvariant() ?? string.Empty;
        
        return productName.Contains("teamviewer") || company.Contains("teamviewer");
    }

    /// <summary>
    /// Check if analysis is for Inno Setup framework
    /// </summary>
    private bool IsInnoSetup(ExeAnalysisResult analysis)
    {
        return analysis.Framework.Framework == InstallerFramework.InnoSetup;
    }

    /// <summary>
    /// Build Inno Setup-specific detection rule
    /// </summary>
    private DetectionRule BuildInnoSetupDetection(ExeAnalysisResult analysis)
    {
        // Each value has a last-resort fallback. For example, ProductName "Widget Setup" with no
        // company gives the executable "Widget.exe" but the path "C:\Program Files\Widget Setup",
        // because only the executable guess strips installer words. The "Application" fallback
        // here feeds only the two fallbacks below; the guess methods read the analysis directly.
        var productName = Safe(analysis.ProductName, "Application");
        var executableName = Safe(GuessExecutableName(analysis), productName + ".exe");
        var installPath = Safe(GuessInstallPath(analysis), @"C:\Program Files\" + productName);
        
        Utilities.Logger.Info($"Inno Setup detection - Path: {installPath}, File: {executableName}");
        
        // The version check is on only for a non-blank ProductVersion other than the literal
        // "Unknown". FileVersion then holds the trimmed version, or an empty string otherwise.
        var rule = new DetectionRule
        {
            Type = DetectionRuleType.File,
            Confidence = ConfidenceLevel.High,
            FilePath = installPath,
            FileName = executableName,
            CheckFileVersion = !string.IsNullOrWhiteSpace(analysis.ProductVersion) && analysis.ProductVersion != "Unknown",
            FileVersion = Safe(analysis.ProductVersion, ""),
            Notes = $"Inno Setup installer detection using file presence check. " +
                    $"Check if '{executableName}' exists in '{installPath}'. " +
                    $"Detection method: File or folder exists. " +
                    $"Alternative: Check for unins000.exe in the same directory."
        };

        // Add architecture consideration for x86
        if (analysis.Architecture == Architecture.x86)
        {
            // The rule itself still targets the guessed path. The x86 location is only suggested
            // in Notes, and it is built from productName and executableName rather than from that
            // path, so it has no company folder.
            rule.Notes += $" Note: For x86 architecture, also check 'C:\\Program Files (x86)\\{productName}\\{executableName}'.";
        }

        return rule;
    }

    /// <summary>
    /// Build TeamViewer-specific detection rule
    /// </summary>
    private DetectionRule BuildTeamViewerDetection(ExeAnalysisResult analysis)
    {
        var executableName = "TeamViewer.exe";

        // The path and file name are fixed and ignore the analysis. The version check is off, so
        // any installed version satisfies the rule.
        var rule = new DetectionRule
        {
            Type = DetectionRuleType.File,
            Confidence = ConfidenceLevel.High,
            FilePath = @"C:\Program Files\TeamViewer",
            FileName = executableName,
            CheckFileVersion = false,
            Notes = $"TeamViewer Host detection using file presence check. " +
                    $"Check if '{executableName}' exists in 'C:\\Program Files\\TeamViewer'. " +
                    $"Detection method: File or folder exists."
        };

        // Add architecture consideration for x86
        if (analysis.Architecture == Architecture.x86)
        {
            // The blank lines put the x86 suggestion in its own paragraph of Notes, while the rule
            // still checks only the fixed path.
            rule.Notes += "\n\nArchitecture detected as x86. Consider adding fallback detection rule for: C:\\Program Files (x86)\\TeamViewer\\TeamViewer.exe";
        }

        return rule;
    }

    /// <summary>
    /// Try to build MSI detection rule
    /// </summary>
    private DetectionRule? TryBuildMsiDetection(ExeAnalysisResult analysis)
    {
        // Returns null when there is no product code, so BuildDetectionRules falls through to the
        // registry attempt.
        if (string.IsNullOrWhiteSpace(analysis.MsiProductCode))
        {
            Utilities.Logger.Info($"TryBuildMsiDetection: No MSI product code available");
            return null;
        }

        Utilities.Logger.Info($"TryBuildMsiDetection - Type: MsiProductCode, ProductCode: {analysis.MsiProductCode}");

        // The product code is copied as given, without trimming, and this rule always gets High
        // confidence.
        return new DetectionRule
        {
            Type = DetectionRuleType.MsiProductCode,
            Confidence = ConfidenceLevel.High,
            MsiProductCode = analysis.MsiProductCode,
            Notes = "MSI Product Code detection is the most reliable method for Windows Installer packages. " +
                   "Intune will automatically detect this application using the Windows Installer registry."
        };
    }

    /// <summary>
    /// Try to build registry detection rule
    /// </summary>
    private DetectionRule? TryBuildRegistryDetection(ExeAnalysisResult analysis)
    {
        // Try to detect based on product name and publisher
        if (string.IsNullOrWhiteSpace(analysis.ProductName) || analysis.ProductName == "Unknown")
        {
            // A null, blank or literal "Unknown" product name gives no registry rule. The
            // "Unknown" comparison is case-sensitive, so "unknown" passes the guard.
            Utilities.Logger.Info($"TryBuildRegistryDetection: No valid product name available");
            return null;
        }

        // DisplayName lives in an application's own subkey of the Uninstall key, never in that key
        // itself, so the rule targets the subkey named after ProductName, as many installers name
        // it, and compares its DisplayName with the untrimmed ProductName. Notes tell the user to
        // find the subkey after installing when it is named otherwise.
        Utilities.Logger.Info($"TryBuildRegistryDetection - Type: Registry, ProductName: {analysis.ProductName}, Version: {Safe(analysis.ProductVersion, "")}");

        // Common uninstall registry path pattern
        var registryPath = $@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{analysis.ProductName}";
        
        // Registry detection for applications that write display name and version
        var rule = new DetectionRule
        {
            Type = DetectionRuleType.Registry,
            Confidence = ConfidenceLevel.Medium,
            RegistryPath = registryPath,
            RegistryValueName = "DisplayName",
            RegistryValue = analysis.ProductName!,
            Notes = $"Check if '{analysis.ProductName}' exists in the Uninstall registry. " +
                   $"You may need to find the specific subkey GUID after installation. " +
                   $"Alternative: Check DisplayVersion for version '{Safe(analysis.ProductVersion, "Unknown")}'."
        };

        // Increase confidence if product name looks clean (not a generic bootstrapper)
        if (!analysis.ProductName.Contains("setup", StringComparison.OrdinalIgnoreCase) &&
            !analysis.ProductName.Contains("installer", StringComparison.OrdinalIgnoreCase))
        {
            // The rule starts at Medium and rises to High unless the name contains "setup" or
            // "installer" anywhere, ignoring case. For example, "Widget" becomes High, while
            // "Widget Setup" and "WidgetInstaller" stay Medium.
            rule.Confidence = ConfidenceLevel.High;
            Utilities.Logger.Info($"Registry detection confidence boosted to High (clean product name)");
        }

        return rule;
    }

    /// <summary>
    /// Try to build file detection rule
    /// </summary>
    private DetectionRule? TryBuildFileDetection(ExeAnalysisResult analysis)
    {
        var installPath = GuessInstallPath(analysis);
        var executableName = GuessExecutableName(analysis);

        // A missing guess yields a Low-confidence, Registry-typed rule that carries only notes,
        // instead of null, so BuildDetectionRules still appends it as the file-stage result.
        if (installPath == null || executableName == null)
        {
            Utilities.Logger.Warning($"TryBuildFileDetection: Could not determine install path or executable name, creating guidance rule");
            return new DetectionRule
            {
                Type = DetectionRuleType.Registry,
                Confidence = ConfidenceLevel.Low,
                Notes = "Detection rule needs manual configuration. " +
                       "Could not determine installation path or executable name from installer metadata. " +
                       "Please verify the application's installation location after deployment."
            };
        }

        // Uses the same version rule as the framework branch: a blank version or the literal
        // "Unknown" turns the check off, and the note then suggests adding one.
        var shouldCheckVersion = !string.IsNullOrWhiteSpace(analysis.ProductVersion) && analysis.ProductVersion != "Unknown";
        var versionNote = shouldCheckVersion
            ? $"Version check: {analysis.ProductVersion}"
            : "Consider adding version check for more precise detection.";

        Utilities.Logger.Info($"TryBuildFileDetection - Type: File, Path: {installPath}, File: {executableName}, CheckVersion: {shouldCheckVersion}");

        // Confidence is always Low here, and the Notes warn that the path is estimated. When the
        // registry attempt also succeeded, this rule comes after it in the list.
        return new DetectionRule
        {
            Type = DetectionRuleType.File,
            Confidence = ConfidenceLevel.Low,  // File detection is least reliable
            FilePath = installPath,
            FileName = executableName,
            CheckFileVersion = shouldCheckVersion,
            FileVersion = Safe(analysis.ProductVersion, ""),
            Notes = $"Check if '{executableName}' exists in '{installPath}'. " +
                   $"Path is estimated and should be verified after installation. " +
                   versionNote
        };
    }

    /// <summary>
    /// Guess installation path based on company/product name
    /// </summary>
    private string? GuessInstallPath(ExeAnalysisResult analysis)
    {
        // Use fallback values for null/empty components
        var company = Safe(analysis.Company, "");
        var productName = Safe(analysis.ProductName, "");
        
        // There are four outcomes. Company "Acme" with product "Widget" gives C:\Program
        // Files\Acme\Widget, and no company gives C:\Program Files\Widget. With neither name, the
        // path is C:\Program Files\ plus the framework name when it is known, else C:\Program
        // Files\Application. A company without a product falls to the last branch, where the empty
        // product sanitizes to "Unknown", giving C:\Program Files\Acme\Unknown.
        if (string.IsNullOrEmpty(company) && string.IsNullOrEmpty(productName))
        {
            // Final fallback: use a generic path based on framework
            var fallbackApp = analysis.Framework.Framework != InstallerFramework.Unknown ? analysis.Framework.FrameworkName : "Application";
            Utilities.Logger.Warning($"GuessInstallPath: No company or product name available, using framework '{fallbackApp}' as fallback");
            return $@"C:\Program Files\{SanitizePathComponent(fallbackApp)}";
        }
        
        // Handle partial data gracefully
        if (string.IsNullOrEmpty(company))
        {
            // Only product name available: C:\Program Files\ProductName
            Utilities.Logger.Info($"GuessInstallPath: Using product name only: '{productName}'");
            return $@"C:\Program Files\{SanitizePathComponent(productName)}";
        }
        
        // Both company and product name available
        var sanitizedCompany = SanitizePathComponent(company);
        // Both parts are sanitized, which also strips slashes and backslashes, so neither name can
        // add extra folder levels.
        var sanitizedProductName = SanitizePathComponent(productName);
        Utilities.Logger.Info($"GuessInstallPath: Using Company\\Product: '{sanitizedCompany}\\{sanitizedProductName}'");
        return $@"C:\Program Files\{sanitizedCompany}\{sanitizedProductName}";
    }

    /// <summary>
    /// Guess executable name from product name
    /// </summary>
    private string? GuessExecutableName(ExeAnalysisResult analysis)
    {
        // Use sanitized product name with safe fallback
        var productName = Safe(analysis.ProductName, "");
        
        // With no product name, the guess uses the framework name, or "app" when the framework is
        // unknown, so the result is never empty; for example, "app.exe".
        if (string.IsNullOrEmpty(productName))
        {
            // Final fallback: use generic exe based on framework
            var fallbackApp = analysis.Framework.Framework != InstallerFramework.Unknown ? analysis.Framework.FrameworkName : "app";
            Utilities.Logger.Warning($"GuessExecutableName: No product name available, using '{fallbackApp}' as fallback");
            return SanitizePathComponent(fallbackApp) + ".exe";
        }

        // Remove common setup/install patterns Robustly
        productName = productName
            .Replace(" Setup", "", StringComparison.OrdinalIgnoreCase)
            .Replace(" Installer", "", StringComparison.OrdinalIgnoreCase)
            .Replace(" Install", "", StringComparison.OrdinalIgnoreCase)
            .Trim();

        // Removal order matters. " Installer" goes before " Install", so "Widget Installer" gives
        // "Widget", whereas the reverse order would leave "Widgeter". Matches need a leading space
        // but can sit anywhere in the name, so "Widget Setup Tool" becomes "Widget Tool" while a
        // bare "Setup" is kept.
        var sanitized = SanitizePathComponent(productName);
        Utilities.Logger.Info($"GuessExecutableName: Generated '{sanitized}.exe' from product name");
        return sanitized + ".exe";
    }

    /// <summary>
    /// Sanitize path component to remove invalid characters
    /// </summary>
    private string SanitizePathComponent(string input)
    {
        // Blank input returns "Unknown", so callers never build a path segment or file name from
        // nothing.
        if (string.IsNullOrWhiteSpace(input))
            return "Unknown";

        // Remove invalid path characters
        var invalidChars = Path.GetInvalidFileNameChars();
        foreach (var c in invalidChars)
        {
            // Each invalid file-name character is removed rather than replaced, so "Widget: Pro"
            // becomes "Widget Pro". Next, ®, ™ and © are removed, and a result left blank, such as
            // an input made only of symbols, becomes "Unknown".
            input = input.Replace(c.ToString(), "");
        }

        // Remove common trademark/registration symbols
        input = input.Replace("®", "")
                   .Replace("™", "")
                   .Replace("©", "")
                   .Trim();

        // Final fallback if result is empty
        return string.IsNullOrWhiteSpace(input) ? "Unknown" : input;
    }

    /// <summary>
    /// Create a guidance rule when automatic detection fails
    /// </summary>
    private DetectionRule CreateGuidanceRule(ExeAnalysisResult analysis)
    {
        Utilities.Logger.Warning($"CreateGuidanceRule: Creating manual guidance rule (no automatic detection available)");

        // Builds multi-line notes; the returned rule carries no path or value, only this text.
        var notes = new System.Text.StringBuilder();
        notes.AppendLine("Detection rule could not be automatically generated.");
        notes.AppendLine();
        notes.AppendLine("Recommended approach:");
        notes.AppendLine("1. Install the application manually on a test machine");
        notes.AppendLine("2. Check HKLM\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall for registry entries");
        notes.AppendLine("3. Note the installation path and main executable");
        notes.AppendLine("4. Use registry detection (preferred) or file detection in Intune");
        notes.AppendLine();

        // The hint uses the raw ProductName and is skipped for a blank name or the literal
        // "Unknown", the same guard the registry attempt uses.
        if (!string.IsNullOrWhiteSpace(analysis.ProductName) && analysis.ProductName != "Unknown")
        {
            notes.AppendLine($"Look for entries containing: {analysis.ProductName}");
            Utilities.Logger.Info($"Guidance rule includes product name hint: {analysis.ProductName}");
        }

        if (analysis.Framework.Framework == InstallerFramework.MsiBoostrapper)
        {
            notes.AppendLine();
            notes.AppendLine("Note: This is an MSI bootstrapper. After installation, you can find the MSI Product Code");
            notes.AppendLine("in the registry and use MSI product code detection for more reliable detection.");
            Utilities.Logger.Info($"Guidance rule includes MSI bootstrapper note");
        }

        // The type is Registry, not Unknown. The guide's Step 5 therefore treats this as a
        // registry rule and shows these notes on its Note line, rather than using the
        // manual-configuration block.
        return new DetectionRule
        {
            Type = DetectionRuleType.Registry,
            Confidence = ConfidenceLevel.Low,
            Notes = notes.ToString()
        };
    }

    /// <summary>
    /// Build MSI product code detection rule from manually provided code
    /// </summary>
    public DetectionRule? BuildMsiProductCodeRule(string productCode)
    {
        // Blank input returns null. Otherwise the code is stored as given, without trimming or
        // format checks, always at High confidence.
        if (string.IsNullOrWhiteSpace(productCode))
            return null;

        return new DetectionRule
        {
            Type = DetectionRuleType.MsiProductCode,
            Confidence = ConfidenceLevel.High,
            MsiProductCode = productCode,
            Notes = "MSI Product Code detection is the most reliable method for MSI-based installers."
        };
    }
}
