/*
 * Stand-in for Microsoft's Win32 content prep tool (IntuneWinAppUtil.exe), which only Windows has.
 * It takes the same arguments DeployForge passes (-c source folder, -s setup file, -o output
 * folder, -q quiet), checks them, and writes <setup name>.intunewin into the output folder: a zip
 * of the source folder's files plus a Detection.xml that names the setup file with its size and
 * SHA256. It prints its progress and exits non-zero with a message on bad input.
 */
using System.IO.Compression;
using System.Security.Cryptography;
using System.Xml.Linq;

static class Program
{
    static int Main(string[] args)
    {
        var options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        for (var i = 0; i < args.Length; i++)
        {
            if (args[i] is "-c" or "-s" or "-o" && i + 1 < args.Length)
            {
                options[args[i]] = args[++i];
            }
        }

        if (!options.TryGetValue("-c", out var source) || !options.TryGetValue("-s", out var setup) || !options.TryGetValue("-o", out var output))
        {
            return Fail("Usage: IntuneWinAppUtil -c <source folder> -s <setup file> -o <output folder> [-q]");
        }

        if (!Directory.Exists(source))
        {
            return Fail($"Source folder not found: {source}");
        }

        var setupPath = Path.IsPathRooted(setup) ? setup : Path.Combine(source, setup);
        if (!File.Exists(setupPath))
        {
            return Fail($"Setup file not found: {setupPath}");
        }

        Console.WriteLine($"INFO   Validating parameters: source {source}, setup {Path.GetFileName(setupPath)}");
        Directory.CreateDirectory(output);
        var packagePath = Path.Combine(output, Path.GetFileNameWithoutExtension(setupPath) + ".intunewin");

        string hash;
        using (var stream = File.OpenRead(setupPath))
        using (var sha256 = SHA256.Create())
        {
            hash = BitConverter.ToString(sha256.ComputeHash(stream)).Replace("-", "");
        }

        var detection = new XElement("ApplicationInfo",
            new XElement("Name", Path.GetFileName(setupPath)),
            new XElement("SetupFile", Path.GetFileName(setupPath)),
            new XElement("UnencryptedContentSize", new FileInfo(setupPath).Length),
            new XElement("FileDigest", hash),
            new XElement("FileDigestAlgorithm", "SHA256"));

        if (File.Exists(packagePath)) File.Delete(packagePath);
        using (var zip = ZipFile.Open(packagePath, ZipArchiveMode.Create))
        {
            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                var entry = "Contents/" + file.Substring(source.Length).TrimStart('/', '\\').Replace('\\', '/');
                Console.WriteLine($"INFO   Compressing {entry}");
                zip.CreateEntryFromFile(file, entry);
            }

            using var writer = new StreamWriter(zip.CreateEntry("Metadata/Detection.xml").Open());
            detection.Save(writer);
        }

        Console.WriteLine($"INFO   File '{packagePath}' has been generated successfully");
        return 0;
    }

    static int Fail(string message)
    {
        Console.Error.WriteLine($"ERROR  {message}");
        return 1;
    }
}
