/*
 * Supplies the two newer-framework calls that the code makes and that .NET Framework 4.8 lacks:
 * string.Replace with a StringComparison, and HashAlgorithm.ComputeHashAsync over a stream. Both
 * live in the root namespace so that every DeployForge namespace sees them without a using.
 */
using System.Security.Cryptography;
using System.Text;

namespace DeployForge;

internal static class FrameworkExtensions
{
    /// <summary>
    /// Replaces every occurrence of oldValue, found with the given comparison, by newValue
    /// </summary>
    public static string Replace(this string text, string oldValue, string? newValue, StringComparison comparisonType)
    {
        var sb = new StringBuilder();
        int start = 0, index;
        while ((index = text.IndexOf(oldValue, start, comparisonType)) >= 0)
        {
            sb.Append(text, start, index - start).Append(newValue);
            start = index + oldValue.Length;
        }
        return sb.Append(text, start, text.Length - start).ToString();
    }

    /// <summary>
    /// Computes the hash of a stream, reading it asynchronously
    /// </summary>
    public static async Task<byte[]> ComputeHashAsync(this HashAlgorithm algorithm, Stream stream)
    {
        var buffer = new byte[81920];
        int read;
        while ((read = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
        {
            algorithm.TransformBlock(buffer, 0, read, null, 0);
        }
        algorithm.TransformFinalBlock(buffer, 0, 0);
        return algorithm.Hash!;
    }
}
