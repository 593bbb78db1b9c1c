// Stand-in for XNA Framework 3.1: VertexPositionColor (16 bytes: position, packed colour).
namespace Microsoft.Xna.Framework.Graphics
{
    public struct VertexPositionColor
    {
        public Vector3 Position;
        public Color Color;

        public static readonly int SizeInBytes = 16;

        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0)
        };

        public VertexPositionColor(Vector3 position, Color color)
        {
            Position = position;
            Color = color;
        }
    }
}
