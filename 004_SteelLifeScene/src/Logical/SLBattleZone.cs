/*
 * Describes a battle zone in the scene: an XNA BoundingBox for its extent and flags saying whether
 * it covers air, ground or both, with attributes that label and group both settings in a property
 * grid.
 */
using System;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SteelLifeScene.Logical
{
    #region SLBattleZone
    public class SLBattleZone : SceneComponent
    {
        #region enum ZoneType
        /// <summary>
        /// Air is bit 0 (1) and Ground bit 1 (2), so Both is 3 and a test like (ZoneType &amp; Air)
        /// != 0 holds for Air and for Both.
        /// </summary>
        [Flags]
        public enum EZoneType
        {
            None = 0,
            Air = 1 << 0,
            Ground = 1 << 1,
            Both = Ground | Air
        }
        private EZoneType zonetype = EZoneType.None;

        /// <summary>
        /// ReadOnly only blocks editing in the property grid; code can still use the setter.
        /// </summary>
        [Category("Battle Zone")]
        [Description("Zone Type"), DisplayName("Zone Type")]
        [ReadOnly(true)]
        public EZoneType ZoneType
        {
            get { return zonetype; }
            set { zonetype = value; }
        }
        #endregion enum ZoneType

        #region BoundingBox
        /// <summary>
        /// BoundingBox is a struct, so the getter returns a copy; changing Min on that copy leaves
        /// the zone unchanged until it is assigned back.
        /// </summary>
        private BoundingBox boundingBox;
        [Category("Battle Zone")]
        [Description("Bounding Box"), DisplayName("Bounding Box")]
        public BoundingBox BoundingBox
        {
            get { return boundingBox; }
            set { boundingBox = value; }
        }
        #endregion BoundingBox
    }
    #endregion SLBattleZone
}
