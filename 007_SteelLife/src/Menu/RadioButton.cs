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
#endregion


namespace SteelLife.Menu
{
	public class RadioButton : WindowComponent
	{       
		#region Attributs
		
		protected SelectableEntry bullet;

        /// <summary>
        /// Gap between the bullet and the label, before scaling.
        /// </summary>
        protected float hSpace = 5;

		protected string labelFilename;
		protected WindowComponent label;

		public RadioButtonDelegate onActivation;
		#endregion

		public RadioButton
			(SelectableEntry bullet, 
			 string labelFilename, 
			 RadioButtonDelegate onActivation
			) : base(false)
		{
			this.bullet = bullet;
			this.labelFilename = labelFilename;
			this.onActivation = onActivation;
		}

        /// <summary>
        /// Only valid after LoadContent, because the label is created there.
        /// </summary>
        public override float Width
        {
            get
            {
                return bullet.Width + hSpace + label.Width;
            }
        }

        public override float Height
        {
            get
            {
                return Math.Max(label.Height, bullet.Height);
            }
        }

		public override void LoadContent(WindowComponent parent, Vector2 pos, EAlignment align)
		{
			// on ne se soucie pas de la position du RadioButton pour afficher le Bullet et label
            base.LoadContent(parent, pos, align);
			
			// on ajoute le Bullet au RadioButon
			bullet.LoadContent(this, Vector2.Zero, EAlignment.NONE);

			// on ajoute le label au RadioButon
			label = new WindowComponent(false, labelFilename);
			label.LoadContent(this, Vector2.Zero, EAlignment.NONE);

            // Places the label right of the bullet plus the gap, centred vertically on the bullet.
            // For example, a bullet 20 tall and a label 10 tall give an offset of 5, times
            // Scale.Y.
            label.Position = new Vector2((bullet.Width + hSpace) * label.Scale.X, (bullet.Height - label.Height) / 2 * label.Scale.Y);
		}

        public override void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime)
		{
			// on affiche le RadioButton sous la forme désirée
			// on n'affiche pas le label car il a déjà un composant attitré
			base.Draw(screen, position, isSelected, gameTime);

			// on affiche le bullet
            bullet.Draw(screen, Vector2.Zero, isSelected, gameTime);
		}
	}
}
