using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES encryption of the save files (account, catalogue). The key and the IV come from the password
/// through PBKDF2; decrypting with other keys throws, which callers take as "no usable file".
/// </summary>
public static class Crypto
{
    static readonly byte[] salt = Encoding.UTF8.GetBytes("Stockage.Crypto.salt");
    const int iterations = 10000;

    public static void GetKeys(string password, out byte[] key1, out byte[] key2)
    {
        byte[] keys = Rfc2898DeriveBytes.Pbkdf2(password, salt, iterations, HashAlgorithmName.SHA256, 32 + 16);
        key1 = new byte[32];
        key2 = new byte[16];
        System.Array.Copy(keys, 0, key1, 0, 32);
        System.Array.Copy(keys, 32, key2, 0, 16);
    }

    public static byte[] Encrypt(byte[] data, byte[] key1, byte[] key2)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = key1;
            return aes.EncryptCbc(data, key2);
        }
    }

    public static byte[] Decrypt(byte[] data, byte[] key1, byte[] key2)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = key1;
            return aes.DecryptCbc(data, key2);
        }
    }

    public static byte[] Encrypt(byte[] data, string password)
    {
        byte[] key1, key2;
        GetKeys(password, out key1, out key2);
        return Encrypt(data, key1, key2);
    }

    public static byte[] Decrypt(byte[] data, string password)
    {
        byte[] key1, key2;
        GetKeys(password, out key1, out key2);
        return Decrypt(data, key1, key2);
    }
}
