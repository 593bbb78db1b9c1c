/*
 * A GameScreen whose load, unload, update, input and draw overrides all have empty bodies. None of
 * them call the base versions, so the screen adds no behaviour of its own.
 */
using Microsoft.Xna.Framework;
using SteelEngine.Core;
using SteelEngine.Graphics;
using SteelLife.ScreenManagement;

namespace SteelLife.Screens
{
    class MultipleCollisionDemoScreen: GameScreen
    {
        public override void LoadContent()
        {
        }

        public override void UnloadContent()
        {
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
        }

        public override void HandleInput(InputState input)
        {
        }

        public override void Draw(GameTime gameTime)
        {
        }
    }
}
