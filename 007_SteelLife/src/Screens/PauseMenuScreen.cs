using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SteelLife.Screens;
using SteelEngine.Graphics;
using SteelLife.Gameplay;
namespace SteelLife.Screens
{
    /// <summary>
    /// The pause menu comes up over the top of the game,
    /// giving the player options to resume or quit.
    /// </summary>
    class PauseMenuScreen : MenuScreen
    {
        protected Menu.WindowComponent panel;
        protected Menu.WindowComponent fadingBackgrd;
        #region Constructor
  
        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseMenuScreen()
            : base("Paused", "blank")
        {
            //Le menu pause est un objet de type popup
            IsPopup = true;
            // elements du menu
            Menu.SelectableEntry resumeGameMenuEntry = new Menu.SelectableEntry("blank", "Interface//Menu//Pause//selection");
            Menu.SelectableEntry quitGameMenuEntry = new Menu.SelectableEntry("blank", "Interface//Menu//Pause//selection");
     
            // Resume reuses the base cancel handler, so choosing it behaves exactly like pressing
            // back.
            resumeGameMenuEntry.Selected += OnCancel;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;
            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
        }
        public override void Terminate()
        {

            base.Terminate();
            GraphicsEngine graphicsEngine = GraphicsEngine.GetInstance();
            // Overlays are keyed by component Id string, so each one added in LoadContent must be
            // removed by the same key or it stays on screen after the pause closes.
            graphicsEngine.Manager.Interfaces.Remove(backgrd.Id.ToString());
            graphicsEngine.Manager.Interfaces.Remove(fadingBackgrd.Id.ToString());

            for (int j = 0; j < menuEntries.Count; j++) {
                graphicsEngine.Manager.Interfaces.Remove(menuEntries[j].Id.ToString());
            }
        }



        #region content elements

        public override void LoadContent()
        {
            base.LoadContent();

            GraphicsEngine graphicsEngine = GraphicsEngine.GetInstance();
            float windowWidth = graphicsEngine.Renderer.BufferWidth;
            float windowHeight = graphicsEngine.Renderer.BufferHeight;
            // The layout is authored for a 2048 by 1536 buffer; the smaller of the two ratios
            // keeps aspect, e.g. 1024x768 gives 0.5 and 0.5, while 1280x720 gives min(0.625,
            // 0.469) = 0.469.
            float sizeRatio = windowWidth / 2048;
            float heightRatio = windowHeight / 1536;
            float newScale = Math.Min(sizeRatio, heightRatio);
            Vector2 savedScale;
            Vector2 imgSize;
            Texture2D backgrdTex = SteelEngine.AssetManager
            .Load<Texture2D>("blank");
            /*
             * Gestion de l'ecran pause, ainsi que de son fond noir. En modifiant le background, il
             * faut aussi modifier le fadingbackground.
             */
            fadingBackgrd = new Menu.WindowComponent(true);
            AddElement(fadingBackgrd, Vector2.Zero, Menu.WindowComponent.EAlignment.NONE);
            // The black overlay covers the whole back buffer; its alpha is driven each frame by
            // FadeBackBufferToBlack.
            graphicsEngine.Manager.Interfaces[fadingBackgrd.Id.ToString()]
                = new SteelEngine.Graphics.OverlayContainer(Vector2.Zero,
                windowWidth, windowHeight, backgrdTex,
                Vector2.One, Color.Black);
            panel = new Menu.WindowComponent(false, "Interface//Menu//Pause//panel");
            /*fin de la gestion du fond noir*/
            savedScale = new Vector2(fadingBackgrd.Scale.X, fadingBackgrd.Scale.Y);
            imgSize = new Vector2(backgrdTex.Width, backgrdTex.Height);
            // The fading background is temporarily resized to the scaled reference frame so the
            // panel can be centered against it; the values are restored right after.
            fadingBackgrd.Scale = new Vector2(newScale);
            fadingBackgrd.MinScale = newScale;
            // Width and height are divided by the scale so that, once scaled, they still span the
            // original texture size.
            fadingBackgrd.Width = (savedScale.X * imgSize.X) / newScale;
            fadingBackgrd.Height = (savedScale.Y * imgSize.Y) / newScale;

            /*
             * Gestion de la position du panel
             */
            panel.LoadContent(fadingBackgrd, Vector2.Zero, Menu.WindowComponent.EAlignment.CENTER);
            // Restoring the original scale and size must follow panel.LoadContent, otherwise the
            // overlay would stay shrunk and no longer cover the screen.
            fadingBackgrd.Scale = savedScale;
            fadingBackgrd.MinScale = Math.Min(fadingBackgrd.Scale.X, fadingBackgrd.Scale.Y);
            fadingBackgrd.Width = imgSize.X;
            fadingBackgrd.Height = imgSize.Y;

            for (int i = 0; i < MenuEntries.Count; i++)
            {
                // Entries are attached to the panel, so they follow its position and scale.
                MenuEntries[i].LoadContent(panel, Vector2.Zero, Menu.WindowComponent.EAlignment.CENTER_H);
            }
        
            /*fin gestion du panel*/

        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the pause menu screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            for (int i = 0; i < MenuEntries.Count; i++)
            {
                // Only the active screen shows a selection, so a screen covering this one leaves
                // no entry highlighted.
                bool isSelected = IsActive && (i == selectedEntry);
                MenuEntries[i].Update(this, isSelected, gameTime);
            }
        }

