/*
 * Event data carrying the PlayerIndex of the player who triggered an event, such as a menu entry's
 * Selected event; it is read-only after construction.
 */
using System;
using Microsoft.Xna.Framework;

namespace SteelLife.Screens
{
	public class PlayerIndexEventArgs : EventArgs
	{
        private PlayerIndex playerIndex;

        public PlayerIndexEventArgs(PlayerIndex playerIndex)
		{
			this.playerIndex = playerIndex;
		}

		public PlayerIndex PlayerIndex
		{
            get
            {
                return playerIndex;
            }
		}
	}
}
