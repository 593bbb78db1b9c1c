using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SteelEngine;
using SteelEngine.Core;
using SteelEngine.Graphics;
using SteelLife.Screens;


namespace SteelLife.Menu.UI
{
    /// <summary>
    /// Permet de gérer du texte comme composant.
    /// </summary>
    public class TextComponent : WindowComponent
    {
        string fontName;
        string txt;
        int fontSize;
        Color color;

        /// <summary>
        /// Créer un nouveau composant text.
        /// </summary>
        /// <param name="txt">Texte à afficher</param>
        /// <param name="fontName">Nom de la police d'écriture</param>
        /// <param name="fontSize">Taille de la police d'écriture</param>
        public TextComponent(string txt, string fontName, int fontSize, Color color)
            : base(false, "blank")
        {
            // The base is not stretchable, so the text's overlay scales uniformly by minScale and
            // keeps its proportions.
            this.txt = txt;
            this.fontName = fontName;
            this.fontSize = fontSize;
            this.color = color;
        }

        /// <summary>
        /// Chargement des éléments graphiques en rapport avec cette image.
        /// </summary>
        public override void LoadContent(WindowComponent parent, Vector2 pos, EAlignment align)
        {
            base.LoadContent(parent, pos, align);

            // The text is attached after base.LoadContent because the overlay it goes into is
            // created there.
            component.AddText(AssetManager.ContentManager, fontName,
                                txt, pos, color);
        }

        /// <summary>
        /// Affichage graphique
        /// </summary>
        public override void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime)
        {
            base.Draw(screen, position, isSelected, gameTime);

            // The text shows only while its entry is selected and is hidden otherwise.
            component.IsVisible = isSelected;
        }
    }
}
