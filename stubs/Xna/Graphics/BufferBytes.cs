// Stand-in for XNA Framework 3.1 (helper of VertexBuffer and IndexBuffer): copies structures to
// and from the bytes a buffer keeps.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    internal static class BufferBytes
    {
        /// <summary>
        /// Copies count elements of data, from startIndex, into bytes at offsetInBytes.
        /// </summary>
        public static void Write<T>(byte[] bytes, int offsetInBytes, T[] data, int startIndex, int count) where T : struct
        {
            int size = Marshal.SizeOf(typeof(T));
            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                IntPtr source = handle.AddrOfPinnedObject() + startIndex * size;
                Marshal.Copy(source, bytes, offsetInBytes, count * size);
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// Reads count elements into data from startIndex, the first at offsetInBytes and each next
        /// one stride bytes further.
        /// </summary>
        public static void Read<T>(byte[] bytes, int offsetInBytes, T[] data, int startIndex, int count, int stride) where T : struct
        {
            int size = Marshal.SizeOf(typeof(T));
            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                IntPtr target = handle.AddrOfPinnedObject();
                for (int i = 0; i < count; i++)
                    Marshal.Copy(bytes, offsetInBytes + i * stride, target + (startIndex + i) * size, size);
            }
            finally
            {
                handle.Free();
            }
        }
    }
}
