/*
 * Hands out ids from a static counter. The fixed ids below 100 are reserved as constants, and
 * GenerateID starts counting at 100, so generated ids begin above them.
 */
using System.Diagnostics;

namespace SteelEngine.Core
{
    public class IDGenerator
    {
        public static readonly uint GRAVITY_ID = 1;
        public static readonly uint AIR_ID = 2;
        public static readonly uint BUOYANCY_ID = 3;
        public static readonly uint USER_FORCE_ID = 10;

        protected static uint currentForceID = 100, currentEntityID = 100;
        
        /// <summary>
        /// A range from leftBound to rightBound with a used flag; Length is their difference. The
        /// constructor and setters assert, in debug builds only, that left stays below right.
        /// </summary>
        protected struct Interval
        {
            uint leftBound, rightBound;
            bool isUsed;

            public Interval(uint leftBound, uint rightBound, bool isUsed)
            {
                Debug.Assert(leftBound < rightBound);
                this.leftBound = leftBound;
                this.rightBound = rightBound;
                this.isUsed = isUsed;
            }

            public uint Length()
            {
                return this.rightBound - this.leftBound;
            }

            public uint LeftBound
            {
                get
                { return this.leftBound; }

                set
                {
                    Debug.Assert(value < this.rightBound);
                    this.leftBound = value;
                }
            }

            public uint RightBound
            {
                get
                { return this.rightBound; }

                set
                {
                    Debug.Assert(value > this.leftBound);
                    this.rightBound = value;
                }
            }

            public bool IsUsed
            {

                get
                { return this.isUsed; }

                set
                { this.isUsed = value; }
            }
        }

        protected static Interval[] ids;

        /// <summary>
        /// Post-increments the shared counter: the first call returns 100, the next returns 101.
        /// </summary>
        public static uint GenerateID()
        {
            currentForceID++;

            return (currentForceID - 1);
        }

        public static void DeleteID(uint id)
        {

        }
    }

}
