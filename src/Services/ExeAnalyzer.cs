/*
 * Runs a fixed sequence of analysis steps over one installer file and gathers everything into a
 * single ExeAnalysisResult, which is returned even when steps fail. AnalyzeAsync sets the order.
 * Metadata, hash, PE machine type and signature are read straight from the file. The framework
 * detector and the switch database then turn the framework, file name, product name and company
 * into install and uninstall commands. Later steps only read what earlier steps stored on the
 * result, so the Intune defaults depend on the architecture, and the confidence score, notes and
 * warnings depend on nearly every earlier field. Each step has its own catch that writes fallback
 * values, so a failed step still leaves values that later steps can read.
 */
using System.Diagnostics;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using DeployForge.Models;
using DeployForge.Utilities;

namespace DeployForge.Services;

/// <summary>
/// Analyzer for EXE files to detect installer framework and generate deployment suggestions
/// </summary>
public class ExeAnalyzer
{
    /// <summary>
    /// Both helpers are created once per analyzer and reused by every AnalyzeAsync call; the
    /// detector supplies result.Framework and the database turns that into command recommendations.
    /// </summary>
    private readonly InstallerFrameworkDetector _frameworkDetector;
    private readonly SilentSwitchDatabase _switchDatabase;

    public ExeAnalyzer()
    {
        _frameworkDetector = new InstallerFrameworkDetector();
        _switchDatabase = new SilentSwitchDatabase();
    }

