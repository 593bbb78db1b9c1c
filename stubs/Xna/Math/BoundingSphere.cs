// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.BoundingSphere (only what the project calls).
using System;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct BoundingSphere
    {
        public Vector3 Center;
        public float Radius;

        public BoundingSphere(Vector3 center, float radius)
        {
            Center = center;
            Radius = radius;
        }

        public bool Intersects(BoundingSphere sphere)
        {
            float r = Radius + sphere.Radius;
            return Vector3.Dot(Center - sphere.Center, Center - sphere.Center) <= r * r;
        }
    }
}
