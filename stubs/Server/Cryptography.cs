// Stand-in for the ERP back end that cannot be had: the reverse of the PELREVO client's
// Cryptography.Encrypt (AES-256-CBC, PKCS7, key = SHA-256 of "Lantano.PELREVO.Mobile", a random
// 16-byte IV before the cipher text, all in base64), used to read the Basic user.
using System.Security.Cryptography;
using System.Text;

namespace Lantano.Server;

public static class Cryptography
{
    static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes("Lantano.PELREVO.Mobile"));

    public static string Decrypt(string text)
    {
        byte[] data = Convert.FromBase64String(text);
        using var aes = Aes.Create();
        aes.Key = Key;
        return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
    }

    /// <summary>The same as the client's, for tests that call PELREVO directly.</summary>
    public static string Encrypt(string text)
    {
        using var aes = Aes.Create();
        aes.Key = Key;
        byte[] iv = RandomNumberGenerator.GetBytes(16);
        return Convert.ToBase64String([.. iv, .. aes.EncryptCbc(Encoding.UTF8.GetBytes(text), iv)]);
    }
}
