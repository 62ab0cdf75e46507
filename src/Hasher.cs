/*
 * Hashes a string as SHA-256 of its UTF-8 bytes and returns 64 uppercase hex characters, two per
 * byte through "X2".
 */
using System.Security.Cryptography;
using System.Text;

public class Hasher {

    private static HashAlgorithm hashcode = SHA256.Create();

    public static string Hash(string secret) {
        byte[] hash = hashcode.ComputeHash(Encoding.UTF8.GetBytes(secret));
        StringBuilder builder = new StringBuilder();
        foreach (var b in hash) {
            builder.Append(b.ToString("X2"));
        }
        return builder.ToString();
    }
}
