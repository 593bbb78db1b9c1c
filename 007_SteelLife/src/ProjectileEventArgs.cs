#region Using
using System;
#endregion

namespace SteelLife
{
    /// <summary>
    /// Class containing the Event Arguments of Projectile Class
    /// </summary>
    public class ProjectileEventArgs : EventArgs
    {
        #region IMPORTS



        #endregion

        #region Initialization

        /// <summary>
        /// Creates the Event Arguments for Projectile Class
        /// </summary>
        public ProjectileEventArgs()
        {
        }

        #endregion
    }
}