    /// <summary>
    /// Performs comprehensive analysis of an EXE file
    /// </summary>
    public async Task<ExeAnalysisResult> AnalyzeAsync(string exePath, IProgress<string>? progress = null)
    {
        Logger.Info("========================================");
        Logger.Info($"Starting EXE analysis: {Path.GetFileName(exePath)}");
        Logger.Info("========================================");

        // FilePath and FileName are set before any step runs, so the outer catch and the fallback
        // install command can rely on them.
        var result = new ExeAnalysisResult
        {
            FilePath = exePath,
            FileName = Path.GetFileName(exePath)
        };

        // Track failed steps for partial analysis
        var failedSteps = new List<string>();

        // This outer try only catches what escapes the per-step handlers, such as an exception
        // from progress.Report or logging; its catch returns whatever the result holds so far
        // instead of rethrowing.
        try
        {
            // 1. Extract file metadata
            progress?.Report("Extracting file metadata...");
            try
            {
                await ExtractFileMetadata(result);
            }
            catch (Exception ex)
            {
                Logger.Error($"Failed to extract metadata: {ex.Message}");
                result.Warnings.Add("⚠️ File metadata extraction failed");
                // Names collected in failedSteps are joined into the Partial Analysis warning
                // after step 10.
                failedSteps.Add("Metadata extraction");
            }

            // 2. Calculate SHA256 hash
            progress?.Report("Calculating SHA256 hash...");
            try
            {
                await CalculateSha256Hash(result);
            }
            catch (Exception ex)
            {
                Logger.Error($"Failed to calculate hash: {ex.Message}");
                result.Warnings.Add("⚠️ SHA256 hash calculation failed");
                // A readable placeholder is stored so the hash field shows text instead of staying
                // empty.
                result.Sha256Hash = "Unable to calculate";
                failedSteps.Add("Hash calculation");
            }

            // 3. Detect architecture
            progress?.Report("Detecting architecture...");
            try
            {
                DetectArchitecture(result);
            }
            catch (Exception ex)
            {
                Logger.Error($"Failed to detect architecture: {ex.Message}");
                result.Warnings.Add("⚠️ Architecture detection failed");
                result.Architecture = Architecture.Unknown;
                failedSteps.Add("Architecture detection");
            }

            // 4. Check digital signature
            progress?.Report("Verifying digital signature...");
            try
            {
                // A signature failure is not counted as a failed step, because an unsigned file is
                // a normal outcome; GenerateNotesAndWarnings later turns IsSigned being false into
                // its own warning.
                await VerifyDigitalSignature(result);
            }
            catch (Exception ex)
            {
                Logger.Warning($"Digital signature verification failed: {ex.Message}");
                result.IsSigned = false;
            }

            // 5. Detect installer framework
            progress?.Report("Detecting installer framework...");
            try
            {
                // Framework must be set before steps 6 and 7, which read it to build commands and
                // to decide on MSI extraction.
                result.Framework = await _frameworkDetector.DetectFrameworkAsync(exePath);
            }
            catch (Exception ex)
            {
                Logger.Error($"Framework detection failed: {ex.Message}");
                // The fallback keeps result.Framework non-null with Unknown, so later steps can
                // read FrameworkName, Confidence and Framework without null checks; Unknown also
                // triggers the extra warning and switch hints in GenerateNotesAndWarnings.
                result.Framework = new InstallerFrameworkInfo
                {
                    Framework = InstallerFramework.Unknown,
                    FrameworkName = "Unknown",
                    Confidence = ConfidenceLevel.Low,
                    Notes = "Framework detection failed"
                };
                result.Warnings.Add("⚠️ Installer framework could not be detected");
                failedSteps.Add("Framework detection");
            }

            // 6. Generate command recommendations
            progress?.Report("Generating command recommendations...");
            try
            {
                // ProductName and Company come from step 1 and by now hold either version-info
                // values or fallbacks such as the bare file name and "Unknown Publisher".
                var (installCmd, uninstallCmd) = _switchDatabase.GetRecommendations(
                    result.Framework,
                    result.FileName,
                    result.ProductName,
                    result.Company);

                result.InstallCommand = installCmd;
                result.UninstallCommand = uninstallCmd;
            }
            catch (Exception ex)
            {
                Logger.Error($"Command recommendation failed: {ex.Message}");
                // Both fallback commands get Low confidence, which makes GenerateNotesAndWarnings
                // add its low-confidence warnings for install and uninstall and pulls the overall
                // average down.
                result.InstallCommand = new CommandRecommendation
                {
                    Command = result.FileName ?? "",
                    Confidence = ConfidenceLevel.Low,
                    Notes = "Could not generate reliable install command. Manual testing required."
                };
                result.UninstallCommand = new CommandRecommendation
                {
                    Command = "Needs verification",
                    Confidence = ConfidenceLevel.Low,
                    Notes = "Uninstall command must be verified on a test device."
                };
                result.Warnings.Add("⚠️ Command recommendation generation failed");
                failedSteps.Add("Command recommendations");
            }

            // 7. Try to extract MSI Product Code if this is an MSI installer
            progress?.Report("Checking for MSI metadata...");
            try
            {
                // Runs after framework detection because, for files without the .msi extension, it
                // decides from FrameworkName.
                TryExtractMsiMetadata(result);
            }
            catch (Exception ex)
            {
                Logger.Info($"MSI metadata extraction skipped: {ex.Message}");
                // Don't add to failed steps - this is optional
            }

            // 8. Set deployment recommendations for Intune
            try
            {
                // Must follow architecture detection, since the minimum OS is chosen from
                // result.Architecture.
                SetIntuneDefaults(result);
            }
            catch (Exception ex)
            {
                Logger.Warning($"Failed to set Intune defaults: {ex.Message}");
                // Use safe defaults
                result.RecommendedInstallContext = "System";
                result.RecommendedRestartBehavior = "No specific action";
                result.RecommendedTimeoutMinutes = 60;
                result.RecommendedMinimumOs = "Windows 10 22H2";
            }

            // 9. Calculate overall confidence
            try
            {
                // Runs after the signature, metadata and command steps, since the score averages
                // their results.
                CalculateOverallConfidence(result);
            }
            catch (Exception ex)
            {
                Logger.Warning($"Failed to calculate confidence: {ex.Message}");
                result.OverallConfidence = ConfidenceLevel.Low;
            }

            // 10. Generate warnings and notes
            try
            {
                // Warnings about signature, architecture and command confidence are derived here
                // from values stored by steps 3 to 6, so this must stay near the end.
                GenerateNotesAndWarnings(result);
            }
            catch (Exception ex)
            {
                Logger.Warning($"Failed to generate notes: {ex.Message}");
            }

            // Add partial analysis warning if any steps failed
            if (failedSteps.Any())
            {
                // Added after all other warnings, so it is the last entry, e.g. "⚠️ Partial
                // Analysis: Some steps failed (Framework detection, Command recommendations)".
                result.Warnings.Add($"⚠️ Partial Analysis: Some steps failed ({string.Join(", ", failedSteps)})");
                result.Notes.Add("Analysis completed with limited information. Review warnings before deployment.");
                Logger.Warning($"Analysis completed with {failedSteps.Count} failed step(s)");
            }
            else
            {
                Logger.Success("Analysis completed successfully");
            }

            // Framework is non-null here because step 5 always assigns either the detector's
            // result or its fallback.
            Logger.Info($"Framework: {result.Framework.FrameworkName}");
            Logger.Info($"Architecture: {result.GetArchitectureDisplayName()}");
            Logger.Info($"Overall Confidence: {result.OverallConfidence}");
            Logger.Info("========================================");
            progress?.Report("Analysis complete");

            return result;
        }
        catch (Exception ex)
        {
            // OverallConfidence is forced to Low here regardless of any score computed before the
            // exception.
            Logger.Error($"Critical error during EXE analysis: {ex.Message}");
            result.Warnings.Add($"❌ Analysis failed: {ex.Message}");
            result.Warnings.Add("⚠️ Partial Analysis: Critical error prevented full analysis");
            result.OverallConfidence = ConfidenceLevel.Low;
            
            // Ensure we have at least basic file info
            if (string.IsNullOrEmpty(result.ProductName))
            {
                // Only fields still empty are filled, so extracted values survive; for "setup.exe"
                // the product name becomes "setup".
                result.ProductName = Path.GetFileNameWithoutExtension(exePath);
            }
            if (string.IsNullOrEmpty(result.Company))
            {
                result.Company = "Unknown Publisher";
            }
            
            progress?.Report("Analysis completed with errors");
            
            // Return partial results instead of throwing
            return result;
        }
    }

