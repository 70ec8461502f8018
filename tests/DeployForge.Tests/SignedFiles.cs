/*
 * An Authenticode-signed copy of DeployForge.exe and a copy changed after signing (one letter of
 * its DOS stub text), made once per run with a self-made code-signing certificate from openssl and
 * osslsigncode. Trust() makes Mono trust that certificate until it is disposed: X509Chain reads
 * the CurrentUser Root store, X509Certificate2.Verify reads the new-certs Trust folder, where a
 * certificate is found under its subject hash.
 */
using System.Security.Cryptography.X509Certificates;

namespace DeployForge.Tests;

internal static class SignedFiles
{
    private static readonly Lazy<string> Folder = new(Build);

    public static string Signed => Path.Combine(Folder.Value, "Signed.exe");
    public static string Tampered => Path.Combine(Folder.Value, "Tampered.exe");

    private static string Build()
    {
        var folder = Installers.TempFolder();
        File.Copy(Path.Combine(AppContext.BaseDirectory, "DeployForge.exe"), Path.Combine(folder, "app.exe"));
        Installers.Run(folder, "openssl", "req -x509 -newkey rsa:2048 -nodes -keyout key.pem -out cert.pem -days 30 " +
            "-subj /CN=DeployForge-Tests -addext extendedKeyUsage=codeSigning -addext basicConstraints=critical,CA:TRUE");
        Installers.Run(folder, "osslsigncode", "sign -certs cert.pem -key key.pem -in app.exe -out Signed.exe");
        var content = File.ReadAllBytes(Path.Combine(folder, "Signed.exe"));
        content[0x4E] = (byte)'t';
        File.WriteAllBytes(Path.Combine(folder, "Tampered.exe"), content);
        return folder;
    }

    public static IDisposable Trust() => new Trusted(Folder.Value);

    private sealed class Trusted : IDisposable
    {
        private readonly X509Certificate2 _certificate;
        private readonly string _verifyFile;

        public Trusted(string folder)
        {
            _certificate = new X509Certificate2(Path.Combine(folder, "cert.pem"));
            using (var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Add(_certificate);
            }

            var subjectHash = Installers.Run(folder, "openssl", "x509 -noout -subject_hash -in cert.pem").Trim();
            var trustFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "new-certs", "Trust");
            Directory.CreateDirectory(trustFolder);
            _verifyFile = Path.Combine(trustFolder, subjectHash + ".0");
            File.Copy(Path.Combine(folder, "cert.pem"), _verifyFile, true);
        }

        public void Dispose()
        {
            File.Delete(_verifyFile);
            using var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.Remove(_certificate);
        }
    }
}
