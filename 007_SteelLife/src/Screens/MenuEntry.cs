using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using SteelEngine;
using SteelEngine.Graphics;
using SteelEngine.Core;

using SteelLife.ScreenManagement;
using SteelLife.Menu;

namespace SteelLife.Screens
{
    public class MenuEntry : WindowComponent
    {
        // Text
        String text;

        /// Tracks a fading selection effect on the entry.
        /// The entries transition out of the selection effect when they are deselected.
        float selectionFade;

        // Accessors for text
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public MenuEntry(string text)
        : base(false)
        {
            this.text = text;
        }

        public override void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            // A full fade takes a quarter second whatever the frame rate.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }

        public override void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime)
        {
            // Get text color
            Color color = isSelected ? Color.Yellow : Color.White;

            // When selected, make it larger with a sinusoidal pulse
            double time = gameTime.TotalGameTime.TotalSeconds;
            // Ranges 0 to 2, so a fully selected entry pulses between 1.0 and 1.1 scale;
            // unselected entries stay at 1.
            float pulsate = (float)Math.Sin(time * 6) + 1;
            float scale = 1 + pulsate * 0.05f * selectionFade;

            // Update transparency color
            color = new Color(color.R, color.G, color.B, screen.TransitionAlpha);

            // Cache object
            ScreenManager screenManager = screen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont font = screenManager.Font;

            // The origin is half a line high, so position marks the vertical centre of the text.
            Vector2 origin = new Vector2(0, font.LineSpacing / 2);

            // Draw text
            spriteBatch.DrawString(font, text, position, color, 0,
                                    origin, scale, SpriteEffects.None, 0);
        }

        public virtual int GetHeight(MenuScreen screen)
        {
            return screen.ScreenManager.Font.LineSpacing;
        }
    
    }
}
