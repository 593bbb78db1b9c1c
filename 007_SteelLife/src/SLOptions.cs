/*
 * Holds one shared InputDevices object, sized to the renderer's back-buffer width and height,
 * behind a lazily created singleton. The object is built on the first GetInstance call, so the
 * graphics engine's renderer must already exist by then.
 */
using SteelEngine.Core;
using SteelEngine.Graphics;

namespace SteelLife
{
    public class SLOptions
    {
        private static SLOptions instance = null;

        private SLOptions()
        {
        }

        public static SLOptions GetInstance()
        {
            if (instance == null) instance = new SLOptions();

            return instance;
        }

        private InputDevices io = new InputDevices(GraphicsEngine.GetInstance().Renderer.BufferWidth,
                                                   GraphicsEngine.GetInstance().Renderer.BufferHeight);

        public InputDevices Io
        {
            get { return io; }
            set { io = value; }
        }
    }
}
