/*
 * Maps a detected installer framework to a suggested pair of silent install and uninstall
 * commands, each a CommandRecommendation carrying command text, a confidence, notes and an
 * alternative. GetRecommendations is the single entry point. It first checks for one product,
 * identified by a name or company match, that gets a fixed NSIS configuration, then dispatches on
 * the framework enum to a per-framework builder. Each builder puts the installer file name into
 * the install command and pairs it with an uninstall suggestion, which is often a placeholder the
 * admin must verify. The class keeps no state, so calls are independent and any instance gives the
 * same answers.
 */
using DeployForge.Models;
using DeployForge.Utilities;

namespace DeployForge.Services;

/// <summary>
/// Provides silent install switch recommendations for common frameworks
/// </summary>
public class SilentSwitchDatabase
{
    /// <summary>
    /// Gets recommended silent install and uninstall commands based on detected framework
    /// </summary>
    public (CommandRecommendation Install, CommandRecommendation Uninstall) GetRecommendations(
        InstallerFrameworkInfo framework, 
        string installerFileName,
        string productName = "",
        string company = "")
    {
        // Requires a non-null framework; its Framework and Confidence values drive every branch
        // that follows.
        Logger.Info($"Getting silent switch recommendations for {framework.FrameworkName}");

        // CRITICAL: Detect TeamViewer specifically - it uses a unique NSIS installer
        if (framework.Framework == InstallerFramework.NSIS && IsTeamViewer(productName, company))
        {
            // This check runs before the switch, so it overrides the ordinary NSIS arm. It applies
            // only when the framework was detected as NSIS, and a matching product under any other
            // framework still takes the normal route. With productName and company left at their
            // empty defaults, it never matches.
            Logger.Info("Detected TeamViewer - using specific configuration");
            return GetTeamViewerCommands(installerFileName, framework.Confidence);
        }

        // The default arm catches the unknown case and any enum value not listed here; it passes
        // no confidence because GetUnknownCommands always reports Low. Every other arm passes
        // framework.Confidence through, and the builder decides whether to keep or override it.
        return framework.Framework switch
        {
            InstallerFramework.InnoSetup => GetInnoSetupCommands(installerFileName, framework.Confidence),
            InstallerFramework.NSIS => GetNSISCommands(installerFileName, framework.Confidence),
            InstallerFramework.InstallShield => GetInstallShieldCommands(installerFileName, framework.Confidence),
            InstallerFramework.WixBurn => GetWixBurnCommands(installerFileName, framework.Confidence),
            InstallerFramework.AdvancedInstaller => GetAdvancedInstallerCommands(installerFileName, framework.Confidence),
            InstallerFramework.Squirrel => GetSquirrelCommands(installerFileName, framework.Confidence),
            InstallerFramework.Electron => GetElectronCommands(installerFileName, framework.Confidence),
            InstallerFramework.MsiBoostrapper => GetMsiBootstrapperCommands(installerFileName, framework.Confidence),
            _ => GetUnknownCommands(installerFileName)
        };
    }

    /// <summary>
    /// Checks if the installer is TeamViewer based on product name or company
    /// </summary>
    private bool IsTeamViewer(string productName, string company)
    {
        // With both inputs blank there is nothing to match, so this returns false early; if only
        // one is blank, the other is still checked.
        if (string.IsNullOrWhiteSpace(productName) && string.IsNullOrWhiteSpace(company))
        {
            return false;
        }

        // The ?? fallbacks cover a null passed explicitly despite the non-nullable parameter
        // types. Lowercasing with the invariant culture makes the match case-insensitive, so the
        // same name in any letter case matches.
        var productLower = productName?.ToLowerInvariant() ?? string.Empty;
        var companyLower = company?.ToLowerInvariant() ?? string.Empty;

        // A substring match on either value is enough. A product name that merely contains the
        // keyword matches, and so does a matching company with an unrelated product name.
        return productLower.Contains("teamviewer") || companyLower.Contains("teamviewer");
    }

    /// <summary>
    /// Gets verified TeamViewer-specific commands
    /// </summary>
    private (CommandRecommendation Install, CommandRecommendation Uninstall) GetTeamViewerCommands(
        string fileName, ConfidenceLevel baseConfidence)
    {
        // The main command uses a fixed executable name rather than fileName, and its confidence
        // is High whatever baseConfidence says. The real file name appears only in
        // AlternativeCommand: a file named setup.exe yields 'setup.exe /S' there.
        var install = new CommandRecommendation
        {
            Command = "TeamViewer_Host_Setup.exe /S",
            Confidence = ConfidenceLevel.High,
            Notes = "TeamViewer Host silent installation. /S performs silent installation with no UI. This is the verified command for TeamViewer Host deployment.",
            AlternativeCommand = $"{fileName} /S"
        };

        // 'Needs verification' is placeholder text in the Command slot, not something runnable.
        // The alternative is a non-interpolated string, so {PRODUCT-CODE} stays literal for the
        // admin to replace with the product's GUID.
        var uninstall = new CommandRecommendation
        {
            Command = "Needs verification",
            Confidence = ConfidenceLevel.Low,
            Notes = "Uninstall command must be verified on a test device before production deployment. " +
                   "TeamViewer uninstallation typically requires MSI product code or registry lookup. " +
                   "After installation, check HKLM\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall for the uninstall string.",
            AlternativeCommand = "MsiExec.exe /X{PRODUCT-CODE} /qn"
        };

        Logger.Success($"Generated TeamViewer-specific commands");
        return (install, uninstall);
    }

