// Stand-in for XNA Framework 3.1 (content reading): a Model from a Wavefront .obj file. Only its
// v and f lines are read; the model has one root bone and one mesh of one part with a
// BasicEffect. One vertex per v line, 32 bytes: Position (Vector3, offset 0), Normal (Vector3,
// offset 12, the average of the normals of the faces around it), TextureCoordinate (Vector2,
// offset 24, zero). Faces are cut into triangles around their first corner; indices are ints.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    internal static class ObjReader
    {
        private struct Vertex
        {
            public Vector3 Position;
            public Vector3 Normal;
            public Vector2 TextureCoordinate;
        }

        private const int Stride = 32;

        private static readonly VertexElement[] Elements = new VertexElement[]
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
            new VertexElement(0, 24, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0)
        };

        public static Model Read(string path)
        {
            List<Vertex> vertices = new List<Vertex>();
            List<int> indices = new List<int>();

            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0)
                    continue;
                if (parts[0] == "v")
                {
                    Vertex vertex = new Vertex();
                    vertex.Position = new Vector3(Number(parts[1]), Number(parts[2]), Number(parts[3]));
                    vertices.Add(vertex);
                }
                else if (parts[0] == "f")
                {
                    // "7", "7/1" or "7/1/3": the vertex index comes first and counts from 1.
                    for (int i = 2; i + 1 < parts.Length; i++)
                    {
                        indices.Add(Corner(parts[1]));
                        indices.Add(Corner(parts[i]));
                        indices.Add(Corner(parts[i + 1]));
                    }
                }
            }

            Vertex[] data = vertices.ToArray();
            for (int i = 0; i + 2 < indices.Count; i += 3)
            {
                Vector3 a = data[indices[i]].Position, b = data[indices[i + 1]].Position, c = data[indices[i + 2]].Position;
                Vector3 normal = Vector3.Cross(b - a, c - a);
                data[indices[i]].Normal += normal;
                data[indices[i + 1]].Normal += normal;
                data[indices[i + 2]].Normal += normal;
            }
            for (int i = 0; i < data.Length; i++)
                if (data[i].Normal.LengthSquared() > 0)
                    data[i].Normal.Normalize();

            VertexBuffer vertexBuffer = new VertexBuffer(null, data.Length * Stride, BufferUsage.None);
            vertexBuffer.SetData(data);
            IndexBuffer indexBuffer = new IndexBuffer(null, typeof(int), indices.Count, BufferUsage.None);
            indexBuffer.SetData(indices.ToArray());

            ModelMeshPart part = new ModelMeshPart();
            part.NumVertices = data.Length;
            part.PrimitiveCount = indices.Count / 3;
            part.VertexStride = Stride;
            part.VertexDeclaration = new VertexDeclaration(null, Elements);
            part.Effect = new BasicEffect(null, null);

            ModelBone root = new ModelBone(0, null, Matrix.Identity);
            ModelMesh mesh = new ModelMesh(root, vertexBuffer, indexBuffer, Bounds(data), new ModelMeshPart[] { part });
            return new Model(new ModelBone[] { root }, new ModelMesh[] { mesh });
        }

        private static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        private static int Corner(string text)
        {
            return int.Parse(text.Split('/')[0], CultureInfo.InvariantCulture) - 1;
        }

        /// <summary>
        /// The sphere around the centre of the vertices' box that holds every vertex.
        /// </summary>
        private static BoundingSphere Bounds(Vertex[] data)
        {
            if (data.Length == 0)
                return new BoundingSphere(Vector3.Zero, 0);
            Vector3 min = data[0].Position, max = data[0].Position;
            foreach (Vertex vertex in data)
            {
                min = new Vector3(Math.Min(min.X, vertex.Position.X), Math.Min(min.Y, vertex.Position.Y), Math.Min(min.Z, vertex.Position.Z));
                max = new Vector3(Math.Max(max.X, vertex.Position.X), Math.Max(max.Y, vertex.Position.Y), Math.Max(max.Z, vertex.Position.Z));
            }
            Vector3 center = (min + max) / 2;
            float radius = 0;
            foreach (Vertex vertex in data)
                radius = Math.Max(radius, Vector3.Distance(center, vertex.Position));
            return new BoundingSphere(center, radius);
        }
    }
}
