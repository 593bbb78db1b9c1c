using Microsoft.Xna.Framework;
using SteelMaths;
using Xunit;

namespace SteelLife.Tests.Maths
{
    public class CollisionTests
    {
        static void AssertClose(Vector3 expected, Vector3 actual)
        {
            Assert.True(Vector3.Distance(expected, actual) < 1e-3f, "expected " + expected + ", got " + actual);
        }

        static void AssertClose(Vector2 expected, Vector2 actual)
        {
            Assert.True(Vector2.Distance(expected, actual) < 1e-3f, "expected " + expected + ", got " + actual);
        }

        [Fact]
        public void TransformedCorners2DGiveSizeAndCentreOfTheMovedBox()
        {
            // Corners laid out as the physics OBB builds them: bits 0, 1, 2 pick max X, Y, Z.
            Vector3 min = new Vector3(-1, -2, -3), max = new Vector3(1, 2, 3);
            var corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
                corners[i] = new Vector3((i & 1) == 0 ? min.X : max.X, (i & 2) == 0 ? min.Y : max.Y, (i & 4) == 0 ? min.Z : max.Z);
            Matrix transform = Matrix.CreateRotationZ(MathHelper.PiOver2) * Matrix.CreateTranslation(new Vector3(10, 5, 7));

            Vector2[] box = Collision.GetTransformedCorners2D(corners, transform, 0, 1);

            Assert.Equal(2.0, Collision.GetWidth(box), 3);
            Assert.Equal(4.0, Collision.GetHeight(box), 3);
            AssertClose(new Vector2(10, 5), Collision.GetCenter(box));
            AssertClose(new Vector2(12, 4), box[0]); // (-1, -2) turned a quarter left, then moved
        }

        [Fact]
        public void GetIntervalProjectsCornersOnTheAxis()
        {
            float min, max;
            var square = new[] { new Vector2(0, 0), new Vector2(2, 0), new Vector2(0, 1), new Vector2(2, 1) };
            Collision.GetInterval(square, new Vector2(1, -1), out min, out max);
            Assert.Equal(new[] { -1f, 2f }, new[] { min, max });

            var points = new[] { Vector3.Zero, new Vector3(1, 2, 3), new Vector3(-4, 0, 0) };
            Collision.GetInterval(points, new Vector3(1, 0, 0), out min, out max);
            Assert.Equal(new[] { -4f, 1f }, new[] { min, max });
        }

        [Theory]
        [InlineData(1f, -1f, 1f, 1f, 0f, 2f)]     // falling on a floor: the normal speed comes back
        [InlineData(1f, -1f, 5f, 0.5f, 0f, 1.5f)] // elasticity scales it; any axis length
        [InlineData(1f, -1f, 1f, 1f, 0.5f, 1f)]   // normal absorption takes its share
        [InlineData(1f, 1f, 1f, 1f, 0f, -2f)]     // moving up: the normal turns against the motion
        public void BounceOnLineReversesTheNormalSpeed(float vx, float vy, float axisLength,
            float elasticity, float absorption, float expectedY)
        {
            Vector2 bounce = Collision.BounceOnLine(new Vector2(vx, vy), new Vector2(axisLength, 0),
                elasticity, 1f, 0f, absorption);
            AssertClose(new Vector2(0, expectedY), bounce);
        }

        [Fact]
        public void BounceOnLineSlowsTheSpeedAlongTheLineByColFriction()
        {
            // Half the sliding speed is taken; the normal speed comes back as without friction.
            Vector2 bounce = Collision.BounceOnLine(new Vector2(1, -1), new Vector2(1, 0), 1f, 1f, 0.5f, 0f);
            AssertClose(new Vector2(-0.5f, 2), bounce);
        }

        [Fact]
        public void BounceOnPlaneReflectsADirectionThatHitsIt()
        {
            // Falling at 45 degrees on a floor; elasticity 0.5 sends back half the normal speed.
            Plane floor = new Plane { Normal = Vector3.Up, D = 0 };
            AssertClose(new Vector3(1, 0.5f, 0), Collision.BounceOnPlane(new Vector3(1, -1, 0), floor, 0.5f));
        }

        [Theory]
        [InlineData(0f, 1f)]
        [InlineData(1f, -1f)]
        public void BouncingCoefIsOneWhileABodyStands(float speed1, float expected)
        {
            Assert.Equal(expected, Collision.GetBouncingCoef(1, 3, new Vector2(speed1, 0), new Vector2(1, 0)), 4);
        }

        [Theory]
        [InlineData(0f, 90f, 0f, 10f, 0f, 0f)]   // degrees about up
        [InlineData(90f, 0f, 0f, 0f, -10f, 0f)]  // about right
        [InlineData(0f, 90f, 5f, 15f, 0f, 0f)]   // around a pivot off the origin
        public void RotateAroundTurnsAboutThePivot(float degX, float degY, float pivotX,
            float x, float y, float z)
        {
            Vector3 pivot = new Vector3(pivotX, 0, 0);
            AssertClose(new Vector3(x, y, z), Move.RotateAround(pivot + new Vector3(0, 0, 10), new Vector3(degX, degY, 0), pivot));
        }
    }
}
