/*
 * Encrypts and decrypts byte arrays with DES, using a fixed key and IV held in the class. Both
 * directions share one routine that writes the whole input through a CryptoStream into memory and
 * returns the bytes, so Decrypt only reverses output made with these same key and IV.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace MelleVex.Common.IO
{
    /// <summary>
    /// DES encryption of saved files, with the key kept here
    /// </summary>
    public static class DESCrypto
    {
        private static readonly byte[] _Key = new byte[] { 0x08, 0x16, 0x65, 0x24, 0x6A, 0x33, 0x20, 0x0E };
        private static readonly byte[] _IV = new byte[] { 0x21, 0x53, 0x61, 0x76, 0x65, 0x44, 0x61, 0x74 };

        public static byte[] Encrypt(byte[] bytes)
        {
            return _Transform(bytes, true);
        }

        public static byte[] Decrypt(byte[] bytes)
        {
            return _Transform(bytes, false);
        }

        private static byte[] _Transform(byte[] bytes, bool encrypt)
        {
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            using (ICryptoTransform transform = encrypt ? des.CreateEncryptor(_Key, _IV) : des.CreateDecryptor(_Key, _IV))
            using (MemoryStream ms = new MemoryStream())
            {
                // Closing the CryptoStream at the end of this block writes the final padded block,
                // so ms is read only after it.
                using (CryptoStream cs = new CryptoStream(ms, transform, CryptoStreamMode.Write))
                {
                    cs.Write(bytes, 0, bytes.Length);
                }

                return ms.ToArray();
            }
        }
    }
}