    /// <summary>
    /// Extracts file metadata from version info
    /// </summary>
    private async Task ExtractFileMetadata(ExeAnalysisResult result)
    {
        // For "setup.exe" this is "setup", the fallback for ProductName and Description.
        var fileNameWithoutExt = Path.GetFileNameWithoutExtension(result.FilePath);
        // Collects names of version fields that came back null; a whitespace-only value gets its
        // fallback through Safe but is not listed, because only null is checked.
        var missingFields = new List<string>();

        try
        {
            // Basic file info
            var fileInfo = new FileInfo(result.FilePath);
            // Reading Length throws when the file does not exist; the outer catch then sets every
            // text field to its fallback, while FileSize keeps whatever it held.
            result.FileSize = fileInfo.Length;
            result.FormattedFileSize = FormatBytes(fileInfo.Length);

            // Version info
            Logger.Info("Extracting file version information...");
            var versionInfo = FileVersionInfo.GetVersionInfo(result.FilePath);

            // Safely extract each field with individual error handling
            try
            {
                // Each field has its own try, so one unreadable property falls back without
                // discarding the fields already read.
                result.ProductName = Safe(versionInfo.ProductName, fileNameWithoutExt);
                if (versionInfo.ProductName == null) missingFields.Add("ProductName");
            }
            catch (Exception ex)
            {
                Logger.Warning($"Failed to read ProductName: {ex.Message}");
                result.ProductName = fileNameWithoutExt;
                missingFields.Add("ProductName");
            }

            try
            {
                result.ProductVersion = Safe(versionInfo.ProductVersion, "Unknown");
                if (versionInfo.ProductVersion == null) missingFields.Add("ProductVersion");
            }
            catch (Exception ex)
            {
                Logger.Warning($"Failed to read ProductVersion: {ex.Message}");
                result.ProductVersion = "Unknown";
                missingFields.Add("ProductVersion");
            }

            try
            {
                result.Company = Safe(versionInfo.CompanyName, "Unknown Publisher");
                if (versionInfo.CompanyName == null) missingFields.Add("CompanyName");
            }
            catch (Exception ex)
            {
                Logger.Warning($"Failed to read CompanyName: {ex.Message}");
                result.Company = "Unknown Publisher";
                missingFields.Add("CompanyName");
            }

            try
            {
                result.Description = Safe(versionInfo.FileDescription, fileNameWithoutExt);
                if (versionInfo.FileDescription == null) missingFields.Add("FileDescription");
            }
            catch (Exception ex)
            {
                Logger.Warning($"Failed to read FileDescription: {ex.Message}");
                result.Description = fileNameWithoutExt;
                missingFields.Add("FileDescription");
            }

            try
            {
                result.OriginalFilename = Safe(versionInfo.OriginalFilename, result.FileName);
                if (versionInfo.OriginalFilename == null) missingFields.Add("OriginalFilename");
            }
            catch (Exception ex)
            {
                Logger.Warning($"Failed to read OriginalFilename: {ex.Message}");
                result.OriginalFilename = result.FileName;
                missingFields.Add("OriginalFilename");
            }

            try
            {
                result.FileVersion = Safe(versionInfo.FileVersion, "Unknown");
                if (versionInfo.FileVersion == null) missingFields.Add("FileVersion");
            }
            catch (Exception ex)
            {
                Logger.Warning($"Failed to read FileVersion: {ex.Message}");
                result.FileVersion = "Unknown";
                missingFields.Add("FileVersion");
            }

            try
            {
                result.Copyright = Safe(versionInfo.LegalCopyright, string.Empty);
                if (versionInfo.LegalCopyright == null) missingFields.Add("LegalCopyright");
            }
            catch (Exception ex)
            {
                Logger.Warning($"Failed to read LegalCopyright: {ex.Message}");
                result.Copyright = string.Empty;
                missingFields.Add("LegalCopyright");
            }

            // Log warning if any fields were missing
            if (missingFields.Any())
            {
                // Produces one combined warning, e.g. "Missing fields: CompanyName,
                // LegalCopyright", rather than one warning per field.
                Logger.Warning($"Some metadata fields were missing or null: {string.Join(", ", missingFields)}");
                result.Warnings.Add($"⚠️ Incomplete file metadata. Missing fields: {string.Join(", ", missingFields)}");
            }

            Logger.Info($"Extracted metadata: {result.ProductName} v{result.ProductVersion} by {result.Company}");
        }
        catch (Exception ex)
        {
            Logger.Error($"Could not extract file metadata: {ex.Message}");
            
            // Set fallback values
            result.ProductName = fileNameWithoutExt;
            result.ProductVersion = "Unknown";
            result.Company = "Unknown Publisher";
            result.Description = fileNameWithoutExt;
            result.OriginalFilename = result.FileName;
            result.FileVersion = "Unknown";
            result.Copyright = string.Empty;
            
            // Unlike the per-field path, this adds a single generic warning with no list of
            // fields.
            result.Warnings.Add("⚠️ Failed to extract file metadata. Using fallback values.");
        }

        // Nothing in this method awaits real work; this only satisfies the async signature that
        // AnalyzeAsync awaits.
        await Task.CompletedTask;
    }

