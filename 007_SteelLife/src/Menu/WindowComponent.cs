/*
 * Wraps one OverlayContainer as a menu element whose size and position follow either the render
 * buffer or a parent element. LoadContent loads the texture, derives a scale from the buffer size
 * or the parent, builds the container and places it. It then registers the container either as a
 * top-level interface keyed by the element's id or as a child of the parent's container. Width,
 * Height, Position, Children and MixedColor all go through that container, so they can be used
 * only after LoadContent. Terminate later removes the children and the top-level registration.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SteelEngine;
using SteelEngine.Core;
using SteelLife.ScreenManagement;
using SteelEngine.Graphics;
using SteelLife.Screens;

namespace SteelLife.Menu
{
    /// <summary>
    /// Permet de gérer un élément graphique lié à un menu. Les Images enfants sont positionné
    /// par rapport à l'image parent. Permet d'aligner positionner les elements.
    /// Ces positions sont en pourcentage.
    /// </summary>
    public class WindowComponent
    {
        /// <summary>
        /// CENTER_H centres on the X axis, CENTER_V on the Y axis and CENTER on both; NONE keeps
        /// the scaled position passed to SetPosition.
        /// </summary>
        public enum EAlignment
        {
            CENTER_H,
            CENTER_V,
            CENTER,
            NONE
        }

        /// <summary>
        /// Its string form is the key under which an element without a parent is added to and
        /// removed from the graphics engine's interfaces.
        /// </summary>
        protected uint id = IDGenerator.GenerateID();

        protected OverlayContainer component;
        protected string componentImgFilename;
        /// <summary>
        /// The smaller of the two axis scales. Non-stretchable elements use it on both axes so
        /// their texture keeps its aspect ratio.
        /// </summary>
        protected float minScale;
        protected Vector2 scale; 
        protected bool isStretchable;

        protected float correction = 0.002f;

        public WindowComponent(bool isStretchable)
            : this(isStretchable, "blank")
        {
        }

        public WindowComponent(bool isStretchable, string componentImgFilename)
        {
            this.isStretchable = isStretchable;
            this.componentImgFilename = componentImgFilename;
        }

        /// <summary>
        /// Permet de décharger cet objet. Efface aussi tous les éléments enfant
        /// que chaque Wndcmp ont. 
        /// </summary>
        public void Terminate()
        {
            var interfaces = GraphicsEngine.GetInstance().Manager.Interfaces;

            //--- version pas recursive, mais parcourt toute la liste d'OC
            for (int i = Children.Count; i > 0; i--)
            {
                // Walks the children from the end so that deleting one does not shift the indices
                // still to be visited. Only children that are also registered as interfaces are
                // deleted.
                if (interfaces.ContainsValue(Children[i - 1]))
                {
                    component.deleteChild(Children[i-1]);
                }
            }

            // Removes this element's own entry, which exists only when it was loaded without a
            // parent.
            if (interfaces.ContainsKey(id.ToString()))
                interfaces.Remove(id.ToString());
        }

        public virtual float Width 
        {
            set
            {
                component.Width = value;
            }

            get 
            {
                // Reports the scaled size, while the setter stores the unscaled one. A 200-pixel
                // texture reads as 800 when stretchable with scale.X 4, or as 450 when not
                // stretchable with minScale 2.25.
                return component.Width * ( isStretchable ? scale.X : minScale );
            }
        }

        public virtual float Height
        {
            set
            {
                component.Height = value;
            }

            get 
            {
                return component.Height * ( isStretchable ? scale.Y : minScale); 
            }
        }

        public Vector2 Position
        {
            set 
            {
                component.Position = value;
            }

            get
            {
                return component.Position;
            }
        }

        /// <summary>
        /// Invoked when this entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;


        /// <summary>
        /// Method for raising the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            // Selected is null when nothing has subscribed. MenuScreen calls this method on the
            // highlighted entry when the menu is selected.
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }

        public virtual void LoadContent(WindowComponent parent, Vector2 pos, EAlignment align)
        {
            // The scale must be computed before the container is built because it is passed into
            // it. Positioning comes after because SetPosition writes to the container and reads
            // Width and Height from it.
            Texture2D texture = AssetManager.Load<Texture2D>(componentImgFilename);

            //--- Calcul du scale pour les différents élément du menu, en fonction du type d'élément
            SetScale(parent, texture);

            //--- Créer l'élément OverlayContainer
            component = new OverlayContainer(pos, texture.Width,
                                            texture.Height,
                                            texture,
                                            scale,
                                            Color.White);

            //--- Calcul et positionnement de l'élément par rapport à son parent, en fonction du type d'élément
            SetPosition(parent, pos, align);

            //--- Chargement de l'élément
            if(parent == null)
            {
                GraphicsEngine.GetInstance().AddInterface(
                    id.ToString(), component);
            }
            else
            {
                parent.component.addChild(component);
            }
        }

        /// <summary>
        /// Calcul du vecteur scale en fonction du type d'élément et de son parent parent
        /// </summary>
        /// <param name="parent">Objet parent</param>
        /// <param name="tex">Texture de l'élément</param>
        protected void SetScale(WindowComponent parent, Texture2D tex)
        {
            float screenWidth = GraphicsEngine.GetInstance().Renderer.BufferWidth;
            float screenHeight = GraphicsEngine.GetInstance().Renderer.BufferHeight;

            if (parent == null)
            {
                // Root example: a 1280x720 buffer and a 640x480 texture give scale (2, 1.5) and
                // minScale 1.5, so the texture fills the buffer when stretched.
                scale = new Vector2(screenWidth / tex.Width,
                                    screenHeight / tex.Height);

                minScale = Math.Min(scale.X,
                                            scale.Y);
            }
            else
            {
                // A stretchable child copies the parent's per-axis scale, a fixed one gets the
                // parent's minScale on both axes, and every child inherits the parent's minScale.
                scale = new Vector2(isStretchable ? parent.scale.X : parent.minScale,
                                    isStretchable ? parent.scale.Y : parent.minScale);

                minScale = parent.minScale;
            }
        }

        public void SetPosition(WindowComponent parent, Vector2 pos, EAlignment align)
        {
            if(parent == null)
            {
                component.Position = pos;
            }
            else
            {
                Vector2 p = new Vector2();

                // Child positions are multiplied by this element's scale before any centring.
                p.X = (pos.X) * scale.X;
                p.Y = (pos.Y) * scale.Y;

                if(align == EAlignment.CENTER_H || align == EAlignment.CENTER)
                {
                    // Centring replaces that axis: a parent 1280 wide and an element 400 wide give
                    // X = 440.
                    p.X = (parent.Width - Width) / 2.0f;
                }

                if (align == EAlignment.CENTER_V || align == EAlignment.CENTER)
                {
                    p.Y = (parent.Height - Height) / 2.0f;
                }

                component.Position = p;
            }
        }

        public virtual Vector2 Scale
        {
            set
            {
                scale = value;
            }

            get
            {
                return isStretchable ? scale : new Vector2(minScale);
            }
        }

        public virtual List<OverlayContainer> Children
        {
            get
            {
                return component.Childs;
            }
        }

        public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
        }

        public virtual void Draw(MenuScreen screen, Vector2 position, bool isSelected,
                                GameTime gameTime)
        {
            // Re-applies the given position each frame, scaled by the same factor the size uses.
            if (isStretchable)
                component.Position = position * scale;
            else
                component.Position = position * minScale;
        }

        public uint Id
        {
            get
            {
                return id;
            }
        }


        public float MinScale
        {
            get
            {
                return minScale;
            }
            set
            {
                minScale = value;
            }
        }

        public Color MixedColor
        {
            set
            {
                component.MixedColor = value;
            }

            get
            {
                return component.MixedColor;
            }
        }
    }
}
