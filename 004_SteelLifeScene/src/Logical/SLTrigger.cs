/*
 * Describes a trigger placed in the scene: a kind flag, a Stopwatch for timing, a radius for
 * position activation and an action string for switch activation. Values are stored as given;
 * nothing here starts the stopwatch or tests the radius.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BoundingBox = Microsoft.Xna.Framework.BoundingBox;
using System.Diagnostics;
using System.ComponentModel;

namespace SteelLifeScene.Logical
{
    #region SLTrigger
    public class SLTrigger : SceneComponent
    {
        #region enum ETriggerType
        /// <summary>
        /// Timer is 1 and Position 2; Switch is their union, 3, so a flag test for Timer or for
        /// Position also succeeds on a Switch trigger.
        /// </summary>
        [Flags]
        public enum ETriggerType
        {
            None = 0,
            Timer = 1 << 0,
            Position = 1 << 1,
            Switch = Timer | Position
        }
        private ETriggerType triggertype = ETriggerType.None;
        [Category("Trigger")]
        [Description("Trigger Type"), DisplayName("Trigger Type")]
        [ReadOnly(true)]
        public ETriggerType TriggerType
        {
            get { return triggertype; }
            set { triggertype = value; }
        }
        #endregion

        #region Timer
        /// <summary>
        /// Stopwatch is a class, so the property hands out the shared instance; it is null until
        /// assigned, and a Stopwatch counts elapsed time upward, so remaining time must be worked
        /// out by the caller.
        /// </summary>
        private Stopwatch stopwatch;

        [Category("Trigger"), Description("Time remaining after trigger activation"), DisplayName("Time Remaining")]
        public Stopwatch TimeRemaining
        {
            get { return stopwatch; }
            set { stopwatch = value; }
        }

        /// <summary>
        /// Starts at 0; no unit or range is enforced.
        /// </summary>
        private float radius;
        [Category("Trigger"), Description("Radius trigger activation"), DisplayName("Trigger Radius")]
        public float TriggerRadius
        {
            get { return radius; }
            set { radius = value; }
        }
        #endregion

        #region Switch
        /// <summary>
        /// Null until set; the string is stored unparsed.
        /// </summary>
        private string action;
        [Category("Trigger"), Description("Switch action activation"), DisplayName("Switch Action")]
        public String SwitchAction
        {
            get { return action; }
            set { action = value; }
        }
        #endregion
    }
    #endregion SLTrigger
}
