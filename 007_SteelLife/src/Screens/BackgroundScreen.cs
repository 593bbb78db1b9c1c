/*
 * Full-screen background that lives beneath other screens. It stretches one texture over the
 * viewport and fades it with the screen's transition alpha. It always reports itself as uncovered
 * to the base update.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using SteelEngine;
using SteelEngine.Graphics;
using SteelEngine.Core;

using SteelLife.ScreenManagement;

namespace SteelLife.Screens
{
    class BackgroundScreen : GameScreen
    {
        #region Attributs

        ContentManager content;

        Texture2D backgroundTexture;

        #endregion

        #region Initialization

        public BackgroundScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            // The content manager is created only when null, so loading again reuses it. The
            // texture itself comes through AssetManager.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            // Load texture
            backgroundTexture = AssetManager.Load<Texture2D>("Interface/Texture/background");
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        #endregion

        #region Methods

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passing false for coveredByOtherScreen makes the base class treat this screen as
            // uncovered even while menus are drawn on top of it.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            // The alpha is used for all three color channels. With blending off, the texture is
            // drawn opaque, so the fade darkens it toward black instead of making it transparent.
            byte fade = TransitionAlpha;

            spriteBatch.Begin(SpriteBlendMode.None);

            spriteBatch.Draw(backgroundTexture, fullscreen,
                             new Color(fade, fade, fade));

            spriteBatch.End();
        }

        #endregion
    }
}
