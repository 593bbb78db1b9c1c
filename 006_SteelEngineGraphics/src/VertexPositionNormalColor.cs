/*
 * Defines one vertex holding a position, a normal and a packed color, plus the vertex element
 * table that tells XNA where each field sits in the 28-byte layout.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SteelEngine.Graphics
{
    public struct VertexPositionNormalColor
    {
        /// <summary>
        /// This is 12 bytes of position, 12 of normal and 4 of color, and it must agree with the
        /// offsets below.
        /// </summary>
        public const int SizeInBytes = 28;

        public Vector3 Position;
        public Vector3 Normal;
        public Color color;

        public VertexPositionNormalColor(Vector3 position, Vector3 normal, Color parColor)
        {
            Position = position;
            Normal = normal;
            color = parColor;
        }

        public static readonly VertexElement[] VertexElements;

        static VertexPositionNormalColor()
        {
            // Offsets 0, 12 and 24 follow the order in which the fields are declared, and all
            // three elements are in stream 0.
            VertexElements = new VertexElement[]
            {
                new VertexElement(0, 0, VertexElementFormat.Vector3,
                    VertexElementMethod.Default, VertexElementUsage.Position, 0),
                new VertexElement(0, sizeof(float) * 3, VertexElementFormat.Vector3,
                    VertexElementMethod.Default, VertexElementUsage.Normal, 0),
               new VertexElement(0, sizeof(float) * 3 + sizeof(float) * 3 ,
               VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0),
            };
        }
    }
}
