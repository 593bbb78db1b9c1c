using Microsoft.Xna.Framework;

namespace SteelLife.Gameplay
{
    /**
     * Declare some mecanic caracteristics
     */
    public class MecanicCaracteristics
    {
        
        /// <summary>
        /// Item weight, slot count needed, and purchase cost.
        /// </summary>
        public int weight;   // Weight
        public int slot;     // How many slot it need
        public int money;    // Money need to buy this wheels
    }
}
