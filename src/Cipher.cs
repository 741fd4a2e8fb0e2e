using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encryption of the program's data files and of what it exchanges with the vendor web service
/// (settings file, material and machine lists, crash reports, encrypted job files): AES-256-CBC
/// with a key derived from the key object's text (SHA-256), the random IV written before the data.
/// The web-service stand-in encrypts its answers the same way.
/// </summary>
internal static class Cipher
{
    private static byte[] KeyOf(object key)
    {
        using (var sha = SHA256.Create())
            return sha.ComputeHash(Encoding.UTF8.GetBytes(Convert.ToString(key, System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty));
    }

    public static byte[] Encrypt(byte[] data, object key)
    {
        using (var aes = Aes.Create())
        {
            aes.Key = KeyOf(key);
            aes.GenerateIV();
            using (var output = new MemoryStream())
            {
                output.Write(aes.IV, 0, aes.IV.Length);
                using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    crypto.Write(data, 0, data.Length);
                    crypto.FlushFinalBlock();
                    return output.ToArray();
                }
            }
        }
    }

    public static byte[] Decrypt(byte[] data, object key)
    {
        using (var aes = Aes.Create())
        {
            aes.Key = KeyOf(key);
            int ivLength = aes.BlockSize / 8;
            if (data == null || data.Length < ivLength)
                throw new CryptographicException("The data is too short to be encrypted data.");
            var iv = new byte[ivLength];
            Buffer.BlockCopy(data, 0, iv, 0, ivLength);
            aes.IV = iv;
            using (var decryptor = aes.CreateDecryptor())
                return decryptor.TransformFinalBlock(data, ivLength, data.Length - ivLength);
        }
    }

    public static string DecryptToString(byte[] data, object key) => Encoding.UTF8.GetString(Decrypt(data, key));

    /// <summary>Puts the header bytes back at the start of a container whose header was masked.</summary>
    public static byte[] RestoreHeader(byte[] data, byte[] header)
    {
        var result = (byte[])data.Clone();
        Buffer.BlockCopy(header, 0, result, 0, Math.Min(header.Length, result.Length));
        return result;
    }

    /// <summary>A short stable tag of a text (first 16 hex digits of its SHA-256).</summary>
    public static string Encode(string text)
    {
        using (var sha = SHA256.Create())
        {
            byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
            var builder = new StringBuilder();
            for (int i = 0; i < 8; i++)
                builder.Append(hash[i].ToString("x2"));
            return builder.ToString();
        }
    }
}
