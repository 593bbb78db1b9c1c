// Stand-in for XNA Framework 3.1: Song (only named as a kind of asset; none is loaded).
namespace Microsoft.Xna.Framework.Media
{
    public class Song
    {
    }
}
