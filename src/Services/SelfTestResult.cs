/*
 * Holds the outcome of three environment checks (whether the packaging tool was found, and whether
 * the output and temp folders accept writes) and turns them into a plain-text report. The caller
 * sets the flags; AllTestsPassed is recomputed on every read, so GetSummary always reports the
 * verdict for the current flag values.
 */
using System.Text;

namespace DeployForge.Services;

/// <summary>
/// Results from application self-test checks
/// </summary>
public class SelfTestResult
{
    /// <summary>
    /// Whether IntuneWinAppUtil.exe was found
    /// </summary>
    public bool ToolExists { get; set; }

    /// <summary>
    /// Path to IntuneWinAppUtil.exe if found
    /// </summary>
    public string? ToolPath { get; set; }

    /// <summary>
    /// Whether the output folder is writable
    /// </summary>
    public bool OutputFolderWritable { get; set; }

    /// <summary>
    /// Whether the temp folder is writable
    /// </summary>
    public bool TempFolderWritable { get; set; }

    /// <summary>
    /// Whether all tests passed
    /// </summary>
    public bool AllTestsPassed => ToolExists && OutputFolderWritable && TempFolderWritable;

    /// <summary>
    /// Gets a formatted summary of the test results
    /// </summary>
    public string GetSummary()
    {
        var summary = new StringBuilder();

        summary.AppendLine("Self-Test Results:");
        summary.AppendLine("==================");
        summary.AppendLine($"IntuneWinAppUtil.exe Found: {(ToolExists ? "YES" : "NO")}");
        // The path line appears only when a path was recorded, so a failed lookup with ToolPath
        // null or empty prints just the NO line.
        if (!string.IsNullOrEmpty(ToolPath))
        {
            summary.AppendLine($"  Path: {ToolPath}");
        }
        summary.AppendLine($"Output Folder Writable: {(OutputFolderWritable ? "YES" : "NO")}");
        summary.AppendLine($"Temp Folder Writable: {(TempFolderWritable ? "YES" : "NO")}");
        summary.AppendLine();
        // Any single false flag makes this FAILED; ToolPath plays no part in the verdict, only
        // ToolExists does.
        summary.AppendLine($"Overall Status: {(AllTestsPassed ? "PASSED ✓" : "FAILED ✗")}");

        return summary.ToString();
    }
}
