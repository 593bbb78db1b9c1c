// Stand-in for XNA Framework 3.1 (content reading): the size of a PNG image from its IHDR header.
using System.IO;

namespace Microsoft.Xna.Framework.Content
{
    internal static class PngReader
    {
        /// <summary>
        /// Width and height: big-endian at bytes 16 and 20 (after the 8-byte signature and the
        /// IHDR chunk's length and type).
        /// </summary>
        public static int[] ReadSize(string path)
        {
            byte[] header = new byte[24];
            using (FileStream stream = File.OpenRead(path))
            {
                if (stream.Read(header, 0, 24) != 24 || header[1] != 'P' || header[2] != 'N' || header[3] != 'G')
                    throw new ContentLoadException("Not a PNG image: " + path);
            }
            return new int[] { BigEndian(header, 16), BigEndian(header, 20) };
        }

        private static int BigEndian(byte[] bytes, int offset)
        {
            return (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];
        }
    }
}
