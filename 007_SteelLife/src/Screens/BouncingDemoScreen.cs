/*
 * A GameScreen whose constructor and its load, unload, update, input and draw overrides are all
 * empty, so adding it to the screen manager loads nothing, draws nothing and responds to no input
 * on its own.
 */
#region SteelLife
using SteelLife.ScreenManagement;
#endregion

#region SteelEngine
using SteelEngine.Core;
using SteelEngine.Graphics;
using SteelEngine.Physics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

#region Namespaces
using Microsoft.Xna.Framework.Audio;
#endregion

namespace SteelLife.Screens
{
    class BouncingDemoScreen : GameScreen
    {
        public BouncingDemoScreen()
        {
        }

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
