// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.BoundingFrustum (only what the project calls).
// The six planes come from a view * projection matrix (clip space -w <= x, y <= w, 0 <= z <= w);
// their normals are unit length and point out of the frustum.
using System;

namespace Microsoft.Xna.Framework
{
    public class BoundingFrustum
    {
        private Plane[] planes = new Plane[6];

        public BoundingFrustum(Matrix value)
        {
            Matrix m = value;
            // Column j of m is (M1j, M2j, M3j, M4j).
            planes[0] = MakePlane(-(m.M14 + m.M11), -(m.M24 + m.M21), -(m.M34 + m.M31), -(m.M44 + m.M41)); // left
            planes[1] = MakePlane(m.M11 - m.M14, m.M21 - m.M24, m.M31 - m.M34, m.M41 - m.M44);         // right
            planes[2] = MakePlane(m.M12 - m.M14, m.M22 - m.M24, m.M32 - m.M34, m.M42 - m.M44);         // top
            planes[3] = MakePlane(-(m.M14 + m.M12), -(m.M24 + m.M22), -(m.M34 + m.M32), -(m.M44 + m.M42)); // bottom
            planes[4] = MakePlane(-m.M13, -m.M23, -m.M33, -m.M43);                                       // near
            planes[5] = MakePlane(m.M13 - m.M14, m.M23 - m.M24, m.M33 - m.M34, m.M43 - m.M44);         // far
        }

        private static Plane MakePlane(float a, float b, float c, float d)
        {
            Vector3 n = new Vector3(a, b, c);
            float len = n.Length();
            return new Plane { Normal = n / len, D = d / len };
        }

        public Plane Left { get { return planes[0]; } }
        public Plane Top { get { return planes[2]; } }
        public Plane Bottom { get { return planes[3]; } }

        // False only when the sphere lies wholly outside one of the planes.
        public bool Intersects(BoundingSphere sphere)
        {
            foreach (Plane p in planes)
            {
                if (p.DotNormal(sphere.Center) + p.D > sphere.Radius)
                    return false;
            }
            return true;
        }
    }
}
