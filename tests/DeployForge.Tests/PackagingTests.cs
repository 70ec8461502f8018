/*
 * Calls IntuneWinService and SelfTestService directly, without the window. Each async package call
 * runs on the thread pool while the test blocks on its Result. The warning callback counts or
 * records what would have been asked of the user.
 */
using System.IO.Compression;
using System.Security.Cryptography;
using System.Xml.Linq;
using DeployForge.Models;
using DeployForge.Services;

namespace DeployForge.Tests;

public class PackagingTests
{
    /// <summary>
    /// Installers.TempFolder uses the sibling DeployForge.Tests folder, so test folders never
    /// appear in this listing; Sources returns an empty array when the folder is absent.
    /// </summary>
    private static readonly string TempSources = Path.Combine(Path.GetTempPath(), "DeployForge");

    private static string[] Sources() => Directory.Exists(TempSources) ? Directory.GetDirectories(TempSources) : new string[0];

    [Fact]
    public void Create_PackagesTheInstallerAloneAndRemovesTheTemporaryFolder()
    {
        // This folder does not exist yet and has a space in its name, so packaging must create it.
        var output = Path.Combine(Installers.TempFolder(), "new folder");
        var before = Sources();
        var prompts = 0;

        var created = Task.Run(() => new IntuneWinService(new ToolLocator()).CreateIntuneWinPackageAsync(
            new PackageInfo { InstallerPath = Installers.Msi, OutputFolder = output }, new Progress<string>(), _ => ++prompts > 0)).Result;

        Assert.True(created);
        Assert.Equal(0, prompts);
        // An equal listing means no working folder was left behind.
        Assert.Equal(before, Sources());
        using var package = ZipFile.OpenRead(Path.Combine(output, "sample.intunewin"));
        Assert.Equal(new[] { "Contents/sample.msi", "Metadata/Detection.xml" }, package.Entries.Select(e => e.FullName));
        using var detection = package.GetEntry("Metadata/Detection.xml")!.Open();
        using var sha = SHA256.Create();
        // FileDigest holds the SHA-256 as upper-case hex without dashes: bytes AB 01 give "AB-01"
        // from BitConverter, then "AB01".
        Assert.Equal(BitConverter.ToString(sha.ComputeHash(File.ReadAllBytes(Installers.Msi))).Replace("-", ""),
            XDocument.Load(detection).Root!.Element("FileDigest")!.Value);
    }

    [Fact]
    public void Create_AsksBeforeALargeInstallerAndStopsOnNo()
    {
        var folder = Installers.TempFolder();
        var installer = Path.Combine(folder, "huge.exe");
        // The file is one byte over the limit, set by length alone so no data is written.
        using (var file = File.Create(installer)) file.SetLength(IntuneWinService.LargeInstallerBytes + 1);
        var warnings = new List<string>();

        var created = Task.Run(() => new IntuneWinService(new ToolLocator()).CreateIntuneWinPackageAsync(
            new PackageInfo { InstallerPath = installer, OutputFolder = folder }, new Progress<string>(), w => { warnings.Add(w); return false; })).Result;

        Assert.False(created);
        // There is a single warning mentioning 2 GB, and returning false must leave no package.
        Assert.Contains("2 GB", Assert.Single(warnings));
        Assert.False(File.Exists(Path.Combine(folder, "huge.intunewin")));
        File.Delete(installer);
    }

    [Fact]
    public void Create_RefusesAMissingInstaller()
    {
        var output = Installers.TempFolder();
        var created = Task.Run(() => new IntuneWinService(new ToolLocator()).CreateIntuneWinPackageAsync(
            new PackageInfo { InstallerPath = Path.Combine(output, "missing.msi"), OutputFolder = output }, new Progress<string>(), _ => true)).Result;

        Assert.False(created);
        Assert.Empty(Directory.GetFiles(output));
    }

    [Fact]
    public void SelfTest_FindsTheToolAndWritableFolders()
    {
        var result = new SelfTestService(new ToolLocator()).RunAllTests();
        Assert.True(result.AllTestsPassed);
        Assert.Equal(new ToolLocator().GetBundledToolPath(), result.ToolPath);
        Assert.True(Directory.Exists(SelfTestService.GetDefaultOutputFolder()));
    }
}
