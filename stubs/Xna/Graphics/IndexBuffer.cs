// Stand-in for XNA Framework 3.1: IndexBuffer. It keeps the indices set into it.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    public class IndexBuffer : GraphicsResource
    {
        private readonly byte[] bytes;

        public IndexBuffer(GraphicsDevice graphicsDevice, Type indexType, int elementCount, BufferUsage usage)
        {
            bytes = new byte[Marshal.SizeOf(indexType) * elementCount];
        }

        public void SetData<T>(T[] data) where T : struct
        {
            BufferBytes.Write(bytes, 0, data, 0, data.Length);
        }

        public void GetData<T>(T[] data) where T : struct
        {
            // Reads back even a WriteOnly buffer, which XNA refuses with an exception.
            BufferBytes.Read(bytes, 0, data, 0, data.Length, Marshal.SizeOf(typeof(T)));
        }
    }
}
