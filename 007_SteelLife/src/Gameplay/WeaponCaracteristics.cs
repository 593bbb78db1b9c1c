using System;
using Microsoft.Xna.Framework;

namespace SteelLife.Gameplay
{
    /**
     * Uses to declare all caracteristic of Weapon
     */
    public class WeaponCaracteristics
    {

        /// <summary>
        /// Frequency is compared against a counter that the AI raises every update; reaching it
        /// fires a shot.
        /// </summary>
        public float range;      // Range of the weapon
        public float frequency;  // Frequency of shot
        public int damage;       // Damage on hit
    }
}
