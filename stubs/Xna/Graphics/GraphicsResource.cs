// Stand-in for XNA Framework 3.1: GraphicsResource, the base of what the device holds. Dispose
// only marks it disposed, since the stand-in device holds no memory of its own.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public abstract class GraphicsResource : IDisposable
    {
        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }
}
