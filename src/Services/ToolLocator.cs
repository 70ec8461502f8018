/*
 * Finds the packaging tool executable by trying, in order, the Tools folder beside the
 * application, a path saved in a per-user config file, and a fixed list of common install folders;
 * it returns the first that exists, or null. The first hit is cached in _cachedToolPath and reused
 * while the file still exists. Because SaveToolPath writes the config file and sets the cache
 * directly, a saved path takes effect for this instance at once, even over a bundled copy.
 * ClearCache forces the next lookup to repeat the ordered search, and the verify and message
 * helpers both go through that same lookup.
 */
using System.IO;
using DeployForge.Utilities;

namespace DeployForge.Services;

/// <summary>
/// Locates IntuneWinAppUtil.exe from various locations
/// </summary>
public class ToolLocator
{
    /// <summary>
    /// Holds the last path found or saved; null until the first successful lookup or save, and
    /// reset only by ClearCache.
    /// </summary>
    private string? _cachedToolPath;

    /// <summary>
    /// Locates IntuneWinAppUtil.exe in order of priority:
    /// 1. Bundled tool in Tools folder
    /// 2. Saved path from previous configuration
    /// 3. Common fallback locations
    /// </summary>
    public string? LocateIntuneWinAppUtil()
    {
        // Return cached path if available and still exists
        if (!string.IsNullOrEmpty(_cachedToolPath) && File.Exists(_cachedToolPath))
        {
            // The cache is rechecked against the disk each time, so a tool deleted since the last
            // lookup falls through to a fresh search instead of being returned.
            return _cachedToolPath;
        }

        Logger.Info("Searching for IntuneWinAppUtil.exe...");

        // Priority 1: Check bundled location
        var bundledPath = GetBundledToolPath();
        // A bundled copy beats the saved setting on any fresh search, so a path stored through
        // SaveToolPath is passed over once the cache is cleared or a new instance searches.
        if (File.Exists(bundledPath))
        {
            Logger.Success($"Found bundled IntuneWinAppUtil.exe: {bundledPath}");
            _cachedToolPath = bundledPath;
            return bundledPath;
        }

        // Priority 2: Check saved configuration
        var savedPath = LoadSavedToolPath();
        // LoadSavedToolPath returns null for a missing, blank or unreadable config file, which
        // sends the search straight to the fallback list.
        if (!string.IsNullOrEmpty(savedPath) && File.Exists(savedPath))
        {
            Logger.Info($"Found IntuneWinAppUtil.exe from saved settings: {savedPath}");
            _cachedToolPath = savedPath;
            return savedPath;
        }

        // Priority 3: Check common fallback locations
        var fallbackPaths = new[]
        {
            @"C:\Tools\IntuneWinAppUtil.exe",
            @"C:\Tools\Microsoft\IntuneWinAppUtil.exe",
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Microsoft", "IntuneWinAppUtil", "IntuneWinAppUtil.exe"),
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Microsoft", "IntuneWinAppUtil", "IntuneWinAppUtil.exe")
        };

        foreach (var fallbackPath in fallbackPaths)
        {
            if (File.Exists(fallbackPath))
            {
                Logger.Info($"Found IntuneWinAppUtil.exe at fallback location: {fallbackPath}");
                _cachedToolPath = fallbackPath;
                return fallbackPath;
            }
        }

        Logger.Warning("IntuneWinAppUtil.exe not found in any known location");
        return null;
    }

    /// <summary>
    /// Gets the path to the bundled tool in the Tools folder
    /// </summary>
    public string GetBundledToolPath()
    {
        return Path.Combine(AppContext.BaseDirectory, "Tools", "IntuneWinAppUtil.exe");
    }

    /// <summary>
    /// Saves the tool path to configuration
    /// </summary>
    public void SaveToolPath(string toolPath)
    {
        try
        {
            var configPath = GetConfigFilePath();
            File.WriteAllText(configPath, toolPath);
            // The cache is updated only after the write succeeds. The path is not checked for
            // existence here, but LocateIntuneWinAppUtil's File.Exists test passes over a cached
            // path that is missing.
            _cachedToolPath = toolPath;
            Logger.Info($"Tool path saved: {toolPath}");
        }
        catch (Exception ex)
        {
            // Failures are logged, not thrown, so the caller continues as if the call had returned
            // normally.
            Logger.Error($"Failed to save tool path: {ex.Message}");
        }
    }

    /// <summary>
    /// Loads the saved tool path from configuration
    /// </summary>
    private string? LoadSavedToolPath()
    {
        try
        {
            var configPath = GetConfigFilePath();
            if (File.Exists(configPath))
            {
                // Trim drops a trailing newline or spaces left in the file, and a file holding
                // only whitespace counts as no setting.
                var savedPath = File.ReadAllText(configPath).Trim();
                return string.IsNullOrWhiteSpace(savedPath) ? null : savedPath;
            }
        }
        catch (Exception ex)
        {
            Logger.Warning($"Failed to load saved tool path: {ex.Message}");
        }

        return null;
    }

    /// <summary>
    /// Gets the path to the configuration file
    /// </summary>
    private string GetConfigFilePath()
    {
        var configDir = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            "DeployForge"
        );
        
        // Creating the folder here lets both load and save call this method; any exception from it
        // is caught by their try blocks.
        if (!Directory.Exists(configDir))
        {
            Directory.CreateDirectory(configDir);
        }

        return Path.Combine(configDir, "config.txt");
    }

    /// <summary>
    /// Clears the cached tool path
    /// </summary>
    public void ClearCache()
    {
        _cachedToolPath = null;
    }

    /// <summary>
    /// Verifies that a tool exists and is accessible
    /// </summary>
    public bool VerifyToolExists(out string? toolPath)
    {
        toolPath = LocateIntuneWinAppUtil();
        // Runs the full lookup, including its logging and caching, and reports success for any
        // non-empty path it returns.
        return !string.IsNullOrEmpty(toolPath);
    }

    /// <summary>
    /// Gets a user-friendly message about tool location
    /// </summary>
    public string GetToolLocationMessage()
    {
        var toolPath = LocateIntuneWinAppUtil();
        
        if (string.IsNullOrEmpty(toolPath))
        {
            return "IntuneWinAppUtil.exe was not found.\n\n" +
                   "Please download the Microsoft Win32 Content Prep Tool from:\n" +
                   "https://github.com/microsoft/Microsoft-Win32-Content-Prep-Tool\n\n" +
                   "Then either:\n" +
                   "1. Place IntuneWinAppUtil.exe in the Tools folder within the application directory\n" +
                   "2. Configure a custom path via File > Configure IntuneWinAppUtil.exe Path";
        }

        var bundledPath = GetBundledToolPath();
        // Windows paths are case-insensitive, so case is ignored when deciding whether the found
        // tool is the bundled one.
        if (toolPath.Equals(bundledPath, StringComparison.OrdinalIgnoreCase))
        {
            return $"Using bundled IntuneWinAppUtil.exe:\n{toolPath}";
        }

        return $"Using IntuneWinAppUtil.exe from:\n{toolPath}";
    }
}
