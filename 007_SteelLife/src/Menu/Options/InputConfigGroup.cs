/*
 * Pairs a keyboard field and a gamepad field side by side as one menu row. Width is the sum of the
 * two field widths and Height the larger of the two. LoadContent loads both fields as children at
 * zero before positioning the group, and Draw places the keyboard field at the group's origin with
 * the gamepad field to its right. The properties allow swapping a field, but a field set after
 * LoadContent has not been loaded by this group.
 */
#region System
using System;
using System.Linq;
#endregion

#region XNA Framework
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

#region SteelEngine
using SteelEngine.Graphics;
#endregion

#region SteelLife
using SteelLife.Screens;
#endregion

namespace SteelLife.Menu.Options
{
    public class InputConfigGroup : WindowComponent
    {
        #region Attributes
        
        private InputConfigField gamepadField;
        private InputConfigField keyboardField;

        protected InputConfigGroupDelegate onActivated;
        #endregion

        public InputConfigGroup(InputConfigField keyboardField, InputConfigField gamepadField) : base(false)
        {
            this.keyboardField = keyboardField;
            this.gamepadField = gamepadField;
        }

        public override float Width
        {
            get
            {
                // With both fields 542 wide at MinScale 1, the group is 1084 wide.
                return gamepadField.Width + keyboardField.Width;
            }
        }

        public override float Height
        {
            get
            {
                return Math.Max(gamepadField.Height, keyboardField.Height);
            }
        }

        public InputConfigField GamepadField
        {
            get
            {
                return gamepadField;
            }
            set
            {
                gamepadField = value;
            }
        }

        public InputConfigField KeyboardField
        {
            get
            {
                return keyboardField;
            }
            set
            {
                keyboardField = value;
            }
        }

        public override void LoadContent(WindowComponent parent, Vector2 pos, EAlignment align)
        {
            // Placed once the fields are loaded, since Width and Height read them.
            base.LoadContent(parent, pos, EAlignment.NONE);

            // Both fields must be loaded before SetPosition, since their overlays supply the
            // group's size.
            keyboardField.LoadContent(this, Vector2.Zero, EAlignment.NONE);
            gamepadField.LoadContent(this, Vector2.Zero, EAlignment.NONE);
            SetPosition(parent, pos, align);
        }


        public override void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime)
        {
            component.Position = position;
            keyboardField.Draw(screen, Vector2.Zero, isSelected, gameTime);
            // At scale 1 the keyboard field spans 0 to 542 and the gamepad field starts at 550,
            // leaving an 8-unit gap.
            gamepadField.Draw(screen, new Vector2(550 * scale.X, 0), isSelected, gameTime);
        }
    }
}
