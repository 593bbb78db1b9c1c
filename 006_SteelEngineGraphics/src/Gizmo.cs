using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SteelEngine.Graphics
{
    /// <summary>
    /// Three axis lines of length 1 from the origin: X red, Y green, Z blue. The node's scale sets
    /// their length.
    /// </summary>
    class Gizmo : Primitive
    {
        private IndexBuffer iBuffer;

        public IndexBuffer IBuffer
        {
            get { return iBuffer; }
            set { iBuffer = value; }
        }

        public Gizmo()
        {
            VertexPositionColor[] vertices = new VertexPositionColor[]
            {
                new VertexPositionColor(Vector3.Zero, Color.Red),
                new VertexPositionColor(new Vector3(1, 0, 0), Color.Red),
                new VertexPositionColor(Vector3.Zero, new Color(0, 255, 0)),
                new VertexPositionColor(new Vector3(0, 1, 0), new Color(0, 255, 0)),
                new VertexPositionColor(Vector3.Zero, Color.Blue),
                new VertexPositionColor(new Vector3(0, 0, 1), Color.Blue)
            };
            VBuffer = new VertexBuffer(RenderSystem.GDeviceManager.GraphicsDevice, typeof(VertexPositionColor), 6, BufferUsage.WriteOnly);
            VBuffer.SetData(vertices);

            // A line list: one pair of indices per axis.
            short[] indexes = new short[] { 0, 1, 2, 3, 4, 5 };
            iBuffer = new IndexBuffer(RenderSystem.GDeviceManager.GraphicsDevice, typeof(short), 6, BufferUsage.WriteOnly);
            iBuffer.SetData<short>(indexes);
        }
    }
}
