/*
 * An uninstall entry added to the registry for a test (Mono keeps HKEY_LOCAL_MACHINE in files and
 * lets root write it), with an install folder holding a PE file that has version information: a
 * copy of DeployForge.exe. Dispose removes both.
 */
using Microsoft.Win32;

namespace DeployForge.Tests;

internal sealed class InstalledEntry : IDisposable
{
    private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

    public string ProductCode { get; } = "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}";
    public string InstallLocation { get; } = Installers.TempFolder();
    public string KeyPath => $@"{UninstallKey}\{ProductCode}";

    public InstalledEntry(string displayName, string publisher, string installSwitch = "/I")
    {
        File.Copy(Path.Combine(AppContext.BaseDirectory, "DeployForge.exe"), Path.Combine(InstallLocation, "DeployForge.exe"));
        using var key = Registry.LocalMachine.CreateSubKey(KeyPath)!;
        key.SetValue("DisplayName", displayName);
        key.SetValue("Publisher", publisher);
        key.SetValue("DisplayVersion", "1.0.0");
        key.SetValue("UninstallString", $"MsiExec.exe {installSwitch}{ProductCode}");
        key.SetValue("InstallLocation", InstallLocation);
    }

    public void Dispose()
    {
        Registry.LocalMachine.DeleteSubKeyTree(KeyPath, false);
        Directory.Delete(InstallLocation, true);
    }
}
