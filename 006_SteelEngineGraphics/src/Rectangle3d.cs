/*
 * Builds an axis-aligned box as eight colored vertices placed from a corner position plus width,
 * height and depth, and uploads them once to a vertex buffer in the constructor. Two index buffers
 * are prepared: 36 indices forming 12 triangles for a solid box, and 24 indices forming 12 edges
 * for a wireframe. The Mode given at construction fixes the primitive type, and getIndexBuffer and
 * getMode hand the matching pair to the drawing code. Changing Width, Height, Depth or InitPos
 * later only updates the stored fields; the vertex buffer keeps the original corners.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace SteelEngine.Graphics
{
    public class Rectangle3d:Primitive
    {
        IndexBuffer IBuffer; //relleno exterior 
        IndexBuffer ibufferFil; //relleno interior de cada cara
        PrimitiveType mode;
        VertexPositionColor[] vertices;
        Vector3 initPos;
        int nVertices;
        int nPrimitives;
        float width;
        float height;
        float depth;
        
        /// <summary>
        /// Set once in the constructor: true whenever the color's alpha is below 255, so any partly
        /// see-through color marks the box transparent.
        /// </summary>
        bool isTransparent;

        public bool IsTransparent
        {
            get { return isTransparent; }
            set { isTransparent = value; }
        }

        /// <summary>
        /// FIL selects line-list wireframe drawing; FULL, or any other value, selects filled
        /// triangles.
        /// </summary>
        public enum Mode { FULL, FIL };

        public Rectangle3d(Vector3 parPosition, float parWidth, float parHeight, float parDepth, Color color, Mode parMode):base()
        {
            
            
            nVertices = 8;
            nPrimitives = 12;
            initPos = parPosition;

            if (parMode == Mode.FIL)
                mode = PrimitiveType.LineList;
            else
                mode = PrimitiveType.TriangleList;

            width = parWidth;
            height = parHeight;
            depth = parDepth;

            
            //el alpha maximo es 255
            if (color.A < 255)
                this.isTransparent = true;
            else
                this.isTransparent = false;

            // Vertices 0–3 sit on the face at Z plus depth and 4–7 on the face at Z; for position
            // (0,0,0), width 2, height 1 and depth 3, vertex 2 lands at (2,1,3) and vertex 6 at
            // (0,0,0).
            vertices = new VertexPositionColor[nVertices];
            vertices[0].Position = new Vector3(parPosition.X, parPosition.Y, parPosition.Z + parDepth); //frontal izquierda abajo
            vertices[0].Color = color;
            vertices[1].Position = new Vector3(parPosition.X, parPosition.Y + parHeight, parPosition.Z + parDepth); //frontal arriba izquierda
            vertices[1].Color = color;
            vertices[2].Position = new Vector3(parPosition.X + parWidth, parPosition.Y + parHeight, parPosition.Z + parDepth); //frontal arriba derecha
            vertices[2].Color = color;
            vertices[3].Position = new Vector3(parPosition.X + parWidth, parPosition.Y, parPosition.Z + parDepth); //frontal derecha abajo
            vertices[3].Color = color;

            vertices[4].Position = new Vector3(parPosition.X + parWidth, parPosition.Y + parHeight, parPosition.Z); //trasera arriba derecha
            vertices[4].Color = color;
            vertices[5].Position = new Vector3(parPosition.X + parWidth, parPosition.Y, parPosition.Z); //trasera derecha abajo
            vertices[5].Color = color;
            vertices[6].Position = new Vector3(parPosition.X, parPosition.Y, parPosition.Z); //trasera izquierda abajo
            vertices[6].Color = color;
            vertices[7].Position = new Vector3(parPosition.X, parPosition.Y + parHeight, parPosition.Z); //trasera arriba izquierda
            vertices[7].Color = color;

            // The buffer is WriteOnly, so the vertices array field holds the CPU-side copy of the
            // corners.
            VBuffer = new VertexBuffer(RenderSystem.GDeviceManager.GraphicsDevice, typeof(VertexPositionColor), nVertices, BufferUsage.WriteOnly);
            VBuffer.SetData(vertices);

            //Dibujado del exterior del cubo

            short[] inds = { 0, 1, 2, 0, 2, 3, 3, 2, 4,
                             3, 4, 5, 5, 4, 7, 5, 7, 6, 
                             6, 7, 1, 6, 1, 0, 6, 0, 3, 
                             6, 3, 5, 1, 7, 4, 1, 4, 2  };

            // The count of 36 must match inds: six faces, two triangles each, three indices per
            // triangle.
            IBuffer = new IndexBuffer(RenderSystem.GDeviceManager.GraphicsDevice, typeof(short), 36, BufferUsage.WriteOnly);
            IBuffer.SetData(inds);

            //Dibujado del interior de cada cara del cubo

            short[] indsFil = {0,1,  0,3,  0,6,
                            1,2, 1,7,
                             7,6, 6,5,
                             5,3, 5,4,
                             4,7,   4,2,  2,3};

            // 24 indices are twelve edge pairs, and each of the eight corners appears in exactly
            // three edges, as a box requires.
            ibufferFil = new IndexBuffer(RenderSystem.GDeviceManager.GraphicsDevice, typeof(short), 24, BufferUsage.WriteOnly);
            ibufferFil.SetData(indsFil);


        }

        public IndexBuffer getIndexBuffer()
        {
            // Picks the buffer that matches the primitive type, so a LineList draw never reads
            // triangle indices and vice versa.
            if (mode == PrimitiveType.LineList)
                return ibufferFil;
            else
                return IBuffer;
        }

        public PrimitiveType getMode()
        {
            return mode;
        }

        public float Width
        {
            get { return width; }
            set { width = value; }
        }

        /// <summary>
        /// The value 12 is valid in both modes, since the solid box has 12 triangles and the
        /// wireframe 12 lines, so one draw call can use it either way.
        /// </summary>
        public int NPrimitives
        {
            get { return nPrimitives; }
        }
        /// <summary>
        /// Replacing either index buffer through these setters changes what getIndexBuffer returns
        /// from then on.
        /// </summary>
        public IndexBuffer IbufferFil
        {
            get { return ibufferFil; }
            set { ibufferFil = value; }
        }

        public IndexBuffer IndexB
        {
            get { return IBuffer; }
            set { IBuffer = value; }
        }

        public float Depth
        {
            get { return depth; }
            set { depth = value; }
        }

        public int NVertices
        {
            get { return nVertices; }
        }
        
        public float Height
        {
            get { return height; }
            set { height = value; }
        }


        public Vector3 InitPos
        {
            get { return initPos; }
            set { initPos = value; }
        }

        
    }
}
