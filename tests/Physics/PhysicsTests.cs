/*
 * Drives the physics engine through its debug instance, which is tied to the shared test graphics
 * device and content. Bodies are built from tiny .obj models written to a temp folder. Tests then
 * check boxes, forces, fading, collision prediction, water immersion and trajectories. Private
 * nested types such as the quadtree and the body class are reached by reflection. Because the
 * engine keeps its bodies between tests, every test uses body ids no other test uses, and tests
 * that change engine-wide settings (plane, debug flag) put them back in a finally block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SteelEngine.Physics;
using SteelEngine.Physics.Debug;
using SteelLife.Tests.EngineGraphics;
using SteelLife.Tests.Game;
using Xunit;

namespace SteelLife.Tests.EnginePhysics
{
    /// <summary>
    /// Tests in one xUnit collection run one after another, so no two tests touch the engine or the
    /// device at the same time.
    /// </summary>
    [Collection("XNA globals")] // the physics engine is a singleton, its debug display draws on the graphics device
    public class PhysicsTests
    {
        static Engine P
        {
            // Each access asks for the debug instance again; the tests rely on it being the same
            // engine, so bodies added in one statement are visible in the next.
            get { return Engine.GetDebugInstance(Gfx.Device, Gfx.Content); }
        }

        /// <summary>
        /// A model whose only mesh has these vertices, read from a .obj written for it.
        /// </summary>
        static Model Mesh(params Vector3[] vertices)
        {
            // A Guid in "N" format gives each model its own folder, so parallel or repeated calls
            // never share a file.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "steellife-obj-" + Guid.NewGuid().ToString("N"))).FullName;
            // Invariant formatting keeps '.' as the decimal separator whatever the culture. The
            // single face lists .obj's 1-based indices of the first three vertices.
            File.WriteAllLines(Path.Combine(dir, "m.obj"), vertices.Select(v => FormattableString.Invariant($"v {v.X} {v.Y} {v.Z}")).Concat(new[] { "f 1 2 3" }));
            // The asset is named without its extension, relative to the temp folder used as the
            // content root.
            Model model = new ContentManager(new GameServiceContainer(), dir).Load<Model>("m");
            // The folder is deleted right after Load, so the model must not read from disk later.
            Directory.Delete(dir, true);
            return model;
        }

        /// <summary>
        /// Vertices at (-1,-1,-1), (1,1,1) and the origin give a box from -1 to 1 on each axis,
        /// side 2; scaled by 2 it spans 4.
        /// </summary>
        static readonly Model UnitBox = Mesh(new Vector3(-1, -1, -1), Vector3.One, Vector3.Zero);

        static Vector3 Pos(uint id)
        {
            Vector3 pos = Vector3.Zero, rot = Vector3.Zero, scale = Vector3.Zero;
            // The rotation and scale returned alongside are discarded.
            P.GetEntityTransformations(id, ref pos, ref rot, ref scale);
            return pos;
        }

        static void Close(Vector3 expected, Vector3 actual)
        {
            // Vectors count as equal when their distance is under 0.001, which absorbs float
            // rounding in the traced values below.
            Assert.True(Vector3.Distance(expected, actual) < 1e-3f, "expected " + expected + ", got " + actual);
        }

        [Fact]
        public void ABodyBuiltFromAModelGetsTheBoxOfItsVertices()
        {
            // The box is read in model space: the placement at x = 50 does not move it.
            P.AddEntity(401, Mesh(new Vector3(-1, -2, -3), new Vector3(4, 5, 6), new Vector3(0, 1, 0)), new Vector3(50, 0, 0), Vector3.Zero, Vector3.One, 1);
            BoundingBox box = P.GetAABB(401).Value;
            Assert.Equal(new Vector3(-1, -2, -3), box.Min);
            Assert.Equal(new Vector3(4, 5, 6), box.Max);
            // Width is the X extent, 4 - (-1) = 5, and height the Y extent, 5 - (-2) = 7.
            Assert.Equal(5f, P.GetWidth(401));
            Assert.Equal(7f, P.GetHeight(401));
        }

        [Fact]
        public void TranslateAddsIntoTheUserForceAndReplacesItsAttenuation()
        {
            P.AddEntity(411, UnitBox, Vector3.Zero, Vector3.Zero, Vector3.One, 1);
            P.Translate(411, new Vector3(8, 0, 0), 0.5f);
            // The body moves by force × seconds before the force fades: 8 × 1.25 = 10. The fade
            // multiplies by the attenuation once per update whatever the step length: 8 × 0.5 = 4.
            P.Update(Gfx.Frame(1.25));
            Close(new Vector3(10, 0, 0), Pos(411));
            Close(new Vector3(4, 0, 0), P.GetTotalForce(411));

            // The new push adds to the faded (4,0,0) to make (4,2,0), and 0.25 now replaces 0.5 as
            // the attenuation.
            P.Translate(411, new Vector3(0, 2, 0), 0.25f);
            Close(new Vector3(4, 2, 0), P.GetTotalForce(411));
            P.Update(Gfx.Frame(0.5));
            // (4,2,0) × 0.5 s moves the body from 10 to 12 on X and to 1 on Y, then both parts
            // fade by 0.25 to (1, 0.5, 0).
            Close(new Vector3(12, 1, 0), Pos(411));
            Close(new Vector3(1, 0.5f, 0), P.GetTotalForce(411));
        }

        [Theory]
        [InlineData(true, false, -19.62f)]
        [InlineData(false, true, 19.62f)]
        [InlineData(true, true, 0f)]      // buoyancy holds the body up against gravity
        [InlineData(false, false, 0f)]
        public void GravityAndBuoyancyTurnOnAndOffAndKeepTheirForce(bool gravity, bool buoyancy, float y)
        {
            // Offsets 0 to 3 give each of the four cases its own body, 420 to 423.
            uint id = 420u + (gravity ? 1u : 0u) + (buoyancy ? 2u : 0u);
            P.AddEntity(id, UnitBox, Vector3.Zero, Vector3.Zero, Vector3.One, 2);
            P.SetGravity(id, gravity);
            P.SetBuoyancy(id, buoyancy);
            // With mass 2, gravity is 2 × -9.81 = -19.62 and buoyancy the same upward. Over 1 s
            // the body moves by that force, and together they cancel.
            P.Update(Gfx.Frame(1));
            Close(new Vector3(0, y, 0), Pos(id));
            Close(new Vector3(0, y, 0), P.GetTotalForce(id)); // neither fades

            P.SetGravity(id, false);
            P.SetBuoyancy(id, false);
            // Switching both off removes the forces stored under their reserved ids, not just
            // their effect.
            Assert.False(P.HasForce(id, SteelEngine.Core.IDGenerator.GRAVITY_ID) || P.HasForce(id, SteelEngine.Core.IDGenerator.BUOYANCY_ID));
        }

        [Fact]
        public void UpdateMovesByAllForcesThenFadesThemAndDropsTheNegligibleOnes()
        {
            P.AddEntity(431, UnitBox, Vector3.Zero, Vector3.Zero, Vector3.One, 1);
            P.SetGravity(431, true);
            // The last argument names the force, so it can be looked up with HasForce.
            P.Translate(431, Vector3.Zero, 0.5f, 7001); // a zero force is negligible: dropped
            P.Translate(431, new Vector3(4, 0, 0), 0.5f, 7002);
            P.Update(Gfx.Frame(0.5));

            // Over 0.5 s the push moves x by 4 × 0.5 = 2 and gravity moves y by -9.81 × 0.5 =
            // -4.905.
            Close(new Vector3(2, -4.905f, 0), Pos(431));
            Assert.False(P.HasForce(431, 7001));
            // The push fades to 2 while gravity stays at -9.81, and the dropped zero force is
            // gone.
            Close(new Vector3(2, -9.81f, 0), P.GetTotalForce(431));
        }

        [Fact]
        public void IsCollidingPredictsTheNextStepsOverlapAndLeavesBothBodiesAsTheyWere()
        {
            P.AddEntity(441, UnitBox, Vector3.Zero, Vector3.Zero, Vector3.One, 1);
            // Body 441 spans -1..1 on X and 442 spans 2..4.
            P.AddEntity(442, UnitBox, new Vector3(3, 0, 0), Vector3.Zero, Vector3.One, 1); // a gap of 1
            P.Translate(441, new Vector3(4, 0, 0), 0.5f);

            // With the force (4,0,0), a 0.1 s step would move 441 by 0.4 to end at 1.4, short of
            // 2. A 0.5 s step moves it by 2 to 1..3, which overlaps.
            Assert.False(P.IsColliding(441, 442, Gfx.Frame(0.1)));
            Assert.True(P.IsColliding(441, 442, Gfx.Frame(0.5)));
            // The prediction neither moves 441 nor fades its force.
            Close(Vector3.Zero, Pos(441));
            Close(new Vector3(4, 0, 0), P.GetTotalForce(441));
            P.Update(Gfx.Frame(0.5)); // the force left behind still acts and fades
            Close(new Vector3(2, 0, 0), Pos(441));
            Close(new Vector3(2, 0, 0), P.GetTotalForce(441));
        }

        [Theory]
        [InlineData(0, true)]  // XY: the bodies overlap
        [InlineData(1, false)] // XZ: they lie apart along Z
        [InlineData(2, true)]  // and back to XY
        public void IsCollidingTestsThePlaneSwitchPlaneChose(int switches, bool colliding)
        {
            // Each case takes its own pair of ids: 450/451, 452/453, 454/455.
            uint a = 450u + 2u * (uint)switches;
            P.AddEntity(a, UnitBox, Vector3.Zero, Vector3.Zero, Vector3.One, 1);
            // The second body is 0.5 off on X and Y but 5 off on Z, where the boxes (half-size 1)
            // cannot meet.
            P.AddEntity(a + 1, UnitBox, new Vector3(0.5f, 0.5f, 5), Vector3.Zero, Vector3.One, 1);
            try
            {
                for (int i = 0; i < switches; i++)
                    P.SwitchPlane();
                // The switch toggles YDimInd between 1 and 2, so an even number of switches lands
                // back on 1.
                Assert.Equal(switches % 2 == 0 ? 1u : 2u, P.YDimInd);
                Assert.Equal(colliding, P.IsColliding(a, a + 1, Gfx.Frame(0.1)));
            }
            finally
            {
                // The plane is shared by the whole engine, so a case left on the other plane is
                // switched back even when an assertion fails.
                if (P.YDimInd != 1)
                    P.SwitchPlane();
            }
        }

        [Theory]
        [InlineData(10f, 0f, 0f, 0f)]     // above the water: nothing
        [InlineData(-10f, -12f, -8f, 4f)] // under it: the whole box
        [InlineData(1f, -1f, 0f, 4f)]     // across it: the part under 0
        public void GetImmergedVolumeIsThePartOfTheBoxUnderTheWater(float y, float minY, float maxY, float width)
        {
            // Scale 2 gives half-extents of 2, and the water line is y = 0. At y = 10 the box
            // spans 8..12 and nothing is under. At y = -10 it spans -12..-8 and lies fully under.
            // At y = 1 it spans -1..3 and is cut at 0. X always spans 3..7 except in the empty
            // case.
            BoundingBox b = P.GetImmergedVolume(UnitBox, new Vector3(5, y, 0), Vector3.Zero, new Vector3(2, 2, 2));
            Assert.Equal(minY, b.Min.Y, 3);
            Assert.Equal(maxY, b.Max.Y, 3);
            Assert.Equal(width, b.Max.X - b.Min.X, 3);
        }

        [Fact]
        public void TurnedBoxesAreBoundedByAllTheirCorners()
        {
            Model model = Mesh(new Vector3(-1, -2, -3), new Vector3(4, 5, 6), new Vector3(0, 1, 0));
            // Setting the root bone's transform through reflection makes the model carry a quarter
            // turn about Z.
            typeof(ModelBone).GetProperty("Transform").SetValue(model.Root, Matrix.CreateRotationZ(MathHelper.PiOver2)); // XNA's bone transform is settable
            // A quarter turn maps (x, y) to (-y, x). With x in -1..4 and y in -2..5, the turned X
            // is -5..2, Y is -1..4 and Z keeps -3..6.
            BoundingBox box = Engine.GetModelBoundingBox(model);
            Close(new Vector3(-5, -1, -3), box.Min);
            Close(new Vector3(2, 4, 6), box.Max);

            Vector3 quarterZ = new Vector3(0, 0, MathHelper.PiOver2);
            // A cube turned a quarter about Z covers the same space. The box, centred at (5,-10,0)
            // with half-size 2, must stay undistorted at 3..7, -12..-8, -2..2.
            box = P.GetImmergedVolume(UnitBox, new Vector3(5, -10, 0), quarterZ, new Vector3(2, 2, 2));
            Close(new Vector3(3, -12, -2), box.Min);
            Close(new Vector3(7, -8, 2), box.Max);

            BoundingBox unit = new BoundingBox(new Vector3(-1), Vector3.One);
            // The turned unit box still spans -1..1 on X and the other spans 0.5..2.5, so they
            // overlap.
            Assert.True(P.IsColliding(unit, Vector3.Zero, quarterZ, Vector3.One, unit, new Vector3(1.5f, 0, 0), Vector3.Zero, Vector3.One));
        }

        [Fact]
        public void MoveEvaluatesTheTrajectoriesAtTheGameTime()
        {
            // the equations read t in milliseconds
            GameTime t = new GameTime(TimeSpan.Zero, TimeSpan.Zero, TimeSpan.FromMilliseconds(500), TimeSpan.Zero);
            // At t = 500 ms, 2*t gives 1000 and the spaced formula gives -250. With only two
            // formulas, Z stays 0.
            Close(new Vector3(1000, -250, 0), P.Move(t, "2*t", " - t / 2 "));
            // With a third formula and true as the fifth argument, that formula's value 3 fills Z.
            Close(new Vector3(1000, 7, 3), P.Move(t, "2*t", "7", "3", true));
        }

        /// <summary>
        /// The quadtree is a private nested type of the engine, so the tests below create and call
        /// it only by reflection.
        /// </summary>
        static readonly Type QuadTree = typeof(Engine).GetNestedType("QuadTree", BindingFlags.NonPublic);

        /// <summary>
        /// A quadtree over the XY square 0..200, its center at (100, 100).
        /// </summary>
        static object Tree()
        {
            // The argument order must match the private constructor exactly, because Activator
            // picks the constructor by the runtime types given.
            return Activator.CreateInstance(QuadTree, 0u, 1u, 0f, 200f, 0f, 200f, null);
        }

        static object Body(uint id, Vector3 pos, Vector3 rot, Vector3 scale)
        {
            // The same arguments as AddEntity, with mass 1, build a body without adding it to the
            // engine.
            return Activator.CreateInstance(typeof(Engine).GetNestedType("PhysicEntity", BindingFlags.NonPublic), id, UnitBox, pos, rot, scale, 1f);
        }

        static object Call(object tree, string method, params object[] args)
        {
            try
            {
                // The flags cover both public and non-public instance methods, so the private tree
                // methods can be reached.
                return QuadTree.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(tree, args);
            }
            catch (TargetInvocationException e)
            {
                // Reflection wraps what the method throws, so the inner exception is rethrown for
                // the tests to see the real one.
                throw e.InnerException;
            }
        }

        static int Depth(object tree)
        {
            Array children = GameHarness.Field<Array>(tree, "children");
            // A node with no children counts 0, and any other node counts 1 plus its deepest
            // child.
            return children == null ? 0 : 1 + children.Cast<object>().Max(c => Depth(c));
        }

        /// <summary>
        /// The centre line is 100 on both axes, and the UnitBox half-size of 1 is multiplied by the
        /// scale. At (150,150) the body spans 149..151, up and right. At 100.5 it spans 99.5..101.5
        /// and crosses x = 100. At (150,50) with scale (2, 0.5) it spans 148..152 by 49.5..50.5,
        /// right and down. A 20-by-1 body turned 45° about (100,100) reaches all four quadrants.
        /// </summary>
        [Theory]
        [InlineData(150f, 150f, 1f, 1f, 0f, "0010")]        // a square body right and up of the center
        [InlineData(100.5f, 150f, 1f, 1f, 0f, "1010")]      // across the vertical line: the left quadrant too
        [InlineData(150f, 50f, 2f, 0.5f, 0f, "0001")]       // a long body, placed by its corners: right and down
        [InlineData(100f, 100f, 10f, 0.5f, MathHelper.PiOver4, "1111")] // a long body along the diagonal, through the center
        public void QuadTreeFlagsTheQuadrantsABodyTouches(float x, float y, float sx, float sy, float rotZ, string flags)
        {
            object body = Body(470, new Vector3(x, y, 0), new Vector3(0, 0, rotZ), new Vector3(sx, sy, 1));
            bool[] isInArea = (bool[])Call(Tree(), "GetAreaIndexes", body); // left up, left down, right up, right down
            // The flags are read in order left up, left down, right up, right down.
            Assert.Equal(flags, string.Concat(isInArea.Select(b => b ? "1" : "0")));
        }

        [Fact]
        public void QuadTreeUpdateFollowsABodyThatMovedInItsLeaf()
        {
            object tree = Tree(), body = Body(480, new Vector3(150, 150, 0), Vector3.Zero, Vector3.One);
            Call(tree, "Add", body);
            // The tree's private body type is only known at runtime, so the uint-keyed dictionary
            // is built with MakeGenericType.
            IDictionary moved = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(typeof(uint), body.GetType()));
            moved.Add(480u, Body(480, new Vector3(160, 150, 0), Vector3.Zero, Vector3.One));

            // The entry keyed by 480 moves the body from x = 150 to 160, still inside the same
            // up-right quadrant.
            Call(tree, "Update", moved);
            // The body object first added to the tree now holds the new position, so Update writes
            // it into that object.
            Close(new Vector3(160, 150, 0), GameHarness.Field<Vector3>(body, "pos"));
        }

        [Fact]
        public void QuadTreeSplitsAFullLeafNoDeeperThanItsDepthLimit()
        {
            object tree = Tree();
            // Bodies placed on one spot never separate, so every split sends them all into the
            // same quadrant.
            for (uint i = 0; i < 5; i++)
                Call(tree, "Add", Body(490 + i, new Vector3(150, 150, 0), Vector3.Zero, Vector3.One)); // on one spot: one quadrant at every depth
            // Four levels is the most the tree grows here, however often these five bodies would
            // split.
            Assert.Equal(4, Depth(tree));
        }

        [Fact]
        public void DebugDisplayDrawsGizmoBodyBoxesAndGridOnTheDevice()
        {
            Engine p = P;
            GraphicsDevice device = Gfx.Device;
            // The display object is a private field of the engine.
            Display display = GameHarness.Field<Display>(p, "displayDbg_");
            BasicEffect gizmo = (BasicEffect)Gfx.Content.Load<Model>("Models/gizmo").Meshes[0].Effects[0];
            p.DrawGizmo(Matrix.Identity, Matrix.Identity, new Vector3(1, 2, 3), Vector3.Zero, 2f);
            // Scale 2 and the position (1,2,3) reach the gizmo's world matrix, with Z shifted from
            // 3 to -97.
            Gfx.Close(Matrix.CreateScale(2) * Matrix.CreateTranslation(1, 2, -97), gizmo.World);

            p.AddEntity(461, UnitBox, new Vector3(7, 8, 9), Vector3.Zero, Vector3.One, 1);
            // These states are set before drawing so the test can check afterwards that the box
            // drawing put them back.
            device.RenderState.CullMode = CullMode.CullClockwiseFace;
            device.RenderState.FillMode = FillMode.Solid;
            // The effect is captured before DrawOBB so it can be shown disposed and replaced
            // afterwards.
            BasicEffect shared = GameHarness.Field<BasicEffect>(display, "vbRenderer_");
            p.DrawOBB(Matrix.Identity, Matrix.Identity, 461);
            BasicEffect effect = GameHarness.Field<BasicEffect>(display, "vbRenderer_");
            // The new effect's world matrix places the box at the body's position (7,8,9).
            Gfx.Close(Matrix.CreateTranslation(7, 8, 9), effect.World);
            Assert.True(effect.VertexColorEnabled); // the grid and boxes drawn next keep their colours
            // The old effect, the vertex declaration and the index buffer set on the device are
            // all disposed by the draw.
            Assert.True(shared.IsDisposed && device.VertexDeclaration.IsDisposed && device.Indices.IsDisposed);
            Assert.Equal(FillMode.Solid, device.RenderState.FillMode); // wireframe for the box only
            Assert.Equal(CullMode.CullClockwiseFace, device.RenderState.CullMode);

            p.DrawAABB(Matrix.Identity, Matrix.Identity, UnitBox, Vector3.Zero, Vector3.Zero, Vector3.One);
            // Drawing an axis-aligned box also leaves the device with a disposed index buffer.
            Assert.True(device.Indices.IsDisposed);

            p.Draw3DGrid(device, 10, 6, 2);
            VertexBuffer vb = GameHarness.Field<VertexBuffer>(display, "vb_");
            VertexPositionColor[] grid = new VertexPositionColor[vb.SizeInBytes / VertexPositionColor.SizeInBytes];
            vb.GetData(0, grid, 0, grid.Length, VertexPositionColor.SizeInBytes);
            // 10 and 6 with spacing 2 give 5 lines and 3 lines, each of 2 vertices, plus 8 for the
            // frame: 24 in all.
            Assert.Equal(8 + 2 * 5 + 2 * 3, grid.Length); // the frame, 5 lines across, 3 along
            Assert.All(grid, v => Assert.Equal(0f, v.Position.Z)); // one flat grid
            // A height of 6 is laid out around zero, from -3 to 3.
            Assert.All(grid, v => Assert.InRange(v.Position.Y, -3f, 3f));
            p.Draw3DGrid(device, 10, 6, 1);
            // Drawing at a new spacing frees the earlier grid's buffer.
            Assert.True(vb.IsDisposed); // the grid of the former size

            try
            {
                p.IsDebugEnabled = false; // nothing drawn
                p.DrawGizmo(Matrix.Identity, Matrix.Identity, Vector3.Zero, Vector3.Zero, 1f);
                // The gizmo's world matrix still holds the values from the first call, so the
                // disabled call changed nothing.
                Gfx.Close(Matrix.CreateScale(2) * Matrix.CreateTranslation(1, 2, -97), gizmo.World);
            }
            finally
            {
                // The debug flag belongs to the shared engine, so it is turned back on even if the
                // check fails.
                p.IsDebugEnabled = true;
            }
        }
    }
}
