/*
 * Runs the three environment checks behind Tools > Run Self-Test: whether the shared ToolLocator
 * finds IntuneWinAppUtil.exe, and whether a probe file can be written to and removed from the
 * default output folder and the temp folder. Each result is logged.
 */
using DeployForge.Utilities;

namespace DeployForge.Services;

/// <summary>
/// Checks that packaging can work on this machine
/// </summary>
public class SelfTestService
{
    private readonly ToolLocator _toolLocator;

    public SelfTestService(ToolLocator toolLocator)
    {
        _toolLocator = toolLocator;
    }

    /// <summary>
    /// Gets the default output folder, DeployForge\Output under the per-user local application data
    /// </summary>
    public static string GetDefaultOutputFolder() => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DeployForge", "Output");

    /// <summary>
    /// Runs every check and returns their results
    /// </summary>
    public SelfTestResult RunAllTests()
    {
        Logger.Info("Running self-test...");
        var result = new SelfTestResult
        {
            ToolExists = _toolLocator.VerifyToolExists(out var toolPath),
            ToolPath = toolPath,
            OutputFolderWritable = IsWritable(GetDefaultOutputFolder()),
            TempFolderWritable = IsWritable(Path.GetTempPath())
        };

        Log(result.ToolExists, $"IntuneWinAppUtil.exe: {(result.ToolExists ? toolPath : "not found")}");
        Log(result.OutputFolderWritable, $"Output folder writable: {GetDefaultOutputFolder()}");
        Log(result.TempFolderWritable, $"Temp folder writable: {Path.GetTempPath()}");
        return result;
    }

    private static void Log(bool passed, string message)
    {
        if (passed)
            Logger.Success(message);
        else
            Logger.Error($"FAILED - {message}");
    }

    private static bool IsWritable(string folder)
    {
        try
        {
            Directory.CreateDirectory(folder);
            var probe = Path.Combine(folder, $"deployforge_selftest_{Guid.NewGuid():N}.tmp");
            File.WriteAllText(probe, "DeployForge self-test");
            File.Delete(probe);
            return true;
        }
        catch (Exception ex)
        {
            Logger.Warning($"Cannot write to {folder}: {ex.Message}");
            return false;
        }
    }
}
