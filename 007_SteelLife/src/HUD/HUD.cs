/*
 * Concrete HUD that reacts to four character events: heat tints the heat bar, health sets the life
 * bar's horizontal repeat, and the bomb and life counts become text; score, money, weapon and
 * module events arrive but change nothing.
 */
#region Using Statements
#region System
#endregion

#region XNA Framework
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

#region SteelEngine
using SteelEngine;
using SteelEngine.Core;
using SteelEngine.Graphics;
#endregion
#endregion

namespace SteelLife.HUD
{
    public class HUD : AbstractHUD
    {
        #region Initialization

        public HUD(int width, int height, int maxLife, int maxHeat) : base(width, height, maxLife, maxHeat)
        {
        }

        #endregion


        #region Login Impl

        protected override void ChangeHeatImpl(Character sender, CharacterEventArgs e)
        {
            // Red stays at 1 while green and blue fall by heat/maxHeat, fading from white toward
            // red; with maxHeat 100 and heat 25 the color is (1, 0.75, 0.75, 1). Multiplying by 1f
            // forces float division.
            GetHeatOverlay().MixedColor = new Color(1f, 
                1f - (e.heat * 1f / maxHeat), 
                1f - (e.heat * 1f / maxHeat), 
                1f);
        }

        protected override void ChangeHealthImpl(Character sender, CharacterEventArgs e)
        {
            // Health is used as the repeat count directly, without scaling by maxLife.
            GetHealthOverlay().RepeatX = e.health;
        }

        protected override void ChangeScoreImpl(Character sender, CharacterEventArgs e)
        {
        }

        protected override void ChangeMoneyImpl(Character sender, CharacterEventArgs e)
        {
        }

        protected override void ChangeBombImpl(Character sender, CharacterEventArgs e)
        {
            // Shown as the plain decimal count.
            GetBombOverlay().Text = e.bomb.ToString();
        }

        protected override void ChangeWeaponImpl(Character sender, CharacterEventArgs e)
        {
        }

        protected override void ChangeModuleImpl(Character sender, CharacterEventArgs e)
        {
        }

        protected override void ChangeLifeImpl(Character sender, CharacterEventArgs e)
        {
            GetLifeOverlay().Text = e.life.ToString();
        }
        #endregion

    }
}
