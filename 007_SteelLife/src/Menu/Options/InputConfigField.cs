/*
 * A menu text field. LoadContent sizes its overlay from a base of 542 by 89 scaled by MinScale and
 * adds one black text. Draw moves the overlay and its texts to the given position and colors the
 * text indigo when selected. SetText replaces that first text.
 */
#region System
#endregion

#region XNA Framework
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

#region SteelEngine
using SteelEngine;
using SteelEngine.Core;
using SteelEngine.Graphics;
#endregion

#region SteelLife
using SteelLife.Screens;
#endregion

namespace SteelLife.Menu.Options
{
    /// <summary>
    /// Single text field. Its width and height are those of its own overlay, set in LoadContent.
    /// </summary>
    public class InputConfigField : WindowComponent
    {
        #region Attributes
        
        protected string text;
        protected InputConfigFieldDelegate onActivated;

        protected uint backgrdID;
        protected string value = "";
        #endregion

        public InputConfigField(string text, InputConfigFieldDelegate onActivated) : base(false)
        {
            this.text = text;
            this.onActivated = onActivated;
        }

        public override float Width
        {
            get
            {
                // The field's own overlay, already sized by MinScale in LoadContent.
                return component.Width;
            }            
        }

        public override float Height
        {
            get
            {
                return component.Height;
            }
        }

        public override void LoadContent(WindowComponent parent, Vector2 pos, EAlignment align)
        {
            // The requested position and alignment are ignored; the field is placed at zero and
            // positioned by Draw instead.
            base.LoadContent(parent, Vector2.Zero, EAlignment.NONE);

            // With MinScale 0.5 the field is 271 by 44.5.
            component.Width = 542 * MinScale;
            component.Height = 89 * MinScale;

            component.AddText(AssetManager.ContentManager, "Interface/Font/menufont", text, Vector2.Zero, Color.Black);
        }

        public override void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime)
        {
            component.Position = position;

            // Each text is moved to the overlay's own position, so all texts share its top-left
            // corner.
            foreach (OverlayContainer.TextOverlay text in component.Texts)
            {
                text.Position = position;
                if (isSelected)
                    text.Color = Color.Indigo;
                else
                    text.Color = Color.Black;
            }
        }

        public void SetText(string newText)
        {
            // Before LoadContent there is no text, so SetText does nothing.
            if (component.Texts.Count == 0)
                return;

            component.Texts[0].Text = newText;
        }
    }
}
