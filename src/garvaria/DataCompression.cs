using System;
using System.IO;
using System.Text;
using System.IO.Compression;
using System.Diagnostics;


namespace garvaria
{
	/// <summary>
	/// Some utility classes.  Right now they are for compressing
	/// strings into compressed data, useful in XML for breaking
	/// down large chunks of data.
	/// </summary>
	public class DataCompression
	{
		// just a quick way to compress & encode just b-cuz for now

		// added a padding char at the start of the content so it properly differentiates
		// between compressed data and text data; this prevents double-compressions
		/// <summary>
		/// Decompresses GZip encoded data (as gzip). encoded with DataCompression.Compress.
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public static string DecompressGzipPrefix(byte[] data)
		{
			// Only data starting with the four ASCII bytes "gzip" written by Compress(byte[]) is
			// expanded; all other data is decoded as text as it stands.
			if (data != null && data.Length > 4 && data[0] == 'g' && data[1] == 'z' && data[2] == 'i' && data[3] == 'p')
			{
				Stream stream = new MemoryStream(data, 4, data.Length - 4);
				Stream outStm = new MemoryStream();
				try
				{
					using (GZipStream gzip = new GZipStream(stream, CompressionMode.Decompress))
					{
						byte[] buffer = new byte[1024 * 8];
						int length = 0;
						while ((length = gzip.Read(buffer, 0, buffer.Length)) > 0)
							outStm.Write(buffer, 0, length);
						data = ((MemoryStream)outStm).ToArray();
					}
				}
				catch
				{
					// A "gzip" prefix followed by data the gzip reader rejects gives null rather
					// than the raw text.
					return null;
				}
				finally
				{
					stream.Close();
					outStm.Close();
				}
			}
			// Encoding.Default is the machine's ANSI code page, so the bytes must have been
			// produced with the same code page.
			return Encoding.Default.GetString(data);
		}

		public static string Decompress(byte[] data)
		{
			// Null or empty input gives an empty string, not null.
			if(data == null || data.Length == 0)
				return "";


			// added a padding char at the start of the content so it properly differentiates
			// between compressed data and text data; this prevents double-compressions
			if (data[0] == COMPRESSION_MARK)
			{
				StringBuilder str = new StringBuilder();
				int total = 0;

				byte[] buffer = new byte[1024*8];
				// The decoder keeps the bytes of a character split between two reads.
				Decoder decoder = Encoding.Default.GetDecoder();
				char[] chars = new char[Encoding.Default.GetMaxCharCount(buffer.Length)];
				MemoryStream tmpStr = new MemoryStream(data);
				GZipStream gzip = null;
				try
				{
					tmpStr.ReadByte();  // read our padding byte
					gzip = new GZipStream(tmpStr, CompressionMode.Decompress);
					for(;;)
					{
						int read = gzip.Read(buffer, 0, buffer.Length);
						if(read > 0)
						{
							total += read;
							str.Append(chars, 0, decoder.GetChars(buffer, 0, read, chars, 0));
						}
						else
							break;
					}
					return str.ToString();
				}
				finally
				{
					if (gzip != null)
						gzip.Close();
					tmpStr.Close();
					tmpStr.Dispose();
					tmpStr = null;
				}
			}

			return Encoding.Default.GetString(data);
		}

		public static byte[] Encode(string strData)
		{
			return Encoding.Default.GetBytes(strData);
		}


		/// <summary>
		/// Marks gzip output from Compress(string) and CompressBinary. The readers test only this
		/// first byte, so any unmarked input starting with byte 11 is also taken as compressed.
		/// </summary>
		private const byte COMPRESSION_MARK = 11;

		public static byte[] Compress(string str)
		{
			Stopwatch sw = new Stopwatch();
			if(str == null || str.Length == 0)
				return null;

			// Line breaks and surrounding whitespace are removed before encoding, so decompressing
			// never restores them.
			str = str.Replace("\r", "").Trim();
			str = str.Replace("\n", "");

			byte[] myData = System.Text.Encoding.Default.GetBytes(str);

			// The length is counted after stripping. Shorter strings come back encoded but
			// unmarked: a 79-character string gives 79 plain bytes. Null or empty input gives
			// null.
			if (str.Length < 80)
				return myData;

			MemoryStream tmpStr = new MemoryStream();
			try
			{
				// added a padding char at the start of the content so it properly differentiates
				// between compressed data and text data; this prevents double-compressions
				tmpStr.WriteByte(COMPRESSION_MARK); 
				sw.Start();
				GZipStream gzip = new GZipStream(tmpStr, CompressionMode.Compress);
				gzip.Write(myData, 0, myData.Length);
				// Closing the gzip stream writes the final block and footer. ToArray still works
				// after that close has also closed tmpStr; reading earlier would give truncated
				// data.
				gzip.Close();
				return tmpStr.ToArray();
			}
			finally
			{
				tmpStr.Close();
				tmpStr.Dispose();
				tmpStr = null;
				sw.Stop();
			}
		}

