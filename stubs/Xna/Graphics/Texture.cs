// Stand-in for XNA Framework 3.1: Texture and its kinds Texture2D, Texture3D and TextureCube.
// They hold no pixels, only their size.
namespace Microsoft.Xna.Framework.Graphics
{
    public abstract class Texture
    {
    }

    public class Texture2D : Texture
    {
        internal Texture2D(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    public class Texture3D : Texture
    {
    }

    public class TextureCube : Texture
    {
        internal TextureCube(int size)
        {
            Size = size;
        }

        public int Size { get; private set; }
    }
}
