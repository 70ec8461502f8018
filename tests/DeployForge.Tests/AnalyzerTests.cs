/*
 * Tests the analysis services directly, on sample files and on small generated inputs. MSI reading
 * must return the Property table values, and null for files that are not MSI databases. For
 * framework detection, Pe builds a minimal PE header and a mark string or section name is added to
 * it; Detect writes the result to a temp setup.exe. Each async analysis runs under Task.Run and is
 * waited on with Result.
 */
using System.Security.Cryptography;
using System.Text;
using DeployForge.Models;
using DeployForge.Services;
using OpenMcdf;

namespace DeployForge.Tests;

public class AnalyzerTests
{
    [Fact]
    public void MsiReader_ReadsThePropertyTable()
    {
        var package = new MsiReader().ReadMsiMetadata(Installers.Msi)!;
        Assert.Equal("MSI", package.InstallerType);
        Assert.Equal("Sample Tool", package.PackageName);
        Assert.Equal("Contoso Labs", package.Publisher);
        Assert.Equal("2.3.4", package.Version);
        Assert.Equal(Installers.MsiProductCode, package.ProductCode);
        Assert.Equal($"msiexec /x {Installers.MsiProductCode} /qn /norestart", package.UninstallCommand);
    }

    [Fact]
    public void MsiReader_GivesNullForFilesThatAreNoMsiDatabase()
    {
        Assert.Null(new MsiReader().ReadMsiMetadata(Installers.NotMsi));

        // A well-formed compound file holding only a Readme stream must also give null, so being a
        // compound file alone doesn't make a file an MSI database.
        var compoundFile = Path.Combine(Installers.TempFolder(), "storage.msi");
        using (var root = RootStorage.Create(compoundFile, OpenMcdf.Version.V3, StorageModeFlags.None))
        {
            using var stream = root.CreateStream("Readme");
            stream.Write(new byte[] { 1, 2, 3 }, 0, 3);
        }
        Assert.Null(new MsiReader().ReadMsiMetadata(compoundFile));
    }

    [Fact]
    public void ExeAnalyzer_AnalyzesAnNsisInstaller()
    {
        var result = Task.Run(() => new ExeAnalyzer().AnalyzeAsync(Installers.Nsis)).Result;
        Assert.Equal(InstallerFramework.NSIS, result.Framework.Framework);
        Assert.Equal("v3.08", result.Framework.DetectedVersion);
        Assert.Equal("SampleSetup.exe /S", result.InstallCommand.Command);
        Assert.Equal(Architecture.x86, result.Architecture);
        Assert.False(result.IsSigned);
        using var sha = SHA256.Create();
        // The expected hash is lowercase hex without dashes: BitConverter gives, say, 0A-FF, which
        // becomes 0aff after the dashes are removed and the letters lowered.
        Assert.Equal(BitConverter.ToString(sha.ComputeHash(File.ReadAllBytes(Installers.Nsis))).Replace("-", "").ToLowerInvariant(), result.Sha256Hash);
    }

    [Fact]
    public void ExeAnalyzer_ReadsVersionInformation()
    {
        // The test output folder holds DeployForge.exe, whose version resources give known values.
        var result = Task.Run(() => new ExeAnalyzer().AnalyzeAsync(Path.Combine(AppContext.BaseDirectory, "DeployForge.exe"))).Result;
        Assert.Equal("DeployForge", result.ProductName);
        Assert.Equal("DeployForge", result.Company);
        Assert.Equal("1.0.0.0", result.FileVersion);
    }

    [Fact]
    public void ExeAnalyzer_ValidatesTheSignatureOnlyOfAnUnchangedFile()
    {
        using var trust = SignedFiles.Trust();
        var signed = Task.Run(() => new ExeAnalyzer().AnalyzeAsync(SignedFiles.Signed)).Result;
        Assert.True(signed.IsSigned);
        Assert.True(signed.IsSignatureValid);

        // The tampered file still carries its signature, so IsSigned stays true, but validation
        // must fail and add the warning.
        var tampered = Task.Run(() => new ExeAnalyzer().AnalyzeAsync(SignedFiles.Tampered)).Result;
        Assert.True(tampered.IsSigned);
        Assert.False(tampered.IsSignatureValid);
        Assert.Contains(tampered.Warnings, w => w.Contains("Signature or signer certificate could not be validated"));
    }

