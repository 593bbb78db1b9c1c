/*
 * A menu entry with an active and an inactive image, each centered on the other, of which Draw
 * shows only one depending on isSelected. Width and Height are the larger of the two images, so
 * they are valid only after LoadContent.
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
using SteelEngine;
using SteelEngine.Graphics;
#endregion

#region SteelLife
using SteelLife.Screens;
using SteelLife.HUD;
#endregion


namespace SteelLife.Menu
{
    public class SelectableEntry : WindowComponent
    {        
        #region Attributs

        protected OverlayContainer activeImg;
        protected OverlayContainer inactiveImg;

        protected string inactiveImgFilename;
        protected string activeImgFilename;
        #endregion

        public SelectableEntry(string inactiveImgFilename, string activeImgFilename) : base(false)
        {
            this.inactiveImgFilename = inactiveImgFilename;
            this.activeImgFilename = activeImgFilename;
        }  

        public override float Width
        {
            get {
                return Math.Max(activeImg.Width, inactiveImg.Width);
            }
        }

        public override float Height
        {
            get {
                return Math.Max(activeImg.Height, inactiveImg.Height);
            }
        }

        public override void LoadContent(WindowComponent parent, Vector2 pos, EAlignment align)
        {

            // on ne se soucie pas de la position du SelectableEntry pour afficher activeImg et inactiveImg
            base.LoadContent(parent, pos, WindowComponent.EAlignment.NONE);

            // on ajoute activeImg au SelectableEntry
            Texture2D activeTex = AssetManager.Load<Texture2D>(this.activeImgFilename);
            // Each image takes its texture's size minus correction, drawn at MinScale.
            activeImg = new OverlayContainer(Vector2.Zero,
                          activeTex.Width - correction, activeTex.Height - correction, activeTex, new Vector2(MinScale), Color.White);
            // Hidden at first so the entry starts out unselected.
            activeImg.IsVisible = false;

            // on ajoute inactiveImg au SelectableEntry            
            Texture2D inactiveTex = AssetManager.Load<Texture2D>(this.inactiveImgFilename);
            inactiveImg = new OverlayContainer(Vector2.Zero,
                inactiveTex.Width - correction, inactiveTex.Height - correction, inactiveTex, new Vector2(MinScale), Color.White);

            // pour définir la position des deux images
            Vector2 offsetActive = Vector2.Zero;
            Vector2 offsetInactive = Vector2.Zero;
            
            // Example: an active image 200 wide and an inactive one 160 wide give the inactive
            // image an X offset of 20 while the active one stays at 0; equal sizes give both an
            // offset of 0.
            if (activeImg.Width > inactiveImg.Width)
                offsetInactive.X = (activeImg.Width - inactiveImg.Width) / 2;
            else
                offsetActive.X = (inactiveImg.Width - activeImg.Width) / 2;

            if (activeImg.Height > inactiveImg.Height)
                offsetInactive.Y = (activeImg.Height - inactiveImg.Height) / 2;
            else
                offsetActive.Y = (inactiveImg.Height - activeImg.Height) / 2;

            // Offsets are multiplied by scale before use.
            activeImg.Position = offsetActive * scale;
            inactiveImg.Position = offsetInactive * scale;
                    
            // Both images become children; Draw only flips their visibility.
            component.addChild(activeImg);
            component.addChild(inactiveImg);
        }

        

        public override void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime)
        {
            base.Draw(screen, position, isSelected, gameTime);

            // Set after base.Draw, so exactly one image is visible after each Draw.
            activeImg.IsVisible = isSelected;
            inactiveImg.IsVisible = !isSelected;
        }
    }
}
