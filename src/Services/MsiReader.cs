/*
 * Reads the metadata of a Windows Installer package without the Windows Installer API. An .msi is
 * a compound file whose tables are streams: stream names are packed two characters to one UTF-16
 * unit, table streams carry the 0x4840 prefix, every string lives once in the string pool
 * (_StringPool holds the lengths, _StringData the bytes) and tables store string ids column by
 * column. The Property table has two string columns, Property and Value, from which ReadMsiMetadata
 * builds a PackageInfo with the silent install and uninstall commands and the product-code
 * detection rule. Anything that is no readable MSI database is logged and gives null.
 */
using System.Text;
using DeployForge.Models;
using DeployForge.Utilities;
using OpenMcdf;

namespace DeployForge.Services;

/// <summary>
/// Reads product metadata from an MSI database
/// </summary>
public class MsiReader
{
    /// <summary>
    /// Reads the Property table of an MSI and returns the package details, or null when the file
    /// is not a readable MSI database
    /// </summary>
    public PackageInfo? ReadMsiMetadata(string msiPath)
    {
        try
        {
            Logger.Info($"Reading MSI metadata: {Path.GetFileName(msiPath)}");
            var properties = ReadPropertyTable(msiPath);

            properties.TryGetValue("ProductCode", out var productCode);
            productCode ??= string.Empty;
            var rule = new DetectionRuleBuilder().BuildMsiProductCodeRule(productCode);

            var package = new PackageInfo
            {
                InstallerPath = msiPath,
                InstallerType = "MSI",
                PackageName = properties.TryGetValue("ProductName", out var name) ? name : string.Empty,
                Publisher = properties.TryGetValue("Manufacturer", out var manufacturer) ? manufacturer : string.Empty,
                Version = properties.TryGetValue("ProductVersion", out var version) ? version : string.Empty,
                ProductCode = productCode,
                InstallCommand = $"msiexec /i \"{Path.GetFileName(msiPath)}\" /qn /norestart",
                UninstallCommand = $"msiexec /x {productCode} /qn /norestart",
                DetectionRule = rule?.GetDisplayText() ?? string.Empty
            };

            Logger.Info($"Product Name: {package.PackageName}");
            Logger.Info($"Manufacturer: {package.Publisher}");
            Logger.Info($"Product Version: {package.Version}");
            Logger.Info($"Product Code: {package.ProductCode}");
            return package;
        }
        catch (Exception ex)
        {
            Logger.Error($"Failed to read MSI metadata: {ex.Message}");
            return null;
        }
    }

    /// <summary>
    /// Reads every row of the Property table into a name-to-value map
    /// </summary>
    private static Dictionary<string, string> ReadPropertyTable(string msiPath)
    {
        using var root = RootStorage.OpenRead(msiPath, StorageModeFlags.None);
        var streams = root.EnumerateEntries()
            .Where(e => e.Type == EntryType.Stream)
            .ToDictionary(e => DecodeStreamName(e.Name), e => e.Name);

        byte[] ReadTable(string table) => streams.TryGetValue("\u4840" + table, out var raw)
            ? ReadStream(root, raw)
            : throw new InvalidDataException($"The {table} table is missing; this is not an MSI database");

        var pool = ReadTable("_StringPool");
        var strings = ReadStringPool(pool, ReadTable("_StringData"));
        // The pool header's top bit marks 3-byte string ids, used by databases with many strings.
        var idSize = (BitConverter.ToUInt16(pool, 2) & 0x8000) != 0 ? 3 : 2;

        var table = ReadTable("Property");
        var rows = table.Length / (2 * idSize);
        var properties = new Dictionary<string, string>();
        for (var row = 0; row < rows; row++)
        {
            var key = ReadStringId(table, row * idSize, idSize);
            var value = ReadStringId(table, (rows + row) * idSize, idSize);
            if (key < strings.Count && value < strings.Count)
            {
                properties[strings[key]] = strings[value];
            }
        }

        return properties;
    }

    /// <summary>
    /// Builds the string list from the pool (length and reference count per id) and the data
    /// stream; id 0 is the empty string
    /// </summary>
    private static List<string> ReadStringPool(byte[] pool, byte[] data)
    {
        var codePage = BitConverter.ToUInt16(pool, 0);
        var encoding = codePage == 0 ? Encoding.UTF8 : Encoding.GetEncoding(codePage);
        var strings = new List<string> { string.Empty };
        var offset = 0;

        for (var entry = 4; entry + 4 <= pool.Length; entry += 4)
        {
            int length = BitConverter.ToUInt16(pool, entry);
            if (length == 0 && BitConverter.ToUInt16(pool, entry + 2) != 0 && entry + 8 <= pool.Length)
            {
                // A string of 64 KB or more: this entry keeps the reference count and the next
                // entry holds the length, low word first.
                entry += 4;
                length = BitConverter.ToUInt16(pool, entry) | (BitConverter.ToUInt16(pool, entry + 2) << 16);
            }

            strings.Add(encoding.GetString(data, offset, length));
            offset += length;
        }

        return strings;
    }

    private static int ReadStringId(byte[] table, int offset, int idSize) =>
        idSize == 2
            ? BitConverter.ToUInt16(table, offset)
            : table[offset] | (table[offset + 1] << 8) | (table[offset + 2] << 16);

    private static byte[] ReadStream(RootStorage root, string name)
    {
        using var stream = root.OpenStream(name);
        using var memory = new MemoryStream();
        stream.CopyTo(memory);
        return memory.ToArray();
    }

    /// <summary>
    /// Unpacks a stored stream name: units from 0x3800 to 0x47FF hold two characters of the set
    /// 0-9, A-Z, a-z, '.', '_' (low six bits first), units from 0x4800 to 0x483F hold one, and
    /// everything else, such as the 0x4840 table prefix, stays as it is
    /// </summary>
    private static string DecodeStreamName(string name)
    {
        const string alphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz._";
        var sb = new StringBuilder();
        foreach (var ch in name)
        {
            if (ch >= 0x3800 && ch < 0x4800)
            {
                sb.Append(alphabet[(ch - 0x3800) & 0x3F]).Append(alphabet[((ch - 0x3800) >> 6) & 0x3F]);
            }
            else if (ch >= 0x4800 && ch < 0x4840)
            {
                sb.Append(alphabet[ch - 0x4800]);
            }
            else
            {
                sb.Append(ch);
            }
        }

        return sb.ToString();
    }
}