    [Fact]
    public void ExeAnalyzer_TakesNameVersionAndPublisherFromAnMsi()
    {
        var result = Task.Run(() => new ExeAnalyzer().AnalyzeAsync(Installers.Msi)).Result;
        Assert.Equal(Installers.MsiProductCode, result.MsiProductCode);
        Assert.Equal("Sample Tool", result.ProductName);
        Assert.Equal("2.3.4", result.ProductVersion);
        Assert.Equal("Contoso Labs", result.Company);
    }

    /// <summary>
    /// Each row appends one mark after a section-less PE header, as ASCII or as UTF-16 LE. The Inno
    /// Setup NullsoftInst row gives InnoSetup, so an Inno Setup mark wins over an NSIS mark in the
    /// same file. Version text comes only from the two fuller marks, for example 6.2.0 from inside
    /// the parentheses.
    /// </summary>
    [Theory]
    [InlineData("Inno Setup Setup Data (6.2.0)", false, InstallerFramework.InnoSetup, ConfidenceLevel.High, "6.2.0")]
    [InlineData("Nullsoft Install System v3.08", true, InstallerFramework.NSIS, ConfidenceLevel.High, "v3.08")]
    [InlineData("NullsoftInst", false, InstallerFramework.NSIS, ConfidenceLevel.High, null)]
    [InlineData("InstallShield", true, InstallerFramework.InstallShield, ConfidenceLevel.High, null)]
    [InlineData("Advanced Installer", false, InstallerFramework.AdvancedInstaller, ConfidenceLevel.High, null)]
    [InlineData("Squirrel", false, InstallerFramework.Squirrel, ConfidenceLevel.Medium, null)]
    [InlineData("Electron", false, InstallerFramework.Electron, ConfidenceLevel.Medium, null)]
    [InlineData("MyApp.application", false, InstallerFramework.ClickOnce, ConfidenceLevel.Medium, null)]
    [InlineData("Inno Setup NullsoftInst", false, InstallerFramework.InnoSetup, ConfidenceLevel.High, null)]
    [InlineData("no mark here", false, InstallerFramework.Unknown, ConfidenceLevel.Low, null)]
    public void FrameworkDetector_FindsEachMarkInOrder(string mark, bool utf16, InstallerFramework framework, ConfidenceLevel confidence, string? version)
    {
        var content = Pe(null).Concat((utf16 ? Encoding.Unicode : Encoding.ASCII).GetBytes(mark)).ToArray();
        var info = Detect(content);
        Assert.Equal(framework, info.Framework);
        Assert.Equal(confidence, info.Confidence);
        Assert.Equal(version, info.DetectedVersion);
        Assert.Equal(InstallerFrameworkInfo.GetFrameworkDisplayName(framework), info.FrameworkName);
    }

    [Fact]
    public void FrameworkDetector_FindsWixBurnSectionAndEmbeddedMsi()
    {
        Assert.Equal(InstallerFramework.WixBurn, Detect(Pe(".wixburn")).Framework);

        // These eight bytes are the compound file signature that MSI databases begin with. After a
        // PE header they mean a bootstrapper with an embedded MSI. The MSI file itself has no PE
        // header and gives Unknown.
        var embedded = Pe(null).Concat(new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 }).ToArray();
        Assert.Equal(InstallerFramework.MsiBoostrapper, Detect(embedded).Framework);
        Assert.Equal(InstallerFramework.Unknown, Detect(File.ReadAllBytes(Installers.Msi)).Framework);
    }

    private static InstallerFrameworkInfo Detect(byte[] content)
    {
        var path = Path.Combine(Installers.TempFolder(), "setup.exe");
        File.WriteAllBytes(path, content);
        return Task.Run(() => new InstallerFrameworkDetector().DetectFrameworkAsync(path)).Result;
    }

    /// <summary>
    /// A minimal PE header, with one section of the given name when there is one
    /// </summary>
    private static byte[] Pe(string? section)
    {
        var pe = new byte[0x200];
        pe[0] = (byte)'M';
        pe[1] = (byte)'Z';
        // e_lfanew at 0x3C points to the PE signature at 0x80. The file header follows at 0x84,
        // with machine 0x14C (i386) and the section count at 0x86. The optional header size stays
        // zero, so the section table starts at 0x80 + 24 = 0x98, where the section name goes.
        BitConverter.GetBytes(0x80).CopyTo(pe, 0x3C);
        Encoding.ASCII.GetBytes("PE\0\0").CopyTo(pe, 0x80);
        BitConverter.GetBytes((ushort)0x14C).CopyTo(pe, 0x84);
        BitConverter.GetBytes((ushort)(section == null ? 0 : 1)).CopyTo(pe, 0x86);
        if (section != null) Encoding.ASCII.GetBytes(section).CopyTo(pe, 0x80 + 24);
        return pe;
    }
}