    /// <summary>
    /// Gets Inno Setup silent commands
    /// </summary>
    private (CommandRecommendation Install, CommandRecommendation Uninstall) GetInnoSetupCommands(
        string fileName, ConfidenceLevel baseConfidence)
    {
        // Standard Inno Setup switches
        // /VERYSILENT - No UI, no messages
        // /SILENT - Limited UI, shows progress
        // /NORESTART - Does not restart
        // /SUPPRESSMSGBOXES - Suppresses message boxes
        
        var install = new CommandRecommendation
        {
            Command = $"{fileName} /VERYSILENT /NORESTART /SUPPRESSMSGBOXES",
            Confidence = baseConfidence,
            Notes = "Inno Setup standard silent switches. /VERYSILENT shows no UI, /NORESTART prevents automatic reboot, /SUPPRESSMSGBOXES prevents message boxes.",
            AlternativeCommand = $"{fileName} /SILENT /NORESTART"
        };

        // For uninstall, Inno Setup typically has an unins000.exe in the same folder
        // as the installed application. Since we can't reliably guess the installation
        // directory, we provide generic guidance.
        var uninstall = new CommandRecommendation
        {
            Command = "Needs verification",
            Confidence = ConfidenceLevel.Low,
            Notes = "Uninstall command must be verified on a test device before production deployment. " +
                   "Inno Setup uninstallers are typically named 'unins000.exe' in the program installation directory. " +
                   "After installation, check HKLM\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall for the actual uninstall string.",
            AlternativeCommand = "Check registry for UninstallString value"
        };

        // Only the install confidence is logged; for the InnoSetup case it is the detected
        // confidence passed straight through, while the uninstall side is always Low.
        Logger.Success($"Generated Inno Setup commands (Confidence: {install.Confidence})");
        return (install, uninstall);
    }

    /// <summary>
    /// Gets NSIS silent commands
    /// </summary>
    private (CommandRecommendation Install, CommandRecommendation Uninstall) GetNSISCommands(
        string fileName, ConfidenceLevel baseConfidence)
    {
        // NSIS uses /S for silent installation
        var install = new CommandRecommendation
        {
            Command = $"{fileName} /S",
            Confidence = baseConfidence,
            Notes = "NSIS standard silent switch. /S performs silent installation with no UI.",
            AlternativeCommand = $"{fileName} /SILENT"
        };

        // NSIS uninstallers are often named uninst.exe or uninstall.exe
        // located in the installation directory
        var uninstall = new CommandRecommendation
        {
            Command = "Needs verification",
            Confidence = ConfidenceLevel.Low,
            Notes = "Uninstall command must be verified on a test device before production deployment. " +
                   "NSIS uninstallers are typically located in the program installation directory with names like 'uninst.exe' or 'uninstall.exe'. " +
                   "After installation, check HKLM\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall for the actual uninstall string.",
            AlternativeCommand = "Check registry for UninstallString value"
        };

        // As with InnoSetup, the install keeps the detected confidence and the uninstall is a Low
        // placeholder; an installer named app.exe gets the command 'app.exe /S'.
        Logger.Success($"Generated NSIS commands (Confidence: {install.Confidence})");
        return (install, uninstall);
    }

    /// <summary>
    /// Gets InstallShield silent commands
    /// </summary>
    private (CommandRecommendation Install, CommandRecommendation Uninstall) GetInstallShieldCommands(
        string fileName, ConfidenceLevel baseConfidence)
    {
        // InstallShield typically uses /s for silent and /v for MSI arguments
        var install = new CommandRecommendation
        {
            Command = $"{fileName} /s /v\"/qn\"",
            Confidence = baseConfidence,
            Notes = "InstallShield silent switches. /s performs silent installation, /v passes arguments to MSI engine with /qn for completely quiet.",
            AlternativeCommand = $"{fileName} /s /v\"/qb\""
        };

        // InstallShield wraps MSI, so uninstall might be complex
        var uninstall = new CommandRecommendation
        {
            Command = "Needs verification",
            Confidence = ConfidenceLevel.Low,
            Notes = "Uninstall command must be verified on a test device before production deployment. " +
                   "InstallShield typically wraps MSI installers. Find the MSI product code in the registry under HKLM\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall.",
            AlternativeCommand = "MsiExec.exe /X{PRODUCT-CODE} /qn"
        };

        // The escaped quotes in the install string produce, for setup.exe, the text setup.exe /s
        // /v"/qn", where the quoted part after /v is handed on to the wrapped MSI. The uninstall
        // is again a Low placeholder.
        Logger.Success($"Generated InstallShield commands (Confidence: {install.Confidence})");
        return (install, uninstall);
    }

