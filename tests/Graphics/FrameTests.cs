/*
 * Draws small scenes through the shared graphics engine and checks what each pass leaves on effect
 * parameters, models and the device. The theory seeds known values, draws a frame and reads back
 * what the passes wrote. A second frame after a light is deleted shows that lights are gathered
 * again each frame. Two facts cover disposing of the vertex declaration and skipping the sky when
 * there is no sky texture.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SteelEngine.Graphics;
using Xunit;

namespace SteelLife.Tests.EngineGraphics
{
    /// <summary>
    /// Shares its collection with the other graphics test classes, so xUnit runs them one at a time
    /// on the shared engine and device.
    /// </summary>
    [Collection("XNA globals")]
    public class FrameTests
    {
        /// <summary>
        /// One scene of every kind, drawn through GraphicsEngine.Draw or its particle and water
        /// overload; what each pass left on the stand-in's effects and device shows it ran.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AFrameDrawsLitEntitiesLightsShapesSkyOverlaysAndParticles(bool full)
        {
            // Each case takes its own ids, 300 to 304 or 310 to 314, so the two runs never add an
            // id the engine already holds.
            uint id = full ? 310u : 300u;
            GraphicsEngine g = Gfx.NewScene();
            Texture2D tex = Gfx.Content.Load<Texture2D>("Models/ship1_c");
            g.AddDirectionalLight(id, new Vector3(0, -1, 0), Color.White);
            g.AddPointLight(id + 1, new Vector3(5, 6, 7), Color.Red, 20, 1);
            g.AddEntity(id + 2, "Models/ship1", new Vector3(10, 0, 0), Vector3.Zero, 1.5f, tex); // lit
            g.AddEntity(id + 3, "Models/rocketM", new Vector3(0, 20, 0), Vector3.Zero, 0.5f);   // unlit
            g.addRectangle3d(id + 4, Vector3.Zero, Vector3.Zero, 1, 1, 1, Color.Red, Rectangle3d.Mode.FULL);
            g.setSkySphere(Gfx.Content, "textures/OutputCube");
            g.AddInterface("hud", new OverlayContainer(Vector2.Zero, 8, 8, tex));
            g.LoadContent(Gfx.Content);
            Matrix view = Matrix.CreateLookAt(new Vector3(0, 0, 100), Vector3.Zero, Vector3.Up);
            Matrix projection = Matrix.CreatePerspectiveFieldOfView(1, 1, 1, 1000);
            g.Renderer.SetCamera(new Vector3(0, 0, 100), view, projection);

            RingParticles ps = new RingParticles(10);
            ps.Load();
            ps.AddParticle(Vector3.Zero, Vector3.Zero);
            global::Graphics.Water water = new global::Graphics.Water(Gfx.Game, "textures/OutputCube");
            water.SetDefault();
            water.Position = new Vector3(0, -50, 0);
            water.LoadContent(Gfx.Content);
            // The full case uses the overload that also takes the particle system, a one-second
            // frame time and the water.
            Action frame = full ? (Action)(() => g.Draw(ps, Gfx.Frame(1), water)) : g.Draw;

            Effect gbuffer = Gfx.Content.Load<Effect>("RenderGBuffer");
            Effect point = Gfx.Content.Load<Effect>("PointLight");
            Effect directional = Gfx.Content.Load<Effect>("DirectionalLight");
            Effect particles = Gfx.Content.Load<Effect>("ParticleEffect");
            BasicEffect ship = (BasicEffect)Gfx.Content.Load<Model>("Models/ship1").Meshes[0].Effects[0];
            BasicEffect rocket = (BasicEffect)Gfx.Content.Load<Model>("Models/rocketM").Meshes[0].Effects[0];
            ModelMeshPart sky = SceneManager.skySphere.Meshes[0].MeshParts[0];
            // These starting values make any change after the frame the work of a pass, such as
            // the sky effect being replaced or Clamp turned into Wrap.
            ship.World = rocket.World = Matrix.Identity;
            particles.Parameters["View"].SetValue(Matrix.Identity);
            sky.Effect = new BasicEffect(Gfx.Device, null);
            Gfx.Device.SamplerStates[0].AddressU = TextureAddressMode.Clamp;

            frame();

            Gfx.Close(Matrix.CreateScale(3) * Matrix.CreateTranslation(10, 0, 0), Gfx.Param(gbuffer, "World"));
            Assert.Same(tex, Gfx.Param(gbuffer, "Texture"));
            Gfx.Close(Matrix.Identity, ship.World); // not drawn unlit
            Gfx.Close(Matrix.CreateTranslation(0, 20, 0), rocket.World);
            Assert.Equal(new Vector3(5, 6, 7), Gfx.Param(point, "lightPosition"));
            Assert.Equal(new Vector3(0, -1, 0), Gfx.Param(directional, "lightDirection"));
            Assert.Same(((Rectangle3d)g.getObject(id + 4).Mo).getIndexBuffer(), Gfx.Device.Indices); // drawn last
            Assert.Same(Gfx.Content.Load<Effect>("SkySphere"), sky.Effect);
            Assert.Equal(TextureAddressMode.Wrap, Gfx.Device.SamplerStates[0].AddressU);
            if (full)
            {
                Gfx.Close(view, Gfx.Param(particles, "View"));
                Gfx.Close(Matrix.CreateTranslation(0, -50, 0), Gfx.Param(water.MyEffect, "matWorld"));
            }

            // the next frame gathers the lights again, without the deleted one
            g.DeleteObject(id + 1);
            // Zeroing the light parameters lets the second frame show which lights it sets: the
            // deleted point light leaves its position at zero.
            point.Parameters["lightPosition"].SetValue(Vector3.Zero);
            directional.Parameters["lightDirection"].SetValue(Vector3.Zero);
            frame();
            Assert.Equal(Vector3.Zero, Gfx.Param(point, "lightPosition"));
            Assert.Equal(new Vector3(0, -1, 0), Gfx.Param(directional, "lightDirection"));
        }

        [Fact]
        public void AShapeDrawDisposesTheVertexDeclarationItMade()
        {
            GraphicsEngine g = Gfx.NewScene();
            g.AddTorus(320, Vector3.Zero, Vector3.Zero, 3, 1, 5, Color.Red);
            // Drawing the root node alone reaches the torus without running a full frame.
            g.Renderer.DrawEach(g.Manager.Root);
            Assert.True(Gfx.Device.VertexDeclaration.IsDisposed);
        }

        [Fact]
        public void WithoutASkyTextureNoSkyIsDrawn()
        {
            GraphicsEngine g = Gfx.NewScene(); // a new scene has no sky texture
            // Clearing this effect shows whether the sky pass set one: still null after Draw means
            // no sky was drawn on the sphere.
            Gfx.Content.Load<Model>("Models/SphereHighPoly").Meshes[0].MeshParts[0].Effect = null;
            g.Draw();
            Assert.Null(Gfx.Content.Load<Model>("Models/SphereHighPoly").Meshes[0].MeshParts[0].Effect);
        }
    }
}
