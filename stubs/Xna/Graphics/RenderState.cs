// Stand-in for XNA Framework 3.1: RenderState, the device's render states (kept, not applied).
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Holds only the render states the game names; XNA's RenderState has many more, such as
    /// stencil and fog states.
    /// </summary>
    public class RenderState
    {
        internal RenderState()
        {
            CullMode = CullMode.CullCounterClockwiseFace;
            FillMode = FillMode.Solid;
            DepthBufferEnable = true;
            DepthBufferWriteEnable = true;
            DepthBufferFunction = CompareFunction.LessEqual;
            SourceBlend = Blend.One;
            DestinationBlend = Blend.Zero;
            AlphaBlendOperation = BlendFunction.Add;
        }

        public CullMode CullMode { get; set; }
        public FillMode FillMode { get; set; }
        public bool DepthBufferEnable { get; set; }
        public bool DepthBufferWriteEnable { get; set; }
        public CompareFunction DepthBufferFunction { get; set; }
        public bool AlphaBlendEnable { get; set; }
        public bool AlphaTestEnable { get; set; }
        public bool SeparateAlphaBlendEnabled { get; set; }
        public BlendFunction AlphaBlendOperation { get; set; }
        public Blend SourceBlend { get; set; }
        public Blend DestinationBlend { get; set; }
    }
}
