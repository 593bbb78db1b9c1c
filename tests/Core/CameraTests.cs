/*
 * Checks three cameras by pushing known points through their view matrices. These are a
 * perspective camera looking from a position at a target, a sliding camera that moves along X with
 * game time, and a camera that orbits its target when the shared mouse moves or zooms when its
 * mapped key is held. AssertClose compares the results, so small floating-point error passes.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using SteelEngine.Core;
using Xunit;

namespace SteelLife.Tests.Core
{
    [Collection("XNA globals")] // the rotating camera reads the shared mouse
    public class CameraTests
    {
        internal static void AssertClose(Vector3 expected, Vector3 actual)
        {
            // Passes when the two points are less than 0.01 apart; the failure message relies on
            // Vector3.ToString to print both.
            Assert.True(Vector3.Distance(expected, actual) < 1e-2f, "expected " + expected + ", got " + actual);
        }

        [Fact]
        public void PerspectiveCameraUpdateLooksFromPositionAtTarget()
        {
            var cam = new PerspectiveCamera(4f / 3f);
            cam.Position = new Vector3(3, 4, 10);
            cam.Target = new Vector3(3, 4, 0);
            // ViewMatrix is read only after Update, which the test relies on to build the matrix
            // from the Position and Target set above.
            cam.Update();

            AssertClose(Vector3.Zero, Vector3.Transform(cam.Position, cam.ViewMatrix));
            // The camera looks along -Z, so the point one unit right of the target and ten units
            // ahead lands at (1, 0, -10) in view space.
            AssertClose(new Vector3(1, 0, -10), Vector3.Transform(new Vector3(4, 4, 0), cam.ViewMatrix));
        }

        [Theory]
        [InlineData(false, 0f, 540f)]
        [InlineData(true, 500f, 40f)]  // after DeepSwitch the camera looks down from above
        public void SlidingCameraSlidesBySpeedTimesElapsedSeconds(bool deepSwitch, float y, float z)
        {
            // Expected X 62.5 is the first argument, 50, times the frame's 1.25 seconds; Z 540 is
            // the target's 40 plus the offset's 500.
            var cam = new SlidingCamera(50, new Vector3(0, 0, 500), 4f / 3f, MathHelper.PiOver4, 1, 3000);
            cam.SetPosition(40);  // the target's Z
            if (deepSwitch)
                cam.DeepSwitch();
            TimeSpan frame = TimeSpan.FromSeconds(1.25);
            // All four spans are 1.25 s, so the result is the same whichever elapsed or total time
            // the camera reads.
            cam.Update(new GameTime(frame, frame, frame, frame));

            AssertClose(new Vector3(62.5f, 0, 40), cam.Target);
            AssertClose(new Vector3(62.5f, y, z), cam.Position);
            // In both cases the target sits 500 units straight ahead in view space.
            AssertClose(new Vector3(0, 0, -500), Vector3.Transform(cam.Target, cam.ViewMatrix));
        }

        [Fact]
        public void CameraRotateAroundTurnsAroundItsTargetWithTheMouse()
        {
            var cam = new CameraRotateAround(800, 600); // 10 units along +Z, mouse in the centre
            Mouse.SetPosition(390, 300);                // 10 pixels left: CAMERA_LEFT, 10 degrees
            cam.Update();

            float angle = MathHelper.ToRadians(-10);
            // A turn of -10 degrees about Y from (0, 0, 10): sin ≈ -0.174 and cos ≈ 0.985 give
            // about (-1.74, 0, 9.85), still 10 units from the target, as the next assertion
            // checks.
            AssertClose(new Vector3(10 * (float)Math.Sin(angle), 0, 10 * (float)Math.Cos(angle)), cam.Position);
            AssertClose(new Vector3(0, 0, -10), Vector3.Transform(cam.Target, cam.ViewMatrix));
        }

        [Fact]
        public void CameraRotateAroundZoomsTowardsItsTarget()
        {
            var io = new InputDevices(800, 600, new Dictionary<InputDevices.Action, Keys> { { InputDevices.Action.CAMERA_ZOOM, Keys.Z } });
            var cam = new CameraRotateAround(800, 600, MathHelper.PiOver4, 0.5f, 1000, new Vector3(1, 1, 0), 0.5f, io);
            cam.Target = new Vector3(0, 0, 5);  // 5 units from the camera at (0, 0, 10)
            // The keyboard takes this line at NextFrame, so Z is down when Update runs.
            InputDevicesTests.KeyLines("Z\n");
            Keyboard.NextFrame();
            cam.Update();

            // One frame of zoom moves the camera from z 10 to 9.5, half a unit toward the target
            // at z 5.
            AssertClose(new Vector3(0, 0, 9.5f), cam.Position);
        }
    }
}
