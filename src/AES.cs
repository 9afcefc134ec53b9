using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encrypts the values of socket payloads: AES-256-CBC with a random IV put in front of the
/// ciphertext, in base64. The key is the SHA-256 of a passphrase shared with the game server, a
/// setting (ADUQ_AES_KEY).
/// </summary>
public static class AES
{
    const string defaultPassphrase = "aduq-socket-payload-key";

    static byte[] Key
    {
        get
        {
            string passphrase = Environment.GetEnvironmentVariable("ADUQ_AES_KEY");
            return SHA256.HashData(Encoding.UTF8.GetBytes(string.IsNullOrEmpty(passphrase) ? defaultPassphrase : passphrase));
        }
    }

    public static string Encrypt(string plainText)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = Key;
            aes.GenerateIV();
            byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText ?? string.Empty), aes.IV);
            byte[] result = new byte[aes.IV.Length + cipher.Length];
            aes.IV.CopyTo(result, 0);
            cipher.CopyTo(result, aes.IV.Length);
            return Convert.ToBase64String(result);
        }
    }

    public static string Decrypt(string cipherText)
    {
        byte[] data = Convert.FromBase64String(cipherText);
        using (Aes aes = Aes.Create())
        {
            aes.Key = Key;
            return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
        }
    }
}
