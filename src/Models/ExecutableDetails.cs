/*
 * Describes one executable found in an installed application's folder: where it is, its size and
 * version resource, when it was last written, its Authenticode signer, and whether it was chosen
 * as the application's primary executable.
 */
namespace DeployForge.Models;

/// <summary>
/// Represents an executable file of an installed application
/// </summary>
public class ExecutableDetails
{
    /// <summary>
    /// Gets or sets the full path to the file
    /// </summary>
    public string FilePath { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the file name
    /// </summary>
    public string FileName { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the file size in bytes
    /// </summary>
    public long FileSize { get; set; }

    /// <summary>
    /// Gets or sets the file version
    /// </summary>
    public string FileVersion { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the product version
    /// </summary>
    public string ProductVersion { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the product name
    /// </summary>
    public string ProductName { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the company name
    /// </summary>
    public string Company { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets when the file was last written
    /// </summary>
    public DateTime LastWriteTime { get; set; }

    /// <summary>
    /// Gets or sets whether the file carries an Authenticode signature
    /// </summary>
    public bool IsSigned { get; set; }

    /// <summary>
    /// Gets or sets the signer's subject name
    /// </summary>
    public string? SignerName { get; set; }

    /// <summary>
    /// Gets or sets whether the signer certificate verified
    /// </summary>
    public bool IsSignatureValid { get; set; }

    /// <summary>
    /// Gets or sets whether this is the application's primary executable
    /// </summary>
    public bool IsPrimaryExecutable { get; set; }

    /// <summary>
    /// Gets the file name with its version, when it has one
    /// </summary>
    public string GetDisplayName() =>
        string.IsNullOrEmpty(FileVersion) ? FileName : $"{FileName} (v{FileVersion})";
}
