// Stand-in for XNA Framework 3.1: IGameComponent, what Game.Components holds.
namespace Microsoft.Xna.Framework
{
    public interface IGameComponent
    {
        void Initialize();
    }
}
