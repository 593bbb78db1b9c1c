#region Using

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


using SteelEngine;
using SteelEngine.Graphics;
using SteelEngine.Physics;
using SteelEngine.Core;

using SteelLife;
#endregion

namespace SteelLife
{
    /// <summary>
    /// Has no state of its own beyond what Entity provides.
    /// </summary>
    public class Projectile : Entity
    {
        #region IMPORTS



        #endregion

        #region Initialization


        public Projectile()
        {


        }

        #endregion
    }
}
