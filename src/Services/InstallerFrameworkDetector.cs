/*
 * Tells which tool built an installer from the marks that tool leaves in the file's first
 * megabytes. The marks are tried in a fixed order and the first one found wins: a PE section named
 * .wixburn, then the Inno Setup, NSIS, InstallShield and Advanced Installer names, then the looser
 * Squirrel, Electron and ClickOnce references, and last an MSI database (compound-file header)
 * embedded after the start of the file. Text marks are looked for both as single-byte text and as
 * UTF-16, the form version resources use. Read errors are left to the caller.
 */
using System.Text;
using System.Text.RegularExpressions;
using DeployForge.Models;
using DeployForge.Utilities;

namespace DeployForge.Services;

/// <summary>
/// Detects the installer framework of an EXE from the marks in its content
/// </summary>
public class InstallerFrameworkDetector
{
    /// <summary>
    /// How much of the file is searched
    /// </summary>
    private const int ScanBytes = 4 * 1024 * 1024;

    /// <summary>
    /// The signature that starts every compound file, and so every MSI database
    /// </summary>
    private static readonly byte[] CompoundFileHeader = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };

    /// <summary>
    /// Text marks in search order: framework, pattern (an optional "version" group) and confidence
    /// </summary>
    private static readonly (InstallerFramework Framework, Regex Mark, ConfidenceLevel Confidence)[] TextMarks =
    {
        (InstallerFramework.InnoSetup, new Regex(@"Inno Setup(?: Setup Data \((?<version>[\d.]+)\))?"), ConfidenceLevel.High),
        (InstallerFramework.NSIS, new Regex(@"NullsoftInst|Nullsoft Install System(?: (?<version>v[\d.]+))?"), ConfidenceLevel.High),
        (InstallerFramework.InstallShield, new Regex("InstallShield"), ConfidenceLevel.High),
        (InstallerFramework.AdvancedInstaller, new Regex("Advanced Installer"), ConfidenceLevel.High),
        (InstallerFramework.Squirrel, new Regex("Squirrel"), ConfidenceLevel.Medium),
        (InstallerFramework.Electron, new Regex("Electron"), ConfidenceLevel.Medium),
        (InstallerFramework.ClickOnce, new Regex(@"[\w-]+\.application\b"), ConfidenceLevel.Medium)
    };

    /// <summary>
    /// Reads the start of the installer and returns the first framework whose mark it carries
    /// </summary>
    public async Task<InstallerFrameworkInfo> DetectFrameworkAsync(string installerPath)
    {
        Logger.Info("Detecting installer framework...");
        var content = await ReadStartAsync(installerPath);

        if (HasPeSection(content, ".wixburn"))
        {
            return Found(InstallerFramework.WixBurn, ConfidenceLevel.High, null, "PE section .wixburn found");
        }

        // Single-byte text, then UTF-16 text, each decoded once for all the marks.
        var texts = new[] { Encoding.GetEncoding(28591).GetString(content), Encoding.Unicode.GetString(content) };
        foreach (var (framework, mark, confidence) in TextMarks)
        {
            foreach (var text in texts)
            {
                // The NSIS mark also matches without the version, so prefer a match that has one.
                var match = mark.Matches(text).Cast<Match>()
                    .OrderByDescending(m => m.Groups["version"].Success)
                    .FirstOrDefault();
                if (match != null)
                {
                    var version = match.Groups["version"].Success ? match.Groups["version"].Value : null;
                    return Found(framework, confidence, version, $"Found \"{match.Value}\" in the installer");
                }
            }
        }

        if (IndexOf(content, CompoundFileHeader, 1) > 0)
        {
            return Found(InstallerFramework.MsiBoostrapper, ConfidenceLevel.Medium, null, "Embedded MSI database (compound file header) found");
        }

        Logger.Warning("No installer framework mark found");
        return new InstallerFrameworkInfo
        {
            Framework = InstallerFramework.Unknown,
            FrameworkName = InstallerFrameworkInfo.GetFrameworkDisplayName(InstallerFramework.Unknown),
            Confidence = ConfidenceLevel.Low,
            Notes = "No known installer framework mark found"
        };
    }

    private static InstallerFrameworkInfo Found(InstallerFramework framework, ConfidenceLevel confidence, string? version, string notes)
    {
        var info = new InstallerFrameworkInfo
        {
            Framework = framework,
            FrameworkName = InstallerFrameworkInfo.GetFrameworkDisplayName(framework),
            Confidence = confidence,
            DetectedVersion = version,
            Notes = notes
        };
        Logger.Success($"Installer framework: {info.FrameworkName}{(version != null ? $" {version}" : "")} ({confidence})");
        return info;
    }

    private static async Task<byte[]> ReadStartAsync(string path)
    {
        using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 81920, useAsync: true);
        var buffer = new byte[Math.Min(ScanBytes, stream.Length)];
        var total = 0;
        int read;
        while (total < buffer.Length && (read = await stream.ReadAsync(buffer, total, buffer.Length - total)) > 0)
        {
            total += read;
        }

        return total == buffer.Length ? buffer : buffer.Take(total).ToArray();
    }

    /// <summary>
    /// Walks the PE section table for a section with the given name
    /// </summary>
    private static bool HasPeSection(byte[] content, string sectionName)
    {
        if (content.Length < 0x40 || content[0] != 'M' || content[1] != 'Z') return false;
        var peOffset = BitConverter.ToInt32(content, 0x3C);
        if (peOffset < 0 || peOffset + 24 > content.Length || BitConverter.ToUInt32(content, peOffset) != 0x4550) return false;

        int sectionCount = BitConverter.ToUInt16(content, peOffset + 6);
        int optionalHeaderSize = BitConverter.ToUInt16(content, peOffset + 20);
        var table = peOffset + 24 + optionalHeaderSize;
        for (var i = 0; i < sectionCount && table + (i + 1) * 40 <= content.Length; i++)
        {
            var name = Encoding.ASCII.GetString(content, table + i * 40, 8).TrimEnd('\0');
            if (name == sectionName) return true;
        }

        return false;
    }

    private static int IndexOf(byte[] content, byte[] pattern, int start)
    {
        for (var i = start; i <= content.Length - pattern.Length; i++)
        {
            var j = 0;
            while (j < pattern.Length && content[i + j] == pattern[j]) j++;
            if (j == pattern.Length) return i;
        }

        return -1;
    }
}
