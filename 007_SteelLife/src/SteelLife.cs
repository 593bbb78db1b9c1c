using Microsoft.Xna.Framework;
using SteelEngine;
using SteelEngine.Graphics;
using SteelLife.ScreenManagement;
using SteelLife.Screens;
using SteelLife.Menu.Main;

namespace SteelLife
{
    /// <summary>
    /// The game: creates the graphics engine, the content and the screen manager, and starts on
    /// the background and the main menu. The screens do the rest.
    /// </summary>
    public class SteelLife : Game
    {
        #region Attributs

        static SteelLife instance;

        /// <summary>
        /// The graphics engine, created with the game.
        /// </summary>
        public static GraphicsEngine gEngine;

        ScreenManager screenManager;

        #endregion

        public static SteelLife GetInstance()
        {
            if (instance == null)
                instance = new SteelLife();
            return instance;
        }

        private SteelLife()
        {
            // Creates the device manager, so the device exists from here on.
            gEngine = GraphicsEngine.GetInstance(this);

            Content.RootDirectory = "Content";
            AssetManager.Initialize(Content);

            screenManager = new ScreenManager(this);
            Components.Add(screenManager);

            screenManager.AddScreen(new BackgroundScreen(), null);
            screenManager.AddScreen(new MenuMainScreen(), null);
        }

        protected override void LoadContent()
        {
            gEngine.LoadContent(Content);
            Tools.Printer.GetInstance(GraphicsDevice, Content);
        }

        protected override void Draw(GameTime gameTime)
        {
            Tools.Printer.GetInstance().Synchronize();

            // The gameplay screen draws the scene itself, with its particles and water.
            if (!GameplayScreen.isOn)
                gEngine.Draw();

            base.Draw(gameTime);

            Tools.Printer.GetInstance().Draw();
        }
    }
}
