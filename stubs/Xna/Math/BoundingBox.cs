// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.BoundingBox (only what the project calls).
// Axis-aligned box from Min to Max.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct BoundingBox
    {
        public Vector3 Min;
        public Vector3 Max;

        public BoundingBox(Vector3 min, Vector3 max)
        {
            Min = min;
            Max = max;
        }

        /// <summary>
        /// An empty sequence gives an inverted box here (Min at float.MaxValue, Max at
        /// float.MinValue); XNA throws ArgumentException.
        /// </summary>
        public static BoundingBox CreateFromPoints(IEnumerable<Vector3> points)
        {
            Vector3 min = new Vector3(float.MaxValue), max = new Vector3(float.MinValue);
            foreach (Vector3 p in points)
            {
                min = new Vector3(Math.Min(min.X, p.X), Math.Min(min.Y, p.Y), Math.Min(min.Z, p.Z));
                max = new Vector3(Math.Max(max.X, p.X), Math.Max(max.Y, p.Y), Math.Max(max.Z, p.Z));
            }
            return new BoundingBox(min, max);
        }

        public bool Intersects(BoundingBox box)
        {
            return Max.X >= box.Min.X && Min.X <= box.Max.X
                && Max.Y >= box.Min.Y && Min.Y <= box.Max.Y
                && Max.Z >= box.Min.Z && Min.Z <= box.Max.Z;
        }

        // The point of the box nearest the centre is compared with the radius.
        public bool Intersects(BoundingSphere sphere)
        {
            Vector3 c = sphere.Center;
            Vector3 nearest = new Vector3(Math.Max(Min.X, Math.Min(c.X, Max.X)),
                                          Math.Max(Min.Y, Math.Min(c.Y, Max.Y)),
                                          Math.Max(Min.Z, Math.Min(c.Z, Max.Z)));
            return Vector3.Dot(c - nearest, c - nearest) <= sphere.Radius * sphere.Radius;
        }
    }
}
