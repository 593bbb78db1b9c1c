/*
 * Geometry helpers for 2D and 3D collision. GetTransformedCorners2D flattens an eight-corner 3D
 * box onto two chosen dimensions, using the 2D transform from Matrix3DToMatrix2D. It emits four
 * corners in a fixed order that GetWidth, GetHeight and GetCenter rely on. GetInterval projects
 * corner sets onto an axis for overlap tests, and the bounce methods turn a velocity and a line or
 * plane into a response vector. Dimension indices 0, 1 and 2 select X, Y and Z throughout.
 */
using System;
using Microsoft.Xna.Framework;
using System.Diagnostics;

namespace SteelMaths
{
    public class Collision
    {
        public static float GetWidth(Vector2[] corners)
        {
            Debug.Assert(corners.Length == 4);

            // Corners 0 and 1 differ only in X in the order GetTransformedCorners2D builds, so
            // their distance is the transformed width.
            return (corners[0] - corners[1]).Length();
        }

        public static float GetHeight(Vector2[] corners)
        {
            Debug.Assert(corners.Length == 4);

            // Corners 0 and 2 differ only in Y before transformation, so their distance is the
            // transformed height.
            return (corners[0] - corners[2]).Length();
        }

        public static Vector2[] GetTransformedCorners2D(Vector3[] corners, Matrix transform,
                uint xDimInd, uint yDimInd)
        {
            Debug.Assert(corners.Length == 8);

            var res = new Vector2[4];
            // Only corners 7 and 0 are read, as opposite extremes of the box; the other six are
            // ignored.
            var btmLeft2D = Vector3ToVector2(corners[7], xDimInd, yDimInd);
            var topRight2D = Vector3ToVector2(corners[0], xDimInd, yDimInd);
            // 4 corners

            Matrix transform2D = Matrix3DToMatrix2D(transform, xDimInd, yDimInd);

            // The order is 0 = (top.X, top.Y), 1 = (btm.X, top.Y), 2 = (top.X, btm.Y), 3 = (btm.X,
            // btm.Y), built before transforming, so a rotation yields an oriented rectangle.
            for (int i = 0; i < 4; i++)
            {
                float xPos = (i % 2) != 0 ? btmLeft2D.X : topRight2D.X;
                float yPos = (i % 4) >= 2 ? btmLeft2D.Y : topRight2D.Y;
                res[i] = Vector2.Transform(new Vector2(xPos, yPos), transform2D);
            }

            return res;
        }

        public static void GetInterval(Vector2[] corners, Vector2 axis,
                out float min, out float max)
        {
            // Seeding min and max from corner 0 keeps them valid for negative projections; a
            // non-unit axis scales both values, so compare only intervals taken on the same axis.
            min = Vector2.Dot(axis, corners[0]);
            max = min;

            for ( var i = 1 ; i < 4 ; i++ )
            {
                var val = Vector2.Dot(axis, corners[i]);

                min = Math.Min(min, val);
                max = Math.Max(max, val);
            }
        }

        public static Vector2 GetCenter(Vector2[] corners)
        {
            // Corners 0 and 3 are diagonal opposites, so their midpoint is the centre.
            return new Vector2(
                (corners[0].X + corners[3].X) / 2, (corners[0].Y + corners[3].Y) / 2);
        }

        public static Vector2 BounceOnLine(Vector2 velocity, Vector2 axis, float elasticity,
            float airFriction, float colFriction, float normAbsorption)
        {
            Debug.Assert(elasticity >= 0 && elasticity <= 1);

            axis.Normalize();
            Vector2 axisNormal = GetAxisNormal(axis, velocity);
            Vector2 normalVelocity = Vector2.Dot(velocity, axisNormal) * axisNormal;
            Vector2 tempVelocity = (1 + elasticity) * normalVelocity;
            // Friction takes colFriction of the speed along the line (negated with the rest).
            Vector2 friction = Vector2.Dot(axis, velocity) * axis * colFriction;
            Vector2 absorption = -Vector2.Dot(axisNormal, tempVelocity) * axisNormal * normAbsorption;

            // The result equals -(1+e)(1-normAbsorption) times the normal part minus colFriction
            // times the along-line part; e.g. velocity (3,-4), axis (1,0), e 0.5, colFriction 0.1,
            // normAbsorption 0 gives -((0,-6)+(0.3,0)) = (-0.3, 6).
            return -(tempVelocity + friction + absorption);
        }

        public static float GetBouncingCoef(float mass1, float mass2, Vector2 velocity1, Vector2 velocity2)
        {
            // The comparison is exact, so a tiny non-zero velocity still goes through the formula.
            if (velocity1 == Vector2.Zero || velocity2 == Vector2.Zero)
                return 1;

            // With equal masses, v1 (1,0) and v2 (-1,0) give dot -1 and -(0-2)/2 = 1, while v2
            // (1,0) gives -1; a zero mass sum divides by zero.
            return - (mass2 - mass1 + 2 * mass1 * Vector2.Dot(velocity1, velocity2))
                / (mass1 + mass2);
        }

