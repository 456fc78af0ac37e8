using System;
using System.Security.Cryptography;
using System.Text;

namespace Lantano.PELREVO.Mobile.Code;

/// <summary>
/// AES-256-CBC with PKCS7 padding. The key is the SHA-256 of "Lantano.PELREVO.Mobile"; a random
/// IV is written before the cipher text and the whole is base64 (see PROTOCOL.md).
/// </summary>
public static class Cryptography
{
    private static readonly byte[] key = SHA256.HashData(Encoding.UTF8.GetBytes("Lantano.PELREVO.Mobile"));

    public static string Encrypt(string text)
    {
        using Aes aes = Aes.Create();
        aes.Key = key;
        byte[] iv = RandomNumberGenerator.GetBytes(16);
        byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), iv, PaddingMode.PKCS7);
        return Convert.ToBase64String([.. iv, .. cipher]);
    }
}
