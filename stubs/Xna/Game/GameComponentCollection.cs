// Stand-in for XNA Framework 3.1: GameComponentCollection. A component added once the game
// has been initialized is initialized at once.
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework
{
    public sealed class GameComponentCollection : Collection<IGameComponent>
    {
        private readonly Game game;

        internal GameComponentCollection(Game game)
        {
            this.game = game;
        }

        protected override void InsertItem(int index, IGameComponent item)
        {
            base.InsertItem(index, item);
            if (game.IsInitialized)
                item.Initialize();
        }
    }
}
