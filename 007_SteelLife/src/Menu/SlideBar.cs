/*
 * Horizontal slider control for a menu. It holds a value from min to max that moves in step
 * increments. LoadContent builds the bar and selector overlays from texture files and positions
 * the selector. onLeft and onRight move the value, clamp it to the range, and call the delegate
 * only when it actually changed. The SelectorPos setter converts the value into a horizontal pixel
 * offset, and Draw centers the shorter of the two images vertically.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using SteelEngine;
using SteelEngine.Graphics;
using SteelEngine.Core;

using SteelLife.Screens;

namespace SteelLife.Menu
{
    /// <summary>
    /// Represent a control of variable value
    /// </summary>
    public class SlideBar : EditableWindowComponent
    {
        // Min and max value
        protected float min;
        protected float max;
        // Value's step
        protected float step;

        // Position of the slider
        protected float selectorPos;

        // Filenames
        protected string slideBarFilename;
        protected string selectorFilename;

        // The Selector
        protected OverlayContainer selector;
        // The bar
        protected OverlayContainer slideBar;

        // Delegate call on value update
        protected SlideBarDelegate onUpdate;

        /// <summary>
        /// The constructor sets the field directly while selector is still null, so the selector is
        /// not positioned until LoadContent.
        /// </summary>
        public SlideBar(float min, float max, float step, string slideBarFilename,
            string selectorFilename, SlideBarDelegate onUpdate) :
            base(false)
        {
            this.min = min;
            this.max = max;
            this.step = step;

            this.selectorFilename = selectorFilename;
            this.slideBarFilename = slideBarFilename;

            this.onUpdate = onUpdate;

            this.selectorPos = min;
        }

        public override void LoadContent(WindowComponent parent, Vector2 pos, WindowComponent.EAlignment align)
        {
            // Placed once the bar and selector exist, since Width and Height read them.
            base.LoadContent(parent, pos, WindowComponent.EAlignment.NONE);

            Texture2D texture = AssetManager.Load<Texture2D>(slideBarFilename);
            
            this.slideBar = new OverlayContainer(Vector2.Zero, texture.Width, texture.Height, texture, scale, Color.White);

            texture = AssetManager.Load<Texture2D>(selectorFilename);
            this.selector = new OverlayContainer(Vector2.Zero, texture.Width, texture.Height, texture, scale, Color.White);

            component.addChild(this.slideBar);
            component.addChild(this.selector);

            // Update position
            SelectorPos = selectorPos;
            // The SelectorPos assignment just above runs the setter again now that selector
            // exists, so the starting value finally gets its pixel offset.
            SetPosition(parent, pos, align);

 
        }

        public override void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime)
        {
            base.Draw(screen, position, isSelected, gameTime);

            float selectorOffset = 0.0f;
            float barOffset = 0.0f;

            // Centers the shorter image vertically. For a bar 10 high and a selector 30 high,
            // barOffset is 10 and the selector stays at 0.
            if (slideBar.Height > selector.Height)
                selectorOffset = (slideBar.Height - selector.Height) / 2.0f;
            else
                barOffset = (selector.Height - slideBar.Height) / 2.0f;


            selector.Position = new Vector2(selector.Position.X, selectorOffset * selector.Scale.Y);
            slideBar.Position = new Vector2(slideBar.Position.X, barOffset * slideBar.Scale.Y);
        }

        public override void onLeft()
        {
            float previousPos = SelectorPos;
            SelectorPos = Math.Max(selectorPos - step, min);

            // The delegate fires only on a real change. At min, a left press leaves the value
            // unchanged and sends nothing; for example, 0.3 with a step of 0.5 clamps to 0 and
            // fires, and the next press does not.
            if(Math.Abs(previousPos - SelectorPos) > float.Epsilon)
                 onUpdate(selectorPos);
        }
        
        public override void onRight()
        {
            float previousPos = SelectorPos;
            SelectorPos = Math.Min(selectorPos + step, max);

            if (Math.Abs(previousPos - SelectorPos) > float.Epsilon)
                 onUpdate(selectorPos);
        }

        public override float Width
        {
            // Only the bar's width counts, so at min or max the selector overhangs the ends by
            // half its own width.
            get { return slideBar.Width; }
        }

        public override float Height
        {
            get { return Math.Max(slideBar.Height, selector.Height); }
        }
        
        public float SelectorPos
        {
            get { return selectorPos; }
            set
            {
                selectorPos = value;

                if(selector == null)
                    return;
            
                // Example: min 0, max 10, bar 200 wide, selector 20 wide, value 5 gives 5 * 200 /
                // 10 - 10 = 90, which is then scaled by Scale.X. The range must not be empty: when
                // max equals min, the division gives NaN or infinity.
                float offset = ((selectorPos - min) * slideBar.Width / (max - min)) -(selector.Width / 2.0f) ;
                selector.Position = new Vector2(offset * selector.Scale.X, selector.Position.Y);
            }
        }
    }
}
