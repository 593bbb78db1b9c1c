/*
 * Builds a triangular prism as a primitive. Six colored vertices place one triangle at Z + depth
 * and another at Z, and are sent to a write-only vertex buffer. Twenty-four indices form eight
 * triangles. The chosen mode selects a line list for FIL or a triangle list otherwise, and a color
 * alpha below 255 flags the shape as transparent. Callers read the index buffer and primitive type
 * through getIndexBuffer and getMode.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
 

namespace SteelEngine.Graphics
{
    public class Triangle : Primitive
    {
        private IndexBuffer IBuffer;
        public enum Mode { FULL, FIL };
        private PrimitiveType mode;

        private VertexPositionColor[] vertices;
        private Vector3 initPos;
        private bool isTransparent;

        private int nVertices;
        private int nPrimitives;

        private float width;
        private float height;
        private float depth;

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

        public float Width
        {
          get { return width; }
          set { width = value; }
        }

        public float Height
        {
          get { return height; }
          set { height = value; }
        }

        public float Depth
        {
          get { return depth; }
          set { depth = value; }
        }

        public Triangle(Vector3 parPosition, float parWidth, float parHeight, float parDepth, Color color, Mode parMode)
        {
            nVertices = 6;
            // Eight triangles: one per end cap and two for each of the three rectangular faces.
            nPrimitives = 8;

            initPos = parPosition;

            if (parMode == Mode.FIL)
                mode = PrimitiveType.LineList;
            else
                mode = PrimitiveType.TriangleList;

            // Any alpha below 255, even 254, sets isTransparent; only fully opaque colors clear
            // it.
            if (color.A<255)
                isTransparent = true;
            else
                isTransparent = false;

            width = parWidth;
            height = parHeight;
            depth = parDepth;

            vertices = new VertexPositionColor[nVertices];

            // Vertices 0 to 2 are the triangle at Z + depth (bottom-left, apex, bottom-right); 3
            // to 5 mirror them at Z in reverse order. With the position at the origin, width 2 and
            // height 1, vertex 1 is at (1, 1, depth).
            vertices[0].Position = new Vector3(parPosition.X, parPosition.Y, parPosition.Z + parDepth);
            vertices[0].Color = color;

            vertices[1].Position = new Vector3(parPosition.X + (parWidth / 2), parPosition.Y + parHeight, parPosition.Z + parDepth);
            vertices[1].Color = color;

            vertices[2].Position = new Vector3(parPosition.X + parWidth, parPosition.Y, parPosition.Z + parDepth);
            vertices[2].Color = color;

            vertices[3].Position = new Vector3(parPosition.X + parWidth, parPosition.Y, parPosition.Z);
            vertices[3].Color = color;

            vertices[4].Position = new Vector3(parPosition.X + (parWidth / 2), parPosition.Y + parHeight, parPosition.Z);
            vertices[4].Color = color;

            vertices[5].Position = new Vector3(parPosition.X, parPosition.Y, parPosition.Z);
            vertices[5].Color = color;

            VBuffer = new VertexBuffer(RenderSystem.GDeviceManager.GraphicsDevice, typeof(VertexPositionColor), nVertices, BufferUsage.WriteOnly);
            VBuffer.SetData(vertices);
            //IndexBuffer
            short[] ibData = new short[] { 0,1,2, 3,2,1, 3,1,4, 3,4,5, 5,4,1, 5,1,0, 5,0,2, 5,2,3  };
            // The 24 indices run front cap, right slanted face, back cap, left slanted face and
            // bottom, each rectangle as two triangles sharing a diagonal.
            IBuffer = new IndexBuffer(RenderSystem.GDeviceManager.GraphicsDevice, typeof(short), 24, BufferUsage.WriteOnly);
            IBuffer.SetData<short>(ibData);
        }

        public IndexBuffer getIndexBuffer()
        {
            return IBuffer;
        }
        public PrimitiveType getMode()
        {
            return mode;
        }

        public Vector3 InitPos
        {
            get { return initPos; }
            set { initPos = value; }
        }
    }
}
