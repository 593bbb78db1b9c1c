// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.Quaternion (only what the project calls).
using System;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Quaternion
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Quaternion(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public static Quaternion Identity { get { return new Quaternion(0, 0, 0, 1); } }

        public static void CreateFromAxisAngle(ref Vector3 axis, float angle, out Quaternion result)
        {
            float s = (float)Math.Sin(angle / 2);
            result = new Quaternion(axis.X * s, axis.Y * s, axis.Z * s, (float)Math.Cos(angle / 2));
        }

        // Roll about Z first, then pitch about X, then yaw about Y.
        public static Quaternion CreateFromYawPitchRoll(float yaw, float pitch, float roll)
        {
            float sy = (float)Math.Sin(yaw / 2), cy = (float)Math.Cos(yaw / 2);
            float sp = (float)Math.Sin(pitch / 2), cp = (float)Math.Cos(pitch / 2);
            float sr = (float)Math.Sin(roll / 2), cr = (float)Math.Cos(roll / 2);
            return new Quaternion(cy * sp * cr + sy * cp * sr,
                                  sy * cp * cr - cy * sp * sr,
                                  cy * cp * sr - sy * sp * cr,
                                  cy * cp * cr + sy * sp * sr);
        }

        // The rotation value1 followed by the rotation value2.
        public static void Concatenate(ref Quaternion value1, ref Quaternion value2, out Quaternion result)
        {
            Quaternion a = value2, b = value1;
            result = new Quaternion(a.W * b.X + b.W * a.X + (a.Y * b.Z - a.Z * b.Y),
                                    a.W * b.Y + b.W * a.Y + (a.Z * b.X - a.X * b.Z),
                                    a.W * b.Z + b.W * a.Z + (a.X * b.Y - a.Y * b.X),
                                    a.W * b.W - (a.X * b.X + a.Y * b.Y + a.Z * b.Z));
        }

        // From the three rows of a pure rotation matrix (as Matrix.CreateFromQuaternion lays it out);
        // used by Matrix.Decompose.
        internal static Quaternion FromRotationRows(Vector3 r1, Vector3 r2, Vector3 r3)
        {
            float trace = r1.X + r2.Y + r3.Z;
            float s;
            if (trace > 0)
            {
                s = (float)Math.Sqrt(trace + 1) * 2;
                return new Quaternion((r2.Z - r3.Y) / s, (r3.X - r1.Z) / s, (r1.Y - r2.X) / s, s / 4);
            }
            if (r1.X >= r2.Y && r1.X >= r3.Z)
            {
                s = (float)Math.Sqrt(1 + r1.X - r2.Y - r3.Z) * 2;
                return new Quaternion(s / 4, (r1.Y + r2.X) / s, (r1.Z + r3.X) / s, (r2.Z - r3.Y) / s);
            }
            if (r2.Y > r3.Z)
            {
                s = (float)Math.Sqrt(1 + r2.Y - r1.X - r3.Z) * 2;
                return new Quaternion((r1.Y + r2.X) / s, s / 4, (r2.Z + r3.Y) / s, (r3.X - r1.Z) / s);
            }
            s = (float)Math.Sqrt(1 + r3.Z - r1.X - r2.Y) * 2;
            return new Quaternion((r1.Z + r3.X) / s, (r2.Z + r3.Y) / s, s / 4, (r1.Y - r2.X) / s);
        }
    }
}
