// Stand-in for XNA Framework 3.1: GameComponent, updated by its Game every frame.
namespace Microsoft.Xna.Framework
{
    public class GameComponent : IGameComponent
    {
        public GameComponent(Game game)
        {
            Game = game;
        }

        public Game Game { get; private set; }

        public virtual void Initialize()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }
    }
}
