/*
 * Makes the installers the tests analyze, once per run, in a temporary folder: an MSI built by
 * wixl from TestData/Sample.wxs, an NSIS installer built by makensis from TestData/sample.nsi, and
 * a text file named .msi that is no MSI database.
 */
using System.Diagnostics;

namespace DeployForge.Tests;

internal static class Installers
{
    public const string MsiProductCode = "{6F1E2D3C-4B5A-4978-8A6B-5C4D3E2F1A0B}";

    private static readonly Lazy<string> Folder = new(Build);

    public static string Msi => Path.Combine(Folder.Value, "sample.msi");
    public static string Nsis => Path.Combine(Folder.Value, "SampleSetup.exe");
    public static string NotMsi => Path.Combine(Folder.Value, "broken.msi");

    /// <summary>
    /// A new empty temporary folder
    /// </summary>
    public static string TempFolder()
    {
        var folder = Path.Combine(Path.GetTempPath(), "DeployForge.Tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    private static string Build()
    {
        var folder = TempFolder();
        foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "TestData")))
        {
            File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
        }

        Run(folder, "wixl", "-o sample.msi Sample.wxs");
        Run(folder, "makensis", "-V1 sample.nsi");
        File.WriteAllText(Path.Combine(folder, "broken.msi"), "This is a text file, not an MSI database.");
        return folder;
    }

    /// <summary>
    /// Runs a tool in the folder and returns its output, failing when it fails
    /// </summary>
    public static string Run(string folder, string tool, string arguments)
    {
        using var process = Process.Start(new ProcessStartInfo(tool, arguments)
        {
            WorkingDirectory = folder,
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true
        })!;
        var output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
        process.WaitForExit();
        if (process.ExitCode != 0) throw new InvalidOperationException($"{tool} failed: {output}");
        return output;
    }
}
