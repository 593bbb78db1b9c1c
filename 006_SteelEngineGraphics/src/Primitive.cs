/*
 * Holds a vertex buffer for generated shapes: derived classes fill it through the protected
 * VBuffer property, and outside code reads or replaces it through VertexB.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SteelEngine.Graphics
{
	public class Primitive : MovableObject
	{
        private VertexBuffer vBuffer;

        protected VertexBuffer VBuffer
        {
            get { return vBuffer; }
            set { vBuffer = value; }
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
