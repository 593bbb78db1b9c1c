#region Using
using System;
#endregion

namespace SteelLife
{
    /// <summary>
    /// Class containing the Event Arguments of Character Class
    /// </summary>
    public class CharacterEventArgs : EventArgs
    {
        #region IMPORTS

        /// <summary>
        /// Heat of the Avatar
        /// </summary>
        public int heat;

        /// <summary>
        /// Health of the Avatar
        /// </summary>
        public int health;

        /// <summary>
        /// Number of Life of the Avatar
        /// </summary>
        public int life;

        /// <summary>
        /// Number of Bombs of the Avatar
        /// </summary>
        public int bomb;



        /// <summary>
        /// Score of the Avatar
        /// </summary>
        public int score;

        /// <summary>
        /// Money of the Avatar
        /// </summary>
        public int money;

        #endregion

        #region Initialization

        /// <summary>
        /// Creates the Event Arguments for Character Class
        /// </summary>
        public CharacterEventArgs(int heat, int health, int life, int bomb, int score, int money)
        {
            // Fields are assigned in a different order than the parameters. Callers must pass
            // heat, health, life, bomb, score, money. Each event carries all six values, and each
            // HUD handler reads only the one it displays.
            this.heat = heat;
            this.health = health;
            this.score = score;
            this.money = money;

            this.bomb = bomb;
            this.life = life;
        }

        #endregion
    }
}
