using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SteelEngine.Graphics;
using Xunit;

namespace SteelLife.Tests.EngineGraphics
{
    [Collection("XNA globals")]
    public class OverlayAndParticleTests
    {
        [Fact]
        public void AddTextPlacesTheTextAtTheOverlayPositionOfThatMomentPlusItsOffset()
        {
            OverlayContainer panel = new OverlayContainer(new Vector2(100, 50), 32, 16, Gfx.Content.Load<Texture2D>("blank"));
            panel.AddText(Gfx.Content, "Demo/Font/Arial", "a", new Vector2(10, 5), Color.White);
            panel.Position = new Vector2(300, 300);
            panel.AddText(Gfx.Content, "Demo/Font/Arial", "b", new Vector2(1, 2), Color.Black);

            Assert.Equal(new[] { "a", "b" }, panel.Texts.ConvertAll(t => t.Text));
            Assert.Equal(new Vector2(110, 55), panel.Texts[0].Position);
            Assert.Equal(new Vector2(301, 302), panel.Texts[1].Position);
        }

        /// <summary>
        /// The grandchild has no child list, so walking it throws: that shows whether
        /// DrawInterfaces reached it.
        /// </summary>
        [Theory]
        [InlineData(true, false, true)]
        [InlineData(false, false, false)] // a hidden overlay hides its subtree
        [InlineData(true, true, false)]   // a deleted child is not walked
        public void DrawInterfacesWalksTheVisibleChildrenOfEachOverlay(bool childVisible, bool childDeleted, bool reached)
        {
            Texture2D tex = Gfx.Content.Load<Texture2D>("blank");
            OverlayContainer root = new OverlayContainer(new Vector2(10, 10), 8, 8, tex);
            OverlayContainer child = new OverlayContainer(new Vector2(4, 4), 8, 8, tex);
            OverlayContainer grandChild = new OverlayContainer(Vector2.Zero, 8, 8, tex);
            root.AddText(Gfx.Content, "Demo/Font/Arial", "hp", Vector2.Zero, Color.White);
            grandChild.Childs = null;
            root.addChild(child);
            child.addChild(grandChild);
            child.IsVisible = childVisible;
            if (childDeleted)
                Assert.True(root.deleteChild(child));

            Dictionary<string, OverlayContainer> overlays = new Dictionary<string, OverlayContainer>();
            overlays.Add("root", root);
            Exception e = Record.Exception(() => Gfx.Engine.Renderer.DrawInterfaces(overlays));
            Assert.Equal(reached, e is NullReferenceException);
        }

        [Fact]
        public void ParticlesRetireAfterTheirDurationAndAFullRingDropsNewOnes()
        {
            RingParticles ps = new RingParticles(3);
            ps.AddParticle(Vector3.Zero, Vector3.Right);
            ps.AddParticle(Vector3.Zero, Vector3.Right);
            ps.Update(Gfx.Frame(0.5));
            ps.AddParticle(Vector3.Zero, Vector3.Right);
            ps.AddParticle(Vector3.Zero, Vector3.Right); // the ring is full: dropped
            Assert.Equal(3, ps.Active);

            ps.Update(Gfx.Frame(0.75)); // the first two are 1.25 s old
            Assert.Equal(1, ps.Active);
            ps.AddParticle(Vector3.Zero, Vector3.Right);
            ps.AddParticle(Vector3.Zero, Vector3.Right); // round the ring
            Assert.Equal(3, ps.Active);
            ps.Update(Gfx.Frame(0.25)); // the one added at 0.5 s is 1 s old
            Assert.Equal(2, ps.Active);
        }

        [Theory]
        [InlineData(0.25, 10)] // frames longer than the 0.1 s between particles
        [InlineData(0.04, 63)] // frames shorter: only the time carried over spawns them
        public void ParticleEmitterKeepsItsRateAcrossFrames(double frame, int frames)
        {
            RingParticles ps = new RingParticles(100);
            ParticleEmitter emitter = new ParticleEmitter(ps, 10, Vector3.Zero);
            emitter.Update(Gfx.Frame(0), Vector3.Zero); // a frame of no time spawns nothing
            for (int i = 1; i <= frames; i++)
                emitter.Update(Gfx.Frame(frame), new Vector3(i, 0, 0));

            Assert.InRange(ps.Active, 24, 25); // 2.5 s at 10 a second
        }
    }
}
