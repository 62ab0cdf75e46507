// A small replacement of the ZPlayerPrefs library for running the scripts (not that library):
// string preferences kept encrypted in UnityEngine.PlayerPrefs, under their own names. Values are
// stored as AES-256-CBC with a random IV, base64 text; the key derives from the password and salt
// given to Initialize (PBKDF2, Rfc2898DeriveBytes).
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class ZPlayerPrefs
{
    static byte[] aesKey;

    public static void Initialize(string password, string salt)
    {
        // PBKDF2 wants a salt of at least 8 bytes, so the salt text is hashed first.
        byte[] saltBytes;
        using (var sha = SHA256.Create()) saltBytes = sha.ComputeHash(Encoding.UTF8.GetBytes(salt ?? ""));
        using (var kdf = new Rfc2898DeriveBytes(password ?? "", saltBytes, 10000))
            aesKey = kdf.GetBytes(32);
    }

    static void Require()
    {
        if (aesKey == null) throw new InvalidOperationException("ZPlayerPrefs.Initialize must be called first");
    }

    public static void SetString(string key, string value)
    {
        Require();
        using (var aes = Aes.Create())
        {
            aes.Key = aesKey;
            aes.GenerateIV();
            byte[] plain = Encoding.UTF8.GetBytes(value ?? "");
            byte[] cipher;
            using (var enc = aes.CreateEncryptor()) cipher = enc.TransformFinalBlock(plain, 0, plain.Length);
            byte[] body = new byte[16 + cipher.Length];
            Buffer.BlockCopy(aes.IV, 0, body, 0, 16);
            Buffer.BlockCopy(cipher, 0, body, 16, cipher.Length);
            PlayerPrefs.SetString(key, Convert.ToBase64String(body));
        }
    }

    /// <summary>The stored value, or defaultValue ("") when absent or unreadable.</summary>
    public static string GetString(string key, string defaultValue = "")
    {
        Require();
        if (!PlayerPrefs.HasKey(key)) return defaultValue;
        try
        {
            byte[] body = Convert.FromBase64String(PlayerPrefs.GetString(key));
            if (body.Length < 16 + 16) return defaultValue;
            using (var aes = Aes.Create())
            {
                aes.Key = aesKey;
                byte[] iv = new byte[16];
                Buffer.BlockCopy(body, 0, iv, 0, 16);
                aes.IV = iv;
                using (var dec = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(dec.TransformFinalBlock(body, 16, body.Length - 16));
            }
        }
        catch (Exception)
        {
            return defaultValue;
        }
    }

    public static void Save() { PlayerPrefs.Save(); }
}
