/*
 * Checks that a file with an embedded Authenticode signature is unchanged since it was signed.
 * The signature's signed content (SpcIndirectDataContent) ends with the digest of the PE image,
 * taken over every byte of the file except the header checksum, the certificate table entry of
 * the data directory and the certificate table itself. The file's own digest is computed the same
 * way and compared, and the signer's signature over that content is checked too. Trust in the
 * signer certificate is left to the callers' chain checks.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;

namespace DeployForge.Utilities;

/// <summary>
/// Verifies the file digest of an Authenticode-signed PE file
/// </summary>
public static class AuthenticodeSignature
{
    /// <summary>
    /// True when the signature's content is validly signed and its digest matches the file
    /// </summary>
    public static bool IsFileDigestValid(string filePath)
    {
        try
        {
            using var stream = File.OpenRead(filePath);
            using var reader = new BinaryReader(stream);

            // The optional header follows the 4-byte PE signature and the 20-byte file header; its
            // magic tells PE32 (0x10B) from PE32+ (0x20B), whose data directories start 16 bytes
            // later. The certificate table is data directory 4.
            stream.Seek(0x3C, SeekOrigin.Begin);
            var optionalHeaderOffset = reader.ReadInt32() + 24L;
            stream.Seek(optionalHeaderOffset, SeekOrigin.Begin);
            var checksumOffset = optionalHeaderOffset + 64;
            var certificateEntryOffset = optionalHeaderOffset + (reader.ReadUInt16() == 0x20B ? 112 : 96) + 4 * 8;
            stream.Seek(certificateEntryOffset, SeekOrigin.Begin);
            long certificateTableOffset = reader.ReadUInt32();
            long certificateTableSize = reader.ReadUInt32();

            // The table's first entry is a WIN_CERTIFICATE: a 4-byte length, 2-byte revision and
            // 2-byte type, then the PKCS #7 SignedData.
            stream.Seek(certificateTableOffset, SeekOrigin.Begin);
            var certificateLength = reader.ReadInt32();
            reader.ReadInt32();
            var signature = new SignedCms();
            signature.Decode(reader.ReadBytes(certificateLength - 8));
            // Throws when the signer's signature over the content does not verify.
            signature.CheckSignature(true);

            using var hash = HashAlgorithm.Create(signature.SignerInfos[0].DigestAlgorithm.FriendlyName)!;
            HashRange(stream, hash, 0, checksumOffset);
            HashRange(stream, hash, checksumOffset + 4, certificateEntryOffset);
            HashRange(stream, hash, certificateEntryOffset + 8, certificateTableOffset);
            HashRange(stream, hash, certificateTableOffset + certificateTableSize, stream.Length);
            hash.TransformFinalBlock(new byte[0], 0, 0);

            // The digest is the last field of the content, so it fills its last bytes.
            var content = signature.ContentInfo.Content;
            return content.Skip(content.Length - hash.Hash!.Length).SequenceEqual(hash.Hash);
        }
        catch (Exception ex)
        {
            Logger.Warning($"Signature digest verification failed: {ex.Message}");
            // Any exception counts as an invalid signature and is never passed on to the caller.
            return false;
        }
    }

    /// <summary>
    /// Adds the bytes from one file position up to another to the hash
    /// </summary>
    private static void HashRange(Stream stream, HashAlgorithm hash, long from, long to)
    {
        var buffer = new byte[81920];
        stream.Seek(from, SeekOrigin.Begin);
        for (var left = to - from; left > 0;)
        {
            var read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, left));
            if (read == 0) throw new EndOfStreamException();
            hash.TransformBlock(buffer, 0, read, null, 0);
            left -= read;
        }
    }
}
