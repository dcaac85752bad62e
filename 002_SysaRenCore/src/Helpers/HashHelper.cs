/*
 * Returns the SHA-256 of a byte array as 64 lowercase hex characters, or null for a null array. An
 * empty array is still hashed.
 */
using System.IO;
using System.Security.Cryptography;

namespace SysaRen.Core.Helpers
{
    public static class HashHelper
    {
        public static string GetFichierHash(byte[] fichier)
        {
            if (fichier==null)
            {
                return null;
            }
            var sha256 = SHA256.Create();
            var hash = sha256.ComputeHash(fichier);
            var result = string.Empty;
            foreach (var b in hash)
            {
                // Each byte becomes two lowercase hex digits, so 0x0A gives "0a" and the 32-byte
                // hash gives 64 characters.
                result += $@"{b:x2}";
            }

            return result;
        }
    }
}
