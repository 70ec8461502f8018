/*
 * Compares an analysed installer against the uninstall entries under HKEY_LOCAL_MACHINE and, when
 * one fits, enriches the result with data from the real installation. VerifyInstallation drives a
 * fixed sequence: scan both registry views, pick the best matching entry, list the .exe files
 * under its install folder, choose a primary executable, build detection rules and pick an
 * uninstall command. It finishes by rating overall confidence from what was found. Each helper
 * returns empty or null instead of throwing where it can, so a failed step leaves later steps with
 * less input rather than stopping the run. All work happens on one VerificationResult, which is
 * filled in place and returned even after an error.
 */
using DeployForge.Models;
using DeployForge.Utilities;
using Microsoft.Win32;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;

namespace DeployForge.Services;

/// <summary>
/// Verifies and enriches EXE analysis using installed application data.
/// Bridges the gap between package structure analysis and actual installation reality.
/// </summary>
public class InstalledApplicationVerifier
{
    /// <summary>
    /// Native uninstall key, read relative to HKEY_LOCAL_MACHINE; entries found here are tagged as
    /// x64.
    /// </summary>
    private const string UNINSTALL_KEY_64 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
    /// <summary>
    /// The WOW6432Node view holds 32-bit programs' uninstall entries; entries found here are tagged
    /// as x86.
    /// </summary>
    private const string UNINSTALL_KEY_32 = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

    /// <summary>
    /// Performs comprehensive verification of an EXE against installed applications
    /// </summary>
    public VerificationResult VerifyInstallation(ExeAnalysisResult analysis)
    {
        Logger.Info("Starting installed application verification...");
        // Created before the try so that both catch blocks can return it with whatever fields
        // earlier steps already set.
        VerificationResult result = new();

        try
        {
            // Step 1: Scan registry for all installed applications
            List<InstalledApplication> installedApps = ScanRegistry();
            // The count covers both registry views together, so a product registered in both
            // appears twice.
            Logger.Info($"Found {installedApps.Count} installed applications in registry");

            // Step 2: Match analysis results to installed applications
            (InstalledApplication? Application, MatchConfidence Confidence, string Reason) match = MatchApplication(analysis, installedApps);

            // A null application means every matching strategy failed; only the else branch then
            // sets NoMatch.
            if (match.Application != null)
            {
                result.MatchedApplication = match.Application;
                result.MatchConfidence = match.Confidence;
                result.MatchReason = match.Reason;
                Logger.Success($"Application matched: {match.Application.DisplayName} (Confidence: {match.Confidence})");

                // Step 3: Enumerate physical files from InstallLocation
                if (!string.IsNullOrEmpty(match.Application.InstallLocation) && Directory.Exists(match.Application.InstallLocation))
                {
                    // Only reached when the folder exists; an empty or missing InstallLocation
                    // skips straight to the warning below.
                    result.EnumeratedExecutables = EnumerateExecutables(match.Application.InstallLocation);
                    Logger.Info($"Found {result.EnumeratedExecutables.Count} executable files");

                    // Step 4: Identify primary application executable
                    result.PrimaryExecutable = IdentifyPrimaryExecutable(
                        result.EnumeratedExecutables,
                        analysis.ProductName,
                        match.Application.DisplayName);

                    // PrimaryExecutable stays null when no executables were listed, and later rule
                    // generation and confidence scoring accept that.
                    if (result.PrimaryExecutable != null)
                    {
                        Logger.Success($"Identified primary executable: {result.PrimaryExecutable.FileName}");
                    }
                }
                else
                {
                    // Detection rules and the uninstall command are still produced below, but
                    // without file-based rules.
                    result.Warnings.Add("InstallLocation not found or inaccessible. Cannot enumerate executables.");
                }

                // Step 5: Generate verified detection rules
                result.VerifiedDetectionRules = GenerateVerifiedDetectionRules(match.Application, result.PrimaryExecutable);
                // The rule list depends on the matched entry and on PrimaryExecutable, so this
                // step must come after executable identification.
                Logger.Success($"Generated {result.VerifiedDetectionRules.Count} verified detection rules");

                // Step 6: Get verified uninstall command
                result.VerifiedUninstallCommand = GetVerifiedUninstallCommand(match.Application);

                // Calculate overall confidence
                result.OverallConfidence = CalculateOverallConfidence(result);
            }
            else
            {
                // The overall confidence is not computed on this path, so it keeps the
                // VerificationResult default.
                result.MatchConfidence = MatchConfidence.NoMatch;
                result.MatchReason = "No matching application found in the registry.";
                result.Warnings.Add("Application does not appear to be installed on this system.");
                result.Notes.Add("Try installing the application first, or this may be a portable application that doesn't register in the Windows uninstall registry.");
                Logger.Warning("No matching application found");
            }

            return result;
        }
        catch (UnauthorizedAccessException ex)
        {
            // ScanRegistryHive catches its own errors, so an access error reaching here comes from
            // a later step; steps already completed stay in the returned result.
            result.Warnings.Add("Access denied to registry. Administrator privileges may be required.");
            result.Notes.Add($"Error: {ex.Message}");
            Logger.Error($"Registry access denied: {ex.Message}");
            return result;
        }
        catch (Exception ex)
        {
            // Any other failure is recorded as a warning rather than rethrown, so callers always
            // get a result object back.
            result.Warnings.Add($"Verification failed: {ex.Message}");
            Logger.Error($"Verification error: {ex.Message}");
            return result;
        }
    }

