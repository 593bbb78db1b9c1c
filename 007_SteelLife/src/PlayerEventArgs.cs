/*
 * Carries heat and health values as event data; the constructor's second argument fills health.
 */
using System;

namespace SteelLife
{
    public class PlayerEventArgs : EventArgs
    {
        public float heat;
        public float health;

        public PlayerEventArgs(float heat, float life)
        {
            this.heat = heat;
            this.health = life;
        }
    }
}
