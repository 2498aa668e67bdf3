/*
 * Encrypts a string to Base64 text and back using Rijndael in CBC mode with a 256-bit block. Both
 * methods derive the same key and IV from two inputs: the salt argument, or the built-in default
 * when it is empty, and the current Application.productName. Text therefore decrypts only under
 * the same salt and product name it was encrypted with.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using UnityEngine;

namespace BellaVio.Unity3DLibs.Crypto
{
    public static class Crypter
    {
        const string Company = "<ENCRYPTION_SALT>";

        public static string Encrypt (string rawText, string salt = "")
        {
            if (salt.Equals(string.Empty))
            {
                salt = Company;
            }

            // The MD5 hash of the salt, written by BitConverter as dash-joined hex pairs, is 47
            // characters long. The IV takes its first 32 characters, giving the 32 bytes that a
            // 256-bit block needs.
            string key = BitConverter.ToString(new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(salt)));
            var iv = Encoding.UTF8.GetBytes(key.Substring(0, 32));
            var rawBytes = Encoding.UTF8.GetBytes(rawText);

            var sb = new StringBuilder();
            // Builds the PBKDF2 password from every other character of the product name with its
            // spaces removed: "My Game" becomes "MyGame", and indices 0, 2 and 4 give "MGm".
            for (int i = 0; i < Application.productName.Replace(" ", string.Empty).Length; i++)
            {
                if (i % 2 == 0)
                {
                    sb.Append(Application.productName.Replace(" ", string.Empty)[i]);
                }
            }

            // Characters 16 to 31 of the hex key serve as the PBKDF2 salt, and the 32 derived
            // bytes form the 256-bit cipher key.
            var saltBytes = new Rfc2898DeriveBytes(sb.ToString(), Encoding.UTF8.GetBytes(key.Substring(16, 16))).GetBytes(32);

            using (var rijAlgorithm = new RijndaelManaged { Mode = CipherMode.CBC, BlockSize = 256 })
            using (var encryptor = rijAlgorithm.CreateEncryptor(saltBytes, iv))
            using (var memStream = new MemoryStream())
            using (var crStream = new CryptoStream(memStream, encryptor, CryptoStreamMode.Write))
            {
                crStream.Write(rawBytes, 0, rawBytes.Length);
                // Writes the final padded block so that memStream holds the whole ciphertext
                // before ToArray runs.
                crStream.FlushFinalBlock();

                byte[] cipherTextBytes = memStream.ToArray();
                memStream.Close();
                crStream.Close();
                
                return Convert.ToBase64String(cipherTextBytes);
            }
        }

        public static string Decrypt (string encryptedText, string salt = "")
        {
            // A null salt is not replaced here. The GetBytes failure it causes is caught below, so
            // the call returns an empty string.
            if (string.Empty.Equals(salt))
            {
                salt = Company;
            }

            try
            {
                string key = BitConverter.ToString(new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(salt)));
                // ASCII and UTF-8 encode these hex and dash characters identically, so this IV
                // matches the one Encrypt used.
                var iv = Encoding.ASCII.GetBytes(key.Substring(0, 32));
                var encryptedBytes = Convert.FromBase64String(encryptedText);

                var sb = new StringBuilder();
                for (int i = 0; i < Application.productName.Replace(" ", string.Empty).Length; i++)
                {
                    if (i % 2 == 0)
                    {
                        sb.Append(Application.productName.Replace(" ", string.Empty)[i]);
                    }
                }

                var saltBytes = new Rfc2898DeriveBytes(sb.ToString(), Encoding.UTF8.GetBytes(key.Substring(16, 16))).GetBytes(32);

                using (var rijAlgorithm = new RijndaelManaged { Mode = CipherMode.CBC, BlockSize = 256 })
                using (var decryptor = rijAlgorithm.CreateDecryptor(saltBytes, iv))
                using (var memStream = new MemoryStream(encryptedBytes))
                using (var crStream = new CryptoStream(memStream, decryptor, CryptoStreamMode.Read))
                {
                    // Padded ciphertext is never shorter than its plaintext, so a buffer of the
                    // encrypted length is large enough. Only decryptedByteCount bytes are decoded.
                    var plainTextBytes = new byte[encryptedBytes.Length];
                    var decryptedByteCount = crStream.Read(plainTextBytes, 0, plainTextBytes.Length);
                    memStream.Close();
                    crStream.Close();

                    return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
                }
            }
            catch
            {
                // Any failure, such as invalid Base64 or a padding error from a mismatched salt or
                // product name, yields an empty string instead of an exception.
                return String.Empty;
            }
        }
    }
}
