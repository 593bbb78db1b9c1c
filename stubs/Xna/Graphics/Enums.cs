// Stand-in for XNA Framework 3.1: the graphics enumerations the game names.
namespace Microsoft.Xna.Framework.Graphics
{
    public enum PrimitiveType
    {
        PointList = 1,
        LineList,
        LineStrip,
        TriangleList,
        TriangleStrip,
        TriangleFan
    }

    /// <summary>
    /// XNA 3.1 also has saturated-alpha, both-source-alpha and blend-factor members, which are
    /// absent here.
    /// </summary>
    public enum Blend
    {
        Zero = 1,
        One,
        SourceColor,
        InverseSourceColor,
        SourceAlpha,
        InverseSourceAlpha,
        DestinationAlpha,
        InverseDestinationAlpha,
        DestinationColor,
        InverseDestinationColor
    }

    public enum BlendFunction
    {
        Add = 1,
        Subtract,
        ReverseSubtract,
        Min,
        Max
    }

    public enum CullMode
    {
        None = 1,
        CullClockwiseFace,
        CullCounterClockwiseFace
    }

    public enum CompareFunction
    {
        Never = 1,
        Less,
        Equal,
        LessEqual,
        Greater,
        NotEqual,
        GreaterEqual,
        Always
    }

    public enum FillMode
    {
        Point = 1,
        WireFrame,
        Solid
    }

    /// <summary>
    /// Only two of XNA's many surface formats.
    /// </summary>
    public enum SurfaceFormat
    {
        Color = 1,
        Single
    }

    public enum BufferUsage
    {
        None = 0,
        WriteOnly = 8
    }

    public enum TextureAddressMode
    {
        Wrap = 1,
        Mirror,
        Clamp,
        Border
    }

    public enum SpriteBlendMode
    {
        None,
        AlphaBlend,
        Additive
    }

    public enum SpriteSortMode
    {
        Deferred,
        Immediate,
        Texture,
        BackToFront,
        FrontToBack
    }

    public enum SaveStateMode
    {
        None,
        SaveState
    }

    public enum SpriteEffects
    {
        None = 0,
        FlipHorizontally = 1,
        FlipVertically = 256
    }
}
