using System;
using System.Security.Cryptography;
using System.Text;

namespace PriveLio
{
    /// <summary>
    /// Reads and writes a property by name, e.g. "color" on a tk2d sprite, text mesh or material.
    /// </summary>
    public static class ObjectExt
    {
        public static T GetPropValue<T>(object obj, string prop)
        {
            return (T)obj.GetType().GetProperty(prop).GetValue(obj, null);
        }

        public static void SetPropValue<T>(object obj, string prop, T value)
        {
            obj.GetType().GetProperty(prop).SetValue(obj, value, null);
        }
    }

    /// <summary>
    /// AES-256-CBC under this project's own key (SHA-256 of a passphrase). The result is base64 of a
    /// fresh random IV followed by the ciphertext, so the holder of the key can reverse it.
    /// </summary>
    public static class Encryptor
    {
        static readonly byte[] key = SHA256.HashData(Encoding.UTF8.GetBytes("PriveLio.Encryptor/parameters/v1"));

        public static string Encrypt(string plain)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                aes.GenerateIV();
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), aes.IV);
                byte[] result = new byte[aes.IV.Length + cipher.Length];
                Buffer.BlockCopy(aes.IV, 0, result, 0, aes.IV.Length);
                Buffer.BlockCopy(cipher, 0, result, aes.IV.Length, cipher.Length);
                return Convert.ToBase64String(result);
            }
        }
    }
}
