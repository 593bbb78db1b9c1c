using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SteelEngine.Core;
using SteelLife.ScreenManagement;
using SteelEngine.Graphics;
using SteelLife.Menu.UI;
using SteelLife.Menu;

namespace SteelLife.Screens
{
	/// <summary>
	/// Helper base class for screens that provide a simple menu of buttons.
	/// </summary>
	public abstract class MenuScreen : GameScreen
	{
		#region Fields

		// List of menu entries, and the currently selected entry.
		protected List<WindowComponent> menuEntries = new List<WindowComponent>();
		/// <summary>
		/// Root element of the menu. It is loaded with no parent, so it is stretched to fill the
		/// back buffer, and elements added through AddElement are placed inside it.
		/// </summary>
		protected WindowComponent backgrd;
		protected int selectedEntry = 0;
        private string menuTitle;

		/// <summary>
        /// IList of our menuEntries (wrapped for OO command).
		/// </summary>
		protected IList<WindowComponent> MenuEntries
        {
            get
            {
                return menuEntries;
            }
        }
		#endregion

        public WindowComponent Background
        {
            get
            {
                return backgrd;
            }
        }

		#region Initialization

		/// <summary>
		/// Constructor.
		/// </summary>
        public MenuScreen(string menuTitle, string backgrdFilename)
			
		{
			this.menuTitle = menuTitle;
            backgrd = new WindowComponent(true, backgrdFilename);
		}

        /// <summary>
        /// Kill the futur string menu already initialize.
        /// </summary>
        public override void Terminate()
        {
            // Base screen teardown runs first, then the background and its child overlays are
            // released.
            base.Terminate();

            backgrd.Terminate();
        }

        public override void LoadContent()
        {
            // Must run before any AddElement call, because children read the background's scale
            // and attach to its overlay.
            backgrd.LoadContent(null, Vector2.Zero, WindowComponent.EAlignment.NONE);
        }
		#endregion

		#region Handle Input

		/// <summary>
		/// Responds to user input, changing the selected entry and accepting
		/// or cancelling the menu.
		/// </summary>
		public override void HandleInput(InputState input)
		{
			// Move to the previous menu entry?
            if (input.IsMenuUp(ControllingPlayer))
			{
				selectedEntry--;

				// Moving up past the first entry wraps to the last, and moving down past the last
				// wraps to the first.
				if (selectedEntry < 0)
					selectedEntry = menuEntries.Count - 1;
			}

			// Move to the next menu entry?
            if (input.IsMenuDown(ControllingPlayer))
			{
				selectedEntry++;

				if (selectedEntry >= menuEntries.Count)
					selectedEntry = 0;
			}

			// Select is checked before cancel, so a frame that reports both only selects.
			PlayerIndex playerIndex;

			// Accept or cancel the menu?
			if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
			{
				OnSelectEntry(selectedEntry, playerIndex);
			}
			else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
			{
				OnCancel(playerIndex);
			}
		}


		/// <summary>
		/// Handler for when the user has chosen a menu entry.
		/// </summary>
		protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
		{
            menuEntries[selectedEntry].OnSelectEntry(playerIndex);
		}


		/// <summary>
		/// Handler for when the user has cancelled the menu.
		/// </summary>
		protected virtual void OnCancel(PlayerIndex playerIndex)
		{
			ExitScreen();
		}

		protected void OnCancel(object sender, PlayerIndexEventArgs e)
		{
			OnCancel(e.PlayerIndex);
		}

		#endregion

		#region Update and Draw

		/// <summary>
		/// Updates the menu.
		/// </summary>
		public override void Update(GameTime gameTime, bool otherScreenHasFocus,
													   bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                // Every entry is reported as unselected while this screen is not active.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntries[i].Update(this, isSelected, gameTime);
            }
		}


		/// <summary>
		/// Draws the menu.
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
		}

        /// <summary>
        /// Loads elt as a child of the background. It is not added to menuEntries, so it cannot be
        /// selected unless it is also added there.
        /// </summary>
        public WindowComponent AddElement(WindowComponent elt, Vector2 pos, WindowComponent.EAlignment align)
        {
            elt.LoadContent(backgrd, pos, align);

            return elt;
        }

		#endregion
	}
}
