using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;

namespace ZennoVex.Utility
{
    /// <summary>
    /// Public key tokens of strong-name keys: the last 8 bytes, reversed, of the SHA-1 hash of the
    /// public key blob, as lower-case hex.
    /// </summary>
    public static class KeyUtility
    {
        /// <summary>From a file holding only the public key (as sn -p writes it).</summary>
        public static string CreateTokenStringFromPublicKeyFile(string path)
        {
            return CreateTokenString(File.ReadAllBytes(path));
        }

        /// <summary>From a key pair file (as sn -k writes it), through its public key.</summary>
        public static string CreateTokenStringFromPrivateKeyFile(string path)
        {
            return CreateTokenString(new StrongNameKeyPair(File.ReadAllBytes(path)).PublicKey);
        }

        private static string CreateTokenString(byte[] publicKey)
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                byte[] token = sha1.ComputeHash(publicKey).Reverse().Take(8).ToArray();
                return BitConverter.ToString(token).Replace("-", string.Empty).ToLowerInvariant();
            }
        }
    }
}
