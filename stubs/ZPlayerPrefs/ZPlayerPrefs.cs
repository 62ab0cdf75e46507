// A small replacement of the ZPlayerPrefs library for running the scripts (not that library):
// string preferences kept encrypted in UnityEngine.PlayerPrefs. Keys are stored as a keyed hash
// (HMAC-SHA256) of the name, values as AES-256-CBC with a random IV and an HMAC, base64 text; both
// keys derive from the password and salt given to Initialize (PBKDF2, Rfc2898DeriveBytes).
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class ZPlayerPrefs
{
    static byte[] aesKey, macKey;

    public static void Initialize(string password, string salt)
    {
        // PBKDF2 wants a salt of at least 8 bytes, so the salt text is hashed first.
        byte[] saltBytes;
        using (var sha = SHA256.Create()) saltBytes = sha.ComputeHash(Encoding.UTF8.GetBytes(salt ?? ""));
        using (var kdf = new Rfc2898DeriveBytes(password ?? "", saltBytes, 10000))
        {
            aesKey = kdf.GetBytes(32);
            macKey = kdf.GetBytes(32);
        }
    }

    static void Require()
    {
        if (aesKey == null) throw new InvalidOperationException("ZPlayerPrefs.Initialize must be called first");
    }

    static byte[] Mac(byte[] data)
    {
        using (var h = new HMACSHA256(macKey)) return h.ComputeHash(data);
    }

    static string StoredKey(string key)
    {
        Require();
        return Convert.ToBase64String(Mac(Encoding.UTF8.GetBytes("key:" + key)));
    }

    public static bool HasKey(string key) { return PlayerPrefs.HasKey(StoredKey(key)); }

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
            byte[] mac = Mac(body);
            byte[] all = new byte[body.Length + mac.Length];
            Buffer.BlockCopy(body, 0, all, 0, body.Length);
            Buffer.BlockCopy(mac, 0, all, body.Length, mac.Length);
            PlayerPrefs.SetString(StoredKey(key), Convert.ToBase64String(all));
        }
    }

    /// <summary>The stored value, or defaultValue ("") when absent or unreadable (wrong password, altered).</summary>
    public static string GetString(string key, string defaultValue = "")
    {
        string stored = StoredKey(key);
        if (!PlayerPrefs.HasKey(stored)) return defaultValue;
        try
        {
            byte[] all = Convert.FromBase64String(PlayerPrefs.GetString(stored));
            if (all.Length < 16 + 16 + 32) return defaultValue;
            int bodyLength = all.Length - 32;
            byte[] body = new byte[bodyLength];
            Buffer.BlockCopy(all, 0, body, 0, bodyLength);
            byte[] mac = Mac(body);
            int diff = 0;
            for (int i = 0; i < 32; i++) diff |= mac[i] ^ all[bodyLength + i];
            if (diff != 0) return defaultValue;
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
