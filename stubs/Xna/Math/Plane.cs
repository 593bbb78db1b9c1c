// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.Plane (only what the project calls).
// Points p on the plane satisfy Dot(Normal, p) + D = 0.
using System;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Plane
    {
        public Vector3 Normal;
        public float D;

        public float DotNormal(Vector3 value)
        {
            return Vector3.Dot(Normal, value);
        }
    }
}
