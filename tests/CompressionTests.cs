/*
 * Checks the compression helpers against each other: CompressHelper's deflate round trip,
 * CompressionHelper and DataCompression reading data that starts with the four ASCII bytes "gzip",
 * DataCompression's string and binary forms whose first byte is 11, and the cases where input
 * stays plain or comes back null. Large is a repeating byte pattern that shrinks well. Corrupt
 * carries the prefix with no valid data behind it.
 */
using System;
using System.Linq;
using System.Text;
using garvaria;
using Velneto.RISr2.Lib.util;
using Xunit;

namespace Velneto.RISr2.Lib.Tests
{
    public class CompressionTests
    {
        /// <summary>
        /// Each byte is ((i % 7) * i) % 251 by left-to-right precedence; for example, i = 10 gives
        /// 3 * 10 = 30. Because 1757 = 7 * 251, the pattern repeats every 1757 bytes.
        /// </summary>
        private static readonly byte[] Large = Enumerable.Range(0, 40000).Select(i => (byte)(i % 7 * i % 251)).ToArray();

        /// <summary>
        /// Starts with the same four bytes as a prefixed buffer, so readers take the gzip path and
        /// then fail on the rest. Both UnCompress methods and DecompressGzipPrefix are expected to
        /// return null here rather than throw.
        /// </summary>
        private static readonly byte[] Corrupt = Encoding.ASCII.GetBytes("gzipthis is not gzip");

        [Fact]
        public void CompressHelper_DeflateRoundTrip()
        {
            byte[] packed = CompressHelper.Compress(Large);
            Assert.True(packed.Length < Large.Length);
            Assert.Equal(Large, CompressHelper.Decompress(packed));
        }

        [Fact]
        public void CompressionHelper_UnCompressesGzipPrefixedData()
        {
            byte[] packed = DataCompression.Compress(Large);
            Assert.Equal("gzip", Encoding.ASCII.GetString(packed, 0, 4));
            Assert.Equal(Large, CompressionHelper.UnCompress(packed));

            byte[] plain = { 1, 2, 3, 4, 5, 6 };
            // Data without the prefix comes back as the same array, not as a copy.
            Assert.Same(plain, CompressionHelper.UnCompress(plain));
            Assert.Null(CompressionHelper.UnCompress(Corrupt));
        }

        [Fact]
        public void DataCompression_MarkedStringRoundTripDropsLineBreaks()
        {
            string text = string.Join("\r\n", Enumerable.Repeat("Chest X-ray, two views, no acute findings.", 5));
            byte[] packed = DataCompression.Compress("  " + text + "\n");

            Assert.Equal(11, packed[0]);
            // The round trip drops the two leading spaces, the trailing newline and each CRLF, so
            // only the joined sentences remain.
            Assert.Equal(text.Replace("\r\n", ""), DataCompression.Decompress(packed));

            // Over one 8 KB read, with two-byte characters that straddle the reads.
            string wide = "a" + new string('\u00e4', 6000);
            Assert.Equal(wide, DataCompression.Decompress(DataCompression.Compress(wide)));
        }

        [Fact]
        public void DataCompression_ShortInputStaysPlain()
        {
            // Input this short comes back as its plain Encoding.Default bytes, and Decompress
            // reads such unmarked bytes as text. Empty text gives null, and null gives an empty
            // string.
            Assert.Equal(Encoding.Default.GetBytes("short report"), DataCompression.Compress("short report"));
            Assert.Equal("short report", DataCompression.Decompress(DataCompression.Encode("short report")));
            Assert.Null(DataCompression.Compress(""));
            Assert.Equal("", DataCompression.Decompress(null));

            byte[] small = new byte[1023];
            // A 1023-byte array is left as it is: both calls return the same instance.
            Assert.Same(small, DataCompression.CompressBinary(small));
            Assert.Same(small, DataCompression.DecompressBinary(small));
            byte[] four = { 1, 2, 3, 4 };
            // Four bytes also stay unpacked in the byte-array Compress.
            Assert.Same(four, DataCompression.Compress(four));
        }

        [Fact]
        public void DataCompression_MarkedBinaryRoundTrip()
        {
            byte[] packed = DataCompression.CompressBinary(Large);
            Assert.Equal(11, packed[0]);
            Assert.Equal(Large, DataCompression.DecompressBinary(packed));
        }

        [Fact]
        public void DataCompression_GzipPrefixedRoundTripAndCorruptData()
        {
            byte[] text = Encoding.Default.GetBytes(new string('a', 500) + " end");
            byte[] packed = DataCompression.Compress(text);
            Assert.Equal("gzip", Encoding.ASCII.GetString(packed, 0, 4));
            // Data that already starts with the prefix is not packed a second time.
            Assert.Same(packed, DataCompression.Compress(packed));
            Assert.Equal(text, DataCompression.UnCompress(packed));
            // UnCompress gives the unpacked bytes, while DecompressGzipPrefix gives them as text.
            Assert.Equal(new string('a', 500) + " end", DataCompression.DecompressGzipPrefix(packed));

            Assert.Null(DataCompression.UnCompress(Corrupt));
            Assert.Null(DataCompression.DecompressGzipPrefix(Corrupt));
        }
    }
}
