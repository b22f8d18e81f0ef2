/*
 * Encrypts and decrypts UTF-8 text with AES, turning any key string into a 256-bit key with
 * SHA-256. Encrypt writes a fresh random IV in front of the ciphertext and base64-encodes both;
 * Decrypt splits that IV off the front and decrypts the rest. Both sides use the default mode and
 * padding of Aes.Create, so they match as long as the key strings match.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UtilsLibrary.DataProcessing
{
    /// <summary>
    /// AES encryption of short texts. The key is the SHA-256 hash of the key string; the random IV
    /// leads the base64 result.
    /// </summary>
    public class AES
    {
        private static Aes create(string key)
        {
            Aes aes = Aes.Create();
            // SHA-256 always gives 32 bytes, so a key string of any length becomes a valid 256-bit
            // key.
            aes.Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(key));
            return aes;
        }

        public static string Encrypt(string text, string key)
        {
            Aes aes = create(key);
            // A new IV on each call makes the same text and key encrypt differently each time.
            aes.GenerateIV();
            MemoryStream output = new MemoryStream();
            // The IV is written before the CryptoStream is attached, so it sits unencrypted at
            // offset 0.
            output.Write(aes.IV, 0, aes.IV.Length);
            CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write);
            byte[] data = Encoding.UTF8.GetBytes(text);
            crypto.Write(data, 0, data.Length);
            // Closing flushes the final padded block; ToArray still works on the closed
            // MemoryStream.
            crypto.Close();
            return Convert.ToBase64String(output.ToArray());
        }

        public static string Decrypt(string b64Data, string key)
        {
            byte[] data = Convert.FromBase64String(b64Data);
            Aes aes = create(key);
            // BlockSize is in bits (128), so the IV is the first 16 bytes. For example, a 5-byte
            // text gives 16 IV bytes plus 16 ciphertext bytes, which is 44 base64 characters.
            byte[] iv = new byte[aes.BlockSize / 8];
            Array.Copy(data, iv, iv.Length);
            aes.IV = iv;
            // A wrong key or altered data normally fails the padding check and throws a
            // CryptographicException.
            byte[] plain = aes.CreateDecryptor().TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
            return Encoding.UTF8.GetString(plain);
        }
    }
}