    /// <summary>
    /// Gets WiX Burn bundle silent commands
    /// </summary>
    private (CommandRecommendation Install, CommandRecommendation Uninstall) GetWixBurnCommands(
        string fileName, ConfidenceLevel baseConfidence)
    {
        // WiX Burn bundles support standard switches
        var install = new CommandRecommendation
        {
            Command = $"{fileName} /quiet /norestart",
            Confidence = baseConfidence,
            Notes = "WiX Burn standard silent switches. /quiet performs silent installation, /norestart prevents automatic reboot.",
            AlternativeCommand = $"{fileName} /passive /norestart"
        };

        // WiX Burn supports /uninstall switch
        var uninstall = new CommandRecommendation
        {
            Command = $"{fileName} /uninstall /quiet /norestart",
            Confidence = baseConfidence,
            Notes = "WiX Burn supports /uninstall switch for silent removal. Same executable is used for install and uninstall.",
            AlternativeCommand = "MsiExec.exe /X{PRODUCT-CODE} /qn"
        };

        // This is the only builder whose main uninstall command reuses the installer file and
        // keeps baseConfidence, since the same bundle executable takes a /uninstall switch. For
        // bundle.exe the pair is 'bundle.exe /quiet /norestart' and 'bundle.exe /uninstall /quiet
        // /norestart'.
        Logger.Success($"Generated WiX Burn commands (Confidence: {install.Confidence})");
        return (install, uninstall);
    }

    /// <summary>
    /// Gets Advanced Installer silent commands
    /// </summary>
    private (CommandRecommendation Install, CommandRecommendation Uninstall) GetAdvancedInstallerCommands(
        string fileName, ConfidenceLevel baseConfidence)
    {
        // Advanced Installer usually wraps MSI with specific switches
        var install = new CommandRecommendation
        {
            Command = $"{fileName} /qn /norestart",
            Confidence = baseConfidence,
            Notes = "Advanced Installer uses MSI-style switches. /qn performs completely silent installation, /norestart prevents automatic reboot.",
            AlternativeCommand = $"{fileName} /quiet /norestart"
        };

        // Advanced Installer typically becomes an MSI wrapper
        var uninstall = new CommandRecommendation
        {
            Command = "MsiExec.exe /X{PRODUCT-CODE} /qn",
            Confidence = ConfidenceLevel.Medium,
            Notes = "Advanced Installer typically creates MSI packages. Find the MSI product code in the registry. Replace {PRODUCT-CODE} with actual GUID.",
            AlternativeCommand = $"{fileName} /uninstall /qn"
        };

        // The uninstall is fixed at Medium. Its main command is the MsiExec template with a
        // literal {PRODUCT-CODE} to fill in, and the installer's own /uninstall switch is offered
        // only as the alternative.
        Logger.Success($"Generated Advanced Installer commands (Confidence: {install.Confidence})");
        return (install, uninstall);
    }

    /// <summary>
    /// Gets Squirrel-based application silent commands
    /// </summary>
    private (CommandRecommendation Install, CommandRecommendation Uninstall) GetSquirrelCommands(
        string fileName, ConfidenceLevel baseConfidence)
    {
        // Squirrel applications typically support --silent switch
        var install = new CommandRecommendation
        {
            Command = $"{fileName} --silent",
            Confidence = baseConfidence,
            Notes = "Squirrel installers support --silent switch. Installation is typically very fast and silent by default.",
            AlternativeCommand = $"{fileName} -s"
        };

        // Squirrel apps can be uninstalled via Update.exe
        var uninstall = new CommandRecommendation
        {
            Command = "\"%LocalAppData%\\AppName\\Update.exe\" --uninstall -s",
            Confidence = ConfidenceLevel.Medium,
            Notes = "Squirrel apps install to LocalAppData with Update.exe for uninstallation. Replace 'AppName' with actual application folder name.",
            AlternativeCommand = "Uninstall via Windows Settings (Add/Remove Programs)"
        };

        // In the uninstall command, %LocalAppData% and the folder name AppName are written out
        // literally; nothing here fills them in from the installer, so the admin must adjust the
        // path.
        Logger.Success($"Generated Squirrel commands (Confidence: {install.Confidence})");
        return (install, uninstall);
    }

