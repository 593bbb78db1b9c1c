/*
 * Checks the scene graph behind GraphicsEngine. Objects are added by id at the root or under a
 * group, found with getObject and removed with DeleteObject. LoadContent gives each entity its
 * model; an entity added later gets its model at once only if its path is already loaded. Adding
 * under an unknown group adds nothing, and deleting a group id leaves the group in place.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SteelEngine.Graphics;
using Xunit;

namespace SteelLife.Tests.EngineGraphics
{
    [Collection("XNA globals")] // the graphics engine and its device are process-wide
    public class SceneGraphTests
    {
        [Fact]
        public void ObjectsAddedByIdAreFoundAndDeletedAndLoadContentGivesEveryEntityItsModel()
        {
            GraphicsEngine g = Gfx.NewScene();
            g.AddEntity(101, "Models/rocketM", new Vector3(1, 2, 3), Vector3.Zero, 1f);
            SceneNode group = g.AddGroup(102, Vector3.Zero, Vector3.Zero);
            Assert.True(g.AddPointLightToGroup(103, 102, new Vector3(0, 5, 0), Color.White, 10, 1));
            g.AddSphere(104, Vector3.Zero, Vector3.Zero, 4, 6, 1f, Color.Red);
            // Before the first LoadContent the entity has no model.
            Assert.Null(g.getObject(101).getModel());

            g.LoadContent(Gfx.Content);
            Model rocket = Gfx.Content.Load<Model>("Models/rocketM");
            Assert.Same(rocket, g.getObject(101).getModel());
            g.AddEntityToGroup(105, 102, "Models/rocketM", Vector3.Zero, Vector3.Zero, 1f, null);
            g.AddEntity(107, "Models/rocketM", Vector3.Zero, Vector3.Zero, 1f);
            Assert.Same(rocket, g.getObject(105).getModel());   // its path is loaded: at once
            Assert.Same(rocket, g.getObject(107).getModel());
            g.AddEntity(106, "Models/mine", Vector3.Zero, Vector3.Zero, 1f);
            Assert.Null(g.getObject(106).getModel());           // a new path: at the next LoadContent
            g.LoadContent(Gfx.Content);
            Assert.Same(Gfx.Content.Load<Model>("Models/mine"), g.getObject(106).getModel());
            Assert.Same(rocket, g.getObject(101).getModel());   // each keeps its own path's model

            Assert.Equal(new Vector3(1, 2, 3), g.getObject(101).Position);
            Assert.Same(group, g.getObject(102));
            Assert.IsType<PointLight>(g.getObject(103).Mo);
            Assert.IsType<Sphere>(g.getObject(104).Mo);
            // Group children keep their order of adding: the light, then the entity added after
            // LoadContent.
            Assert.Equal(new[] { g.getObject(103), g.getObject(105) }, group.Nodes);

            // Kept in a variable because getObject stops finding it once deleted.
            SceneNode deleted = g.getObject(101);
            g.DeleteObject(103);
            g.DeleteObject(101);
            Assert.Equal(new[] { g.getObject(105) }, group.Nodes);
            Assert.DoesNotContain(deleted, g.Manager.Root.Nodes);
            Assert.Contains(g.getObject(104), g.Manager.Root.Nodes);
            Assert.Null(g.getObject(101)); // the id is free again
            g.AddEntity(101, "Models/mine", Vector3.Zero, Vector3.Zero, 1f);
            Assert.Contains(g.getObject(101), g.Manager.Root.Nodes);
        }

        [Fact]
        public void ToGroupNeedsAKnownGroupAndDeleteReachesNodesDeepBelowButNotGroups()
        {
            GraphicsEngine g = Gfx.NewScene();
            // Group 999 was never added, so the light call returns false, the group call null, and
            // nothing reaches the root.
            Assert.False(g.AddPointLightToGroup(201, 999, Vector3.Zero, Color.White, 1, 1));
            Assert.Null(g.AddGroupToGroup(202, 999, Vector3.Zero, Vector3.Zero));
            Assert.Null(g.getObject(201));
            Assert.Empty(g.Manager.Root.Nodes);

            SceneNode outer = g.AddGroup(203, Vector3.Zero, Vector3.Zero);
            SceneNode inner = g.AddGroupToGroup(204, 203, Vector3.Zero, Vector3.Zero);
            Assert.True(g.AddTorusToGroup(205, 204, Vector3.Zero, Vector3.Zero, 2, 1, 4, Color.Red));
            g.DeleteObject(203); // a group id: nothing
            Assert.Contains(outer, g.Manager.Root.Nodes);
            g.DeleteObject(205); // two levels down
            Assert.Empty(inner.Nodes);
        }
    }
}
