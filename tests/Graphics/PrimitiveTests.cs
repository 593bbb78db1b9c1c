/*
 * Builds one primitive of each kind in a fresh scene and checks its vertex and index buffers.
 * Reflection is used because the kinds expose their counts and index buffer under different member
 * names. Each case gives the expected vertex count, the number of non-degenerate primitives and
 * the indices per primitive.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SteelEngine.Graphics;
using Xunit;

namespace SteelLife.Tests.EngineGraphics
{
    [Collection("XNA globals")]
    public class PrimitiveTests
    {
        /// <summary>
        /// Rises with each case from 600, so no case reuses an id.
        /// </summary>
        static uint nextId = 600;

        /// <summary>
        /// Reads the indices the renderer draws (its primitive count times the indices a primitive
        /// takes): they must lie in the index buffer and in the vertices, use every vertex, and make
        /// the expected number of real (non-degenerate) primitives.
        /// </summary>
        [Theory]
        [InlineData("Rectangle3d FULL", 8, 12, 3)]
        [InlineData("Rectangle3d FIL", 8, 12, 2)]
        [InlineData("Triangle", 6, 8, 3)]
        [InlineData("Sphere", 2 + 3 * 6, 2 * 6 * 3, 3)] // 4 stacks of 6 slices: 3 rings, 2 caps and 2 bands
        [InlineData("Torus", 5 * 5, 2 * 5 * 5, 3)]
        [InlineData("Grid", 5 * 5, 2 * 5 * 4, 2)]       // 4 cells: 5 points a side
        [InlineData("Obb", 8, 12, 3)]
        public void PrimitiveDrawsItsVerticesThroughItsIndices(string kind, int vertices, int primitives, int perPrimitive)
        {
            GraphicsEngine g = Gfx.NewScene();
            uint id = nextId++;
            Vector3[] corners = new Vector3[8];
            // Bits 0, 1 and 2 of i give x, y and z, so these are the 8 corners of the unit cube;
            // only Obb uses them.
            for (int i = 0; i < 8; i++)
                corners[i] = new Vector3(i & 1, (i >> 1) & 1, i >> 2);
            switch (kind)
            {
                case "Rectangle3d FULL": g.addRectangle3d(id, Vector3.One, Vector3.Zero, 2, 3, 4, Color.Red, Rectangle3d.Mode.FULL); break;
                case "Rectangle3d FIL": g.addRectangle3d(id, Vector3.One, Vector3.Zero, 2, 3, 4, Color.Red, Rectangle3d.Mode.FIL); break;
                case "Triangle": g.AddTriangle(id, Vector3.Zero, Vector3.Zero, 2, 3, 1, Color.Red, Triangle.Mode.FULL); break;
                case "Sphere": g.AddSphere(id, Vector3.Zero, Vector3.Zero, 4, 6, 1, Color.Red); break;
                case "Torus": g.AddTorus(id, Vector3.Zero, Vector3.Zero, 3, 1, 5, Color.Red); break;
                case "Grid": g.AddGrid(Vector3.Zero, Vector3.Zero, 8, 4); break;
                case "Obb": g.addObb(id, corners, Vector3.Zero, Quaternion.Identity, Vector3.One, Color.Red); break;
            }
            // The scene is new, so the only node under the root is the added primitive.
            object mo = g.Manager.Root.Nodes[0].Mo;
            Type t = mo.GetType();

            int nVertices = (int)t.GetProperty("NVertices").GetValue(mo, null);
            int drawn = (int)(t.GetProperty("NFaces") ?? t.GetProperty("NPrimitives")).GetValue(mo, null);
            MethodInfo getIb = t.GetMethod("getIndexBuffer");
            IndexBuffer ib = (IndexBuffer)(getIb != null ? getIb.Invoke(mo, null) : t.GetProperty("IBuffer").GetValue(mo, null));
            int[] indices;
            // These three are read as 16-bit indices, the rest as 32-bit. Reading drawn times
            // perPrimitive of them covers exactly what the draw uses.
            if (mo is Rectangle3d || mo is Triangle || t.Name == "Grid")
            {
                short[] s = new short[drawn * perPrimitive];
                ib.GetData(s); // throws if the draw reaches past the buffer
                indices = s.Select(i => (int)i).ToArray();
            }
            else
            {
                indices = new int[drawn * perPrimitive];
                ib.GetData(indices);
            }
            int stride = mo is Sphere || mo is Torus ? VertexPositionNormalColor.SizeInBytes : VertexPositionColor.SizeInBytes;

            Assert.Equal(vertices, nVertices);
            Assert.True(((Primitive)mo).VertexB.SizeInBytes >= nVertices * stride);
            Assert.All(indices, i => Assert.InRange(i, 0, nVertices - 1));
            // Every vertex must be used by at least one index.
            Assert.Equal(Enumerable.Range(0, nVertices), indices.Distinct().OrderBy(i => i));
            int real = 0;
            // A primitive with a repeated index is degenerate and not counted. For Grid, 5 lines
            // of 4 segments in each direction give 2 * 5 * 4 = 40 real lines.
            for (int p = 0; p < drawn; p++)
                if (indices.Skip(p * perPrimitive).Take(perPrimitive).Distinct().Count() == perPrimitive)
                    real++;
            Assert.Equal(primitives, real);
        }
    }
}
