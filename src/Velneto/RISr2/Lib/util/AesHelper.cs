/*
 * Encrypts and decrypts with AES. The static password helpers first stretch a key string into 32
 * bytes with Rfc2898DeriveBytes, using the class salt, then pair those bytes with the class IV.
 * Because salt and IV are fixed, the same text and key always give the same ciphertext. Each
 * instance owns one AesManaged and applies the key and IV given to its constructor on every call.
 * String encryption goes UTF-8, then cipher, then Base64; string decryption reverses the Base64
 * step but returns raw bytes, which the caller must decode.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Velneto.RISr2.Lib.util
{
    public class AesHelper
    {
        private static byte[] mSalt = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };//must be at least 8 bytes
        private static byte[] IV = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        private byte[] mKey;
        private byte[] mIv;

        AesManaged mProvider = new AesManaged();
        UTF8Encoding mEncoding = new UTF8Encoding();

        public AesHelper(byte[] key, byte[] iv)
        {
            mKey = key;
            mIv = iv;
        }

        public static string EncryptPassword(string text, string key)
        {
            Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(key, mSalt);
            // 32 bytes gives AES a 256-bit key.
            byte[] bytes = rfc2898DeriveBytes.GetBytes(32);
            
            AesHelper enc = new AesHelper(bytes, IV);
            return enc.Encrypt(text);
        }

        public static string EncryptPassword(byte[] text, string key)
        {
            Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(key, mSalt);
            byte[] bytes = rfc2898DeriveBytes.GetBytes(32);

            AesHelper enc = new AesHelper(bytes, IV);
            byte[] cipher = enc.Encrypt(text);
            return Convert.ToBase64String(cipher);
        }

        public static byte[] DecryptPassword(string text, string key)
        {
            Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(key, mSalt);
            byte[] bytes = rfc2898DeriveBytes.GetBytes(32);

            AesHelper dec = new AesHelper(bytes, IV);
            // The text must be Base64 produced by EncryptPassword with the same key string, or
            // decryption fails.
            return dec.Decrypt(text);
        }

        public byte[] Encrypt(byte[] input)
        {
            return Transform(input, mProvider.CreateEncryptor(mKey, mIv));
        }

        public byte[] Decrypt(byte[] input)
        {
            return Transform(input, mProvider.CreateDecryptor(mKey, mIv));
        }

        public string Encrypt(string text)
        {
            byte[] input = mEncoding.GetBytes(text);
            byte[] encryptedBytes = Transform(input, mProvider.CreateEncryptor(mKey, mIv));
            return Convert.ToBase64String(encryptedBytes);
        }

        public byte[] Decrypt(string text)
        {
            byte[] input = Convert.FromBase64String(text);
            return Transform(input, mProvider.CreateDecryptor(mKey, mIv));
        }

        private byte[] Transform(byte[] input, ICryptoTransform CryptoTransform)
        {
            // Create the streams used for encryption.
            MemoryStream memStream = new MemoryStream();
            // Write mode pushes input through the transform into memStream.
            CryptoStream csStream = new CryptoStream(memStream, CryptoTransform,CryptoStreamMode.Write);

            csStream.Write(input, 0, input.Length);

            
            // Writes the final padded block. Without it, the last block of ciphertext or plaintext
            // would be missing from the output.
            csStream.FlushFinalBlock();
            memStream.Position = 0;
            // Transformed bytes are read from the stream
            byte[] outbytes = memStream.ToArray();
            memStream.Close();
            csStream.Close();
            return outbytes;
        }
    }
}