    /// <summary>
    /// Scans both 64-bit and 32-bit registry paths for installed applications
    /// </summary>
    private List<InstalledApplication> ScanRegistry()
    {
        // The 64-bit entries are added first, so when both views hold the same product the
        // matching strategies, which take the first hit, prefer the x64 entry.
        List<InstalledApplication> apps = [];

        // Scan 64-bit registry
        apps.AddRange(ScanRegistryHive(UNINSTALL_KEY_64, Architecture.x64));

        // Scan 32-bit registry (WOW6432Node)
        apps.AddRange(ScanRegistryHive(UNINSTALL_KEY_32, Architecture.x86));

        return apps;
    }

    /// <summary>
    /// Scans a specific registry hive for uninstall entries
    /// </summary>
    private List<InstalledApplication> ScanRegistryHive(string keyPath, Architecture arch)
    {
        List<InstalledApplication> apps = [];

        try
        {
            using RegistryKey? uninstallKey = Registry.LocalMachine.OpenSubKey(keyPath);
            // A missing key, for example the WOW6432Node path on a system that lacks it, yields an
            // empty list rather than an error.
            if (uninstallKey == null) return apps;

            foreach (string subKeyName in uninstallKey.GetSubKeyNames())
            {
                try
                {
                    using RegistryKey? appKey = uninstallKey.OpenSubKey(subKeyName);
                    // A subkey can disappear between listing and opening; such entries are
                    // skipped.
                    if (appKey == null) continue;

                    string? displayName = appKey.GetValue("DisplayName")?.ToString();
                    // Entries without a DisplayName are left out, so every returned application
                    // has a non-blank DisplayName that the matching code can compare without null
                    // checks.
                    if (string.IsNullOrWhiteSpace(displayName)) continue;

                    // Skip system components
                    object? systemComponent = appKey.GetValue("SystemComponent");
                    // A SystemComponent value of 1 hides the entry from the user's program list,
                    // and it is dropped here too; a DWORD 1 renders as the string "1".
                    if (systemComponent != null && systemComponent.ToString() == "1")
                        continue;

                    InstalledApplication app = new()
                    {
                        DisplayName = displayName,
                        Publisher = appKey.GetValue("Publisher")?.ToString() ?? string.Empty,
                        DisplayVersion = appKey.GetValue("DisplayVersion")?.ToString() ?? string.Empty,
                        UninstallString = appKey.GetValue("UninstallString")?.ToString() ?? string.Empty,
                        QuietUninstallString = appKey.GetValue("QuietUninstallString")?.ToString(),
                        InstallLocation = appKey.GetValue("InstallLocation")?.ToString() ?? string.Empty,
                        RegistryPath = $"{keyPath}\\{subKeyName}",
                        ArchitectureHint = arch
                    };

                    // Extract Product Code from subkey name if it's a GUID
                    if (subKeyName.StartsWith("{") && subKeyName.EndsWith("}"))
                    {
                        // A subkey named in braces is treated as an MSI product code;
                        // MatchApplication compares it case-insensitively against the analysed
                        // code.
                        app.ProductCode = subKeyName;
                    }

                    // Get estimated size
                    object? estimatedSize = appKey.GetValue("EstimatedSize");
                    // The value is parsed via its string form, so both DWORD and string registry
                    // values are accepted; anything non-numeric leaves EstimatedSize unset.
                    if (estimatedSize != null && int.TryParse(estimatedSize.ToString(), out int sizeKB))
                    {
                        // The multiplication runs in long because of the 1024L operand, so a large
                        // KB value cannot overflow int; 2048 KB becomes 2,097,152 bytes.
                        app.EstimatedSize = sizeKB * 1024L; // Convert KB to bytes
                    }

                    // Parse install date
                    string? installDateStr = appKey.GetValue("InstallDate")?.ToString();
                    // The length check rejects values that cannot be eight-digit year-month-day
                    // stamps before the exact parse runs.
                    if (!string.IsNullOrEmpty(installDateStr) && installDateStr.Length == 8)
                    {
                        if (DateTime.TryParseExact(installDateStr, "yyyyMMdd", null,
                            System.Globalization.DateTimeStyles.None, out DateTime date))
                        {
                            app.InstallDate = date;
                        }
                    }

                    // The inner catch means one unreadable entry costs only that entry, not the
                    // whole hive scan.
                    apps.Add(app);
                }
                catch
                {
                    // Skip problematic entries
                    continue;
                }
            }
        }
        catch (Exception ex)
        {
            // A failure of the whole hive is logged and returns whatever entries were collected
            // before it.
            Logger.Warning($"Could not scan registry hive {keyPath}: {ex.Message}");
        }

        return apps;
    }

