/*
 * Shows the options menu and sends the player on from it. Selecting its one entry closes this
 * screen and opens the input configuration screen. Cancel closes it and reopens the main menu. The
 * constructor hooks the entry's Selected event, LoadContent attaches the title and entries to the
 * screen, and Draw places them.
 */
using Microsoft.Xna.Framework;
using SteelLife.Screens;

namespace SteelLife.Menu.Options
{
    /// <summary>
    /// Options menu with one entry, the keyboard/gamepad configuration. Cancel goes back to the
    /// main menu.
    /// </summary>
    public class MenuOptionsScreen : MenuScreen
    {
        #region Constructor
        public MenuOptionsScreen()
            : base("", "Interface//Menu//backgrd")
        {
            MenuEntries.Add(new SelectableEntry("Interface//Menu//Options//keyboardGamepad", "Interface//Menu//Options//keyboardGamepadActive"));

            MenuEntries[0].Selected += InputConfigEntrySelected;
        }
        #endregion

        #region load content
        public override void LoadContent()
        {
            base.LoadContent();

            AddElement(new WindowComponent(false, "Interface//Menu//Options//title"),
                new Vector2(56f, 27f), WindowComponent.EAlignment.NONE);

            foreach (WindowComponent entry in MenuEntries)
                entry.LoadContent(backgrd, Vector2.Zero, WindowComponent.EAlignment.NONE);
        }
        #endregion

        #region handler events
        private void InputConfigEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
            ScreenManager.AddScreen(new MenuInputConfigScreen(), e.PlayerIndex);
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            base.OnCancel(playerIndex);
            // The main menu is added after base.OnCancel, so it takes this screen's place.
            ScreenManager.AddScreen(new Main.MenuMainScreen(), playerIndex);
        }
        #endregion

        #region drawing
        public override void Draw(GameTime gameTime)
        {
            for (int i = 0; i < MenuEntries.Count; i++)
            {
                // Every entry is drawn at the same fixed spot, which works only while there is
                // just one entry; selectedEntry decides which entry shows as active.
                MenuEntries[i].Draw(this, new Vector2(647f, 316f), selectedEntry == i, gameTime);
            }
        }
        #endregion
    }
}