    /// <summary>
    /// Calculates SHA256 hash of the file
    /// </summary>
    private async Task CalculateSha256Hash(ExeAnalysisResult result)
    {
        try
        {
            using var sha256 = SHA256.Create();
            using var stream = File.OpenRead(result.FilePath);
            // The file is streamed through the hash rather than loaded whole, so large installers
            // need not fit in memory.
            var hashBytes = await sha256.ComputeHashAsync(stream);
            // BitConverter yields text like "AB-01-…"; dropping dashes and lowercasing gives 64
            // lowercase hex characters, e.g. bytes AB 01 become "ab01".
            result.Sha256Hash = BitConverter.ToString(hashBytes).Replace("-", "").ToLowerInvariant();
            Logger.Info($"SHA256: {result.Sha256Hash}");
        }
        catch (Exception ex)
        {
            Logger.Warning($"Could not calculate SHA256 hash: {ex.Message}");
            // Uses the same placeholder text as AnalyzeAsync, so both failure paths look alike.
            result.Sha256Hash = "Unable to calculate";
        }
    }

    /// <summary>
    /// Detects file architecture (x86/x64/ARM64)
    /// </summary>
    private void DetectArchitecture(ExeAnalysisResult result)
    {
        try
        {
            using var stream = File.OpenRead(result.FilePath);
            using var reader = new BinaryReader(stream);

            // Read DOS header
            stream.Seek(0, SeekOrigin.Begin);
            var dosSignature = reader.ReadUInt16();
            if (dosSignature != 0x5A4D) // "MZ"
            {
                result.Architecture = Architecture.Unknown;
                return;
            }

            // Read PE header offset
            stream.Seek(0x3C, SeekOrigin.Begin);
            // The 4-byte value at offset 0x3C of the DOS header holds the file position of the PE
            // signature.
            var peHeaderOffset = reader.ReadInt32();

            // Read PE signature
            stream.Seek(peHeaderOffset, SeekOrigin.Begin);
            // An offset past the end of the file makes the read throw, and a negative offset makes
            // Seek throw; the catch maps both to Unknown and passes the error on to step 3.
            var peSignature = reader.ReadUInt32();
            if (peSignature != 0x4550) // "PE\0\0"
            {
                result.Architecture = Architecture.Unknown;
                return;
            }

            // Read machine type
            var machine = reader.ReadUInt16();
            // The machine field directly follows the 4-byte signature, so no further seek is
            // needed; any machine type outside the four listed gives Unknown.
            result.Architecture = machine switch
            {
                0x14c => Architecture.x86,      // IMAGE_FILE_MACHINE_I386
                0x8664 => Architecture.x64,     // IMAGE_FILE_MACHINE_AMD64
                0x1c0 => Architecture.ARM,      // IMAGE_FILE_MACHINE_ARM
                0xaa64 => Architecture.ARM64,   // IMAGE_FILE_MACHINE_ARM64
                _ => Architecture.Unknown
            };

            Logger.Info($"Architecture: {result.GetArchitectureDisplayName()}");
        }
        catch (Exception ex)
        {
            Logger.Warning($"Could not detect architecture: {ex.Message}");
            result.Architecture = Architecture.Unknown;
            throw;
        }
    }

