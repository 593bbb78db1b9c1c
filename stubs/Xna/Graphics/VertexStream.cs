// Stand-in for XNA Framework 3.1: VertexStream and the device's VertexStreamCollection.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public class VertexStream
    {
        public VertexBuffer VertexBuffer { get; private set; }
        public int OffsetInBytes { get; private set; }
        public int VertexStride { get; private set; }

        /// <summary>
        /// Only records the values; XNA also binds the buffer to the device's stream for drawing.
        /// </summary>
        public void SetSource(VertexBuffer vertexBuffer, int offsetInBytes, int vertexStride)
        {
            VertexBuffer = vertexBuffer;
            OffsetInBytes = offsetInBytes;
            VertexStride = vertexStride;
        }
    }

    public class VertexStreamCollection
    {
        private readonly List<VertexStream> streams = new List<VertexStream>();

        internal VertexStreamCollection()
        {
            for (int i = 0; i < 16; i++)
                streams.Add(new VertexStream());
        }

        public VertexStream this[int index]
        {
            get { return streams[index]; }
        }
    }
}
