// Stand-in for XNA Framework 3.1: VertexElement (with its stream and method) and its enumerations.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Holds only five of XNA's formats besides Unused, with none such as Byte4 or Short2, so Size
    /// knows only these.
    /// </summary>
    public enum VertexElementFormat
    {
        Single,
        Vector2,
        Vector3,
        Vector4,
        Color,
        Unused = 17
    }

    public enum VertexElementMethod
    {
        Default
    }

    public enum VertexElementUsage
    {
        Position,
        BlendWeight,
        BlendIndices,
        Normal,
        PointSize,
        TextureCoordinate,
        Tangent,
        Binormal,
        TessellateFactor,
        Color = 10,
        Fog,
        Depth,
        Sample
    }

    public struct VertexElement
    {
        public VertexElement(short stream, short offset, VertexElementFormat elementFormat, VertexElementMethod elementMethod, VertexElementUsage elementUsage, byte usageIndex)
            : this()
        {
            Stream = stream;
            Offset = offset;
            VertexElementFormat = elementFormat;
            VertexElementMethod = elementMethod;
            VertexElementUsage = elementUsage;
            UsageIndex = usageIndex;
        }

        public short Stream { get; private set; }
        public short Offset { get; private set; }
        public VertexElementFormat VertexElementFormat { get; private set; }
        public VertexElementMethod VertexElementMethod { get; private set; }
        public VertexElementUsage VertexElementUsage { get; private set; }
        public byte UsageIndex { get; private set; }

        /// <summary>
        /// Size in bytes of one element of this format.
        /// </summary>
        internal int Size
        {
            get
            {
                switch (VertexElementFormat)
                {
                    case VertexElementFormat.Single: return 4;
                    case VertexElementFormat.Vector2: return 8;
                    case VertexElementFormat.Vector3: return 12;
                    case VertexElementFormat.Vector4: return 16;
                    case VertexElementFormat.Color: return 4;
                    default: return 0;
                }
            }
        }
    }
}
