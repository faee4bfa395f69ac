/*
 * Checks the encryption helpers. These are AesEncipher's string round trip with a fixed key and
 * IV, its packed Base64 form of key, IV and cipher text that GetPasswordDecrypt opens, and its
 * argument checks. The file also covers CryptoUtils' hex and byte helpers and AesHelper's password
 * functions keyed by a string. The assembly attribute below runs the whole test assembly one test
 * at a time.
 */
using System;
using System.Linq;
using System.Text;
using Velneto.RISr2.DB.CryptoLib;
using Velneto.RISr2.Lib.util;
using Xunit;

// Several jobs keep static state or use the working folder, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Velneto.RISr2.Lib.Tests
{
    public class CryptoTests
    {
        /// <summary>
        /// A 32-byte key (values 1 to 32) and a 16-byte IV (values 100 to 115) match AES-256 with
        /// its 128-bit block.
        /// </summary>
        private static readonly byte[] Key = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();
        private static readonly byte[] IV = Enumerable.Range(100, 16).Select(i => (byte)i).ToArray();

        [Fact]
        public void AesEncipher_RoundTripsAndOpensAPackedPassword()
        {
            byte[] cipher = AesEncipher.EncryptStringToBytes("secret pässword", Key, IV);
            Assert.Equal("secret pässword", AesEncipher.DecryptStringFromBytes(cipher, Key, IV));

            // GetPasswordDecrypt accepts this layout: key, then IV, then cipher text, all in one
            // Base64 string.
            string packed = Convert.ToBase64String(AesEncipher.CombineByteArrays(Key, IV, cipher));
            Assert.Equal("secret pässword", AesEncipher.GetPasswordDecrypt(packed));
        }

        [Fact]
        public void AesEncipher_EmptyInputThrows()
        {
            // Empty text, an empty key, empty cipher text and a null IV each raise
            // ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => AesEncipher.EncryptStringToBytes("", Key, IV));
            Assert.Throws<ArgumentNullException>(() => AesEncipher.EncryptStringToBytes("x", new byte[0], IV));
            Assert.Throws<ArgumentNullException>(() => AesEncipher.DecryptStringFromBytes(new byte[0], Key, IV));
            Assert.Throws<ArgumentNullException>(() => AesEncipher.DecryptStringFromBytes(new byte[16], Key, null));
        }

        [Theory]
        [InlineData("not base64 at all!")]
        [InlineData("QUJDREVG")]
        public void AesEncipher_BadPackedPasswordComesBackUnchanged(string input)
        {
            // Input that cannot be opened as a packed password comes back unchanged instead of
            // throwing.
            Assert.Equal(input, AesEncipher.GetPasswordDecrypt(input));
        }

        [Fact]
        public void CryptoUtils_BytesToHexLaysOutSixteenBytesALine()
        {
            byte[] data = Enumerable.Range(0, 17).Select(i => (byte)i).ToArray();
            // Each byte becomes two hex digits and two spaces, with a newline after every 16th
            // byte, so byte 17 (10) starts the second line. The header is the label, two spaces
            // and the count in brackets.
            Assert.Equal("info  [17 bytes]00  01  02  03  04  05  06  07  08  09  0A  0B  0C  0D  0E  0F  \n10  ",
                CryptoUtils.BytesToHex("info", data));
        }

        [Fact]
        public void CryptoUtils_StringBytesRoundTripAndCombine()
        {
            byte[] bytes = CryptoUtils.StringToBytes("Añb");
            // Three characters give six bytes, two per character, and BytesToString reads them
            // back the same way.
            Assert.Equal(6, bytes.Length);
            Assert.Equal("Añb", CryptoUtils.BytesToString(bytes));
            // Arrays are joined in order, and an empty one adds nothing.
            Assert.Equal(new byte[] { 1, 2, 3 }, CryptoUtils.CombineByteArrays(new byte[] { 1 }, new byte[0], new byte[] { 2, 3 }));
        }

        [Fact]
        public void AesHelper_EncryptPasswordThenDecryptPassword()
        {
            string cipher = AesHelper.EncryptPassword("radiology", "the key");
            Assert.NotEqual("radiology", cipher);
            Assert.Equal("radiology", Encoding.UTF8.GetString(AesHelper.DecryptPassword(cipher, "the key")));

            byte[] data = { 0, 1, 2, 250, 255 };
            // The byte overload round-trips any bytes, including 0 and 255.
            Assert.Equal(data, AesHelper.DecryptPassword(AesHelper.EncryptPassword(data, "the key"), "the key"));
        }
    }
}
