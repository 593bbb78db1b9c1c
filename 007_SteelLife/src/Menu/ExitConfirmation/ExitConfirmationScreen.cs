using System;
using Microsoft.Xna.Framework;
using SteelLife.Screens;

namespace SteelLife.Menu.ExitConfirmation
{
    /// <summary>
    /// Popup asking to confirm the exit. Yes raises Accepted; no or cancel only closes it.
    /// </summary>
    public class ExitConfirmationScreen : MenuScreen
    {
        protected WindowComponent panel;

        /// <summary>
        /// Raised when the player confirms.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Accepted;

        #region Constructor
        public ExitConfirmationScreen()
            : base("Quit?", "blank")
        {
            IsPopup = true;
            // Yes then no; their labels are on the panel, the entries only show the selection.
            SelectableEntry yesMenuEntry = new SelectableEntry("blank", "Interface//Menu//Pause//selection");
            SelectableEntry noMenuEntry = new SelectableEntry("blank", "Interface//Menu//Pause//selection");

            yesMenuEntry.Selected += YesMenuEntrySelected;
            noMenuEntry.Selected += OnCancel;

            MenuEntries.Add(yesMenuEntry);
            MenuEntries.Add(noMenuEntry);
        }
        #endregion

        #region content elements
        public override void LoadContent()
        {
            base.LoadContent();

            panel = AddElement(new WindowComponent(false, "Interface//Menu//ExitConfirmation//panel"),
                Vector2.Zero, WindowComponent.EAlignment.CENTER);

            foreach (WindowComponent entry in MenuEntries)
                entry.LoadContent(panel, Vector2.Zero, WindowComponent.EAlignment.CENTER_H);
        }
        #endregion

        #region handler events
        private void YesMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();

            if (Accepted != null)
                Accepted(this, e);
        }
        #endregion

        /// <summary>
        /// Entries are centered in the panel, one under the other, in the panel's reference
        /// layout.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            Vector2 pos = new Vector2((panel.Width / panel.Scale.X - MenuEntries[0].Width) / 2, 298);
            for (int i = 0; i < MenuEntries.Count; i++)
            {
                MenuEntries[i].Draw(this, pos, selectedEntry == i, gameTime);
                pos.Y += 168;
            }
        }
    }
}
