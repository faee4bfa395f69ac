using System;
using System.Linq;
using System.IO;
using System.Security.Cryptography;

namespace Velneto.RISr2.DB.CryptoLib
{
    public class AesEncipher
    {
        /// <summary>
        /// Returns raw ciphertext with no key or IV attached. The key length must be valid for AES
        /// (16, 24 or 32 bytes) and the IV must be 16 bytes, or the property setters throw.
        /// </summary>
        public static Byte[] EncryptStringToBytes(string plainText, Byte[] Key, Byte[] IV)
        {
            // First argument validation, then code exception handling - https://docs.microsoft.com/en-us/dotnet/standard/design-guidelines/exceptions
            if (plainText == null || plainText.Length <= 0)
                throw new ArgumentNullException("Nothing to encrypt.");
            if (Key == null || Key.Length == 0)
                throw new ArgumentNullException("private Key cannot be null or empty.");
            if (IV == null || IV.Length == 0)
                throw new ArgumentNullException("InitVector cannot be null or empty.");

            Byte[] encryptedBytes;
            try
            {
                // Create an Aes object with the specified key and IV.
                using (Aes aesAlg = Aes.Create())
                {
                    aesAlg.Key = Key;
                    aesAlg.IV = IV;


                    // Create an encryptor to perform the stream transform.
                    ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                    // Create the streams used for encryption.
                    using (MemoryStream msEncrypt = new MemoryStream())
                    {
                        using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                        {
                            //Write all data to the stream.
                            using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                            {
                                // The writer encodes as UTF-8. Disposing it also disposes the
                                // CryptoStream, which flushes the final padded block before
                                // ToArray reads the stream.
                                swEncrypt.Write(plainText);
                            }

                            // return encrypt byte array
                            encryptedBytes = msEncrypt.ToArray();
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return encryptedBytes;
        }

        /// <summary>
        /// Padding or key mismatches throw CryptographicException from ReadToEnd.
        /// </summary>
        public static string DecryptStringFromBytes(Byte[] cipherText, Byte[] Key, Byte[] IV)
        {
            // First argument validation, then code exception handling - https://docs.microsoft.com/en-us/dotnet/standard/design-guidelines/exceptions
            if (cipherText == null || cipherText.Length == 0)
                throw new ArgumentNullException("Decription failed: Encrypted data cannot be null or empty.");
            if (Key == null || Key.Length == 0)
                throw new ArgumentNullException("Decription failed: Private Key cannot be null or empty.");
            if (IV == null || IV.Length == 0)
                throw new ArgumentNullException("Decription failed: InitVector cannot be null or empty.");

            // Declare the string used to hold
            // the decrypted text.
            string plainText = null;
            try
            {
                // Create an Aes object with the specified key and IV.
                using (Aes aesAlg = Aes.Create())
                {
                    aesAlg.Key = Key;
                    aesAlg.IV = IV;

                    // Create a decryptor to perform the stream transform.
                    ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                    // Create the streams used for decryption.
                    using (MemoryStream msDecrypt = new MemoryStream(cipherText))
                    {
                        using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                        {
                            using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                            {
                                // Read the decrypted bytes from the decrypting stream
                                // and place them in a string.
                                plainText = srDecrypt.ReadToEnd();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return plainText;
        }

        /// <summary>
        /// Null inner arrays throw. The result length is the sum of all input lengths.
        /// </summary>
        public static byte[] CombineByteArrays(params byte[][] arrays)
        {
            byte[] rv = new byte[arrays.Sum(a => a.Length)];
            int offset = 0;
            foreach (byte[] array in arrays)
            {
                System.Buffer.BlockCopy(array, 0, rv, offset, array.Length);
                offset += array.Length;
            }
            return rv;
        }

        /// <summary>
        /// Expects base64 of a 32-byte key, a 16-byte IV and the ciphertext, in that order. On any
        /// failure the input string is returned unchanged, so the caller cannot tell plain text
        /// from a failed decrypt.
        /// </summary>
        public static string GetPasswordDecrypt(string encryptValue)
        {
            string result = encryptValue;

            try
            {
                byte[] pwdEncBytes = Convert.FromBase64String(encryptValue);

                byte[] inputPvKey = new byte[32];
                byte[] inputInitVect = new byte[16];
                // Input shorter than 48 bytes gives a negative size and throws, which falls into
                // the catch.
                byte[] inputEncText = new byte[pwdEncBytes.Length - 48];
                int k = 0;

                for (int i = 0; i < pwdEncBytes.Length; i++)
                {
                    if (i < 32) // Adding first 32 bytes to PrivakeKey [AES-256 has 256 bits Key Size]
                    {
                        inputPvKey[i] = pwdEncBytes[i];
                    }
                    else if (i >= 32 && i < 48) // Adding bytes from 33 to 48 to initVector [Init Vector is 128-bit length]
                    {
                        inputInitVect[k] = pwdEncBytes[i];
                        k++;
                    }
                    else if (i >= 48)  // Adding bytes from 49 onwards to inputEncBytes 
                    {
                        // Resets the counter so the ciphertext copy starts at index 0 after the IV
                        // filled 16 bytes.
                        if (i == 48) k = 0;
                        inputEncText[k] = pwdEncBytes[i];
                        k++;
                    }
                }
                result = (AesEncipher.DecryptStringFromBytes(inputEncText, inputPvKey, inputInitVect));
            }
            catch (Exception)
            {
            }

            return result;
        }
    }

}
