/*
 * Pairs a process exit code with a description and a ReturnCodeType classification, and supplies a
 * default set of such entries.
 */
namespace DeployForge.Models;

/// <summary>
/// Represents exit codes and their meanings for Intune deployment
/// </summary>
public class ReturnCodeInfo
{
    /// <summary>
    /// Gets or sets the exit code value
    /// </summary>
    public int Code { get; set; }

    /// <summary>
    /// Gets or sets the description of what this code means
    /// </summary>
    public string Description { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the type of return (Success, Failure, SoftReboot, HardReboot)
    /// </summary>
    public ReturnCodeType Type { get; set; }

    /// <summary>
    /// Gets the standard Windows installer return codes
    /// </summary>
    public static List<ReturnCodeInfo> GetDefaultReturnCodes()
    {
        // A new list is built on every call, so a caller may add or remove entries without
        // affecting other callers. Two codes, 0 and 1707, map to Success, and 1618 is classed as
        // Retry rather than a failure.
        return new List<ReturnCodeInfo>
        {
            new() { Code = 0, Type = ReturnCodeType.Success, Description = "Success" },
            new() { Code = 1707, Type = ReturnCodeType.Success, Description = "Success (installation completed)" },
            new() { Code = 3010, Type = ReturnCodeType.SoftReboot, Description = "Soft reboot (restart required)" },
            new() { Code = 1641, Type = ReturnCodeType.HardReboot, Description = "Hard reboot (restart initiated)" },
            new() { Code = 1618, Type = ReturnCodeType.Retry, Description = "Another installation is in progress" }
        };
    }
}
