using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES-CBC with PKCS7 padding, as the game server protocol and the saved master file use it.
/// </summary>
public static class SecurityHelper
{
    const string IVChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

    /// <summary>
    /// The body of an encrypted post: the user in clear, a fresh 16-character iv, and the form
    /// "counter=N&amp;" + data sealed with the session key, e.g. user=u&amp;iv=..&amp;data=(base64).
    /// </summary>
    public static string EncryptRequestData(string user, string key, int counter, byte[] data)
    {
        string iv = NewIV();
        byte[] counterField = Encoding.UTF8.GetBytes("counter=" + counter + "&");
        byte[] plain = new byte[counterField.Length + data.Length];
        Buffer.BlockCopy(counterField, 0, plain, 0, counterField.Length);
        Buffer.BlockCopy(data, 0, plain, counterField.Length, data.Length);
        byte[] sealedData = Encrypt(plain, Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(iv));
        return "user=" + Uri.EscapeDataString(user ?? string.Empty) + "&iv=" + iv + "&data=" + Uri.EscapeDataString(Convert.ToBase64String(sealedData));
    }

    public static string NewIV()
    {
        var chars = new char[16];
        for (int i = 0; i < chars.Length; i++)
            chars[i] = IVChars[RandomNumberGenerator.GetInt32(IVChars.Length)];
        return new string(chars);
    }

    public static byte[] Encrypt(byte[] data, byte[] key, byte[] iv)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            return aes.EncryptCbc(data, iv, PaddingMode.PKCS7);
        }
    }

    public static byte[] Decrypt(byte[] data, byte[] key, byte[] iv)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            return aes.DecryptCbc(data, iv, PaddingMode.PKCS7);
        }
    }

    /// <summary>
    /// Output is salt (16 bytes) + iv (16 bytes) + cipher text + HMAC-SHA256 of all before it; the
    /// cipher and MAC keys come from the password and the salt through PBKDF2.
    /// </summary>
    public static byte[] Encrypt(byte[] data, string password)
    {
        byte[] salt = RandomNumberGenerator.GetBytes(16);
        byte[] iv = RandomNumberGenerator.GetBytes(16);
        byte[] keys = PasswordKeys(password, salt);
        byte[] cipher = Encrypt(data, keys.AsSpan(0, 32).ToArray(), iv);
        byte[] result = new byte[32 + cipher.Length + 32];
        Buffer.BlockCopy(salt, 0, result, 0, 16);
        Buffer.BlockCopy(iv, 0, result, 16, 16);
        Buffer.BlockCopy(cipher, 0, result, 32, cipher.Length);
        HMACSHA256.HashData(keys.AsSpan(32, 32), result.AsSpan(0, 32 + cipher.Length), result.AsSpan(32 + cipher.Length));
        return result;
    }

    /// <summary>
    /// Throws CryptographicException when the password differs from the one that encrypted data.
    /// </summary>
    public static byte[] Decrypt(byte[] data, string password)
    {
        if (data.Length < 80)
            throw new CryptographicException("Encrypted data is too short");
        byte[] salt = data.AsSpan(0, 16).ToArray();
        byte[] keys = PasswordKeys(password, salt);
        int macStart = data.Length - 32;
        byte[] mac = HMACSHA256.HashData(keys.AsSpan(32, 32).ToArray(), data.AsSpan(0, macStart).ToArray());
        if (!CryptographicOperations.FixedTimeEquals(mac, data.AsSpan(macStart)))
            throw new CryptographicException("Wrong password or damaged data");
        return Decrypt(data.AsSpan(32, macStart - 32).ToArray(), keys.AsSpan(0, 32).ToArray(), data.AsSpan(16, 16).ToArray());
    }

    static byte[] PasswordKeys(string password, byte[] salt)
    {
        return Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password), salt, 10000, HashAlgorithmName.SHA256, 64);
    }
}
