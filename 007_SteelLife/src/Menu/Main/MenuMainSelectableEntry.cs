/*
 * Draws a main-menu entry each frame by showing only the image that matches its selection state
 * and placing it at the given position scaled by minScale.
 */
using Microsoft.Xna.Framework;
using SteelEngine.Graphics;
using SteelLife.Screens;

namespace SteelLife.Menu.Main {
    public class MenuMainSelectableEntry : SelectableEntry {
        public MenuMainSelectableEntry(string inactiveImgFilename, string activeImgFilename)
            : base(inactiveImgFilename, activeImgFilename) {

        }

        public override void LoadContent(WindowComponent parent, Vector2 pos, WindowComponent.EAlignment align) {
            base.LoadContent(parent, pos, align);
        }

        public override void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime) {
            OverlayContainer image = isSelected ? activeImg : inactiveImg;
            activeImg.IsVisible = isSelected;
            inactiveImg.IsVisible = !isSelected;
            // Only the selected image is centred on the position; a 200x80 image at (400,300)
            // moves to (300,260).
            if (isSelected) {
                position.X = position.X - image.Width/2f;
                position.Y = position.Y - image.Height/2f;
            }

            // Scaling is applied after centring, so the centring offset is scaled too.
            image.Position = position*minScale;
        }
    }
}
