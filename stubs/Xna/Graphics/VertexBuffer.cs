// Stand-in for XNA Framework 3.1: VertexBuffer. It keeps the bytes set into it and gives them
// back through GetData.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    public class VertexBuffer : GraphicsResource
    {
        private readonly byte[] bytes;

        public VertexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage)
        {
            bytes = new byte[sizeInBytes];
        }

        public VertexBuffer(GraphicsDevice graphicsDevice, Type vertexType, int elementCount, BufferUsage usage)
            : this(graphicsDevice, Marshal.SizeOf(vertexType) * elementCount, usage)
        {
        }

        public int SizeInBytes
        {
            get { return bytes.Length; }
        }

        public void SetData<T>(T[] data) where T : struct
        {
            BufferBytes.Write(bytes, 0, data, 0, data.Length);
        }

        /// <summary>
        /// Reads elementCount elements of T, the first at offsetInBytes and each next one
        /// vertexStride bytes further, into data from startIndex.
        /// </summary>
        public void GetData<T>(int offsetInBytes, T[] data, int startIndex, int elementCount, int vertexStride) where T : struct
        {
            BufferBytes.Read(bytes, offsetInBytes, data, startIndex, elementCount, vertexStride);
        }
    }
}