    /// <summary>
    /// Verifies digital signature and extracts certificate information
    /// </summary>
    private async Task VerifyDigitalSignature(ExeAnalysisResult result)
    {
        try
        {
            // When this call throws, for instance on a file without an embedded signature, the
            // catch reports the file as unsigned.
            var cert = X509Certificate.CreateFromSignedFile(result.FilePath);
            
            if (cert != null)
            {
                // The X509Certificate2 wrapper supplies Subject, Thumbprint and chain building,
                // and is disposed when the block ends.
                using var cert2 = new X509Certificate2(cert);
                result.IsSigned = true;
                result.SignerName = cert2.Subject;
                result.SignerCertificateThumbprint = cert2.Thumbprint;
                // IsSigned is already true at this point, so a signed file whose chain fails, or
                // whose content no longer matches its signature, ends up signed but not valid.
                // IsSignatureValid records whether the signer certificate's chain builds for code
                // signing and the file digest matches the signed one, and GenerateNotesAndWarnings
                // reports that case separately.
                result.IsSignatureValid = IsSignerChainValid(cert2) && AuthenticodeSignature.IsFileDigestValid(result.FilePath);
                
                if (result.IsSignatureValid)
                {
                    Logger.Success($"Digital signature verified: {result.SignerName}");
                }
                else
                {
                    Logger.Warning($"Signature or signer certificate chain could not be validated: {result.SignerName}");
                }
            }
            else
            {
                result.IsSigned = false;
                Logger.Warning("File is not digitally signed");
            }
        }
        catch (Exception)
        {
            result.IsSigned = false;
            Logger.Warning("File is not digitally signed or signature could not be verified");
        }

        await Task.CompletedTask;
    }