    /// <summary>
    /// Matches analysis results to an installed application using multiple strategies
    /// </summary>
    private (InstalledApplication? Application, MatchConfidence Confidence, string Reason) MatchApplication(
        ExeAnalysisResult analysis,
        List<InstalledApplication> installedApps)
    {
        // Strategy 1: Exact match by MSI Product Code (Highest Confidence)
        if (!string.IsNullOrEmpty(analysis.MsiProductCode))
        {
            // Strategies run from strongest to weakest, and each returns at its first hit, so the
            // first matching entry in scan order wins within a strategy.
            InstalledApplication? byGuid = installedApps.FirstOrDefault(a =>
                a.ProductCode?.Equals(analysis.MsiProductCode, StringComparison.OrdinalIgnoreCase) ?? false);

            if (byGuid != null)
            {
                return (byGuid, MatchConfidence.Exact, $"Exact MSI Product Code match: {analysis.MsiProductCode}");
            }
        }

        // Strategy 2: Exact DisplayName match
        InstalledApplication? exactNameMatch = installedApps.FirstOrDefault(a =>
            a.DisplayName.Equals(analysis.ProductName, StringComparison.OrdinalIgnoreCase));

        if (exactNameMatch != null)
        {
            // The name comparison ignores case but is otherwise exact, so "App" matches "APP" but
            // not "App 2.0".
            return (exactNameMatch, MatchConfidence.High, $"Exact DisplayName match: {exactNameMatch.DisplayName}");
        }

        // Strategy 3: DisplayName contains ProductName AND Publisher matches
        List<InstalledApplication> partialNameMatches = string.IsNullOrEmpty(analysis.ProductName)
            ? []
            : installedApps
            .Where(a => a.DisplayName.Contains(analysis.ProductName, StringComparison.OrdinalIgnoreCase) ||
                       analysis.ProductName.Contains(a.DisplayName, StringComparison.OrdinalIgnoreCase))
            .ToList();

        // Containment is tested in both directions; a ProductName "Editor" matches a DisplayName
        // "Editor Pro 5", and a DisplayName "Edit" matches the ProductName "Editor".
        if (partialNameMatches.Any() && !string.IsNullOrEmpty(analysis.Company))
        {
            // The publisher test is also two-way containment and skips entries with an empty
            // Publisher; the first partial name match that passes is returned at Medium.
            InstalledApplication? withPublisher = partialNameMatches.FirstOrDefault(a =>
                !string.IsNullOrEmpty(a.Publisher) &&
                (a.Publisher.Contains(analysis.Company, StringComparison.OrdinalIgnoreCase) ||
                 analysis.Company.Contains(a.Publisher, StringComparison.OrdinalIgnoreCase)));

            if (withPublisher != null)
            {
                return (withPublisher, MatchConfidence.Medium,
                    $"DisplayName contains '{analysis.ProductName}' and Publisher matches '{withPublisher.Publisher}'");
            }
        }

        // Strategy 4: Partial DisplayName match only
        if (partialNameMatches.Any())
        {
            // Without a publisher to break ties, the first partial match in scan order is taken,
            // which makes the result depend on registry enumeration order.
            InstalledApplication bestMatch = partialNameMatches.First();
            return (bestMatch, MatchConfidence.Low, $"Partial DisplayName match: {bestMatch.DisplayName}");
        }

        // Strategy 5: Publisher match only (very low confidence)
        if (!string.IsNullOrEmpty(analysis.Company))
        {
            // This strategy ignores names entirely, so it can return any product from the same
            // publisher; this is why it is rated Low.
            InstalledApplication? publisherMatch = installedApps.FirstOrDefault(a =>
                !string.IsNullOrEmpty(a.Publisher) &&
                (a.Publisher.Contains(analysis.Company, StringComparison.OrdinalIgnoreCase) ||
                 analysis.Company.Contains(a.Publisher, StringComparison.OrdinalIgnoreCase)));

            if (publisherMatch != null)
            {
                return (publisherMatch, MatchConfidence.Low, $"Publisher-only match: {publisherMatch.Publisher}");
            }
        }

        // A null application with NoMatch is the only combination VerifyInstallation treats as not
        // installed.
        return (null, MatchConfidence.NoMatch, "No matching application found");
    }

