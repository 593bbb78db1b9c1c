// Stand-in for XNA Framework 3.1: BasicEffect and the EffectPool its constructor takes.
namespace Microsoft.Xna.Framework.Graphics
{
    public class EffectPool
    {
    }

    public class BasicEffect : Effect
    {
        public BasicEffect(GraphicsDevice device, EffectPool effectPool)
            : base(device)
        {
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
        }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public bool VertexColorEnabled { get; set; }

        /// <summary>
        /// Empty here, whereas XNA's version turns on lighting with three directional lights.
        /// </summary>
        public void EnableDefaultLighting()
        {
        }
    }
}
