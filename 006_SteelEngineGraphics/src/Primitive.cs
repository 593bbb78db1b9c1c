using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SteelEngine.Graphics
{
	public class Primitive : MovableObject
	{
        private VertexBuffer g;

        /// <summary>
        /// VertexB exposes this buffer publicly, so subclasses and callers share the same buffer.
        /// </summary>
        protected VertexBuffer VBuffer
        {
            get { return g; }
            set { g = value; }
        }
		
        public Primitive()
        {

        }

        public VertexBuffer VertexB
        {
            get { return VBuffer; }
            set { VBuffer = value; }
        }
	}
}
