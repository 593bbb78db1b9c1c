// Stand-in for XNA Framework 3.1: GraphicsDeviceManager. ApplyChanges creates the device the
// first time and sizes its back buffer and viewport to the preferred size.
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game)
        {
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
            game.graphicsDeviceManager = this;
        }

        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public bool IsFullScreen { get; set; }
        public GraphicsDevice GraphicsDevice { get; private set; }

        public void ApplyChanges()
        {
            if (GraphicsDevice == null)
                GraphicsDevice = new GraphicsDevice();
            GraphicsDevice.Reset(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }
}