        public static Vector2 GetAxisNormal(Vector2 axis, Vector2 dir)
        {
            // The perpendicular is turned a quarter turn anticlockwise, then flipped to face
            // against dir.
            Vector2 normal = new Vector2(-axis.Y, axis.X);
            if (Vector2.Dot(dir, normal) > 0) // test needed to stay on the right side of the axis
                normal = -normal;
            normal.Normalize();
            return normal;
        }

        public static void GetInterval(Vector3[] transformedCorners, Vector3 axis,
            out float min, out float max)
        {
            // Unlike the 2D overload, every element is projected; an empty array throws on index
            // 0.
            min = Vector3.Dot(axis, transformedCorners[0]);
            max = min;

            for ( var i = 1 ; i < transformedCorners.Length ; i++ )
            {
                var val = Vector3.Dot(axis, transformedCorners[i]);

                min = Math.Min(min, val);
                max = Math.Max(max, val);
            }
        }

        public static bool VectIntersectsPlane(Vector3 dir, Plane plane)
        {
            // This is true when dir is not nearly parallel to the plane; the 0.01 threshold is
            // absolute, so it also scales with the lengths of dir and the normal.
            return Math.Abs(plane.DotNormal(dir)) > 0.01;
        }

        public static Vector3 BounceOnPlane(Vector3 dir, Plane plane, float elasticity)
        { // Version physique de VectIntersectsPlane
            Debug.Assert(elasticity >= 0 && elasticity <= 1);

            // A nearly parallel dir returns zero, not dir itself.
            if (!VectIntersectsPlane(dir, plane))
                return Vector3.Zero;

            // This removes (1+e) times the normal part, assuming a unit normal; e.g. dir (0,-2,0),
            // normal (0,1,0), e 0.5 gives (0,-2,0) - 1.5·(0,-2,0) = (0,1,0).
            return dir - (1 + elasticity) * plane.Normal * plane.DotNormal(dir);
        }

        public static Vector2 Vector3ToVector2(Vector3 v, uint xDimInd, uint yDimInd)
        {
            var res = new Vector2();
            var components = new float[] { v.X, v.Y, v.Z };

            // An index of 3 or more throws IndexOutOfRangeException.
            res.X = components[xDimInd];
            res.Y = components[yDimInd];

            return res;
        }

        public static Vector3 Vector2ToVector3(Vector2 v, uint xDimInd, uint yDimInd)
        {
            Vector3 res = Vector3.Zero;

            // The other components stay zero; an index above 2 drops that value, and equal indices
            // let v.Y overwrite v.X.
            if (xDimInd == 0)
                res.X = v.X;
            else if (xDimInd == 1)
                res.Y = v.X;
            else if (xDimInd == 2)
                res.Z = v.X;

            if (yDimInd == 0)
                res.X = v.Y;
            else if (yDimInd == 1)
                res.Y = v.Y;
            else if (yDimInd == 2)
                res.Z = v.Y;

            return res;
        }

        /// <summary>
        /// Gets the component of a quaternion on one dimension.
        /// </summary>
        /// <param name="zDimInd">Dimension to read</param>
        public static float QuaternionToFloat(Quaternion q, uint zDimInd)
        {
            Debug.Assert(zDimInd >= 0 && zDimInd < 3);

            if (zDimInd == 0)
                return q.X;
            else if (zDimInd == 1)
                return q.Y;
            else
                return q.Z;
        }

        public static float QuaternionToFloat(Quaternion q, uint xDimInd, uint yDimInd)
        {
            Debug.Assert(xDimInd >= 0 && xDimInd < 3 && yDimInd >= 0 && yDimInd < 3);

            // This picks the dimension outside the pair: (0,1) gives ~1&3 = 2 (Z), (0,2) gives 1
            // (Y), (1,2) gives 0 (X); equal indices give 3, which the inner assertion rejects.
            return QuaternionToFloat(q, (~(xDimInd ^ yDimInd)) & 3);
        }

        public static Matrix Matrix3DToMatrix2D(Matrix m, uint xDimInd, uint yDimInd)
        {
            Vector3 s, t;
            Quaternion r;

            m.Decompose(out s, out r, out t);

            // Scale keeps the two chosen axes with 1 on Z, and translation keeps them with 0 on Z,
            // so the result works in the XY plane.
            s = new Vector3(Vector3ToVector2(s, xDimInd, yDimInd), 1);
            // Only the quaternion component of the left-out dimension is kept, moved into Z; W
            // stays unchanged.
            r.Z = QuaternionToFloat(r, xDimInd, yDimInd);
            r.X = 0;
            r.Y = 0;
            t = new Vector3(Vector3ToVector2(t, xDimInd, yDimInd), 0);

            // Matrices compose in row-vector order, so scale applies first, then rotation, then
            // translation.
            return Matrix.CreateScale(s) * Matrix.CreateFromQuaternion(r) * Matrix.CreateTranslation(t);
        }
    }
}
