using System.Security.Cryptography;
using System.Text;

public static class GameSecurity
{
    /// <summary>
    /// Lower-case hex MD5 of the text, as the server stores passwords.
    /// </summary>
    public static string GetMd5Hash(string input)
    {
        byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(input));
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            builder.Append(hash[i].ToString("x2"));
        }
        return builder.ToString();
    }
}
