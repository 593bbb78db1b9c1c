// Stand-in for XNA Framework 3.1: VertexDeclaration, the layout of a vertex.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public class VertexDeclaration : GraphicsResource
    {
        private readonly VertexElement[] elements;

        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements)
        {
            this.elements = (VertexElement[])elements.Clone();
        }

        public VertexElement[] GetVertexElements()
        {
            return (VertexElement[])elements.Clone();
        }

        /// <summary>
        /// The end of the furthest element of the stream.
        /// </summary>
        public int GetVertexStrideSize(int stream)
        {
            int stride = 0;
            foreach (VertexElement element in elements)
                if (element.Stream == stream)
                    stride = Math.Max(stride, element.Offset + element.Size);
            return stride;
        }
    }
}