    /// <summary>
    /// Validates the signer certificate chain for code signing use
    /// </summary>
    private static bool IsSignerChainValid(X509Certificate2 certificate)
    {
        try
        {
            using var chain = new X509Chain();
            // The chain must permit the code-signing usage, so a certificate issued only for other
            // purposes fails Build.
            chain.ChainPolicy.ApplicationPolicy.Add(new Oid("1.3.6.1.5.5.7.3.3")); // Code Signing
            // Apart from the usage requirement, the chain's default policy applies, including its
            // default revocation and trust settings.
            var isValid = chain.Build(certificate);
            foreach (var element in chain.ChainElements)
            {
                // Each chain element carries its own certificate instance; disposing them releases
                // their handles, and isValid is captured first so disposal cannot affect the
                // result.
                element.Certificate.Dispose();
            }
            return isValid;
        }
        catch (Exception ex)
        {
            Logger.Warning($"Certificate chain validation failed: {ex.Message}");
            // Any exception counts as an invalid chain and is never passed on to the caller.
            return false;
        }
    }

    /// <summary>
    /// Sets intelligent defaults for Intune deployment
    /// </summary>
    private void SetIntuneDefaults(ExeAnalysisResult result)
    {
        // Default to System context
        result.RecommendedInstallContext = "System";

        // Default restart behavior
        result.RecommendedRestartBehavior = "No specific action";

        // Default timeout (60 minutes)
        result.RecommendedTimeoutMinutes = 60;

        // Detect minimum OS based on architecture
        result.RecommendedMinimumOs = result.Architecture switch
        {
            Architecture.ARM64 => "Windows 11 21H2",
            Architecture.ARM => "Windows 10 1607",
            _ => "Windows 10 22H2"
        };

        // All values are fixed except the minimum OS: ARM64 gives Windows 11 21H2, ARM gives
        // Windows 10 1607, and x86, x64 and Unknown share Windows 10 22H2.
        Logger.Info("Set Intune deployment defaults");
    }

