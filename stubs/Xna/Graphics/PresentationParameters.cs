// Stand-in for XNA Framework 3.1: PresentationParameters, the back buffer the device presents.
namespace Microsoft.Xna.Framework.Graphics
{
    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
    }
}
