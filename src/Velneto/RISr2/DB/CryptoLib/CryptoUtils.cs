/*
 * Converts strings to and from their raw UTF-16 bytes, two bytes per char, joins byte arrays end
 * to end, and prints bytes as hex for display.
 */
using System;
using System.Text;
using System.Linq;


namespace Velneto.RISr2.DB.CryptoLib
{
    public class CryptoUtils
    {
        // http://msdn2.microsoft.com/en-us/library/ewkfeb3z(VS.80).aspx
        public static string BytesToHex(string info, Byte[] data)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}  [{1} bytes]", info, data.Length);
            // Counting from 1 lets i % 16 end a row after every sixteenth byte, so 20 bytes give
            // one full row of 16 and a second row of 4.
            for (int i = 1; i <= data.Length; i++)
            {
                sb.AppendFormat("{0:X2}  ", data[i - 1]);
                if (i % 16 == 0) sb.AppendFormat("\n");
            }
            return sb.ToString();
        }

        public static string BytesToString(Byte[] bytes)
        {
            // Needs an even byte count, because each pair of bytes becomes one char; on
            // little-endian hardware {0x41, 0x00} gives "A".
            char[] chars = new char[bytes.Length / 2];
            System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new String(chars);
        }

        public static Byte[] StringToBytes(string randomKeyText)
        {
            // This is the inverse of BytesToString: "A" becomes {0x41, 0x00} on little-endian
            // hardware.
            Byte[] keyBytes2 = new Byte[randomKeyText.Length * 2];
            System.Buffer.BlockCopy(randomKeyText.ToCharArray(), 0, keyBytes2, 0, keyBytes2.Length);

            return keyBytes2;
        }

        public static byte[] CombineByteArrays(params byte[][] arrays)
        {
            // The result is sized to the total length, and each array is copied in argument order
            // at a running offset.
            byte[] rv = new byte[arrays.Sum(a => a.Length)];
            int offset = 0;
            foreach (byte[] array in arrays)
            {
                System.Buffer.BlockCopy(array, 0, rv, offset, array.Length);
                offset += array.Length;
            }
            return rv;
        }
    }

}
