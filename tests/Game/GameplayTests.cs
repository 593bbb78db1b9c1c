/*
 * Drives whole play sessions through GameHarness and checks the gameplay screen's private state
 * frame by frame. Each test hands InNewGame a key script that starts with NewGame and a body that
 * advances time with Frames and reads fields by name through the F helpers. The body's frame
 * counts must line up with the script line by line: a Frames call that runs ahead or lags reads
 * state from the wrong key. AssertPresent checks that a character is in the entity manager, the
 * scene graph and physics together, or in none of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using SteelEngine.Audio;
using SteelEngine.Core;
using SteelEngine.Graphics;
using SteelEngine.Physics;
using SteelLife.Event;
using SteelLife.HUD;
using SteelLife.Screens;
using Xunit;

namespace SteelLife.Tests.Game
{
    /// <summary>
    /// Play run from the start: "new" in the main menu, then keys on standard input, one step of
    /// the gameplay screen a frame. The screen's state is read through its fields.
    /// </summary>
    public class GameplayTests
    {
        /// <summary>
        /// Five frames for the menu, then Enter on "new"; play steps from the next frame on.
        /// </summary>
        const string NewGame = " 5\nEnter\n";

        /// <summary>
        /// Six frames use up NewGame exactly (five menu frames plus Enter), so the next frame run
        /// by the caller is the first play step.
        /// </summary>
        static GameplayScreen Play()
        {
            GameHarness.Frames(6);
            GameplayScreen gs = GameHarness.Top<GameplayScreen>();
            Assert.NotNull(gs);
            return gs;
        }

        /// <summary>
        /// Concatenates n copies of a script fragment; for example, Repeat("Down Space\nDown 9\n",
        /// 4) makes 4 × (1 + 9) = 40 frames.
        /// </summary>
        static string Repeat(string lines, int n)
        {
            return string.Concat(Enumerable.Repeat(lines, n));
        }

        /// <summary>
        /// All the accessors below read fields by name, so renaming a field in GameplayScreen
        /// breaks them only when the tests run.
        /// </summary>
        static T F<T>(GameplayScreen gs, string name) { return GameHarness.Field<T>(gs, name); }
        static EntityManager Entities(GameplayScreen gs) { return F<EntityManager>(gs, "enManager"); }
        static Engine Physics(GameplayScreen gs) { return F<Engine>(gs, "phsxEngine"); }
        static List<Projectile> Explosions(GameplayScreen gs) { return F<List<Projectile>>(gs, "projectiles"); }
        static List<Character> Visible(GameplayScreen gs) { return F<List<Character>>(gs, "visibleCharacters"); }

        /// <summary>
        /// OfType skips characters that are not NPCs, and a name can match several entities, for
        /// example every rocket the player fires.
        /// </summary>
        static List<NPC> Named(GameplayScreen gs, string name)
        {
            return Entities(gs).NPCs.Values.OfType<NPC>().Where(n => n.Name == name).ToList();
        }

        /// <summary>
        /// Depth-first search over the child lists. It returns false when the node hangs nowhere
        /// under parent.
        /// </summary>
        static bool InScene(SceneNode parent, SceneNode node)
        {
            return parent.Nodes.Contains(node) || parent.Nodes.Any(c => InScene(c, node));
        }

        /// <summary>
        /// In the entity manager, the scene graph and physics, or in none of them.
        /// </summary>
        static void AssertPresent(GameplayScreen gs, Character c, bool present)
        {
            // The three checks use the same expected value, so a character removed from only one
            // registry fails here.
            Assert.Equal(present, Entities(gs).NPCs.ContainsKey(c.ID));
            Assert.Equal(present, InScene(GraphicsEngine.GetInstance().Manager.Root, GraphicsEngine.GetInstance().getObject(c.ID)));
            Assert.Equal(present, Physics(gs).GetAABB(c.ID) != null);
        }

        /// <summary>
        /// Runs a test body in the game's domain; xunit's failures cannot cross back to the runner,
        /// so they come back as a plain exception with their text.
        /// </summary>
        static void Near(double expected, double actual, double tolerance, string what)
        {
            // Compares within an inclusive tolerance and puts the actual and expected values into
            // the failure text.
            Assert.True(Math.Abs(expected - actual) <= tolerance, what + ": " + actual + ", expected " + expected);
        }

        [Fact]
        public void ArrowsPushTheShipWhichStaysInTheScrollingWindowThatTheCameraFollows()
        {
            // Right once, then Up held into the top, Right held into the right edge, Left held
            // until the left edge pushes.
            GameHarness.InNewGame(NewGame + "Right\n 9\nUp 100\nRight 250\nLeft 400\n", () =>
            {
                GameplayScreen gs = Play();
                Player player = F<Player>(gs, "player");
                SlidingCamera cam = F<SlidingCamera>(gs, "cam");

                // One press is a push of 10 along X, fading by 1 % a step.
                GameHarness.Frames(10);
                // After one press and ten steps, the remaining force is 10 × 0.99^10 ≈ 9.044.
                Near(10 * Math.Pow(0.99, 10), Physics(gs).GetTotalForce(player.ID).X, 1e-3, "push");
                Assert.True(player.Model.Position.X > 1);

                // The loop starts at 11 because ten frames have already run. It ends at 760, which
                // is the script's total frame count: 1 + 9 + 100 + 250 + 400.
                bool top = false, right = false, left = false;
                for (int step = 11; step <= 760; step++)
                {
                    GameHarness.Frames(1);
                    float minX = F<float>(gs, "MIN_X"), maxX = F<float>(gs, "MAX_X");
                    Vector3 p = player.Model.Position;
                    // The window scrolls 0.8 a step and stays 520 wide. At step 11 the left edge
                    // is at -251.2 and the right edge at 268.8; at step 760 they are at 348 and
                    // 868.
                    Near(-260 + 0.8 * step, minX, 0.05, "left edge");
                    Near(520, maxX - minX, 0.05, "window");
                    // The camera moves 50/60 a step, which is 50 units after 60 steps.
                    Near(50.0 / 60 * step, cam.Position.X, 0.05, "camera");
                    // Snapped onto an edge it reaches; drawn past it by no more than the step it
                    // has just moved (and the window's 0.8).
                    Vector3 drawn = GraphicsEngine.GetInstance().getObject(player.ID).Position;
                    // The drawn position may pass the edge by the distance the force can carry it
                    // in one step, plus the window's 0.8 scroll. For example, a force of length 10
                    // gives a slack of 10/55 + 0.81 ≈ 0.99.
                    float slack = Physics(gs).GetTotalForce(player.ID).Length() / 55 + 0.81f;
                    Assert.InRange(drawn.Y, -120 - slack, 120 + slack);
                    Assert.InRange(drawn.X, minX - slack, maxX + slack);
                    // Exact equality works because the code snaps the position onto the edge. The
                    // left edge counts only after step 500, while Left is held from step 361 on,
                    // so it is reached by the scrolling edge catching up.
                    top |= p.Y == 120f;
                    right |= p.X == maxX;
                    left |= p.X == minX && step > 500;
                }
                Assert.True(top && right && left, "edges reached: " + top + right + left);
            });
        }

        [Fact]
        public void SpaceFiresOneRocketAPress()
        {
            // The script runs 20 idle frames, Space held for 5, 5 idle, one Space, then 10 idle,
            // for 41 frames in all.
            GameHarness.InNewGame(NewGame + " 20\nSpace 5\n 5\nSpace\n 10\n", () =>
            {
                GameplayScreen gs = Play();
                Player player = F<Player>(gs, "player");
                GameHarness.Frames(20);
                Vector3 at = player.Model.Position;

                // Held for 5 frames: one rocket, from the ship.
                GameHarness.Frames(10);
                NPC rocket = Named(gs, "friendProj").Single();
                AssertPresent(gs, rocket, true);
                // The ship is idle from frame 20 on, so its Y position then is the launch height,
                // compared to 3 decimal places.
                Assert.Equal(at.Y, GraphicsEngine.GetInstance().getObject(rocket.ID).Position.Y, 3);
                float x = rocket.Model.Position.X;

                // Frames 31 to 41 cover the second Space press, so exactly one more rocket exists.
                GameHarness.Frames(11);
                Assert.Equal(2, Named(gs, "friendProj").Count);
                Assert.True(rocket.Model.Position.X > x + 1, "the rocket flies right");
            });
        }

        [Fact]
        public void VisibleEnemiesMoveAndShootAtTheirWeaponsFrequencyAndAreRemovedBehindTheCamera()
        {
            GameHarness.InNewGame(NewGame, () =>
            {
                GameplayScreen gs = Play();
                // The first ship: ShotInlineAndInline, a Laser firing at 0.5, 1/60 a step.
                NPC ship = Entities(gs).NPCs.Values.OfType<NPC>().Single(n => n.Model.Position == new Vector3(600, 0, 0));
                // Every entity ID seen so far is recorded, so a shot is only a new ID whose
                // position equals the ship's.
                var known = new HashSet<uint>(Entities(gs).NPCs.Keys);
                var shots = new List<int>();
                int seen = 0;
                float x = 600;
                // The loop stops when the ship leaves the manager, or after 999 steps.
                for (int step = 1; step < 1000 && Entities(gs).NPCs.ContainsKey(ship.ID); step++)
                {
                    GameHarness.Frames(1);
                    bool visible = Visible(gs).Contains(ship);
                    if (visible)
                    {
                        seen++;
                        // On the first visible step the ship may still be at 600, where it waited
                        // unseen, so that step is exempt from the leftward check.
                        Assert.True(ship.Model.Position.X < x || seen == 1, "step " + step + ": the ship moves left");
                    }
                    else if (seen == 0)
                        Assert.Equal(600, ship.Model.Position.X);
                    // The previous X is taken every step, visible or not.
                    x = ship.Model.Position.X;
                    foreach (NPC shot in Named(gs, "proj").Where(n => !known.Contains(n.ID) && n.Model.Position == ship.Model.Position))
                    {
                        Assert.True(visible);
                        Assert.Equal(StateMachine.Behaviors.InLine, shot.States.CurrentBehavior);
                        AssertPresent(gs, shot, true);
                        shots.Add(step);
                    }
                    // The new shots are added only after the scan, so each shot is counted once,
                    // on its spawn step.
                    known.UnionWith(Entities(gs).NPCs.Keys);
                }

                Assert.True(seen > 60, "visible for " + seen + " steps");
                Assert.True(shots.Count >= 3, shots.Count + " shots");
                // A firing period of 0.5 at 1/60 a step gives 0.5 × 60 = 30 steps between
                // consecutive shots.
                for (int i = 1; i < shots.Count; i++)
                    Assert.Equal(30, shots[i] - shots[i - 1]);
                // Gone from the manager and the scene once it left the frustum on the left.
                Assert.False(Entities(gs).NPCs.ContainsKey(ship.ID));
                Assert.False(InScene(GraphicsEngine.GetInstance().Manager.Root, GraphicsEngine.GetInstance().getObject(ship.ID)));
                Assert.True(ship.Model.Position.X < F<SlidingCamera>(gs, "cam").Position.X - 300);
            });
        }

        [Fact]
        public void RocketsWearAMineDownAndRamsCostHealthThatTheHudShows()
        {
            // Down held at the floor, where a column of mines waits at X 1700; a rocket every
            // 10 frames once it is in sight.
            string keys = NewGame + "Down 1500\n" + Repeat("Down Space\nDown 9\n", 4) + "Down 2000\n";
            GameHarness.InNewGame(keys, () =>
            {
                GameplayScreen gs = Play();
                Player player = F<Player>(gs, "player");
                HUD.HUD hud = F<HUD.HUD>(gs, "hud");
                // GetHealthOverlay is non-public, so it is reached by reflection and invoked on
                // the HUD instance.
                MethodInfo healthBar = typeof(AbstractHUD).GetMethod("GetHealthOverlay", BindingFlags.NonPublic | BindingFlags.Instance);
                ParticleSystem fire = F<ParticleSystem>(gs, "explosionParticles");
                NPC mine = Entities(gs).NPCs.Values.OfType<NPC>().Single(n => n.Model.Position == new Vector3(1700, -120, 0));
                // The health bar starts with a RepeatX of 20 before any hit.
                Assert.Equal(20, ((OverlayContainer)healthBar.Invoke(hud, null)).RepeatX);

                // The lives start with the mine's initial value. Each hit appends the new life,
                // which the final assertion checks as 30, 20, 10, 0.
                var lives = new List<int> { mine.Life };
                int rams = 0, killedAt = -1;
                // Counts health-change events. The loop stops after the second one.
                player.AddEventListener(EventType.ON_CHANGE_HEALTH, (sender, e) => rams++);
                for (int step = 1; step < 3000 && rams < 2; step++)
                {
                    // A snapshot taken before the step. gone holds every character present then
                    // but missing after the frame.
                    var before = new Dictionary<uint, Character>(Entities(gs).NPCs);
                    int health = player.Health, explosions = Explosions(gs).Count, life = mine.Life, rammed = rams;
                    GameHarness.Frames(1);
                    var gone = before.Values.Where(c => !Entities(gs).NPCs.ContainsKey(c.ID)).ToList();

                    if (mine.Life != life)
                    {
                        // One rocket consumed for 10 life, with its explosion, and one more
                        // explosion when the mine is destroyed.
                        Assert.Equal(life - 10, mine.Life);
                        NPC rocket = gone.OfType<NPC>().Single(n => n.Name == "friendProj");
                        AssertPresent(gs, rocket, false);
                        AssertPresent(gs, mine, mine.Life > 0);
                        // A rocket that does not destroy the mine adds one explosion; the
                        // destroying hit adds two.
                        Assert.Equal(explosions + (mine.Life > 0 ? 1 : 2), Explosions(gs).Count);
                        lives.Add(mine.Life);
                        if (mine.Life <= 0)
                            killedAt = step;
                    }
                    // Forty steps after the mine's death, its explosion particles are still
                    // active.
                    if (killedAt > 0 && step == killedAt + 40)
                    {
                        Assert.True(GameHarness.Field<int>(fire, "activeParticles") > 0, "the explosions burst into particles");
                        // Smoke and trails run with the game too, so their particles retire.
                        foreach (string system in new[] { "explosionSmokeParticles", "projectileTrailParticles" })
                            Assert.True(GameHarness.Field<float>(F<ParticleSystem>(gs, system), "currentTime") > 0, system);
                    }

                    // A health change with no rocket in gone means a mine rammed the ship, so the
                    // single non-rocket in gone is the rammer.
                    if (rams != rammed)
                    {
                        // The rammer goes, the player loses 1 but never falls under 0, and the
                        // HUD's bar follows.
                        Assert.Equal(rammed + 1, rams);
                        Character rammer = gone.Single(c => c.Name != "friendProj");
                        AssertPresent(gs, rammer, false);
                        Assert.Equal(Math.Max(health - 1, 0), player.Health);
                        Assert.Equal(player.Health, ((OverlayContainer)healthBar.Invoke(hud, null)).RepeatX);
                        Assert.Equal(explosions + 1, Explosions(gs).Count);
                        // The health is forced to 0, so the second ram tests the floor: Math.Max(0
                        // - 1, 0) = 0.
                        player.Health = 0;
                    }
                }
                Assert.Equal(new[] { 30, 20, 10, 0 }, lives);
                Assert.Equal(2, rams);
                Assert.Equal(0, player.Health);
            });
        }

        [Fact]
        public void BossMovesWhenTheCameraReachesItSwitchesAtHalfAndThirtyPercentAndItsDeathClearsTheStage()
        {
            // Down held at the floor; a rocket every 8 frames while the boss sweeps down to it.
            string keys = NewGame + "Down 2500\n" + Repeat("Down Space\nDown 7\n", 120) + "Down 2000\n";
            GameHarness.InNewGame(keys, () =>
            {
                GameplayScreen gs = Play();
                Player player = F<Player>(gs, "player");
                SlidingCamera cam = F<SlidingCamera>(gs, "cam");
                GraphicsEngine gEngine = GraphicsEngine.GetInstance();
                NPC boss = (NPC)Entities(gs).NPCs[F<uint>(gs, "bossId")];

                // Still until the camera reaches X 1800, then it moves.
                while (!F<bool>(gs, "bossChecked"))
                {
                    Assert.Equal(new Vector3(2000, 0, 0), boss.Model.Position);
                    GameHarness.Frames(1);
                }
                Near(1800, cam.Position.X, 1, "camera");
                GameHarness.Frames(60);
                Assert.True(boss.Model.Position.X > 2040 && boss.Model.Position.Y > 20, "moved to " + boss.Model.Position);

                var behaviours = new Dictionary<int, StateMachine.Behaviors>();
                for (int i = 0; i < 3000 && boss.Life > 0; i++)
                {
                    GameHarness.Frames(1);
                    // Keyed by life, so each entry holds the last behaviour seen while the boss
                    // had that life.
                    behaviours[boss.Life] = boss.States.CurrentBehavior;
                }
                Assert.Equal(StateMachine.Behaviors.VerticalMoveAndShotInLine, behaviours[60]);
                Assert.Equal(StateMachine.Behaviors.BossDashAndPush, behaviours[50]);
                Assert.Equal(StateMachine.Behaviors.BossDashAndPush, behaviours[40]);
                Assert.Equal(StateMachine.Behaviors.Kamikaze, behaviours[30]);
                Assert.Equal(StateMachine.Behaviors.Kamikaze, behaviours[10]);

                // Dead: the stage-clear banner slides in from the left, 2 a step.
                Assert.False(Entities(gs).NPCs.ContainsKey(boss.ID));
                OverlayContainer banner = gEngine.Manager.Interfaces["levelClear"];
                // 1280 / 2 a step = 640 steps to bring the banner from -1280 to 0.
                Assert.Equal(-1280, banner.Position.X);
                GameHarness.Frames(640);
                Assert.Equal(0, banner.Position.X);
                Assert.NotSame(gEngine.Manager.SkySpheres["textures/OutputCube"], gEngine.Manager.CurrentSkySphere);
                int npcs = Entities(gs).NPCs.Count;

                // In, it swaps the sky and the water and sends the second wave and boss ahead.
                GameHarness.Frames(1);
                Assert.Same(gEngine.Manager.SkySpheres["textures/OutputCube"], gEngine.Manager.CurrentSkySphere);
                Assert.Equal("textures/OutputCube", GameHarness.Field<string>(F<global::Graphics.Water>(gs, "water"), "textureName"));
                NPC next = (NPC)Entities(gs).NPCs[F<uint>(gs, "bossId")];
                Assert.NotSame(boss, next);
                Assert.Equal("boss", next.Model.Name);
                Assert.Equal(100, next.Life);
                // The new boss is placed about 1400 ahead of the player, within 20, and
                // bossChecked is cleared, so it waits for the camera again.
                Near(player.Model.Position.X + 1400, next.Model.Position.X, 20, "second boss");
                Assert.False(F<bool>(gs, "bossChecked"));
                // The frame adds 14 NPCs: the second wave plus the new boss.
                Assert.Equal(npcs + 14, Entities(gs).NPCs.Count);
                Assert.Equal(-1280, banner.Position.X);
            });
        }

        [Fact]
        public void PlayPlaysItsMusicAndTheWaterMovesWithTheScroll()
        {
            GameHarness.InNewGame(NewGame + " 60\n", () =>
            {
                // These five frames are still in the main menu, where undeground1 plays; the sixth
                // is Enter.
                GameHarness.Frames(5);
                Assert.Equal(SoundState.Playing, AudioEngine.GetSoundInstance("undeground1").State);
                GameHarness.Frames(1);
                GameplayScreen gs = GameHarness.Top<GameplayScreen>();
                global::Graphics.Water water = F<global::Graphics.Water>(gs, "water");
                float x = water.Position.X;

                GameHarness.Frames(60);
                Assert.Equal(SoundState.Playing, AudioEngine.GetSoundInstance("usine1").State);
                Assert.Equal(SoundState.Stopped, AudioEngine.GetSoundInstance("undeground1").State);
                // In 60 play steps the water moves 48, which is 0.8 a step, the same rate as the
                // scrolling window. Its wave time grows by 1/60 a step.
                Near(x + 48, water.Position.X, 0.01, "water X");
                Near(1.0, GameHarness.Field<float>(water, "time"), 0.01, "wave time");
            });
        }

        [Fact]
        public void EscapePausesResumeOrEscapeReturnsQuitAsksAndYesEndsTheGame()
        {
            // An empty line counts as one frame. The Frames calls below add up the frames of each
            // script line.
            string keys = NewGame + " 5\n"
                + "Escape\n 5\nEscape\n 5\n"          // pause, Escape back
                + "Escape\n 5\nEnter\n 5\n"           // pause, resume
                + "Escape\n\nDown\nEnter\n 5\n"       // pause, quit: the confirmation
                + "Down\nEnter\n 5\n"                 // no: back to play
                + "Escape\n\nDown\nEnter\n\nEnter\n 5\n"; // pause, quit, yes
            GameHarness.InNewGame(keys, () =>
            {
                GameplayScreen gs = Play();
                Func<string> top = () => GameHarness.Screens().Last().GetType().Name;
                Func<float> scroll = () => F<float>(gs, "MIN_X");

                // Five idle frames plus Escape put the pause menu on top while the gameplay screen
                // stays on the stack.
                GameHarness.Frames(6);
                Assert.Equal("PauseMenuScreen", top());
                Assert.Contains(gs, GameHarness.Screens());
                float x = scroll();
                // MIN_X does not change over these five paused frames, so the scroll stops while
                // the game is paused.
                GameHarness.Frames(5);
                Assert.Equal(x, scroll());
                // The game shows darkened under the pause menu.
                ScreenManagement.GameScreen pause = GameHarness.Screens().Last();
                // The darkening alpha is two thirds of the pause menu's transition alpha.
                Assert.Equal(pause.TransitionAlpha * 2 / 3, GameHarness.Field<Menu.WindowComponent>(pause, "fadingBackgrd").MixedColor.A);
                GameHarness.Frames(6);
                Assert.Same(gs, GameHarness.Top<GameplayScreen>());
                Assert.True(scroll() > x);

                GameHarness.Frames(6);
                Assert.Equal("PauseMenuScreen", top());
                GameHarness.Frames(6);
                Assert.Same(gs, GameHarness.Top<GameplayScreen>());

                // Escape, a blank frame, Down and Enter choose quit. The confirmation replaces the
                // pause menu instead of stacking on it.
                GameHarness.Frames(4);
                Assert.Equal("ExitConfirmationScreen", top());
                Assert.DoesNotContain(GameHarness.Screens(), s => s.GetType().Name == "PauseMenuScreen");
                // The remaining 5 idle frames, Down and Enter answer no, so play resumes and the
                // scroll moves on the next frame.
                GameHarness.Frames(7);
                Assert.Same(gs, GameHarness.Top<GameplayScreen>());
                x = scroll();
                GameHarness.Frames(1);
                Assert.True(scroll() > x);

                // The 4 remaining idle frames plus Escape, blank, Down and Enter reach the
                // confirmation again. The next 3 frames answer yes, and Frames must also return
                // true.
                GameHarness.Frames(8);
                Assert.Equal("ExitConfirmationScreen", top());
                Assert.True(GameHarness.Frames(3));
                Assert.DoesNotContain(gs, GameHarness.Screens());
                // isOn is static, so it is read from the type rather than from the removed screen.
                Assert.False(GameplayScreen.isOn);
            });
        }
    }
}