    /// <summary>
    /// Calculates overall confidence score
    /// </summary>
    private void CalculateOverallConfidence(ExeAnalysisResult result)
    {
        // Each entry is a ConfidenceLevel cast to int, and their average is compared with the
        // thresholds below; e.g. four entries summing to 6 average 1.5, which is Medium.
        var confidenceScores = new List<int>();

        // Framework detection confidence
        if (result.Framework.Framework != InstallerFramework.Unknown)
        {
            // An Unknown framework adds no entry at all rather than a Low one.
            confidenceScores.Add((int)result.Framework.Confidence);
            Logger.Info($"Framework confidence: {result.Framework.Confidence}");
        }

        // Install command confidence
        confidenceScores.Add((int)result.InstallCommand.Confidence);
        Logger.Info($"Install command confidence: {result.InstallCommand.Confidence}");

        // Boost confidence if file has proper metadata
        if (!string.IsNullOrEmpty(result.ProductName) && result.ProductName != "Unknown")
        {
            // A ProductName that fell back to the file name still earns this boost, since only an
            // empty value or the literal "Unknown" is excluded.
            confidenceScores.Add((int)ConfidenceLevel.High);
            Logger.Info("Confidence boost: Valid product name");
        }

        // Boost confidence if file is signed with a valid signature and certificate chain
        if (result.IsSigned && result.IsSignatureValid)
        {
            // Requires both flags, so a signed file whose signature or chain did not validate
            // gets no boost.
            confidenceScores.Add((int)ConfidenceLevel.High);
            Logger.Info("Confidence boost: Digital signature");
        }

        // Boost confidence if has version info
        if (!string.IsNullOrEmpty(result.ProductVersion) && result.ProductVersion != "Unknown")
        {
            // Version info contributes Medium rather than High, so it can lower an average that
            // would otherwise be High.
            confidenceScores.Add((int)ConfidenceLevel.Medium);
            Logger.Info("Confidence boost: Version information");
        }

        // Calculate average confidence
        var avgConfidence = confidenceScores.Any() 
            ? confidenceScores.Average() 
            : (int)ConfidenceLevel.Low;

        // The thresholds apply to the fractional average: 2.0 and up is High, from 1.0 up to just
        // below 2.0 is Medium, and anything below 1.0 is Low.
        result.OverallConfidence = avgConfidence switch
        {
            >= 2 => ConfidenceLevel.High,
            >= 1 => ConfidenceLevel.Medium,
            _ => ConfidenceLevel.Low
        };

        // F2 prints the average with two decimals, e.g. 1.75.
        Logger.Success($"Overall confidence calculated: {result.OverallConfidence} (average score: {avgConfidence:F2})");
    }

    /// <summary>
    /// Generates warnings and notes
    /// </summary>
    private void GenerateNotesAndWarnings(ExeAnalysisResult result)
    {
        // Add notes
        result.Notes.Add($"Detected installer framework: {result.Framework.FrameworkName}");

        // Framework notes are copied only when non-empty, so the fallback note "Framework
        // detection failed" also appears here.
        if (!string.IsNullOrEmpty(result.Framework.Notes))
        {
            result.Notes.Add(result.Framework.Notes);
        }

        // Add warnings
        if (!result.IsSigned)
        {
            // The else-if means an unsigned file and an invalid signature produce separate
            // warnings, never both together.
            result.Warnings.Add("⚠️ File is not digitally signed. Verify publisher authenticity before deployment.");
        }
        else if (!result.IsSignatureValid)
        {
            result.Warnings.Add("⚠️ Signature or signer certificate could not be validated. Verify publisher authenticity before deployment.");
        }

        // ARM, ARM64 and Unknown architectures add no architecture note.
        if (result.Architecture == Architecture.x86)
        {
            result.Notes.Add("32-bit installer detected. Will run on both x86 and x64 systems.");
        }
        else if (result.Architecture == Architecture.x64)
        {
            result.Notes.Add("64-bit installer detected. Requires x64 or ARM64 systems.");
            result.Warnings.Add("ℹ️ Set deployment requirement to x64 architecture in Intune.");
        }

        // Low confidence from the switch database and from the step-6 fallback both trigger these
        // warnings.
        if (result.InstallCommand.Confidence == ConfidenceLevel.Low)
        {
            result.Warnings.Add("⚠️ Install command confidence is low. Test manually before deploying.");
        }

        if (result.UninstallCommand.Confidence == ConfidenceLevel.Low)
        {
            result.Warnings.Add("⚠️ Uninstall command may require manual verification.");
        }

        // Specific warnings for unknown frameworks
        if (result.Framework.Framework == InstallerFramework.Unknown)
        {
            // When framework detection threw, this comes on top of the warning already added in
            // AnalyzeAsync, so that case shows two framework warnings.
            result.Warnings.Add("❌ Installer framework not detected. Manual testing of silent switches is required.");
            result.Notes.Add("Try common switches: /S, /silent, /quiet, /VERYSILENT, /qn");
        }
    }

