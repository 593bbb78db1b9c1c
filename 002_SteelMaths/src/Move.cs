/*
 * Rotates a point about a pivot by shifting it to pivot-relative coordinates, rotating, then
 * shifting back. RotateAroundXyz applies X, Y and Z rotations in radians and prints each result.
 * RotateAround builds one quaternion from degree angles about caller-given right and up axes, and
 * its shorter overloads default those axes to Vector3.Right and Vector3.Up.
 */
using System;
using Microsoft.Xna.Framework;
using Tools;

namespace SteelMaths
{
    public class Move
    {
        /// <summary>
        /// Rotate a position around a pivot, on its three axes. 
        /// </summary>
        /// <param name="pos">Position to rotate</param>
        /// <param name="rotSpeed">Rotation speed on x, y, z (in radians)</param>
        /// <param name="pivot">Pivot</param>
        public static Vector3 RotateAroundXyz(Vector3 pos, Vector3 rotSpeed, Vector3 pivot)
        {
            var newPos = pos;
            newPos -= pivot;

            // The order matters: X first, then Y, then Z, each about the world axes.
            newPos = Vector3.Transform(newPos, Matrix.CreateRotationX(rotSpeed.X));
            newPos = Vector3.Transform(newPos, Matrix.CreateRotationY(rotSpeed.Y));
            newPos = Vector3.Transform(newPos, Matrix.CreateRotationZ(rotSpeed.Z));

            newPos += pivot;

            Printer.GetInstance().Print("RotateAround: " + newPos);

            return newPos;
        }

        public static Vector3 RotateAround(Vector3 pos, Vector3 rotSpeed, Vector3 pivot,
            Vector3 right, Vector3 up)
        {
            var newPos = pos;
            var res = Quaternion.Identity;
            var axisRotation = Quaternion.Identity;

            // Angles here are in degrees, and rotSpeed.Z is never read.
            float moveX = MathHelper.ToRadians(rotSpeed.X);
            float moveY = MathHelper.ToRadians(rotSpeed.Y);

            newPos -= pivot;

            // Near-zero angles are skipped, so res stays identity when both angles are zero.
            if (Math.Abs(moveX) > float.Epsilon)
            {
                // CreateFromAxisAngle expects a unit axis, so right and up should be normalised.
                Quaternion.CreateFromAxisAngle(ref right, moveX, out axisRotation);
                Quaternion.Concatenate(ref res, ref axisRotation, out res);
            }

            if (Math.Abs(moveY) > float.Epsilon)
            {
                Quaternion.CreateFromAxisAngle(ref up, moveY, out axisRotation);
                // The arguments are swapped relative to the first concatenation; Concatenate
                // applies its first argument first, so the up rotation comes before the right
                // rotation.
                Quaternion.Concatenate(ref axisRotation, ref res, out res);
            }

            newPos = Vector3.Transform(newPos, res);
            newPos += pivot;

            return newPos;
        }

        public static Vector3 RotateAround(Vector3 pos, Vector3 rotSpeed, Vector3 pivot, Vector3 right)
        {
            return RotateAround(pos, rotSpeed, pivot, right, Vector3.Up);
        }

        public static Vector3 RotateAround(Vector3 pos, Vector3 rotSpeed, Vector3 pivot)
        {
            return RotateAround(pos, rotSpeed, pivot, Vector3.Right, Vector3.Up);
        }
    }
}
