/*
 * Terrain component with no settings beyond the inherited transform and visibility.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SteelLifeScene.Renderable
{
    #region SLTerrain
    public class SLTerrain : SceneComponent
    {
        public SLTerrain()
        {
        }
    }
    #endregion SLTerrain
}