    /// <summary>
    /// Formats bytes to human-readable string
    /// </summary>
    private static string FormatBytes(long bytes)
    {
        // Units stop at TB; larger sizes stay expressed in TB.
        string[] sizes = { "B", "KB", "MB", "GB", "TB" };
        double len = bytes;
        int order = 0;
        
        // Divides by 1024 until the value drops below 1024 or TB is reached; e.g. 1,536 gives 1.5
        // KB and 5,242,880 gives 5 MB.
        while (len >= 1024 && order < sizes.Length - 1)
        {
            order++;
            len /= 1024;
        }
        
        // The "0.##" format drops trailing zeros, so 1.50 prints as "1.5" and 1024 bytes as "1
        // KB"; zero skips the loop and gives "0 B".
        return $"{len:0.##} {sizes[order]}";
    }

    /// <summary>
    /// Safely gets a string value with fallback
    /// </summary>
    private static string Safe(string? value, string fallback = "")
    {
        // Null, empty and whitespace-only values all take the fallback; other values are trimmed,
        // so " Setup " becomes "Setup".
        if (!string.IsNullOrWhiteSpace(value))
        {
            return value.Trim();
        }
        return fallback;
    }

    /// <summary>
    /// Attempts to extract MSI metadata if the EXE is an MSI installer
    /// </summary>
    private void TryExtractMsiMetadata(ExeAnalysisResult result)
    {
        try
        {
            // Check if file is an MSI or if framework detection found MSI
            var fileExtension = Path.GetExtension(result.FilePath).ToLowerInvariant();
            
            // The extension is compared after lowercasing, so ".MSI" also matches.
            if (fileExtension == ".msi")
            {
                Logger.Info("File is MSI - extracting MSI metadata...");
                var msiReader = new MsiReader();
                // packageInfo may be null, and only a non-blank ProductCode counts as a successful
                // read.
                var packageInfo = msiReader.ReadMsiMetadata(result.FilePath);
                
                if (packageInfo != null && !string.IsNullOrWhiteSpace(packageInfo.ProductCode))
                {
                    // An MSI has no version resource, so step 1 left only its fallback values in
                    // the fields below; the MSI's own non-blank values replace them.
                    result.MsiProductCode = packageInfo.ProductCode;
                    Logger.Success($"MSI Product Code: {result.MsiProductCode}");
                    
                    // Update other fields from the MSI's properties
                    if (!string.IsNullOrWhiteSpace(packageInfo.PackageName))
                        result.ProductName = packageInfo.PackageName;
                    if (!string.IsNullOrWhiteSpace(packageInfo.Version))
                        result.ProductVersion = packageInfo.Version;
                    if (!string.IsNullOrWhiteSpace(packageInfo.Publisher))
                        result.Company = packageInfo.Publisher;
                }
            }
            else if (result.Framework.FrameworkName.Contains("MSI", StringComparison.OrdinalIgnoreCase) ||
                     result.Framework.FrameworkName.Contains("Windows Installer", StringComparison.OrdinalIgnoreCase))
            {
                // Framework detected as MSI-related - try to extract MSI metadata
                Logger.Info("Installer may contain MSI - attempting MSI metadata extraction...");
                // For other files whose framework name mentions MSI or Windows Installer, only the
                // product code is taken, and name, version and publisher stay as read from version
                // info.
                var msiReader = new MsiReader();
                var packageInfo = msiReader.ReadMsiMetadata(result.FilePath);
                
                if (packageInfo != null && !string.IsNullOrWhiteSpace(packageInfo.ProductCode))
                {
                    result.MsiProductCode = packageInfo.ProductCode;
                    Logger.Success($"MSI Product Code detected: {result.MsiProductCode}");
                }
            }
        }
        catch (Exception ex)
        {
            // Failures are logged at Info level, not as warnings, and add nothing to the result's
            // warnings.
            Logger.Info($"MSI metadata extraction skipped or failed (this is normal for non-MSI installers): {ex.Message}");
            // This is non-critical - just log and continue
        }
    }
}
