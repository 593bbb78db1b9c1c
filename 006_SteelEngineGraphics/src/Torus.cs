/*
 * Builds a torus mesh on the CPU and uploads it to the GPU, all inside the constructor. An outer
 * loop steps around the ring and an inner loop steps around the tube. Each (i, j) pair adds one
 * vertex and six indices that join it to the next ring and the next tube step. The vertex buffer
 * is stored through the inherited VBuffer property, so Primitive.VertexB exposes it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace SteelEngine.Graphics
{

    public class Torus : Primitive
    {

        private IndexBuffer iBuffer;
        private int nVertices, nPrimitives;
        private float radius;
        private int nFaces;
        private Color color;
        private VertexPositionNormalColor[] vertices;
        private int[] indices;
        private bool isTransparent;

        public IndexBuffer IBuffer
        {
            get { return iBuffer; }
            set { iBuffer = value; }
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

        public float Radius
        {
            get { return radius; }
            set { radius = value; }
        }

        public int NFaces
        {
            get { return nFaces; }
            set { nFaces = value; }
        }

        public bool IsTransparent
        {
            get { return isTransparent; }
            set { isTransparent = value; }
        }

        public Torus(float parRadius, float thickness, int tessellation, Color parColor)
        {
            List<VertexPositionNormalColor> verticesList = new List<VertexPositionNormalColor>();
            List<int> indicesList = new List<int>();

            radius = parRadius;

            // These counters track vertices and indices as they are added; after the loops the
            // vertex count ends up in nVertices.
            int nVerts = 0;
            int nPrims = 0;

            // Pretty much the transparency boolean flip..
            if (parColor.A < 255)
                isTransparent = true;
            else
                isTransparent = false;

            // Half of this is the major radius, the distance from the torus centre to the middle
            // of the tube.
            float Diameter = radius * 2.0f;

            for (int i = 0; i < tessellation; i++)
            {
      
                float outerAngle = i * MathHelper.TwoPi / tessellation;

                
                // XNA multiplies row vectors, so the tube point is first pushed out along X by the
                // major radius and then swung around Y; reversing the order would leave every ring
                // at the same spot.
                Matrix transform = Matrix.CreateTranslation(Diameter / 2, 0, 0) *
                                      Matrix.CreateRotationY(outerAngle);

                // Now we loop around the tube.
                for (int j = 0; j < tessellation; j++)
                {
                    float innerAngle = j * MathHelper.TwoPi / tessellation;

                    float dx, dy;
                    dx = (float)Math.Cos(innerAngle);
                    dy = (float)Math.Sin(innerAngle);

                    Vector3 normal = new Vector3(dx, dy, 0);
                    // The tube cross-section is a circle of radius thickness / 2 in the XY plane,
                    // and the unit normal doubles as its direction.
                    Vector3 position = normal * thickness / 2;


                    position = Vector3.Transform(position, transform);
                    // TransformNormal ignores the translation, so the normal is only rotated and
                    // stays unit length.
                    normal = Vector3.TransformNormal(normal, transform);

                    verticesList.Add(new VertexPositionNormalColor(position, normal, parColor));
                    nVerts++;


                    // The modulo wraps the last ring and the last tube step back to 0, which
                    // closes the surface without duplicating seam vertices.
                    int nextI = (i + 1) % tessellation;
                    int nextJ = (j + 1) % tessellation;

                    

                    // Vertex (i, j) sits at index i * tessellation + j, matching the order it was
                    // added; with tessellation 4, vertex (1, 2) is index 6.
                    indicesList.Add(i * tessellation + j);
                    nPrims++;
                    indicesList.Add(i * tessellation + nextJ);
                    nPrims++;
                    indicesList.Add(nextI * tessellation + j);
                    nPrims++;

                    // The second triangle of the quad shares the (i, nextJ) to (nextI, j) diagonal
                    // with the first.
                    indicesList.Add(i * tessellation + nextJ);
                    nPrims++;
                    indicesList.Add(nextI * tessellation + nextJ);
                    nPrims++;
                    indicesList.Add(nextI * tessellation + j);
                    nPrims++;
                }
            }

            vertices = verticesList.ToArray();
            indices = indicesList.ToArray();
            
            // There are two triangles per vertex, so tessellation 4 gives 16 vertices, 96 indices
            // and 32 faces.
            nFaces = indices.Length / 3;
            nVertices = nVerts;
            

            // The graphics device is read from RenderSystem.GDeviceManager here, so a torus can
            // only be built once that device exists.
            VBuffer = new VertexBuffer(RenderSystem.GDeviceManager.GraphicsDevice, typeof(VertexPositionNormalColor), vertices.Length, BufferUsage.None);            
            VBuffer.SetData(vertices);
            // The index buffer is typed as int, so it holds 32-bit indices.
            iBuffer = new IndexBuffer(RenderSystem.GDeviceManager.GraphicsDevice, typeof(int), indices.Length, BufferUsage.None);
            iBuffer.SetData(indices);
        }
    }
}
