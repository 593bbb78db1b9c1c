/*
 * Each test starts the program afresh with GameHarness.InNewGame, feeds the menu keys that open a
 * GameplayScreen, and ticks until that screen is on top. It then calls the screen's own methods,
 * the private ones through reflection, on the game's own entities. After each rule the checks look
 * at whether an entity is still in the EntityManager, in the scene graph under the GraphicsEngine
 * root, and in the physics Engine. They also check player health, NPC life, boss behaviour and the
 * screen's list of explosions. The test bodies run inside the harness's domain, capture no locals,
 * and read everything through GameHarness.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using SteelEngine.Core;
using SteelEngine.Graphics;
using SteelEngine.Physics;
using SteelLife.Gameplay.Stats;
using SteelLife.Screens;
using Xunit;

namespace SteelLife.Tests.Game
{
    /// <summary>
    /// The rules under gameplay, each driven on the GameplayScreen that "new" in the main menu
    /// starts, through the screen's own methods and the program's own objects.
    /// </summary>
    public class GameplayRulesTests
    {
        /// <summary>
        /// Standard input for the keyboard: a line with only a count, then Enter, which the main
        /// menu takes to start a new game.
        /// </summary>
        const string NewGame = " 5\nEnter\n";

        static GameplayScreen Play()
        {
            // Allows up to 30 frames for the GameplayScreen to reach the top of the screen stack;
            // if it never does, the NotNull below fails the test.
            for (int i = 0; i < 30 && GameHarness.Top<GameplayScreen>() == null; i++)
                GameHarness.Frames(1);
            // A few steps of play, so the camera and the window have moved.
            GameHarness.Frames(5);
            GameplayScreen gs = GameHarness.Top<GameplayScreen>();
            Assert.NotNull(gs);
            return gs;
        }

        static object Call(object o, string name, params object[] args)
        {
            // Finds only non-public instance methods; an unknown name gives null, and so a
            // NullReferenceException instead of a call.
            return o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        static GameTime Step(double ms)
        {
            // Builds a GameTime with ms as both elapsed real and elapsed game time and zero
            // totals, for one update of that length.
            return new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(ms), TimeSpan.Zero, TimeSpan.FromMilliseconds(ms));
        }

        /// <summary>
        /// These read fields by name, so a renamed field in GameplayScreen makes GameHarness.Field
        /// throw MissingFieldException.
        /// </summary>
        static EntityManager Entities(GameplayScreen gs) { return GameHarness.Field<EntityManager>(gs, "enManager"); }
        static Engine Physics(GameplayScreen gs) { return GameHarness.Field<Engine>(gs, "phsxEngine"); }
        static List<Projectile> Explosions(GameplayScreen gs) { return GameHarness.Field<List<Projectile>>(gs, "projectiles"); }

        static List<NPC> Ships(GameplayScreen gs)
        {
            // Picks the ordinary enemy ships, the CrowFighter entities drawn with Models/ship1, in
            // the order of the dictionary's values.
            return Entities(gs).NPCs.Values.OfType<NPC>().Where(n => n.GameEntity is CrowFighter && n.Model.ModelFile == "Models/ship1").ToList();
        }

        static NPC Boss(GameplayScreen gs)
        {
            // Single throws unless exactly one NPC is named boss.
            return Entities(gs).NPCs.Values.OfType<NPC>().Single(n => n.Name == "boss");
        }

        static bool InScene(SceneNode parent, SceneNode node)
        {
            // Checks the direct children and then, recursively, every subtree below them.
            return parent.Nodes.Contains(node) || parent.Nodes.Any(c => InScene(c, node));
        }

        /// <summary>
        /// Gone from the entity manager, the scene graph and physics.
        /// </summary>
        static void AssertRemoved(GameplayScreen gs, NPC npc, SceneNode node)
        {
            Assert.False(Entities(gs).NPCs.ContainsKey(npc.ID));
            Assert.False(InScene(GraphicsEngine.GetInstance().Manager.Root, node));
            // A null AABB means the physics engine no longer knows the ID.
            Assert.Null(Physics(gs).GetAABB(npc.ID));
        }

        /// <summary>
        /// A friendly rocket fired by the screen, placed at p.
        /// </summary>
        static NPC Rocket(GameplayScreen gs, Vector3 p)
        {
            // Fire adds the rocket; Last picks the newest NPC named friendProj, and moving its
            // physics body to p makes it overlap whatever sits there.
            Call(gs, "Fire");
            NPC rocket = Entities(gs).NPCs.Values.OfType<NPC>().Last(n => n.Name == "friendProj");
            Physics(gs).SetTranslation(rocket.ID, p);
            return rocket;
        }

        static void Place(GameplayScreen gs, Character c, Vector3 p)
        {
            // Sets the position through the physics engine, by the character's ID.
            Physics(gs).SetTranslation(c.ID, p);
        }

        [Fact]
        public void CheckInWindowAdvancesTheWindowAndClampsThePlayerWithAPushBack()
        {
            GameHarness.InNewGame(NewGame, () =>
            {
                GameplayScreen gs = Play();
                Player player = GameHarness.Field<Player>(gs, "player");
                Engine phsx = Physics(gs);
                // (case, start X and expected X as offsets from the left edge before the call, start Y,
                // expected Y, expected push); the window is 520 wide and moves 0.8 in the call.
                var cases = new[]
                {
                    Tuple.Create("inside", 100f, 0f, 100f, 0f, Vector3.Zero),
                    Tuple.Create("above", 100f, 150f, 100f, 120f, new Vector3(0, -10, 0)),
                    Tuple.Create("below", 100f, -150f, 100f, -120f, new Vector3(0, 10, 0)),
                    Tuple.Create("left", -50f, 0f, 0.8f, 0f, new Vector3(10, 0, 0)),
                    Tuple.Create("right", 600f, 0f, 520.8f, 0f, new Vector3(-10, 0, 0)),
                };
                foreach (var c in cases)
                {
                    // The window is read afresh on each pass, since every CheckInWindow call moves
                    // it 0.8 to the right.
                    float minX = GameHarness.Field<float>(gs, "MIN_X");
                    float maxX = GameHarness.Field<float>(gs, "MAX_X");
                    player.Model.Position = new Vector3(minX + c.Item2, c.Item3, 0);
                    // The force before the call, so the push is measured as the difference the
                    // call adds.
                    Vector3 force = phsx.GetTotalForce(player.ID);

                    gs.CheckInWindow();

                    // The third argument asks for equality to three decimal places.
                    Assert.Equal(minX + 0.8f, GameHarness.Field<float>(gs, "MIN_X"), 3);
                    Assert.Equal(maxX + 0.8f, GameHarness.Field<float>(gs, "MAX_X"), 3);
                    // For example, the left case starts 50 left of the old edge and ends on the
                    // new edge, old minX plus 0.8, with a push of 10 along +X; the right case ends
                    // at old minX plus 520.8, the new right edge.
                    Assert.True(Math.Abs(minX + c.Item4 - player.Model.Position.X) < 1e-3f, c.Item1 + " X " + player.Model.Position.X);
                    Assert.True(Math.Abs(c.Item5 - player.Model.Position.Y) < 1e-3f, c.Item1 + " Y " + player.Model.Position.Y);
                    Vector3 push = phsx.GetTotalForce(player.ID) - force;
                    Assert.True((push - c.Item6).Length() < 1e-3f, c.Item1 + " push " + push);
                }
            });
        }

        [Fact]
        public void RamRemovesTheEnemyAndCostsOneHealthFlooredAtZeroButNotOnTheBoss()
        {
            GameHarness.InNewGame(NewGame, () =>
            {
                GameplayScreen gs = Play();
                Player player = GameHarness.Field<Player>(gs, "player");
                List<NPC> ships = Ships(gs);
                NPC boss = Boss(gs);
                // The player and each enemy are put at the same point, so they overlap.
                Vector3 p = new Vector3(0, 50, 0);
                Place(gs, player, p);
                int health = player.Health;

                // The first ram starts from the health the game gave the player; the second starts
                // at 0, so its expected value checks that health doesn't go below zero.
                foreach (NPC enemy in ships.Take(2))
                {
                    SceneNode node = GraphicsEngine.GetInstance().getObject(enemy.ID);
                    int explosions = Explosions(gs).Count;
                    Place(gs, enemy, p);

                    // Only the enemy is in the list handed to UpdatePositions; the ram against the
                    // player happens inside that call.
                    Call(gs, "UpdatePositions", new List<Character> { enemy }, Step(16));

                    AssertRemoved(gs, enemy, node);
                    Assert.Equal(Math.Max(health - 1, 0), player.Health);
                    // Each ram adds exactly one explosion.
                    Assert.Equal(explosions + 1, Explosions(gs).Count);
                    player.Health = health = 0;
                }

                player.Health = 5;
                Place(gs, boss, p);
                // The boss overlaps the player at 5 health but stays registered, and the health is
                // left untouched.
                Call(gs, "UpdatePositions", new List<Character> { boss }, Step(16));
                Assert.True(Entities(gs).NPCs.ContainsKey(boss.ID));
                Assert.Equal(5, player.Health);
            });
        }

        [Fact]
        public void RocketTakesTenLifeAndIsConsumedKillsAtZeroAndDestroysAnEnemyShotWithItself()
        {
            GameHarness.InNewGame(NewGame, () =>
            {
                GameplayScreen gs = Play();
                Player player = GameHarness.Field<Player>(gs, "player");
                // The player is moved away, so only the rocket and the target overlap at p.
                Place(gs, player, new Vector3(-200, -100, 0));
                NPC target = Ships(gs)[0];
                SceneNode targetNode = GraphicsEngine.GetInstance().getObject(target.ID);
                Vector3 p = new Vector3(100, 50, 0);
                Place(gs, target, p);
                int life = target.Life;

                // A hit: 10 life off, the rocket consumed with one explosion, the target stays.
                NPC rocket = Rocket(gs, p);
                SceneNode rocketNode = GraphicsEngine.GetInstance().getObject(rocket.ID);
                int explosions = Explosions(gs).Count;
                // Both the rocket and the target are passed, so UpdatePositions sees the pair.
                Call(gs, "UpdatePositions", new List<Character> { rocket, target }, Step(16));
                Assert.Equal(life - 10, target.Life);
                AssertRemoved(gs, rocket, rocketNode);
                Assert.True(Entities(gs).NPCs.ContainsKey(target.ID));
                Assert.Equal(explosions + 1, Explosions(gs).Count);

                // The hit that brings life to 0 removes the target everywhere, with its own explosion.
                target.Life = 10;
                rocket = Rocket(gs, p);
                explosions = Explosions(gs).Count;
                Call(gs, "UpdatePositions", new List<Character> { rocket, target }, Step(16));
                Assert.Equal(0, target.Life);
                AssertRemoved(gs, target, targetNode);
                // Two explosions: one for the consumed rocket and one for the destroyed target.
                Assert.Equal(explosions + 2, Explosions(gs).Count);

                // A rocket meeting an enemy shot: both destroyed, neither takes the life rule.
                Vector3 q = new Vector3(150, -50, 0);
                // An enemy shot built by hand: an NPC named proj, registered with the entity
                // manager, with the graphics engine using the rocketM model, and with physics
                // using the player's model at this small scale.
                NPC shot = new NPC("proj");
                shot.Model.Position = q;
                shot.Model.Scale = new Vector3(0.1f, 0.1f, 0.1f);
                Entities(gs).AddNPC(shot);
                GraphicsEngine.GetInstance().AddEntity(shot.ID, "Models/rocketM", q, Vector3.One, 0.05f);
                Physics(gs).AddEntity(shot.ID, GraphicsEngine.GetInstance().getObject(player.ID).getModel(), q, Vector3.Zero, shot.Model.Scale, 10);
                SceneNode shotNode = GraphicsEngine.GetInstance().getObject(shot.ID);
                rocket = Rocket(gs, q);
                rocketNode = GraphicsEngine.GetInstance().getObject(rocket.ID);
                explosions = Explosions(gs).Count;
                Call(gs, "UpdatePositions", new List<Character> { rocket, shot }, Step(16));
                AssertRemoved(gs, shot, shotNode);
                AssertRemoved(gs, rocket, rocketNode);
                Assert.Equal(0, shot.Life);
                // Two explosions, one for each destroyed projectile, and the shot's life ends at
                // 0.
                Assert.Equal(explosions + 2, Explosions(gs).Count);
            });
        }

        [Fact]
        public void BossSwitchesBehaviourAtHalfLifeThenAtThirtyPercent()
        {
            GameHarness.InNewGame(NewGame, () =>
            {
                GameplayScreen gs = Play();
                // The AI is held as object, since CheckSwitchState is non-public and reached
                // through Call.
                object ai = GameHarness.Field<object>(gs, "ai");
                NPC boss = Boss(gs);
                // The bands, by the cases below: above 50 keeps VerticalMoveAndShotInLine, 31 to
                // 50 gives BossDashAndPush, and 30 and below gives Kamikaze.
                Assert.Equal(100, boss.GameEntity.HP);
                // Life falls step by step, as hits take it; the behaviour follows the bands.
                var steps = new[]
                {
                    Tuple.Create(100, StateMachine.Behaviors.VerticalMoveAndShotInLine),
                    Tuple.Create(51, StateMachine.Behaviors.VerticalMoveAndShotInLine),
                    Tuple.Create(50, StateMachine.Behaviors.BossDashAndPush),
                    Tuple.Create(31, StateMachine.Behaviors.BossDashAndPush),
                    Tuple.Create(30, StateMachine.Behaviors.Kamikaze),
                    Tuple.Create(10, StateMachine.Behaviors.Kamikaze),
                };
                foreach (var s in steps)
                {
                    boss.Life = s.Item1;
                    Call(ai, "CheckSwitchState", boss);
                    Assert.True(s.Item2 == boss.States.CurrentBehavior, "life " + s.Item1 + ": " + boss.States.CurrentBehavior);
                }

                // A hit from above half to 15 under it still makes the half-life switch.
                boss.States.CurrentBehavior = StateMachine.Behaviors.VerticalMoveAndShotInLine;
                // Life drops from above 50 to 35 in one hit, 15 under half, and the behaviour must
                // still become BossDashAndPush.
                boss.Life = 35;
                Call(ai, "CheckSwitchState", boss);
                Assert.Equal(StateMachine.Behaviors.BossDashAndPush, boss.States.CurrentBehavior);
            });
        }

        [Fact]
        public void ALaserCostOrPowerKeptByItsCallerStaysAsGivenAfterLaterCalls()
        {
            GameHarness.InNewGame(NewGame, () =>
            {
                GameplayScreen gs = Play();
                Gameplay.GameWeapon laser = Boss(gs).GameEntity.Weapon, other = Ships(gs)[0].GameEntity.Weapon;
                // Values read from the boss's laser before the later calls.
                Gameplay.MecanicCaracteristics cost = laser.GetMecanicInitialCost();
                Gameplay.WeaponCaracteristics power = laser.GetWeaponPower(0);

                // A later cost query on the same laser and a level-3 power query on another ship's
                // weapon must leave the values read above as they were.
                laser.GetMecanicUpgradeCost();
                other.GetWeaponPower(3);

                // The laser's initial cost must still be weight 20, one slot and no money, and its
                // level-0 power a frequency of 0.5 with 500 damage.
                Assert.Equal(new[] { 20, 1, 0 }, new[] { cost.weight, cost.slot, cost.money });
                Assert.Equal(0.5f, power.frequency);
                Assert.Equal(500, power.damage);
            });
        }

        [Fact]
        public void BossVolleyDrawsEachOfItsThreeRocketsWhereItIs()
        {
            GameHarness.InNewGame(NewGame, () =>
            {
                GameplayScreen gs = Play();
                AI.AI ai = GameHarness.Field<AI.AI>(gs, "ai");
                NPC boss = Boss(gs);
                // The IDs present before the update, so the new rockets are the NPCs added after
                // it.
                var known = new HashSet<uint>(Entities(gs).NPCs.Keys);
                boss.States.CurrentBehavior = StateMachine.Behaviors.BossDashAndPush;
                // With BossDashAndPush and CurrentFrequency 0.5, the single UpdateBehavior call is
                // expected to fire a volley.
                boss.GameEntity.Weapon.CurrentFrequency = 0.5f;

                ai.UpdateBehavior(GameHarness.Field<Player>(gs, "player"), GameHarness.Field<SlidingCamera>(gs, "cam"), new List<Character> { boss }, Entities(gs), GameHarness.Game.Content);

                List<NPC> volley = Entities(gs).NPCs.Values.OfType<NPC>().Where(n => !known.Contains(n.ID)).ToList();
                // Three rockets: 40 below the boss, level with it, and 40 above.
                Assert.Equal(new[] { -40f, 0f, 40f }, volley.Select(n => n.Model.Position.Y - boss.Model.Position.Y).OrderBy(y => y));
                // Each rocket's scene node must sit at its model position.
                foreach (NPC rocket in volley)
                    Assert.Equal(rocket.Model.Position, GraphicsEngine.GetInstance().getObject(rocket.ID).Position);
            });
        }

        [Fact]
        public void GetVisibleEntitiesRemovesWhatLeftBehindAboveOrBelowAndKeepsWhatIsAhead()
        {
            GameHarness.InNewGame(NewGame, () =>
            {
                GameplayScreen gs = Play();
                SlidingCamera cam = GameHarness.Field<SlidingCamera>(gs, "cam");
                List<NPC> ships = Ships(gs);
                float x = cam.Position.X;
                // Five positions taken from the camera's X: level with it, 1000 behind, 1000
                // above, 1000 below, and 1500 ahead.
                Vector3[] at = { new Vector3(x, 0, 0), new Vector3(x - 1000, 0, 0), new Vector3(x, 1000, 0), new Vector3(x, -1000, 0), new Vector3(x + 1500, 0, 0) };
                var set = new Dictionary<uint, Character>();
                var nodes = new List<SceneNode>();
                for (int i = 0; i < at.Length; i++)
                {
                    ships[i].Model.Position = at[i];
                    set.Add(ships[i].ID, ships[i]);
                    nodes.Add(GraphicsEngine.GetInstance().getObject(ships[i].ID));
                }

                // Only these five ships are passed, so the other entities play no part in the
                // result.
                List<Character> visible = gs.GetVisibleEntities(set);

                // Only the ship level with the camera counts as visible; the one 1500 ahead is
                // neither visible nor removed.
                Assert.Equal(new Character[] { ships[0] }, visible);
                SceneNode root = GraphicsEngine.GetInstance().Manager.Root;
                for (int i = 0; i < at.Length; i++)
                {
                    // Kept: the ship at the camera and the ship ahead; the three behind, above and
                    // below must be gone from the entity manager and the scene graph.
                    bool kept = i == 0 || i == 4;
                    Assert.True(kept == Entities(gs).NPCs.ContainsKey(ships[i].ID), "entity at " + at[i]);
                    Assert.True(kept == InScene(root, nodes[i]), "node at " + at[i]);
                }
            });
        }

        [Fact]
        public void UpdateProjectilesRemovesEveryFinishedExplosionWithoutSkipping()
        {
            GameHarness.InNewGame(NewGame, () =>
            {
                GameplayScreen gs = Play();
                ParticleSystem fire = GameHarness.Field<ParticleSystem>(gs, "explosionParticles");
                ParticleSystem smoke = GameHarness.Field<ParticleSystem>(gs, "explosionSmokeParticles");
                ParticleSystem trail = GameHarness.Field<ParticleSystem>(gs, "projectileTrailParticles");
                List<Projectile> list = Explosions(gs);
                // Cleared first, so only the explosions made here are counted.
                list.Clear();
                Func<Projectile> make = () => new Projectile(fire, smoke, trail, Vector3.Zero);
                // Three that will be 0.6 s old (past the 0.5 s trail, so finished) before two fresh ones.
                list.AddRange(new[] { make(), make(), make() });
                Call(gs, "UpdateProjectiles", Step(300));
                // After 0.3 s none has finished, so all three remain.
                Assert.Equal(3, list.Count);
                var fresh = new[] { make(), make() };
                list.AddRange(fresh);

                // The first three are now 0.6 s old and finished, the two fresh ones 0.3 s; three
                // finished entries in a row check that each one is removed, not every other one.
                Call(gs, "UpdateProjectiles", Step(300));

                // Equal compares in order, so exactly the two fresh projectiles must remain.
                Assert.Equal(fresh, list);
            });
        }
    }
}
