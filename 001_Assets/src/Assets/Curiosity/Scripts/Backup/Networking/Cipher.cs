/*
 * Turns strings into Base64 ciphertext and back. Encryption UTF-8 encodes the text, runs it
 * through a Rijndael CBC transform with 128-bit blocks, then Base64 encodes the result. Decryption
 * reverses those steps. Both methods build their key and IV from Keystore strings, and Decrypt can
 * take caller-supplied strings instead.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Jallalio.Networking
{
    [System.Serializable]
    public class StubDTO
    {

    }

    public static class Cipher
    {
        /// <summary>
        /// Encrypts data using keystore key and a 256bit algorithm.
        /// </summary>
        /// <param name="data"> the data to encrypt.</param>
        /// <returns>Base64 string of data.</returns>
        public static string Encrypt(string data)
        {
            string plainText         = data;
            // Zero padding fills the last block with zero bytes. For example, a 5-byte input
            // becomes 16 bytes of ciphertext, and a 16-byte input gets no extra block.
            RijndaelManaged cipher   = new RijndaelManaged
                                       {
                                           Padding   = PaddingMode.Zeros,
                                           Mode      = CipherMode.CBC,
                                           KeySize   = 256,
                                           BlockSize = 128
                                       };

            // The key and IV are the UTF-8 bytes of the Keystore strings. A 32-character ASCII key
            // gives 32 bytes (256 bits), and a 16-character ASCII IV gives the 16 bytes one block
            // needs.
            byte[] key         = Encoding.UTF8.GetBytes(Keystore.GetEncryptionKey());
            byte[] iv          = Encoding.UTF8.GetBytes(Keystore.GetEncryptionIV());
            var encryptor      = cipher.CreateEncryptor(key, iv);
            var encryptedData  = new MemoryStream();
            var cryptoStream   = new CryptoStream(encryptedData, encryptor, CryptoStreamMode.Write);
            byte[] plainBytes  = Encoding.UTF8.GetBytes(plainText);

            cryptoStream.Write(plainBytes, 0, plainBytes.Length);
            // This pads and writes the final partial block before ToArray reads the stream;
            // without it the trailing bytes would be missing.
            cryptoStream.FlushFinalBlock();
            byte[] cipherData  = encryptedData.ToArray();

            return System.Convert.ToBase64String(cipherData);
        }

        /// <summary>
        /// Decrypts base64 string using keystore key and a 256bit algorithm, or the given key and IV.
        /// </summary>
        /// <param name="data">the base64 string to decrypt.</param>
        /// <returns>The decrypted string.</returns>
        public static string Decrypt(string data, string keyString = null, string ivString = null)
        {
            string plainText = data;
            RijndaelManaged cipher = new RijndaelManaged
                                     {
                                         Padding   = PaddingMode.PKCS7,
                                         Mode      = CipherMode.CBC,
                                         KeySize   = 256,
                                         BlockSize = 128
                                     };

            // A null or empty override falls back to the Keystore value, so passing "" behaves
            // like omitting the argument.
            byte[]          key       = string.IsNullOrEmpty(keyString) ? Encoding.UTF8.GetBytes(Keystore.GetEncryptionKey()) : Encoding.UTF8.GetBytes(keyString);
            byte[]          iv        = string.IsNullOrEmpty(ivString)  ? Encoding.UTF8.GetBytes(Keystore.GetEncryptionIV())  : Encoding.UTF8.GetBytes(ivString);
            ICryptoTransform decryptor = cipher.CreateDecryptor(key, iv);
            byte[]          cipherData = System.Convert.FromBase64String(plainText);
            // The buffer is sized to the ciphertext length, so any bytes past the decrypted text
            // stay zero.
            byte[]          plainBytes = new byte[cipherData.Length];
            var             decToMs    = new MemoryStream(cipherData);
            var             cryptoStream = new CryptoStream(decToMs, decryptor, CryptoStreamMode.Read);

            cryptoStream.Read(plainBytes, 0, plainBytes.Length);

            // Trimming NUL characters removes both that unused buffer tail and any zero padding
            // left from Encrypt, as well as any NULs that ended the original text.
            return Encoding.UTF8.GetString(plainBytes).TrimEnd((char) 0);
        }
    }
}
