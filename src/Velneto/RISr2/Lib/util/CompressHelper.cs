/*
 * Converts byte arrays to and from raw Deflate data in CompressHelper, while
 * CompressionHelper.UnCompress unpacks GZip data that starts with a four-byte ASCII "gzip" prefix.
 * Output from Compress can be restored by Decompress but not by UnCompress, which expects the
 * prefix and a GZip header. No method keeps state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Compression;
namespace Velneto.RISr2.Lib.util
{
    public static class CompressHelper
    {
        public static byte[] Compress(byte[] data)
        {
            using (MemoryStream output = new MemoryStream())
            {
                using (DeflateStream dstream = new DeflateStream(output, System.IO.Compression.CompressionMode.Compress))
                {
                    dstream.Write(data, 0, data.Length);
                    dstream.Flush();
                }
                // ToArray comes after the inner using because disposing the DeflateStream writes
                // its final block, so reading output any earlier would give incomplete data.
                return output.ToArray();
            }
        }

        public static byte[] Decompress(byte[] data)
        {
            var buffer = new byte[16 * 1024];
            List<byte[]> bufferList = new List<byte[]>();
            int count = 0;
            int size = 0;
            using (MemoryStream input = new MemoryStream(data))
            {
                using (var dstream = new DeflateStream(input, System.IO.Compression.CompressionMode.Decompress))
                {
                    // Reads return up to 16 KB at a time. A full buffer is stored as is and then
                    // replaced, while a short read is copied into an array of the exact size
                    // because the buffer is reused on the next pass. For example, 40,000 bytes
                    // could end up as chunks of 16384, 16384 and 7232.
                    while ((count = dstream.Read(buffer, 0, 16 * 1024)) > 0)
                    {
                        if (count == 16 * 1024)
                        {
                            bufferList.Add(buffer);
                            buffer = new byte[16 * 1024];
                        }
                        else
                        {
                            var tempBuffer = new byte[count];
                            Array.Copy(buffer, 0, tempBuffer, 0, count);
                            bufferList.Add(tempBuffer);
                        }
                        size += count;
                    }
                }
            }
            // size is the running total, so the result is allocated once and each chunk is copied
            // in at the offset held in count.
            var result = new byte[size];
            count = 0;
            foreach (var buf in bufferList)
            { 
                Array.Copy(buf, 0, result, count, buf.Length); 
                count += buf.Length;
            }
            return result;
        }
    }

    public class CompressionHelper
    {
        /// <summary>
        /// Takes a byte array, returns a decompressed byte array
        /// </summary>
        public static byte[] UnCompress(byte[] data)
        {
            // Null, arrays of four bytes or fewer and arrays without the prefix come back
            // unchanged; only prefixed data is decompressed.
            if (data != null && data.Length > 4)
            {
                // Is it a gzip stream?
                if ((data[0] == (byte)'g') && (data[1] == (byte)'z') && (data[2] == (byte)'i') && (data[3] == (byte)'p'))
                {
                    MemoryStream ms = new MemoryStream(data, 4, data.Length - 4);
                    MemoryStream wms = new MemoryStream();
                    try
                    {
                        using (GZipStream gzs = new GZipStream(ms, CompressionMode.Decompress))
                        {
                            const int size = 8192;
                            byte[] buff = new byte[size];
                            int readed = 0;
                            while ((readed = gzs.Read(buff, 0, size)) > 0)
                            {
                                wms.Write(buff, 0, readed);
                            }
                            data = wms.ToArray();
                        }
                    }
                    catch
                    {
                        // A failure while decompressing returns null, which callers can tell apart
                        // from unprefixed input because that input comes back as the same array.
                        return null;
                    }
                    finally
                    {
                        ms.Close();
                        ms.Dispose();
                        wms.Dispose();
                    }
                }
            }
            return data;
        }
    }
}
