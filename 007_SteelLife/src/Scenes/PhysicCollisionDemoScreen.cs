/*
 * A GameScreen whose constructor and overrides are all empty: it loads nothing, ignores input and
 * draws nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SteelEngine;
using SteelEngine.Core;
using SteelEngine.Graphics;
using SteelEngine.Physics;
using SteelLife.ScreenManagement;

namespace SteelLife.Scenes
{
    class PhysicCollisionDemoScreen : GameScreen
    {
        public PhysicCollisionDemoScreen()
        {

        }

        public override void LoadContent()
        {

        }

        /// <summary>
        /// Because base.Update is not called here, GameScreen's own update logic never runs for
        /// this screen.
        /// </summary>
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
