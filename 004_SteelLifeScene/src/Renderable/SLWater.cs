/*
 * Water component carrying only the inherited transform and visibility settings.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SteelLifeScene.Renderable
{
    #region SLWater
    public class SLWater : SceneComponent
    {
        public SLWater()
        {
        }
    }
    #endregion SLWater
}
