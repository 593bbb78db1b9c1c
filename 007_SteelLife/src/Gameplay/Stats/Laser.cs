using System;
using Microsoft.Xna.Framework.Input;
using SteelEngine.Physics;
using SteelEngine.Core;


namespace SteelLife.Gameplay.Stats
{
    /// <summary>
    /// Laser weapon
    /// </summary>
    public class Laser : GameWeapon
    {
        /// <summary>
        /// Get the weapon type
        /// </summary>
        /// <returns></returns>
        public override EWeaponType GetWeaponType()
        {
            return EWeaponType.RangedWeapon;
        }

        /// <summary>
        /// Get the initial cost
        /// </summary>
        /// <returns></returns>
        public override MecanicCaracteristics GetMecanicInitialCost()
        {
            // Each call fills a new object, so a result kept by a caller never changes.
            mc = new MecanicCaracteristics();
            mc.weight = 20;
            mc.slot = 1;
            mc.money = 0;

            return mc;
        }

        /// <summary>
        /// Get the upgrade cost
        /// </summary>
        /// <returns></returns>
        public override MecanicCaracteristics GetMecanicUpgradeCost()
        {
            mc = new MecanicCaracteristics();
            mc.weight = 3;
            mc.slot = 2;
            mc.money = 1500;

            return mc;
        }

        /// <summary>
        /// Get the weapon power
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public override WeaponCaracteristics GetWeaponPower(int level)
        {
            // Only levels 0 to 4 are supported; any other level throws NotSupportedException.
            // Range stays -1 at every level, and frequency goes from 0.5 to 1 at level 3.
            wc = new WeaponCaracteristics();
            switch (level)
            {
                case 0:
                    wc.range = -1;
                    wc.frequency = 0.5f;
                    wc.damage = 500;
                    break;

                case 1:
                    wc.range = -1;
                    wc.frequency = 0.5f;
                    wc.damage = 900;
                    break;

                case 2:
                    wc.range = -1;
                    wc.frequency = 0.5f;
                    wc.damage = 2300;
                    break;

                case 3:
                    wc.range = -1;
                    wc.frequency = 1;
                    wc.damage = 2700;
                    break;

                case 4:
                    wc.range = -1;
                    wc.frequency = 1;
                    wc.damage = 3000;
                    break;

                default:
                    throw new NotSupportedException();
            }

            return wc;
        }

        /// <summary>
        /// The last results given, by any Laser instance; each call replaces them.
        /// </summary>
        private static MecanicCaracteristics mc = new MecanicCaracteristics();
        private static WeaponCaracteristics wc = new WeaponCaracteristics();

        /// <summary>
        /// Get the heat per hit
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public override float GetHeatPerHit(int level)
        {
            // Gives 10 heat per hit at level 0, rising by 0.5 per level to 12 at level 4.
            return 10 + 0.5f * level;
        }
    }
}