    /// <summary>
    /// Enumerates executable files in the installation directory
    /// </summary>
    private List<ExecutableDetails> EnumerateExecutables(string installLocation)
    {
        List<ExecutableDetails> executables = [];

        try
        {
            // GetFiles collects the whole recursive list before the cap is applied. An exception
            // anywhere in the search, such as a folder that can't be read, lands in the outer
            // catch and leaves the list empty.
            string[] exeFiles = Directory.GetFiles(installLocation, "*.exe", SearchOption.AllDirectories);

            // Limit to first 50 executables to avoid performance issues
            foreach (string exePath in exeFiles.Take(50))
            {
                try
                {
                    FileInfo fileInfo = new(exePath);
                    // Version fields missing from the file's version resource become empty
                    // strings, so later comparisons never see null.
                    FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(exePath);

                    ExecutableDetails details = new()
                    {
                        FilePath = exePath,
                        FileName = fileInfo.Name,
                        FileSize = fileInfo.Length,
                        FileVersion = versionInfo.FileVersion ?? string.Empty,
                        ProductVersion = versionInfo.ProductVersion ?? string.Empty,
                        ProductName = versionInfo.ProductName ?? string.Empty,
                        Company = versionInfo.CompanyName ?? string.Empty,
                        LastWriteTime = fileInfo.LastWriteTime
                    };

                    // Read the Authenticode signer certificate, if any
                    try
                    {
                        // CreateFromSignedFile throws for an unsigned file, and the catch below
                        // then records it as unsigned.
                        X509Certificate? certificate = X509Certificate.CreateFromSignedFile(exePath);
                        if (certificate != null)
                        {
                            details.IsSigned = true;
                            using X509Certificate2 signer = new(certificate);
                            details.SignerName = signer.Subject;
                            // SignerName holds the certificate's full subject distinguished name;
                            // Verify checks the certificate chain and the digest check the file's
                            // content, so a signed file can still report an invalid signature.
                            details.IsSignatureValid = signer.Verify() && AuthenticodeSignature.IsFileDigestValid(exePath);
                        }
                    }
                    catch
                    {
                        details.IsSigned = false;
                    }

                    // Files whose size or version info could not be read are skipped by the outer
                    // catch and never reach the list.
                    executables.Add(details);
                }
                catch
                {
                    // Skip files that cannot be accessed
                    continue;
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Warning($"Could not enumerate executables: {ex.Message}");
        }

        return executables;
    }

    /// <summary>
    /// Identifies the primary application executable using multiple heuristics
    /// </summary>
    private ExecutableDetails? IdentifyPrimaryExecutable(
        List<ExecutableDetails> executables,
        string productName,
        string displayName)
    {
        // An empty list returns null here, which is why the final strategy below can safely call
        // First.
        if (!executables.Any()) return null;

        // Strategy 1: Executable name matches product name
        ExecutableDetails? byName = executables.FirstOrDefault(e =>
            e.FileName.Equals($"{productName}.exe", StringComparison.OrdinalIgnoreCase) ||
            e.ProductName.Equals(productName, StringComparison.OrdinalIgnoreCase));

        if (byName != null)
        {
            // The flag is set on the object that is already in EnumeratedExecutables, so the
            // enumerated list also shows which file was chosen.
            byName.IsPrimaryExecutable = true;
            return byName;
        }

        // Strategy 2: Executable name contains display name (without version)
        ExecutableDetails? byDisplayName = executables.FirstOrDefault(e =>
            e.FileName.Contains(displayName.Split(' ')[0], StringComparison.OrdinalIgnoreCase));

        // Only the first word of the display name is used; "Foo Viewer 3.1" gives "Foo", so
        // "FooLauncher.exe" would be chosen.
        if (byDisplayName != null)
        {
            byDisplayName.IsPrimaryExecutable = true;
            return byDisplayName;
        }

        // Strategy 3: Largest signed executable
        ExecutableDetails? largestSigned = executables
            .Where(e => e.IsSigned)
            .OrderByDescending(e => e.FileSize)
            .FirstOrDefault();

        // Signed executables are ranked by size, largest first; unsigned files are considered only
        // in the last strategy.
        if (largestSigned != null)
        {
            largestSigned.IsPrimaryExecutable = true;
            return largestSigned;
        }

        // Strategy 4: Most recently modified executable
        ExecutableDetails mostRecent = executables
            .OrderByDescending(e => e.LastWriteTime)
            .First();

        // Last resort: the executable with the latest LastWriteTime is chosen whatever its name or
        // signature.
        mostRecent.IsPrimaryExecutable = true;
        return mostRecent;
    }

    /// <summary>
    /// Generates detection rules based on verified installation data
    /// </summary>
    private List<DetectionRule> GenerateVerifiedDetectionRules(
        InstalledApplication app,
        ExecutableDetails? primaryExe)
    {
        List<DetectionRule> rules = [];

        // High Priority: MSI Product Code (if available)
        if (!string.IsNullOrEmpty(app.ProductCode))
        {
            // Rules are added in descending strength, so consumers that take the first rule get
            // the product code when one exists.
            rules.Add(new DetectionRule
            {
                Type = DetectionRuleType.MsiProductCode,
                MsiProductCode = app.ProductCode,
                Confidence = ConfidenceLevel.High,
                Notes = $"MSI Product Code detection (verified from registry): {app.ProductCode}"
            });
        }

        // Medium Priority: File version detection (if primary executable identified)
        if (primaryExe != null && !string.IsNullOrEmpty(primaryExe.FileVersion))
        {
            // The rule stores the folder and file name separately, derived from the full path of
            // the chosen executable.
            string exeFolder = Path.GetDirectoryName(primaryExe.FilePath) ?? string.Empty;

            rules.Add(new DetectionRule
            {
                Type = DetectionRuleType.File,
                FilePath = exeFolder,
                FileName = primaryExe.FileName,
                CheckFileVersion = true,
                FileVersion = primaryExe.FileVersion,
                Confidence = ConfidenceLevel.High,
                Notes = $"File version detection (verified): {primaryExe.FileName} version {primaryExe.FileVersion}"
            });
        }

        // Medium Priority: File existence detection
        if (primaryExe != null)
        {
            // The existence rule is added alongside the version rule, so a primary executable with
            // a FileVersion yields two file rules.
            string exeFolder = Path.GetDirectoryName(primaryExe.FilePath) ?? string.Empty;

            rules.Add(new DetectionRule
            {
                Type = DetectionRuleType.File,
                FilePath = exeFolder,
                FileName = primaryExe.FileName,
                CheckFileVersion = false,
                Confidence = ConfidenceLevel.Medium,
                Notes = $"File existence detection (verified): {primaryExe.FileName}"
            });
        }

        // Low Priority: Registry version detection
        if (!string.IsNullOrEmpty(app.RegistryPath))
        {
            // RegistryPath is set for every scanned entry, so this rule is present for any match.
            // The path is relative to HKEY_LOCAL_MACHINE and carries no hive prefix.
            rules.Add(new DetectionRule
            {
                Type = DetectionRuleType.Registry,
                RegistryPath = app.RegistryPath,
                RegistryValueName = "DisplayVersion",
                RegistryValue = app.DisplayVersion,
                Confidence = ConfidenceLevel.Medium,
                Notes = $"Registry detection (verified): {app.RegistryPath}\\DisplayVersion = {app.DisplayVersion}"
            });
        }

        return rules;
    }

    /// <summary>
    /// Gets the verified uninstall command from the installed application
    /// </summary>
    private string? GetVerifiedUninstallCommand(InstalledApplication app)
    {
        // Prefer quiet uninstall string if available
        if (!string.IsNullOrEmpty(app.QuietUninstallString))
        {
            // A publisher-supplied quiet command is returned as is, without adding or checking any
            // flags.
            return app.QuietUninstallString;
        }

        // Use standard uninstall string
        if (!string.IsNullOrEmpty(app.UninstallString))
        {
            // Add quiet flag if it's an MSI and doesn't already have one
            if (app.IsMsi() && !app.UninstallString.Contains("/qn", StringComparison.OrdinalIgnoreCase))
            {
                // The swap ignores case and replaces every "/I". "MsiExec.exe /I{code}" or
                // "MsiExec.exe /i{code}" becomes "MsiExec.exe /X{code} /qn", which turns an
                // install or repair call into a silent removal.
                return app.UninstallString.Replace("/I", "/X", StringComparison.OrdinalIgnoreCase) + " /qn";
            }

            // Non-MSI uninstall strings come back unchanged and may still prompt the user.
            return app.UninstallString;
        }

        // Null means the registry entry carries neither uninstall value.
        return null;
    }

    /// <summary>
    /// Calculates overall confidence based on all verification steps
    /// </summary>
    private ConfidenceLevel CalculateOverallConfidence(VerificationResult result)
    {
        // VerifyInstallation calls this only after a match, so this branch guards other inputs.
        if (result.MatchConfidence == MatchConfidence.NoMatch)
        {
            return ConfidenceLevel.Low;
        }

        if (result.MatchConfidence == MatchConfidence.Exact &&
            result.VerifiedDetectionRules.Any())
        {
            // Exact product-code matches always produce at least the product-code rule, so in
            // practice this holds for any Exact match.
            return ConfidenceLevel.High;
        }

        // The comparison uses the enum's underlying order, so it accepts every MatchConfidence
        // value declared at or above Medium.
        if (result.MatchConfidence >= MatchConfidence.Medium &&
            result.PrimaryExecutable != null)
        {
            return ConfidenceLevel.High;
        }

        if (result.MatchConfidence >= MatchConfidence.Medium)
        {
            // A solid match without an identified executable is capped at Medium, since no
            // file-based rule could be built.
            return ConfidenceLevel.Medium;
        }

        // Low covers the partial-name and publisher-only matches.
        return ConfidenceLevel.Low;
    }
}
