/*
 * Builds a single-colour box primitive from eight corner points and uploads it to the graphics
 * device. The constructor copies the corners into a vertex buffer. It then creates two index
 * buffers over the same eight vertices. One holds 36 indices forming 12 triangles for the filled
 * faces, and the other holds 24 indices read in pairs as the 12 edges of the outline. A graphics
 * device must already exist on RenderSystem.GDeviceManager before an Obb is constructed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SteelEngine.Graphics
{
    /// <summary>
    /// Fills the VBuffer it inherits from Primitive and adds the two index buffers and the counts
    /// needed to draw from them.
    /// </summary>
    class Obb : Primitive
    {
        private IndexBuffer iBuffer;
        /// <summary>
        /// Edge outline indices, two per edge, over the same vertex buffer as the faces.
        /// </summary>
        private IndexBuffer ibufferFil;

        public IndexBuffer IBuffer
        {
            get { return iBuffer; }
            set { iBuffer = value; }
        }

        public IndexBuffer IbufferFil
        {
            get { return ibufferFil; }
            set { ibufferFil = value; }
        }

        private VertexPositionColor[] vertices;

        private int nVertices;
        /// <summary>
        /// Twelve fits both index buffers: 36 face indices make 12 triangles, and 24 edge indices
        /// make 12 segments.
        /// </summary>
        private int nPrimitives;

        private bool isTransparent;

        public bool IsTransparent
        {
            get { return isTransparent; }
            set { isTransparent = value; }
        }

        public int NVertices
        {
            get { return nVertices; }
            set { nVertices = value; }
        }
        public int NPrimitives
        {
            get { return nPrimitives; }
            set { nPrimitives = value; }
        }

        public Obb(Vector3[] corners, Color color)
        {
            nVertices = 8;
            nPrimitives = 12;
            vertices = new VertexPositionColor[nVertices];
            // Any alpha below 255, even 254, marks the box as transparent.
            if (color.A < 255)
                isTransparent = true;
            else
                isTransparent = false;

            // The vertex array has exactly 8 slots, so more than eight corners throws, and fewer
            // leave the remaining vertices at their default values.
            for (int i = 0 ; i < corners.Length; i++)
            {
                vertices[i] = new VertexPositionColor( corners[i], color);
            }
            
            VBuffer = new VertexBuffer(RenderSystem.GDeviceManager.GraphicsDevice, typeof(VertexPositionColor), nVertices, BufferUsage.WriteOnly);
            VBuffer.SetData(vertices);

            // Indexes pour les faces
            int[] indexes = new int[]
			{
				0, 1, 2, 2, 1, 3,
                4, 6, 7, 7, 5, 4,
                0, 2, 6, 0, 6, 4,
                5, 7, 3, 5, 3, 1,
                6, 2, 3, 6, 3, 7,
                4, 0, 1, 4, 1, 5
			};

            // typeof(int) gives 32-bit indices. The count 36 must equal the table length: 6 faces
            // times 2 triangles times 3 indices.
            IBuffer = new IndexBuffer(RenderSystem.GDeviceManager.GraphicsDevice, typeof(int), 36, BufferUsage.WriteOnly);
            IBuffer.SetData(indexes);

            // Indexes pour les lignes
            int[] indexesFil = new int[]
			{
				0, 2, 1, 3, 5, 7, 4, 6,6, 2, 
                2, 3, 3, 7, 7, 6, 0, 1, 1, 5,
                5, 4, 4, 0
			};
            ibufferFil = new IndexBuffer(RenderSystem.GDeviceManager.GraphicsDevice, typeof(int), 24, BufferUsage.WriteOnly);
            ibufferFil.SetData(indexesFil);
        }
    }
}
