using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SteelEngine;

namespace SteelLife.ScreenManagement
{
    /// <summary>
    /// Keeps the stack of screens: the last added is on top. Each frame it updates them from the
    /// top down, gives the input to the topmost active one, and draws those not hidden.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        #region Attributs

        List<GameScreen> screens = new List<GameScreen>();
        InputState input = new InputState();

        SpriteBatch spriteBatch;
        SpriteFont font;

        bool isLoaded = false;

        #endregion

        #region Properties

        /// <summary>
        /// Shared by all screens.
        /// </summary>
        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }

        public SpriteFont Font
        {
            get { return font; }
        }

        #endregion

        #region Initialization

        public ScreenManager(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Initializes and loads the screens added before the manager was loaded; those added
        /// later are loaded by AddScreen.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = AssetManager.Load<SpriteFont>("Interface/Font/menufont");

            foreach (GameScreen screen in screens)
            {
                screen.Initialize();
                screen.LoadContent();
            }

            isLoaded = true;
        }

        protected override void UnloadContent()
        {
            foreach (GameScreen screen in screens)
                screen.UnloadContent();
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime)
        {
            input.Update();

            // Screens added or removed during this loop take effect from the next frame; a screen
            // removed by one above it is not updated any more.
            GameScreen[] stack = screens.ToArray();

            bool otherScreenHasFocus = false;
            bool coveredByOtherScreen = false;

            for (int i = stack.Length - 1; i >= 0; i--)
            {
                GameScreen screen = stack[i];
                if (!screens.Contains(screen))
                    continue;

                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    // The first screen on from the top takes the input.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);
                        otherScreenHasFocus = true;
                    }

                    // A popup lets the screens under it stay on.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }

            // With its last screen removed the game has nothing left to run.
            if (screens.Count == 0)
                Game.Exit();
        }

        public override void Draw(GameTime gameTime)
        {
            foreach (GameScreen screen in screens.ToArray())
            {
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;

                screen.Draw(gameTime);
            }
        }

        #endregion

        #region Methods

        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            if (isLoaded)
            {
                screen.Initialize();
                screen.LoadContent();
            }

            screens.Add(screen);
        }

        /// <summary>
        /// Removes the screen at once (no off transition; ExitScreen gives one) and runs its
        /// Terminate, which releases its overlays.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            if (isLoaded)
                screen.UnloadContent();

            screen.Terminate();

            screens.Remove(screen);
        }

        public void RemoveAllScreens()
        {
            foreach (GameScreen screen in screens.ToArray())
                RemoveScreen(screen);
        }

        #endregion
    }
}
