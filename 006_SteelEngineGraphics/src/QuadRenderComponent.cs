using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SteelEngine.Graphics
{
    /// <summary>
    /// Draws a screen-aligned quad between two corners given in clip space, for the full-screen
    /// passes of the deferred renderer. The effect pass must already be begun.
    /// </summary>
    class QuadRenderComponent
    {
        private VertexPositionTexture[] vertices;
        private VertexBuffer vBuffer;
        private IndexBuffer iBuffer;
        private VertexDeclaration vertexDecl;

        public QuadRenderComponent()
        {
            vertices = new VertexPositionTexture[4];
        }

        /// <summary>
        /// Needs the graphics device, so it runs from DeferredRenderer.LoadContent.
        /// </summary>
        public void LoadContent()
        {
            vBuffer = new VertexBuffer(RenderSystem.GDeviceManager.GraphicsDevice, typeof(VertexPositionTexture), 4, BufferUsage.WriteOnly);
            vertexDecl = new VertexDeclaration(RenderSystem.GDeviceManager.GraphicsDevice, VertexPositionTexture.VertexElements);

            short[] indexes = new short[] { 0, 1, 2, 2, 3, 0 };
            iBuffer = new IndexBuffer(RenderSystem.GDeviceManager.GraphicsDevice, typeof(short), 6, BufferUsage.WriteOnly);
            iBuffer.SetData<short>(indexes);
        }

        /// <summary>
        /// lowerLeft is the lower left corner and upperRight the upper right one; (-1,-1) and (1,1) cover the
        /// screen. Texture coordinates run from (0,0) at the top left to (1,1) at the bottom right.
        /// </summary>
        public void Render(Vector2 lowerLeft, Vector2 upperRight)
        {
            vertices[0] = new VertexPositionTexture(new Vector3(upperRight.X, lowerLeft.Y, 0), new Vector2(1, 1));
            vertices[1] = new VertexPositionTexture(new Vector3(lowerLeft.X, lowerLeft.Y, 0), new Vector2(0, 1));
            vertices[2] = new VertexPositionTexture(new Vector3(lowerLeft.X, upperRight.Y, 0), new Vector2(0, 0));
            vertices[3] = new VertexPositionTexture(new Vector3(upperRight.X, upperRight.Y, 0), new Vector2(1, 0));
            vBuffer.SetData(vertices);

            RenderSystem.GDeviceManager.GraphicsDevice.VertexDeclaration = vertexDecl;
            RenderSystem.GDeviceManager.GraphicsDevice.Vertices[0].SetSource(vBuffer, 0, VertexPositionTexture.SizeInBytes);
            RenderSystem.GDeviceManager.GraphicsDevice.Indices = iBuffer;
            RenderSystem.GDeviceManager.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, 4, 0, 2);
        }
    }
}
