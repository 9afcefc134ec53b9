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
            return SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(string.IsNullOrEmpty(passphrase) ? defaultPassphrase : passphrase));
        }
    }

    public static string Encrypt(string plainText)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = Key;
            aes.GenerateIV();
            byte[] plain = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
            byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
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
            byte[] iv = new byte[16];
            Array.Copy(data, iv, iv.Length);
            aes.Key = Key;
            aes.IV = iv;
            return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, iv.Length, data.Length - iv.Length));
        }
    }
}
