/*
 * Builds a coloured sphere mesh from stacks and slices and uploads it to GPU vertex and index
 * buffers. The constructor places a bottom pole, then stacks-1 rings of slices vertices, then a
 * top pole. It then writes triangle indices for the bottom cap fan, the quad bands between rings
 * and the top cap fan, in that order. All indices depend on that vertex order. Buffers are created
 * on the device held by RenderSystem. The colour's alpha decides IsTransparent.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SteelEngine.Graphics
{
    public class Sphere : Primitive
    {
        IndexBuffer iBuffer;
        int nVertices, nPrimitives;
        float radius;
        int stacks;
        int slices;
        int nFaces;
        Color color;
        int strideSize;
        VertexPositionNormalColor[] vertices;
        int[] indices;
        bool isTransparent;
        public bool IsTransparent
        {
            get { return isTransparent; }
            set { isTransparent = value; }
        }
        public Sphere(int parStacks, int parSlices, float parRadius, Color parColor)
        {
            this.stacks = parStacks;
            this.slices = parSlices;
            this.radius = parRadius;
            this.color = parColor;
            // Any alpha below full opacity marks the sphere as transparent.
            if (this.color.A < 255)
                this.isTransparent = true;
            else
                this.isTransparent = false;

            #region generate vertex and index data by using slices and stacks

            // The array is sized for (stacks+1)*(slices+1) entries, but the loops fill only 2 +
            // slices*(stacks-1) of them. nVertices is later reset to that used count.
            this.nVertices = (this.stacks + 1) * (this.slices + 1);
            // Two caps and stacks-2 bands of slices quads: 2*slices*(stacks-1) triangles.
            this.indices = new int[3 * 2 * this.slices * (this.stacks - 1)];
            this.vertices = new VertexPositionNormalColor[this.nVertices];


            // Vertex 0 is the bottom pole. The rings follow it, and the top pole comes last.
            this.vertices[0] = new VertexPositionNormalColor(Vector3.Down * this.radius, Vector3.Down, this.color);

            int p = 1;
            int n = 0;
            for (int i = 0; i < this.stacks - 1; i++)
            {
                // phi starts at -pi/2 and steps by pi/stacks, skipping both poles. With stacks =
                // 4, the three rings sit at -45, 0 and 45 degrees.
                float phi = (i + 1) * MathHelper.Pi / this.stacks - MathHelper.PiOver2;
                float sinPhi = (float)Math.Sin(phi);
                float cosPhi = (float)Math.Cos(phi);
                for (int j = 0; j < this.slices; j++)
                {
                    float theta = j * MathHelper.TwoPi / this.slices;
                    float x = (float)Math.Cos(theta) * cosPhi;
                    float z = (float)Math.Sin(theta) * cosPhi;
                    // On a unit sphere the point's direction is also its outward normal, so one
                    // vector serves as both, scaled by radius for the position.
                    Vector3 normal = new Vector3(x, sinPhi, z);
                    this.vertices[p] = new VertexPositionNormalColor(normal * this.radius, normal, this.color);
                    p++;
                }
            }

            this.vertices[p] = new VertexPositionNormalColor(Vector3.Up * this.radius, Vector3.Up, this.color);
            p++;


            // cap 1, 
            for (int i = 0; i < this.slices; i++)
            {
                // Vertex j of ring i is stored at 1 + i*slices + j. The modulo closes the fan by
                // joining the last slice back to the first.
                this.indices[n] = 0; n++;
                this.indices[n] = (1 + (i + 1) % this.slices); n++;
                this.indices[n] = (1 + i); n++;
            }
            // mantle
            for (int i = 0; i < this.stacks - 2; i++)
            {
                for (int j = 0; j < this.slices; j++)
                {
                    // Each quad joins ring i to ring i+1 between slices j and j1 and is split into
                    // two triangles.
                    int p1 = i + 1;
                    int j1 = (j + 1) % this.slices;
                    // first triangle in quad
                    this.indices[n] = (1 + i * this.slices + j); n++;
                    this.indices[n] = (1 + i * this.slices + j1); n++;
                    this.indices[n] = (1 + p1 * this.slices + j); n++;
                    // second
                    this.indices[n] = (1 + i * this.slices + j1); n++;
                    this.indices[n] = (1 + p1 * this.slices + j1); n++;
                    this.indices[n] = (1 + p1 * this.slices + j); n++;
                }
            }
            // cap 2
            for (int i = 0; i < this.slices; i++)
            {
                // p-1 is the top pole. Subtracting 1+k walks the last ring backwards. With stacks
                // 4 and slices 8, the pole is 25 and the first triangle is 25, 23, 24.
                this.indices[n] = p - 1; n++;
                this.indices[n] = (p - 1) - (1 + (i + 1) % this.slices); n++;
                this.indices[n] = (p - 1) - (1 + i); n++;
            }

            #endregion


            #region set the rest of the Drawable members
            // With stacks 4 and slices 8, this gives 144 / 3 = 48 triangles: 8 in each cap plus 32
            // in the two mantle bands.
            this.nFaces = this.indices.Length / 3;
            this.nVertices = p;

            // The graphics device must already exist when the sphere is built, because the buffers
            // are created on it here.
            this.VBuffer = new VertexBuffer((RenderSystem.GDeviceManager.GraphicsDevice), typeof(VertexPositionNormalColor), this.vertices.Length, BufferUsage.None);
            this.VBuffer.SetData<VertexPositionNormalColor>(this.vertices);
            this.IBuffer = new IndexBuffer((RenderSystem.GDeviceManager.GraphicsDevice), typeof(int), this.indices.Length, BufferUsage.None);
            this.IBuffer.SetData<int>(this.indices);
            #endregion

        }
        #region get&set
        public IndexBuffer IBuffer
        {
            get { return this.iBuffer; }
            set { this.iBuffer = value; }
        }
        public int StrideSize
        {
            get { return this.strideSize; }
            set { this.strideSize = value; }
        }
        public int NVertices
        {
            get { return this.nVertices; }
            set { this.nVertices = value; }
        }
        public int NPrimitives
        {
            get { return this.nPrimitives; }
            set { this.nPrimitives = value; }
        }
        public float Radius
        {
            get { return this.radius; }
            set { this.radius = value; }
        }
        public int NFaces
        {
            get { return this.nFaces; }
            set { this.nFaces = value; }
        }

        /// <summary>
        /// Returns the same buffer as the IBuffer property.
        /// </summary>
        public IndexBuffer getIndexBuffer()
        {
            return this.IBuffer;
        }

        #endregion
    }
}