		public static byte[] CompressBinary(byte[] bytes)
		{
			if(bytes == null || bytes.Length == 0)
				return null;

			// dont even bother;
			if (bytes.Length < 1024)
				return bytes;

			MemoryStream tmpStr = new MemoryStream();
			try
			{
				// added a padding char at the start of the content so it properly differentiates
				// between compressed data and text data; this prevents double-compressions
				tmpStr.WriteByte(COMPRESSION_MARK);

				using (GZipStream gzip = new GZipStream(tmpStr, CompressionMode.Compress))
				{
					gzip.Write(bytes, 0, bytes.Length);
					gzip.Close();
				}

				return tmpStr.ToArray();
			}
			finally
			{
				tmpStr.Close();
				tmpStr.Dispose();
				tmpStr = null;
			}
		}

		public static byte[] DecompressBinary(byte[] data)
		{
			if(data == null || data.Length == 0)
				return null;

			// added a padding char at the start of the content so it properly differentiates
			// between compressed data and text data; this prevents double-compressions
			if (data[0] == COMPRESSION_MARK)
			{
				MemoryStream cStr = new MemoryStream();
				int total = 0;

				byte[] buffer = new byte[1024*4];
				MemoryStream tmpStr = new MemoryStream(data);
				try
				{
					tmpStr.ReadByte();  // read our padding byte
					using (GZipStream gzip = new GZipStream(tmpStr, CompressionMode.Decompress))
					{
						for(;;)
						{
							int read = gzip.Read(buffer, 0, buffer.Length);
							if(read > 0)
							{
								cStr.Write(buffer, 0, read);
								total += read;
							}
							else
								break;
						}

						gzip.Close();
					}
				
					return cStr.ToArray();
				}
				finally
				{
					tmpStr.Close();
					tmpStr.Dispose();
					tmpStr = null;
					cStr.Close();
					cStr.Dispose();
					cStr = null;
				}
			}

			// Unmarked data is returned as the same array instance.
			return data;
		}

		public static byte[] Compress(byte[] contents)
		{
			// This pair uses the ASCII prefix "gzip" rather than byte 11. Null input, arrays of 4
			// bytes or fewer and already prefixed arrays are returned unchanged.
			if (contents != null && contents.Length > 4 && !(contents[0] == 'g' && contents[1] == 'z' && contents[2] == 'i' && contents[3] == 'p'))
			{
				using (MemoryStream memoryStream = new MemoryStream())
				{
					try
					{
						GZipStream gzip = new GZipStream(memoryStream, CompressionMode.Compress);
						try
						{
							gzip.Write(contents, 0, contents.Length);
							gzip.Close();
							byte[] output = memoryStream.ToArray();
							// The result is four bytes longer than the gzip output, so 300 gzip
							// bytes become 304.
							byte[] result = new byte[output.Length + 4];
							result[0] = (byte)'g';
							result[1] = (byte)'z';
							result[2] = (byte)'i';
							result[3] = (byte)'p';
							System.Buffer.BlockCopy(output, 0, result, 4, output.Length);
							// The compressed form is kept only if expanding it gives back the
							// original length; otherwise the input is returned.
							if (UnCompress(result).Length == contents.Length)
							{
								contents = result;
							}
						}
						finally
						{
							gzip.Dispose();
						}
					}
					finally
					{
						memoryStream.Close();
						memoryStream.Dispose();
					}
				}
			}
			return contents;
		}
		public static byte[] UnCompress(byte[] data)
		{
			// Unprefixed input is returned as the same array. A prefix followed by unreadable gzip
			// data gives null.
			if (data != null && data.Length > 4 && data[0] == 'g' && data[1] == 'z' && data[2] == 'i' && data[3] == 'p')
			{
				Stream input = new MemoryStream(data, 4, data.Length - 4);
				MemoryStream outStm = new MemoryStream();
				try
				{
					using (GZipStream gzip = new GZipStream(input, CompressionMode.Decompress))
					{
						byte[] buffer = new byte[1024 * 8];
						int length = 0;
						while ((length = gzip.Read(buffer, 0, buffer.Length)) > 0)
							outStm.Write(buffer, 0, length);
						data = outStm.ToArray();
					}
				}
				catch
				{
					// not compressed....
					return null;
				}
				finally
				{
					input.Close();
					input.Dispose();
					outStm.Dispose();
				}
			}
			return data;
		}
	}
}