    /// <summary>
    /// Gets Electron application silent commands
    /// </summary>
    private (CommandRecommendation Install, CommandRecommendation Uninstall) GetElectronCommands(
        string fileName, ConfidenceLevel baseConfidence)
    {
        // Electron apps are often packaged with NSIS or Squirrel
        var install = new CommandRecommendation
        {
            Command = $"{fileName} /S",
            Confidence = ConfidenceLevel.Medium,
            Notes = "Electron apps often use NSIS or Squirrel installers. Try /S (NSIS) or --silent (Squirrel) based on actual behavior.",
            AlternativeCommand = $"{fileName} --silent"
        };

        // Electron apps installed via NSIS
        var uninstall = new CommandRecommendation
        {
            Command = "\"%LocalAppData%\\AppName\\Uninstall AppName.exe\" /S",
            Confidence = ConfidenceLevel.Low,
            Notes = "Electron uninstaller location varies by packaging framework. Check LocalAppData or Program Files for uninstaller executable.",
            AlternativeCommand = "Uninstall via Windows Settings (Add/Remove Programs)"
        };

        // Both confidences ignore baseConfidence: install is fixed at Medium and uninstall at Low,
        // matching the notes that the packaging underneath varies. /S is tried first, with
        // --silent as the alternative.
        Logger.Success($"Generated Electron commands (Confidence: {install.Confidence})");
        return (install, uninstall);
    }

    /// <summary>
    /// Gets MSI bootstrapper silent commands
    /// </summary>
    private (CommandRecommendation Install, CommandRecommendation Uninstall) GetMsiBootstrapperCommands(
        string fileName, ConfidenceLevel baseConfidence)
    {
        // Bootstrapper executables typically have custom switches
        var install = new CommandRecommendation
        {
            Command = $"{fileName} /quiet /norestart",
            Confidence = baseConfidence,
            Notes = "MSI bootstrapper typically supports MSI-style switches. /quiet performs silent installation, /norestart prevents automatic reboot.",
            AlternativeCommand = $"{fileName} /qn /norestart"
        };

        // Bootstrapper launches MSI, so uninstall should use MSI
        var uninstall = new CommandRecommendation
        {
            Command = "MsiExec.exe /X{PRODUCT-CODE} /qn",
            Confidence = ConfidenceLevel.Medium,
            Notes = "Bootstrapper extracts and installs MSI. Find the MSI product code in the registry under HKLM\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall.",
            AlternativeCommand = $"{fileName} /uninstall /quiet"
        };

        // Install keeps the detected confidence, while uninstall is fixed at Medium and points at
        // MsiExec with the {PRODUCT-CODE} template; the installer's own /uninstall /quiet is the
        // fallback.
        Logger.Success($"Generated MSI bootstrapper commands (Confidence: {install.Confidence})");
        return (install, uninstall);
    }

    /// <summary>
    /// Gets unknown framework fallback commands
    /// </summary>
    private (CommandRecommendation Install, CommandRecommendation Uninstall) GetUnknownCommands(string fileName)
    {
        // Generic recommendations for unknown frameworks
        var install = new CommandRecommendation
        {
            Command = $"{fileName} /S",
            Confidence = ConfidenceLevel.Low,
            Notes = "Installer framework not detected. Try common switches: /S (NSIS), /silent, /quiet, /VERYSILENT (Inno), /qn (MSI). Test manually to verify.",
            AlternativeCommand = $"{fileName} /silent /norestart"
        };

        // Here the Command text is a description rather than a command, so a caller copying it
        // verbatim gets an instruction, not something to run.
        var uninstall = new CommandRecommendation
        {
            Command = "Unknown - Check registry or Program Files for uninstaller",
            Confidence = ConfidenceLevel.Low,
            Notes = "Uninstall command cannot be determined without knowing the installer framework. Check HKLM\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall for uninstall string.",
            AlternativeCommand = "Uninstall via Windows Settings (Add/Remove Programs)"
        };

        // Logged as a warning rather than a success, so the fallback path stands out in the log.
        Logger.Warning("Unknown installer framework - providing generic recommendations");
        return (install, uninstall);
    }

    /// <summary>
    /// Gets list of common silent switches to try manually
    /// </summary>
    public List<string> GetCommonSilentSwitches()
    {
        // A new list is built on every call, so a caller may change it without affecting later
        // calls. Case variants such as /S and /s, or /norestart and /NORESTART, are kept as
        // separate entries.
        return new List<string>
        {
            "/S",
            "/s",
            "/silent",
            "/quiet",
            "/VERYSILENT",
            "/qn",
            "/qb",
            "--silent",
            "/passive",
            "/norestart",
            "/SUPPRESSMSGBOXES",
            "/NORESTART"
        };
    }
}
