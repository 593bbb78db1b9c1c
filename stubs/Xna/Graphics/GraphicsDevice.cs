// Stand-in for XNA Framework 3.1: GraphicsDevice. It keeps what is set on it; draw calls draw
// nothing.
namespace Microsoft.Xna.Framework.Graphics
{
    public class GraphicsDevice
    {
        private readonly RenderTarget2D[] renderTargets = new RenderTarget2D[4];

        internal GraphicsDevice()
        {
            PresentationParameters = new PresentationParameters();
            RenderState = new RenderState();
            SamplerStates = new SamplerStateCollection();
            Vertices = new VertexStreamCollection();
        }

        public PresentationParameters PresentationParameters { get; private set; }
        public Viewport Viewport { get; set; }
        public RenderState RenderState { get; private set; }
        public SamplerStateCollection SamplerStates { get; private set; }
        public VertexStreamCollection Vertices { get; private set; }
        public VertexDeclaration VertexDeclaration { get; set; }
        public IndexBuffer Indices { get; set; }

        /// <summary>
        /// Called by GraphicsDeviceManager.ApplyChanges: the back buffer and the viewport take the
        /// preferred size.
        /// </summary>
        internal void Reset(int width, int height)
        {
            PresentationParameters.BackBufferWidth = width;
            PresentationParameters.BackBufferHeight = height;
            Viewport viewport = new Viewport();
            viewport.Width = width;
            viewport.Height = height;
            Viewport = viewport;
        }

        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget)
        {
            // Only stores the target, whereas XNA also resizes the viewport to the target, so here
            // Viewport keeps the back buffer size.
            renderTargets[renderTargetIndex] = renderTarget;
        }

        public void Clear(Color color)
        {
        }

        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
        }

        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount)
        {
        }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) where T : struct
        {
        }
    }
}
