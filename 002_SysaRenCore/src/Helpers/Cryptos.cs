/*
 * Encrypts and decrypts strings as Base64 with Rijndael. The key and the IV are both derived by
 * PBKDF2 from a password and a fixed salt. Decrypt repeats exactly the same derivation, so text
 * decrypts only with the key it was encrypted with.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace SysaRen.Core.Helpers
{
    public class Cryptos
    {
        private const string MySalt = "SALT_PLACEHOLDER";

        public static string Encrypt(string text, string key = "KEY_PLACEHOLDER")
        {
            var symmetricKey = new RijndaelManaged();
            var ciphertext = Encoding.ASCII.GetBytes(MySalt);
            var rfc2898DeriveBytes = new Rfc2898DeriveBytes(key, ciphertext);
            // RijndaelManaged defaults to a 256-bit key and a 128-bit block. The derivation
            // therefore yields 32 key bytes first, then 16 IV bytes from the same stream, and both
            // methods must keep this order.
            symmetricKey.Key = rfc2898DeriveBytes.GetBytes(symmetricKey.KeySize / 8);
            symmetricKey.IV = rfc2898DeriveBytes.GetBytes(symmetricKey.BlockSize / 8);

            var encryptor = symmetricKey.CreateEncryptor();
            var plainText = Encoding.UTF8.GetBytes(text);
            // In the default CBC mode with PKCS7 padding, the output rounds up to the next 16-byte
            // multiple: 5 bytes become 16, and 16 bytes become 32.
            var returnedValue = encryptor.TransformFinalBlock(plainText, 0, plainText.Length);
            return Convert.ToBase64String(returnedValue);
        }

        public static string Decrypt(string encryptedText, string key = "KEY_PLACEHOLDER")
        {
            // Input that is not Base64 throws FormatException before any decryption is attempted.
            byte[] encText = Convert.FromBase64String(encryptedText);

            var symmetricKey = new RijndaelManaged();
            var ciphertext = Encoding.ASCII.GetBytes(MySalt);
            var rfc2898DeriveBytes = new Rfc2898DeriveBytes(key, ciphertext);
            symmetricKey.Key = rfc2898DeriveBytes.GetBytes(symmetricKey.KeySize / 8);
            symmetricKey.IV = rfc2898DeriveBytes.GetBytes(symmetricKey.BlockSize / 8);
            var decryptor = symmetricKey.CreateDecryptor();
            var returnedValue = decryptor.TransformFinalBlock(encText, 0, encText.Length);
            return Encoding.UTF8.GetString(returnedValue);
        }
    }
}
