using System.Linq;
using System.IO;

namespace Velneto.RISr2.Lib.util
{
    /// <summary>
    /// Reads the PE headers of an executable file and reports whether the large-address-aware flag
    /// is set. Any file that lacks the MZ or PE signatures returns false.
    /// </summary>
    public class CheckMemory
    {
        /// <summary>
        /// Checks a file to see if it's marked as Large Address Aware.
        /// Approach borrowed from: http://blogs.msdn.com/b/oldnewthing/archive/2011/04/18/10154510.aspx
        /// </summary>
        public static bool IsLargeAware(string file)
        {
            using (var stream = File.OpenRead(file))
                return IsLargeAware(stream);
        }

        private static bool IsLargeAware(Stream stream)
        {
            var reader = new BinaryReader(stream);

            // check that the file starts with IMAGE_DOS_HEADER.e_magic == 'MZ'
            if (reader.ReadInt16() != 0x5A4D) return false;

            // read IMAGE_DOS_HEADER.e_lfanew and seek to the NT headers
            reader.BaseStream.Position = 0x3C;
            var ntHeaderStart = reader.ReadInt32();
            // e_lfanew is an offset from the start of the file, so it is assigned as an absolute
            // stream position.
            reader.BaseStream.Position = ntHeaderStart;

            // check that IMAGE_FILE_HEADER.Signature = 'PE\0\0'
            if (reader.ReadInt32() != 0x00004550) return false;

            // seek to IMAGE_FILE_HEADER.Characteristics
            reader.BaseStream.Position += 18;

            // The 18 bytes skipped are Machine, NumberOfSections, TimeDateStamp,
            // PointerToSymbolTable, NumberOfSymbols and SizeOfOptionalHeader. Bit 0x20 of
            // Characteristics is the large-address-aware flag.
            return (reader.ReadInt16() & 0x20) == 0x20;
        }
    }
}
