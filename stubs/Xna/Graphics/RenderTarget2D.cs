// Stand-in for XNA Framework 3.1: RenderTarget2D; GetTexture gives a texture of its size.
namespace Microsoft.Xna.Framework.Graphics
{
    public class RenderTarget2D
    {
        private readonly Texture2D texture;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
        {
            texture = new Texture2D(width, height);
        }

        public Texture2D GetTexture()
        {
            return texture;
        }
    }
}
