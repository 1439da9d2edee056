/*
 * Wraps a cover image's bytes and hashes them with MD5. The 16-byte digest is returned as a
 * 24-character Base64 string.
 */
using System.Security.Cryptography;

namespace Elmelia.Core.Assets;

public class CoverImage
{
    public CoverImage(byte[] data)
    {
        Data = data;
    }

    public byte[] Data { get; }

    public string GenerateHash()
    {
        using var md5 = MD5.Create();
        var hashBytes = md5.ComputeHash(Data);
        return Convert.ToBase64String(hashBytes);
    }
}