        #endregion

        #region handler events
        /// <summary>
        /// Event raise when pause is finished
        /// </summary>
        public event System.EventHandler<PlayerIndexEventArgs> OnTerminate;
        /// <summary>
        /// Event raise when player cancel.
        /// </summary>
        public event System.EventHandler<PlayerIndexEventArgs> Cancelled;
        /// <summary>
        /// Event raise when player quit the game.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Confirming the exit raises OnTerminate through Quit; this screen never ends the game
            // itself.
            Menu.ExitConfirmation.ExitConfirmationScreen confirmExitMessageBox = new Menu.ExitConfirmation.ExitConfirmationScreen();

            confirmExitMessageBox.Accepted += Quit;
            /*
             * On vient deplacer le pad en dehors de l'ecran
             */
            panel.Position = new Vector2(-panel.Width - 500, -panel.Height - 500);
            /*
             * Affichage de l'ecran de confirmation
             */
             Draw(null); 
             // The pause screen is removed before the confirmation is added, so cancelling the
             // confirmation does not return to this menu.
             ScreenManager.RemoveScreen(this);
             ScreenManager.AddScreen(confirmExitMessageBox, ControllingPlayer);
        }

        private void Quit(object sender, PlayerIndexEventArgs e)
        {
            if (OnTerminate != null)
                OnTerminate(sender, e);
        }

        #endregion
        /// <summary>
        /// Draws the pause menu screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Darken down any other screens that were drawn beneath the popup.
            FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
            /*
             * Affichage des differents menus entry
             */
            GraphicsEngine graphicsEngine = GraphicsEngine.GetInstance();
            var pos = new Vector2();
            // Entries are centered horizontally inside the unscaled panel width; this requires at
            // least one entry.
            pos.X = (panel.Width/panel.Scale.X-MenuEntries[0].Width)/2;
            // Entries start 298 units down and are spaced 168 apart, in the panel's reference
            // layout.
            pos.Y = 298;
            for (int i = 0; i < MenuEntries.Count; i++)
            {
                MenuEntries[i].Draw(this, pos, selectedEntry==i, gameTime);
                pos.Y += 168;
            }
        }
        private void FadeBackBufferToBlack(int alpha) {
            // Only the alpha changes; the overlay keeps its existing color.
            fadingBackgrd.MixedColor = new Color(fadingBackgrd.MixedColor.R,
                fadingBackgrd.MixedColor.G, fadingBackgrd.MixedColor.B,
                (byte)alpha);
        }
        #endregion
    }
}
