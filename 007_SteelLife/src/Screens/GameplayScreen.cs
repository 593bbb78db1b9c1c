/*
 * Runs one side-scrolling shooting level: it builds the fighters, turrets, mines, boss and player,
 * registers each in the graphics engine and in physics, and then advances them on a throttled
 * step. Each accepted Update turns input into physics pushes, slides the camera, keeps only the
 * NPCs inside the view frustum, copies physics transforms back onto models and scene nodes, clamps
 * the player into a window that drifts right, and runs AI and physics. Player missiles are NPCs
 * named "friendProj" that damage what they touch. Killing the boss slides in a stage-clear
 * overlay, and the first clear swaps the sky and water texture and spawns a second wave ahead of
 * the player. One uint ID names an entity in the entity manager, the graphics engine and physics
 * alike, so every removal goes to all three.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SteelEngine.Audio;
using SteelEngine.Core;
using SteelEngine.Graphics;
using static SteelEngine.Graphics.RenderSystem;
using SteelEngine.Physics;
using SteelLife.AI;
using SteelLife.Event;
using SteelLife.Gameplay.Stats;
using SteelLife.HUD;
using SteelLife.ScreenManagement;
using SteelLifeScene.Renderable;
using System;
using System.Collections.Generic;

namespace SteelLife.Screens
{
    /// <summary>
    /// Holds the level's whole state between calls. Initialize must run before LoadContent, because
    /// LoadContent builds physics bodies from the scene nodes that Initialize asked the graphics
    /// engine to create.
    /// </summary>
    public class GameplayScreen : GameScreen
    {
        /// <summary>
        /// Fixed vertical limits for the player's Y, applied in CheckInWindow. Unlike the
        /// horizontal limits they never move. The mine grid in Initialize spans Y from -120 to 96,
        /// inside this band.
        /// </summary>
        private const float MAX_Y = 120f;
        private const float MIN_Y = -120f;

        /// <summary>
        /// The game's own ContentManager, taken from the SteelLife instance rather than created
        /// here, so UnloadContent releases every asset loaded through it, not only this screen's.
        /// </summary>
        private ContentManager content;
        private SpriteFont gameFont;
        private GraphicsEngine gEngine;
        private List<String> objects;
        private List<OBB> obbList;
        /// <summary>
        /// The camera's X decides when the boss wakes in CheckBoss, and its view and projection
        /// matrices give the frustum that GetVisibleEntities culls with.
        /// </summary>
        private SlidingCamera cam;
        /// <summary>
        /// The player's Model mirrors its physics body: UpdatePositions copies the body's transform
        /// onto it each step, and CheckInWindow writes a clamped position back.
        /// </summary>
        private Player player;
        private AI.AI ai;
        /// <summary>
        /// Holds the NPCs by ID. GetVisibleEntities walks its NPCs dictionary, and every death
        /// calls RemoveNPC next to the matching graphics and physics deletions.
        /// </summary>
        private EntityManager enManager;
        /// <summary>
        /// Scene group that holds the player's node; created in Initialize before the player is
        /// added to it.
        /// </summary>
        public uint idGroup;

        private HUD.HUD hud;

        Vector2 playerPosition = new Vector2(100, 100);
        Vector2 enemyPosition = new Vector2(100, 100);
        Random random = new Random();

        /// <summary>
        /// Physics holds the transforms that count: UpdatePositions reads each body's position,
        /// rotation and scale back onto the model every step.
        /// </summary>
        private Engine phsxEngine;
        private InputDevices io;
        /// <summary>
        /// Created once when the screen's fields initialize, and passed as the last argument of
        /// every player Translate call, from input and from the window clamp alike.
        /// </summary>
        private uint moveId = IDGenerator.GenerateID();

        /// <summary>
        /// Scratch vectors reused for each entity in UpdatePositions: filled from the model, then
        /// overwritten by GetEntityTransformations through ref and copied back.
        /// </summary>
        private Vector3 pos;
        private Vector3 scale;
        private Vector3 rot;

        private Dictionary<uint, int> shields;
        /// <summary>
        /// Rebuilt on each accepted step by GetVisibleEntities, then shared by UpdatePositions and
        /// the AI in that same step.
        /// </summary>
        private List<Character> visibleCharacters;

        /// <summary>
        /// Owned by this screen and added as game components in the constructor; every Projectile
        /// gets all three and draws its effect through them.
        /// </summary>
        private ParticleSystem explosionParticles;
        private ParticleSystem explosionSmokeParticles;
        private ParticleSystem projectileTrailParticles;
        private Graphics.Water water;
        /// <summary>
        /// Total game milliseconds at the last accepted step; Update skips any call less than 16 ms
        /// after it.
        /// </summary>
        private double previousStepTime = 0f;

        /// <summary>
        /// Horizontal player limits that start at -260 and +260 and move right by 0.8 on each
        /// CheckInWindow call, the same amount the water moves each step. After 100 steps they are
        /// -180 and 340.
        /// </summary>
        private float MIN_X = -260;
        private float MAX_X = +260;

        /// <summary>
        /// Rocket texture; only the parked rocket entity in Initialize uses it.
        /// </summary>
        private Texture2D missileText;
        /// <summary>
        /// ID of the boss now in play; the second wave replaces it with its own boss, so CheckBoss
        /// always pushes the newest one.
        /// </summary>
        private uint bossId;
        /// <summary>
        /// Set once CheckBoss has fired for the current boss, so that push happens a single time;
        /// cleared again when the second wave spawns a new boss.
        /// </summary>
        private bool bossChecked;
        /// <summary>
        /// Created on the first boss kill, in UpdatePositions, and reused afterwards. It stays null
        /// until then, but AnimStageClear only runs once stageClearAnim is set, and that happens in
        /// the same step the overlay is made.
        /// </summary>
        private OverlayContainer stageClear;
        private Texture2D stageClearText;
        /// <summary>
        /// True while the stage-clear overlay should slide. It is set on a boss kill and cleared
        /// only in AnimStageClear's first-time branch.
        /// </summary>
        private bool stageClearAnim;
        private Texture2D shipText;

        /// <summary>
        /// Static, so every instance shares it: true from construction until Terminate.
        /// </summary>
        public static bool isOn = false;
        /// <summary>
        /// Live explosion effects. UpdateProjectiles steps each one and drops it once its Update
        /// returns false.
        /// </summary>
        private List<Projectile> projectiles = new List<Projectile>();
        private TimeSpan timeToNextProjectile = TimeSpan.Zero;

        /// <summary>
        /// Wires services, the HUD and the particle systems only; the level's entities are built
        /// later in Initialize, which needs the HUD, graphics and physics set up here.
        /// </summary>
        public GameplayScreen()
        {

            // The first boss wakes once the camera's X reaches 1800, ahead of the boss itself at X
            // = 2000.
            this.currentBossPos = 1800f;
            this.isFirstAnim = true;
            // isFirstLevel makes sure the stage-clear overlay is created and registered only once,
            // on the first boss death.
            this.isFirstLevel = true;
            this.bossChecked = false;
            this.stageClearAnim = false;

            // Content, graphics engine and the input bindings all come from shared game
            // singletons, so this screen loads into and draws with the game-wide objects.
            content = SteelLife.GetInstance().Content;

            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            isOn = true;
            bossChecked = false;

            objects = new List<string>();
            gEngine = SteelLife.gEngine;
            obbList = new List<OBB>();
            ai = new AI.AI();
            shields = new Dictionary<uint, int>();
            // Sized to the current viewport; Initialize later hands it the graphics engine.
            hud = new HUD.HUD(GDeviceManager.GraphicsDevice.Viewport.Width, GDeviceManager.GraphicsDevice.Viewport.Height, 100, 100);
            phsxEngine = Engine.GetDebugInstance(GDeviceManager.GraphicsDevice, content);
            // Play reads the bindings the input configuration set in the options.
            io = SLOptions.GetInstance().Io;

            explosionParticles = new ExplosionParticleSystem(SteelLife.GetInstance(), content);
            explosionSmokeParticles = new ExplosionSmokeParticleSystem(SteelLife.GetInstance(), content);
            projectileTrailParticles = new ProjectileTrailParticleSystem(SteelLife.GetInstance(), content);
            // Lower DrawOrder draws first, so the smoke sits under the trails and the bright
            // explosions draw on top of both.
            explosionSmokeParticles.DrawOrder = 100;
            projectileTrailParticles.DrawOrder = 200;
            explosionParticles.DrawOrder = 300;
            // The three systems join the game's components, which update them and draw them in
            // that order.
            SteelLife.GetInstance().Components.Add(explosionParticles);
            SteelLife.GetInstance().Components.Add(explosionSmokeParticles);
            SteelLife.GetInstance().Components.Add(projectileTrailParticles);
            
        }

        /// <summary>
        /// Undoes the constructor's registrations: the three particle components leave the game's
        /// component list and the HUD is terminated. Quit calls this before removing every screen.
        /// </summary>
        public override void Terminate()
        {
            base.Terminate();
            isOn = false;
            this.hud.Terminate();
            SteelLife.GetInstance().Components.Remove(explosionParticles);
            SteelLife.GetInstance().Components.Remove(explosionSmokeParticles);
            SteelLife.GetInstance().Components.Remove(projectileTrailParticles);
        }

        /// <summary>
        /// Builds the first wave: 18 fighters between X = 600 and 1400, 4 turrets, a 4 by 10 grid
        /// of mines and a boss, then the player. All positions have Z = 0, so play happens on one
        /// plane. Most graphics entries are added after every NPC is built; the turret and mine
        /// loops add theirs inside the loop. No physics bodies are made here; LoadContent makes
        /// them for every NPC present at that time.
        /// </summary>
        public override bool Initialize()
        {
            hud.Initialize(gEngine);
            enManager = new EntityManager();
            // Loaded here because the stage-clear overlay created on the first boss kill uses this
            // texture.
            stageClearText = content.Load<Texture2D>("textures/Stage_Clear");
            NPC nonPlayer = new NPC("ennemy");
            nonPlayer.Model = new SLModel();
            nonPlayer.Model.Position = new Vector3(600, 0, 0);
            nonPlayer.Model.ModelFile = "Models/ship1";
            nonPlayer.States = new StateMachine();
            nonPlayer.Model.Scale = Vector3.One;
            // The first twelve fighters, "ennemy" to "ennemy11", use ShotInlineAndInline; the last
            // six, from "ennemy12" on, use ShotToPlayerAndInline.
            nonPlayer.States.CurrentBehavior = StateMachine.Behaviors.ShotInlineAndInline;
            nonPlayer.GameEntity = new CrowFighter();
            // Life starts from the entity's HP. Every later fighter, turret and mine copies this
            // first fighter's HP rather than reading its own.
            nonPlayer.Life = nonPlayer.GameEntity.HP;
            nonPlayer.GameEntity.Weapon = new Laser();
            enManager.AddNPC(nonPlayer);

            NPC nonPlayer1 = new NPC("ennemy1");
            nonPlayer1.Model = new SLModel();
            nonPlayer1.Model.Position = new Vector3(650, -60, 0);
            nonPlayer1.Model.ModelFile = "Models/ship1";
            nonPlayer1.Model.Scale = Vector3.One;
            nonPlayer1.States = new StateMachine();
            nonPlayer1.States.CurrentBehavior = StateMachine.Behaviors.ShotInlineAndInline;
            nonPlayer1.GameEntity = new CrowFighter();
            nonPlayer1.Life = nonPlayer.GameEntity.HP;
            nonPlayer1.GameEntity.Weapon = new Laser();
            enManager.AddNPC(nonPlayer1);

            NPC nonPlayer2 = new NPC("ennemy2");
            nonPlayer2.Model = new SLModel();
            nonPlayer2.Model.Position = new Vector3(650, 60, 0);
            nonPlayer2.Model.ModelFile = "Models/ship1";
            nonPlayer2.Model.Scale = Vector3.One;
            nonPlayer2.States = new StateMachine();
            nonPlayer2.States.CurrentBehavior = StateMachine.Behaviors.ShotInlineAndInline;
            nonPlayer2.GameEntity = new CrowFighter();
            nonPlayer2.Life = nonPlayer.GameEntity.HP;
            nonPlayer2.GameEntity.Weapon = new Laser();
            enManager.AddNPC(nonPlayer2);

            NPC nonPlayer3 = new NPC("ennemy3");
            nonPlayer3.Model = new SLModel();
            nonPlayer3.Model.Position = new Vector3(800, 100, 0);
            nonPlayer3.Model.ModelFile = "Models/ship1";
            nonPlayer3.Model.Scale = Vector3.One;
            nonPlayer3.States = new StateMachine();
            nonPlayer3.States.CurrentBehavior = StateMachine.Behaviors.ShotInlineAndInline;
            nonPlayer3.GameEntity = new CrowFighter();
            nonPlayer3.Life = nonPlayer.GameEntity.HP;
            nonPlayer3.GameEntity.Weapon = new Laser();
            enManager.AddNPC(nonPlayer3);
 
            NPC nonPlayer4 = new NPC("ennemy4");
            nonPlayer4.Model = new SLModel();
            nonPlayer4.Model.Position = new Vector3(850, 80, 0);
            nonPlayer4.Model.ModelFile = "Models/ship1";
            nonPlayer4.Model.Scale = Vector3.One;
            nonPlayer4.States = new StateMachine();
            nonPlayer4.States.CurrentBehavior = StateMachine.Behaviors.ShotInlineAndInline;
            nonPlayer4.GameEntity = new CrowFighter();
            nonPlayer4.Life = nonPlayer.GameEntity.HP;
            nonPlayer4.GameEntity.Weapon = new Laser();
            enManager.AddNPC(nonPlayer4);

            NPC nonPlayer5 = new NPC("ennemy5");
            nonPlayer5.Model = new SLModel();
            nonPlayer5.Model.Position = new Vector3(900, -60, 0);
            nonPlayer5.Model.ModelFile = "Models/ship1";
            nonPlayer5.Model.Scale = Vector3.One;
            nonPlayer5.States = new StateMachine();
            nonPlayer5.States.CurrentBehavior = StateMachine.Behaviors.ShotInlineAndInline;
            nonPlayer5.GameEntity = new CrowFighter();
            nonPlayer5.Life = nonPlayer.GameEntity.HP;
            nonPlayer5.GameEntity.Weapon = new Laser();
            enManager.AddNPC(nonPlayer5);

            NPC nonPlayer6 = new NPC("ennemy6");
            nonPlayer6.Model = new SLModel();
            nonPlayer6.Model.Position = new Vector3(950, -100, 0);
            nonPlayer6.Model.ModelFile = "Models/ship1";
            nonPlayer6.Model.Scale = Vector3.One;
            nonPlayer6.States = new StateMachine();
            nonPlayer6.States.CurrentBehavior = StateMachine.Behaviors.ShotInlineAndInline;
            nonPlayer6.GameEntity = new CrowFighter();
            nonPlayer6.Life = nonPlayer.GameEntity.HP;
            nonPlayer6.GameEntity.Weapon = new Laser();
            enManager.AddNPC(nonPlayer6);

            NPC nonPlayer7 = new NPC("ennemy7");
            nonPlayer7.Model = new SLModel();
            nonPlayer7.Model.Position = new Vector3(1200, 100, 0);
            nonPlayer7.Model.ModelFile = "Models/ship1";
            nonPlayer7.Model.Scale = Vector3.One;
            nonPlayer7.States = new StateMachine();
            nonPlayer7.States.CurrentBehavior = StateMachine.Behaviors.ShotInlineAndInline;
            nonPlayer7.GameEntity = new CrowFighter();
            nonPlayer7.Life = nonPlayer.GameEntity.HP;
            nonPlayer7.GameEntity.Weapon = new Laser();
            enManager.AddNPC(nonPlayer7);

            NPC nonPlayer8 = new NPC("ennemy8");
            nonPlayer8.Model = new SLModel();
            nonPlayer8.Model.Position = new Vector3(1150, 50, 0);
            nonPlayer8.Model.ModelFile = "Models/ship1";
            nonPlayer8.Model.Scale = Vector3.One;
            nonPlayer8.States = new StateMachine();
            nonPlayer8.States.CurrentBehavior = StateMachine.Behaviors.ShotInlineAndInline;
            nonPlayer8.GameEntity = new CrowFighter();
            nonPlayer8.Life = nonPlayer.GameEntity.HP;
            nonPlayer8.GameEntity.Weapon = new Laser();
            enManager.AddNPC(nonPlayer8);

            NPC nonPlayer9 = new NPC("ennemy9");
            nonPlayer9.Model = new SLModel();
            nonPlayer9.Model.Position = new Vector3(1100, 0, 0);
            nonPlayer9.Model.ModelFile = "Models/ship1";
            nonPlayer9.Model.Scale = Vector3.One;
            nonPlayer9.States = new StateMachine();
            nonPlayer9.States.CurrentBehavior = StateMachine.Behaviors.ShotInlineAndInline;
            nonPlayer9.GameEntity = new CrowFighter();
            nonPlayer9.Life = nonPlayer.GameEntity.HP;
            nonPlayer9.GameEntity.Weapon = new Laser();
            enManager.AddNPC(nonPlayer9);

            NPC nonPlayer10 = new NPC("ennemy10");
            nonPlayer10.Model = new SLModel();
            nonPlayer10.Model.Position = new Vector3(1150, -50, 0);
            nonPlayer10.Model.ModelFile = "Models/ship1";
            nonPlayer10.Model.Scale = Vector3.One;
            nonPlayer10.States = new StateMachine();
            nonPlayer10.States.CurrentBehavior = StateMachine.Behaviors.ShotInlineAndInline;
            nonPlayer10.GameEntity = new CrowFighter();
            nonPlayer10.Life = nonPlayer.GameEntity.HP;
            nonPlayer10.GameEntity.Weapon = new Laser();
            enManager.AddNPC(nonPlayer10);

            NPC nonPlayer11 = new NPC("ennemy11");
            nonPlayer11.Model = new SLModel();
            nonPlayer11.Model.Position = new Vector3(1200, -100, 0);
            nonPlayer11.Model.ModelFile = "Models/ship1";
            nonPlayer11.Model.Scale = Vector3.One;
            nonPlayer11.States = new StateMachine();
            nonPlayer11.States.CurrentBehavior = StateMachine.Behaviors.ShotInlineAndInline;
            nonPlayer11.GameEntity = new CrowFighter();
            nonPlayer11.Life = nonPlayer.GameEntity.HP;
            nonPlayer11.GameEntity.Weapon = new Laser();
            enManager.AddNPC(nonPlayer11);

            NPC nonPlayer12 = new NPC("ennemy12");
            nonPlayer12.Model = new SLModel();
            nonPlayer12.Model.Position = new Vector3(1200, 40, 0);
            nonPlayer12.Model.Scale = Vector3.One;
            nonPlayer12.Model.ModelFile = "Models/ship1";
            nonPlayer12.States = new StateMachine();
            nonPlayer12.States.CurrentBehavior = StateMachine.Behaviors.ShotToPlayerAndInline;
            nonPlayer12.GameEntity = new CrowFighter();
            nonPlayer12.Life = nonPlayer.GameEntity.HP;
            nonPlayer12.GameEntity.Weapon = new Laser();
            enManager.AddNPC(nonPlayer12);

            NPC nonPlayer13 = new NPC("ennemy13");
            nonPlayer13.Model = new SLModel();
            nonPlayer13.Model.Position = new Vector3(1300, 60, 0);
            nonPlayer13.Model.Scale = Vector3.One;
            nonPlayer13.Model.ModelFile = "Models/ship1";
            nonPlayer13.States = new StateMachine();
            nonPlayer13.States.CurrentBehavior = StateMachine.Behaviors.ShotToPlayerAndInline;
            nonPlayer13.GameEntity = new CrowFighter();
            nonPlayer13.Life = nonPlayer.GameEntity.HP;
            nonPlayer13.GameEntity.Weapon = new Laser();
            enManager.AddNPC(nonPlayer13);
            
            NPC nonPlayer14 = new NPC("ennemy14");
            nonPlayer14.Model = new SLModel();
            nonPlayer14.Model.Position = new Vector3(1250, 0, 0);
            nonPlayer14.Model.Scale = Vector3.One;
            nonPlayer14.Model.ModelFile = "Models/ship1";
            nonPlayer14.States = new StateMachine();
            nonPlayer14.States.CurrentBehavior = StateMachine.Behaviors.ShotToPlayerAndInline;
            nonPlayer14.GameEntity = new CrowFighter();
            nonPlayer14.Life = nonPlayer.GameEntity.HP;
            nonPlayer14.GameEntity.Weapon = new Laser();
            enManager.AddNPC(nonPlayer14);

            NPC nonPlayer15 = new NPC("ennemy15");
            nonPlayer15.Model = new SLModel();
            nonPlayer15.Model.Position = new Vector3(1300, 0, 0);
            nonPlayer15.Model.Scale = Vector3.One;
            nonPlayer15.Model.ModelFile = "Models/ship1";
            nonPlayer15.States = new StateMachine();
            nonPlayer15.States.CurrentBehavior = StateMachine.Behaviors.ShotToPlayerAndInline;
            nonPlayer15.GameEntity = new CrowFighter();
            nonPlayer15.Life = nonPlayer.GameEntity.HP;
            nonPlayer15.GameEntity.Weapon = new Laser();
            enManager.AddNPC(nonPlayer15);

            NPC nonPlayer16 = new NPC("ennemy16");
            nonPlayer16.Model = new SLModel();
            nonPlayer16.Model.Position = new Vector3(1400, 80, 0);
            nonPlayer16.Model.Scale = Vector3.One;
            nonPlayer16.Model.ModelFile = "Models/ship1";
            nonPlayer16.States = new StateMachine();
            nonPlayer16.States.CurrentBehavior = StateMachine.Behaviors.ShotToPlayerAndInline;
            nonPlayer16.GameEntity = new CrowFighter();
            nonPlayer16.Life = nonPlayer.GameEntity.HP;
            nonPlayer16.GameEntity.Weapon = new Laser();
            enManager.AddNPC(nonPlayer16);

            NPC nonPlayer17 = new NPC("ennemy17");
            nonPlayer17.Model = new SLModel();
            nonPlayer17.Model.Position = new Vector3(1400, -80, 0);
            nonPlayer17.Model.Scale = Vector3.One;
            nonPlayer17.Model.ModelFile = "Models/ship1";
            nonPlayer17.States = new StateMachine();
            nonPlayer17.States.CurrentBehavior = StateMachine.Behaviors.ShotToPlayerAndInline;
            nonPlayer17.GameEntity = new CrowFighter();
            nonPlayer17.Life = nonPlayer.GameEntity.HP;
            nonPlayer17.GameEntity.Weapon = new Laser();
            enManager.AddNPC(nonPlayer17);

            // Four turrets in a row at Y = 140, with X = 1400 + 80i giving 1400, 1480, 1560 and
            // 1640. Each goes into graphics inside the loop, because the local turret is gone once
            // the loop moves on; the rotations are applied to the model after the graphics entry
            // is made.
            for (int i = 0; i < 4; i++)
            {
                NPC turret = new NPC("turret");
                turret.Model = new SLModel();
                turret.Model.Position = new Vector3(1400 + i * 80, 140, 0);
                turret.Model.Scale = new Vector3(0.02f);
                turret.Model.ModelFile = "Models/space_antenna_hq";
                turret.States = new StateMachine();
                turret.States.CurrentBehavior = StateMachine.Behaviors.ShotTurret;
                turret.GameEntity = new CrowFighter();
                turret.Life = nonPlayer.GameEntity.HP;
                turret.GameEntity.Weapon = new Laser();
                enManager.AddNPC(turret);
                // Scale 0.02 here matches the 0.02 model scale set above.
                gEngine.AddEntity(turret.ID, turret.Model.ModelFile, turret.Model.Position, Vector3.Zero, 0.02f, null);
                turret.Model.RotationY += ((float)Math.PI / 2f);
                turret.Model.RotationX += (float)Math.PI;
            }

            // A grid of 4 columns by 10 rows, 40 mines in all: X = 1700 + 100x gives 1700 to 2000
            // and Y = -120 + 24i gives -120 to 96. Mines set no CurrentBehavior.
            for(int x = 0; x < 4; x++)
            {
                for (int i = 0; i < 10; i++)
                {
                    NPC mine = new NPC("mine");
                    mine.Model = new SLModel();
                    mine.Model.Position = new Vector3(1700 + x*100, -120 + i*24, 0);
                    mine.Model.Scale = Vector3.One;
                    mine.Model.ModelFile = "Models/mine";
                    mine.States = new StateMachine();
                    mine.GameEntity = new CrowFighter();
                    mine.Life = nonPlayer.GameEntity.HP;
                    mine.GameEntity.Weapon = new Laser();
                    enManager.AddNPC(mine);
                    gEngine.AddEntity(mine.ID, mine.Model.ModelFile, mine.Model.Position, Vector3.Zero, 1f, null);
                }
            }


            // The boss uses MechaPlayer stats instead of CrowFighter, and a 0.05 scale that
            // matches the 0.05 passed to AddEntity further down.
            NPC boss = new NPC("boss");
            boss.Model = new SLModel();
            boss.Model.Position = new Vector3(2000, 0, 0);
            boss.Model.Scale = new Vector3(0.05f, 0.05f, 0.05f);
            boss.Model.ModelFile = "Models/T-88-FBX";
            boss.States = new StateMachine();
            // Two condition and behavior pairs are added on top of the starting behavior set just
            // below.
            boss.States.AddState(StateMachine.Conditions.FIFTY_POURCENT_LIFE, StateMachine.Behaviors.BossDashAndPush);
            boss.States.AddState(StateMachine.Conditions.TWENTY_POURCENT_LIFE, StateMachine.Behaviors.Kamikaze);
            boss.States.CurrentBehavior = StateMachine.Behaviors.VerticalMoveAndShotInLine;
            boss.GameEntity = new MechaPlayer();
            boss.Life = boss.GameEntity.HP;
            boss.GameEntity.Weapon = new Laser();
            enManager.AddNPC(boss);
            // UpdatePositions tests this model name: contact with the ship does no damage to a
            // "boss", and a boss's death starts the stage-clear sequence.
            boss.Model.Name = "boss";
            // Kept so CheckBoss can push this body once the camera arrives.
            bossId = boss.ID;
            

            player = new Player("ship1");
            player.Model = new SLModel();
            player.Model.Position = Vector3.Zero;
            player.Model.ModelFile = "Models/ship1";
            player.Model.Scale = Vector3.One;
            // Starts at 20; each enemy the ship touches costs 1, so 20 contacts bring it to 0.
            player.Health = 20;
            player.AddEventListener(EventType.ON_CHANGE_HEALTH, hud.ChangeHealth);
            // Raised right after the HUD's ChangeHealth is registered, so the HUD shows the
            // starting health before any hit.
            player.RaiseEvent(EventType.ON_CHANGE_HEALTH, new CharacterEventArgs(0, player.Health, 0, 0, 0, 0));
            enManager.AddPlayer(player);

            objects.Add("group1");

            // The player's node lives in this group rather than as a top-level entity;
            // AddEntityToGroup further down puts it there.
            idGroup = IDGenerator.GenerateID();
            gEngine.AddGroup(idGroup, new Vector3(10, 0, -10), new Vector3(1, .5f, .5f));

            cam = new SlidingCamera(50, new Vector3(0, 0, 500), GDeviceManager.GraphicsDevice.Viewport.AspectRatio, MathHelper.PiOver4, 1, 3000);

            Texture2D woodTexture = content.Load<Texture2D>("textures/wedge_p1_diff_v1");

            shipText = content.Load<Texture2D>("Models/ship1_c");
            missileText = content.Load<Texture2D>("Models/rocket");
            Model missile = content.Load<Model>("Models/rocketM");
            // A rocket entity parked at X = -10000, far to the left of the play area. Its ID is
            // not kept, so no later code moves or removes it.
            gEngine.AddEntity(IDGenerator.GenerateID(), "Models/rocketM", new Vector3(-10000, 0, 0), Vector3.Zero, 1f, missileText);

            // Every first-wave fighter shares the ship texture at scale 1; their IDs tie these
            // scene nodes to the NPCs in enManager.
            gEngine.AddEntity(nonPlayer.ID, nonPlayer.Model.ModelFile, nonPlayer.Model.Position, Vector3.Zero, 1f, shipText);
            gEngine.AddEntity(nonPlayer1.ID, nonPlayer1.Model.ModelFile, nonPlayer1.Model.Position, Vector3.Zero, 1f, shipText);
            gEngine.AddEntity(nonPlayer2.ID, nonPlayer2.Model.ModelFile, nonPlayer2.Model.Position, Vector3.Zero, 1f, shipText);
            gEngine.AddEntity(nonPlayer3.ID, nonPlayer3.Model.ModelFile, nonPlayer3.Model.Position, Vector3.Zero, 1f, shipText);
            gEngine.AddEntity(nonPlayer4.ID, nonPlayer4.Model.ModelFile, nonPlayer4.Model.Position, Vector3.Zero, 1f, shipText);
            gEngine.AddEntity(nonPlayer5.ID, nonPlayer5.Model.ModelFile, nonPlayer5.Model.Position, Vector3.Zero, 1f, shipText);
            gEngine.AddEntity(nonPlayer6.ID, nonPlayer6.Model.ModelFile, nonPlayer6.Model.Position, Vector3.Zero, 1f, shipText);
            gEngine.AddEntity(nonPlayer7.ID, nonPlayer7.Model.ModelFile, nonPlayer7.Model.Position, Vector3.Zero, 1f, shipText);
            gEngine.AddEntity(nonPlayer8.ID, nonPlayer8.Model.ModelFile, nonPlayer8.Model.Position, Vector3.Zero, 1f, shipText);
            gEngine.AddEntity(nonPlayer9.ID, nonPlayer9.Model.ModelFile, nonPlayer9.Model.Position, Vector3.Zero, 1f, shipText);
            gEngine.AddEntity(nonPlayer10.ID, nonPlayer10.Model.ModelFile, nonPlayer10.Model.Position, Vector3.Zero, 1f, shipText);
            gEngine.AddEntity(nonPlayer11.ID, nonPlayer11.Model.ModelFile, nonPlayer11.Model.Position, Vector3.Zero, 1f, shipText);
            gEngine.AddEntity(nonPlayer12.ID, nonPlayer12.Model.ModelFile, nonPlayer12.Model.Position, Vector3.Zero, 1f, shipText);
            gEngine.AddEntity(nonPlayer13.ID, nonPlayer13.Model.ModelFile, nonPlayer13.Model.Position, Vector3.Zero, 1f, shipText);
            gEngine.AddEntity(nonPlayer14.ID, nonPlayer14.Model.ModelFile, nonPlayer14.Model.Position, Vector3.Zero, 1f, shipText);
            gEngine.AddEntity(nonPlayer15.ID, nonPlayer15.Model.ModelFile, nonPlayer15.Model.Position, Vector3.Zero, 1f, shipText);
            gEngine.AddEntity(nonPlayer16.ID, nonPlayer16.Model.ModelFile, nonPlayer16.Model.Position, Vector3.Zero, 1f, shipText);
            gEngine.AddEntity(nonPlayer17.ID, nonPlayer17.Model.ModelFile, nonPlayer17.Model.Position, Vector3.Zero, 1f, shipText);
            gEngine.AddEntity(boss.ID, boss.Model.ModelFile, boss.Model.Position, Vector3.Zero, 0.05f, shipText);
            // The player is the only entity added through a group, using the same ship model and
            // texture as the fighters.
            gEngine.AddEntityToGroup(player.ID, this.idGroup, "Models/ship1", Vector3.Zero, new Vector3(1, .5f, .5f), 1, shipText);

            // The fighters get +π/2 yaw and the player -π/2, so the two sides face opposite ways.
            // These run before LoadContent, which passes each model's rotation to its physics
            // body.
            nonPlayer.Model.RotationY += ((float)Math.PI / 2);
            nonPlayer1.Model.RotationY += ((float)Math.PI / 2);
            nonPlayer2.Model.RotationY += ((float)Math.PI / 2);
            nonPlayer3.Model.RotationY += ((float)Math.PI / 2);
            nonPlayer4.Model.RotationY += ((float)Math.PI / 2);
            nonPlayer5.Model.RotationY += ((float)Math.PI / 2);
            nonPlayer6.Model.RotationY += ((float)Math.PI / 2);
            nonPlayer7.Model.RotationY += ((float)Math.PI / 2);
            nonPlayer8.Model.RotationY += ((float)Math.PI / 2);
            nonPlayer9.Model.RotationY += ((float)Math.PI / 2);
            nonPlayer10.Model.RotationY += ((float)Math.PI / 2);
            nonPlayer11.Model.RotationY += ((float)Math.PI / 2);
            nonPlayer12.Model.RotationY += ((float)Math.PI / 2);
            nonPlayer13.Model.RotationY += ((float)Math.PI / 2);
            nonPlayer14.Model.RotationY += ((float)Math.PI / 2);
            nonPlayer15.Model.RotationY += ((float)Math.PI / 2);
            nonPlayer16.Model.RotationY += ((float)Math.PI / 2);
            nonPlayer17.Model.RotationY += ((float)Math.PI / 2);
            player.Model.RotationY += -((float)Math.PI / 2);

            // A single white directional light lights the whole scene.
            gEngine.AddDirectionalLight(IDGenerator.GenerateID(), new Vector3(0, -1, 1), Color.White);

            // Both textures are registered, and the second call leaves mars showing.
            // AnimStageClear later looks up the OutputCube entry by this same key to switch the
            // sky.
            gEngine.setSkySphere(content, "textures/OutputCube");
            gEngine.setSkySphere(content, "textures/mars");

            explosionParticles.Initialize();
            explosionSmokeParticles.Initialize();
            projectileTrailParticles.Initialize();
            // The water starts with the mars texture to match the sky; AnimStageClear switches it
            // to OutputCube together with the sky.
            this.water = new Graphics.Water(SteelLife.GetInstance(), "textures/mars");
            this.water.Position = new Vector3(-150f, -20f, 360f);
            this.water.SetDefault();
            this.water.WaveFrequency = 0.1f;
            this.water.WaveAmplitude = 1f;
            this.water.BumpHeight = 1.0f;
            // The base call comes last, after every entity and effect is set up.
            base.Initialize();
            return true;
        }

        /// <summary>
        /// Must run after Initialize. Graphics content loads first, because each physics body is
        /// built from the model of the entity's scene node; then every NPC present now gets a body.
        /// NPCs added later, such as missiles and the second wave, register their own bodies.
        /// </summary>
        public override void LoadContent()
        {
            gEngine.LoadContent(content);
            gEngine.Renderer.SetCamera(cam.Position, cam.ViewMatrix, cam.ProjectionMatrix);
            foreach (var ent in enManager.NPCs.Values)
            {
                phsxEngine.AddEntity(ent.ID, gEngine.getObject(ent.ID).getModel(), ent.Model.Position, ent.Model.Rotation, ent.Model.Scale, 10f);
                // Enemies get no bounce and no gravity; the player below keeps no bounce but has
                // gravity on.
                phsxEngine.SetElasticity(ent.ID, 0);
                phsxEngine.SetGravity(ent.ID, false);
            }
            phsxEngine.AddEntity(player.ID, gEngine.getObject(player.ID).getModel(), player.Model.Position, player.Model.Rotation, player.Model.Scale, 10f);
            phsxEngine.SetElasticity(player.ID, 0);
            phsxEngine.SetGravity(player.ID, true);

            explosionParticles.Load();
            explosionSmokeParticles.Load();
            projectileTrailParticles.Load();
            this.water.LoadContent(content);
        }

        private float currentBossPos;
        private bool isFirstLevel;
        private bool isFirstAnim;

        /// <summary>
        /// Called once per accepted step while stageClearAnim is set. It slides the overlay in and,
        /// the first time it arrives, switches the sky and water, resets the overlay and spawns a
        /// second wave with its own boss. Update calls this before UpdatePositions, so the slide
        /// starts on the step after the kill.
        /// </summary>
        private void AnimStageClear()
        {
            // Moves 2 pixels right per accepted step from -1280; 640 steps reach 0, which at the
            // 16 ms step takes at least about 10 seconds.
            if(stageClear.Position.X < 0)
                stageClear.Position = new Vector2(stageClear.Position.X + 2, stageClear.Position.Y);
            else if (isFirstAnim)
            {
                isFirstAnim = false;
                // Switches to the OutputCube sky registered in Initialize, looked up by its
                // texture key.
                GraphicsEngine.GetInstance().Manager.CurrentSkySphere = (TextureCube)GraphicsEngine.GetInstance().Manager.SkySpheres["textures/OutputCube"];
                this.water.changeTexture("textures/OutputCube", content);
                stageClearAnim = false;
                // Parks the overlay off screen again so the next boss kill slides it in from the
                // left.
                stageClear.Position = new Vector2(-1280, 0);
                // The second wave is placed relative to the player's X at this moment: fighters
                // 600 to 1200 ahead and the boss 1400 ahead. With the player at X = 3000 the boss
                // spawns at 4400.
                float currentPos = player.Model.PositionX;

                NPC nonPlayer = new NPC("ennemy20");
                nonPlayer.Model = new SLModel();
                nonPlayer.Model.Position = new Vector3(currentPos + 600, 0, 0);
                nonPlayer.Model.ModelFile = "Models/ship1";
                nonPlayer.States = new StateMachine();
                nonPlayer.Model.Scale = Vector3.One;
                // The new wave mixes behaviors: the first fighter uses InLine, the second
                // Kamikaze, the next ten ShotInlineAndInline and the last ShotToPlayerAndInline.
                nonPlayer.States.CurrentBehavior = StateMachine.Behaviors.InLine;
                nonPlayer.GameEntity = new CrowFighter();
                nonPlayer.Life = nonPlayer.GameEntity.HP;
                nonPlayer.GameEntity.Weapon = new Laser();
                enManager.AddNPC(nonPlayer);

                NPC nonPlayer1 = new NPC("ennemy21");
                nonPlayer1.Model = new SLModel();
                nonPlayer1.Model.Position = new Vector3(currentPos + 900, 0, 0);
                nonPlayer1.Model.ModelFile = "Models/ship1";
                nonPlayer1.Model.Scale = Vector3.One;
                nonPlayer1.States = new StateMachine();
                nonPlayer1.States.CurrentBehavior = StateMachine.Behaviors.Kamikaze;
                nonPlayer1.GameEntity = new CrowFighter();
                nonPlayer1.Life = nonPlayer.GameEntity.HP;
                nonPlayer1.GameEntity.Weapon = new Laser();
                enManager.AddNPC(nonPlayer1);

                NPC nonPlayer2 = new NPC("ennemy22");
                nonPlayer2.Model = new SLModel();
                nonPlayer2.Model.Position = new Vector3(currentPos + 650, 60, 0);
                nonPlayer2.Model.ModelFile = "Models/ship1";
                nonPlayer2.Model.Scale = Vector3.One;
                nonPlayer2.States = new StateMachine();
                nonPlayer2.States.CurrentBehavior = StateMachine.Behaviors.ShotInlineAndInline;
                nonPlayer2.GameEntity = new CrowFighter();
                nonPlayer2.Life = nonPlayer.GameEntity.HP;
                nonPlayer2.GameEntity.Weapon = new Laser();
                enManager.AddNPC(nonPlayer2);

                NPC nonPlayer3 = new NPC("ennemy23");
                nonPlayer3.Model = new SLModel();
                nonPlayer3.Model.Position = new Vector3(currentPos + 800, 100, 0);
                nonPlayer3.Model.ModelFile = "Models/ship1";
                nonPlayer3.Model.Scale = Vector3.One;
                nonPlayer3.States = new StateMachine();
                nonPlayer3.States.CurrentBehavior = StateMachine.Behaviors.ShotInlineAndInline;
                nonPlayer3.GameEntity = new CrowFighter();
                nonPlayer3.Life = nonPlayer.GameEntity.HP;
                nonPlayer3.GameEntity.Weapon = new Laser();
                enManager.AddNPC(nonPlayer3);

                NPC nonPlayer4 = new NPC("ennemy24");
                nonPlayer4.Model = new SLModel();
                nonPlayer4.Model.Position = new Vector3(currentPos + 850, 80, 0);
                nonPlayer4.Model.ModelFile = "Models/ship1";
                nonPlayer4.Model.Scale = Vector3.One;
                nonPlayer4.States = new StateMachine();
                nonPlayer4.States.CurrentBehavior = StateMachine.Behaviors.ShotInlineAndInline;
                nonPlayer4.GameEntity = new CrowFighter();
                nonPlayer4.Life = nonPlayer.GameEntity.HP;
                nonPlayer4.GameEntity.Weapon = new Laser();
                enManager.AddNPC(nonPlayer4);

                NPC nonPlayer5 = new NPC("ennemy25");
                nonPlayer5.Model = new SLModel();
                nonPlayer5.Model.Position = new Vector3(currentPos + 900, -60, 0);
                nonPlayer5.Model.ModelFile = "Models/ship1";
                nonPlayer5.Model.Scale = Vector3.One;
                nonPlayer5.States = new StateMachine();
                nonPlayer5.States.CurrentBehavior = StateMachine.Behaviors.ShotInlineAndInline;
                nonPlayer5.GameEntity = new CrowFighter();
                nonPlayer5.Life = nonPlayer.GameEntity.HP;
                nonPlayer5.GameEntity.Weapon = new Laser();
                enManager.AddNPC(nonPlayer5);

                NPC nonPlayer6 = new NPC("ennemy26");
                nonPlayer6.Model = new SLModel();
                nonPlayer6.Model.Position = new Vector3(currentPos + 950, -100, 0);
                nonPlayer6.Model.ModelFile = "Models/ship1";
                nonPlayer6.Model.Scale = Vector3.One;
                nonPlayer6.States = new StateMachine();
                nonPlayer6.States.CurrentBehavior = StateMachine.Behaviors.ShotInlineAndInline;
                nonPlayer6.GameEntity = new CrowFighter();
                nonPlayer6.Life = nonPlayer.GameEntity.HP;
                nonPlayer6.GameEntity.Weapon = new Laser();
                enManager.AddNPC(nonPlayer6);

                NPC nonPlayer7 = new NPC("ennemy27");
                nonPlayer7.Model = new SLModel();
                nonPlayer7.Model.Position = new Vector3(currentPos + 1200, 100, 0);
                nonPlayer7.Model.ModelFile = "Models/ship1";
                nonPlayer7.Model.Scale = Vector3.One;
                nonPlayer7.States = new StateMachine();
                nonPlayer7.States.CurrentBehavior = StateMachine.Behaviors.ShotInlineAndInline;
                nonPlayer7.GameEntity = new CrowFighter();
                nonPlayer7.Life = nonPlayer.GameEntity.HP;
                nonPlayer7.GameEntity.Weapon = new Laser();
                enManager.AddNPC(nonPlayer7);

                NPC nonPlayer8 = new NPC("ennemy28");
                nonPlayer8.Model = new SLModel();
                nonPlayer8.Model.Position = new Vector3(currentPos + 1150, 50, 0);
                nonPlayer8.Model.ModelFile = "Models/ship1";
                nonPlayer8.Model.Scale = Vector3.One;
                nonPlayer8.States = new StateMachine();
                nonPlayer8.States.CurrentBehavior = StateMachine.Behaviors.ShotInlineAndInline;
                nonPlayer8.GameEntity = new CrowFighter();
                nonPlayer8.Life = nonPlayer.GameEntity.HP;
                nonPlayer8.GameEntity.Weapon = new Laser();
                enManager.AddNPC(nonPlayer8);

                NPC nonPlayer9 = new NPC("ennemy29");
                nonPlayer9.Model = new SLModel();
                nonPlayer9.Model.Position = new Vector3(currentPos + 1100, 0, 0);
                nonPlayer9.Model.ModelFile = "Models/ship1";
                nonPlayer9.Model.Scale = Vector3.One;
                nonPlayer9.States = new StateMachine();
                nonPlayer9.States.CurrentBehavior = StateMachine.Behaviors.ShotInlineAndInline;
                nonPlayer9.GameEntity = new CrowFighter();
                nonPlayer9.Life = nonPlayer.GameEntity.HP;
                nonPlayer9.GameEntity.Weapon = new Laser();
                enManager.AddNPC(nonPlayer9);

                NPC nonPlayer10 = new NPC("ennemy30");
                nonPlayer10.Model = new SLModel();
                nonPlayer10.Model.Position = new Vector3(currentPos + 1150, -50, 0);
                nonPlayer10.Model.ModelFile = "Models/ship1";
                nonPlayer10.Model.Scale = Vector3.One;
                nonPlayer10.States = new StateMachine();
                nonPlayer10.States.CurrentBehavior = StateMachine.Behaviors.ShotInlineAndInline;
                nonPlayer10.GameEntity = new CrowFighter();
                nonPlayer10.Life = nonPlayer.GameEntity.HP;
                nonPlayer10.GameEntity.Weapon = new Laser();
                enManager.AddNPC(nonPlayer10);

                NPC nonPlayer11 = new NPC("ennemy31");
                nonPlayer11.Model = new SLModel();
                nonPlayer11.Model.Position = new Vector3(currentPos + 1200, -100, 0);
                nonPlayer11.Model.ModelFile = "Models/ship1";
                nonPlayer11.Model.Scale = Vector3.One;
                nonPlayer11.States = new StateMachine();
                nonPlayer11.States.CurrentBehavior = StateMachine.Behaviors.ShotInlineAndInline;
                nonPlayer11.GameEntity = new CrowFighter();
                nonPlayer11.Life = nonPlayer.GameEntity.HP;
                nonPlayer11.GameEntity.Weapon = new Laser();
                enManager.AddNPC(nonPlayer11);

                NPC nonPlayer12 = new NPC("ennemy32");
                nonPlayer12.Model = new SLModel();
                nonPlayer12.Model.Position = new Vector3(currentPos + 1200, 40, 0);
                nonPlayer12.Model.Scale = Vector3.One;
                nonPlayer12.Model.ModelFile = "Models/ship1";
                nonPlayer12.States = new StateMachine();
                nonPlayer12.States.CurrentBehavior = StateMachine.Behaviors.ShotToPlayerAndInline;
                nonPlayer12.GameEntity = new CrowFighter();
                nonPlayer12.Life = nonPlayer.GameEntity.HP;
                nonPlayer12.GameEntity.Weapon = new Laser();
                enManager.AddNPC(nonPlayer12);

                // A second boss built the same way as the first, with the same model name, so its
                // death also triggers the stage-clear slide.
                NPC boss = new NPC("boss");
                boss.Model = new SLModel();
                boss.Model.Position = new Vector3(currentPos+1400, 0, 0);
                boss.Model.Scale = new Vector3(0.05f, 0.05f, 0.05f);
                boss.Model.ModelFile = "Models/T-88-FBX";
                boss.States = new StateMachine();
                boss.States.AddState(StateMachine.Conditions.FIFTY_POURCENT_LIFE, StateMachine.Behaviors.BossDashAndPush);
                boss.States.AddState(StateMachine.Conditions.TWENTY_POURCENT_LIFE, StateMachine.Behaviors.Kamikaze);
                boss.States.CurrentBehavior = StateMachine.Behaviors.VerticalMoveAndShotInLine;
                boss.GameEntity = new MechaPlayer();
                boss.Life = boss.GameEntity.HP;
                boss.GameEntity.Weapon = new Laser();
                enManager.AddNPC(boss);
                boss.Model.Name = "boss";
                bossId = boss.ID;

                gEngine.AddEntity(nonPlayer.ID, nonPlayer.Model.ModelFile, nonPlayer.Model.Position, Vector3.Zero, 1f, shipText);
                gEngine.AddEntity(nonPlayer1.ID, nonPlayer1.Model.ModelFile, nonPlayer1.Model.Position, Vector3.Zero, 1f, shipText);
                gEngine.AddEntity(nonPlayer2.ID, nonPlayer2.Model.ModelFile, nonPlayer2.Model.Position, Vector3.Zero, 1f, shipText);
                gEngine.AddEntity(nonPlayer3.ID, nonPlayer3.Model.ModelFile, nonPlayer3.Model.Position, Vector3.Zero, 1f, shipText);
                gEngine.AddEntity(nonPlayer4.ID, nonPlayer4.Model.ModelFile, nonPlayer4.Model.Position, Vector3.Zero, 1f, shipText);
                gEngine.AddEntity(nonPlayer5.ID, nonPlayer5.Model.ModelFile, nonPlayer5.Model.Position, Vector3.Zero, 1f, shipText);
                gEngine.AddEntity(nonPlayer6.ID, nonPlayer6.Model.ModelFile, nonPlayer6.Model.Position, Vector3.Zero, 1f, shipText);
                gEngine.AddEntity(nonPlayer7.ID, nonPlayer7.Model.ModelFile, nonPlayer7.Model.Position, Vector3.Zero, 1f, shipText);
                gEngine.AddEntity(nonPlayer8.ID, nonPlayer8.Model.ModelFile, nonPlayer8.Model.Position, Vector3.Zero, 1f, shipText);
                gEngine.AddEntity(nonPlayer9.ID, nonPlayer9.Model.ModelFile, nonPlayer9.Model.Position, Vector3.Zero, 1f, shipText);
                gEngine.AddEntity(nonPlayer10.ID, nonPlayer10.Model.ModelFile, nonPlayer10.Model.Position, Vector3.Zero, 1f, shipText);
                gEngine.AddEntity(nonPlayer11.ID, nonPlayer11.Model.ModelFile, nonPlayer11.Model.Position, Vector3.Zero, 1f, shipText);
                gEngine.AddEntity(nonPlayer12.ID, nonPlayer12.Model.ModelFile, nonPlayer12.Model.Position, Vector3.Zero, 1f, shipText);
                gEngine.AddEntity(boss.ID, boss.Model.ModelFile, boss.Model.Position, Vector3.Zero, 0.05f, shipText);

                // The new boss's spawn X becomes the CheckBoss trigger, and bossChecked is
                // cleared, so this boss wakes once the camera reaches where it spawned.
                currentBossPos = boss.Model.PositionX;
                bossChecked = false;

                // The same +π/2 yaw as the first wave, applied before the bodies below are made so
                // physics receives it.
                nonPlayer.Model.RotationY += ((float)Math.PI / 2);
                nonPlayer1.Model.RotationY += ((float)Math.PI / 2);
                nonPlayer2.Model.RotationY += ((float)Math.PI / 2);
                nonPlayer3.Model.RotationY += ((float)Math.PI / 2);
                nonPlayer4.Model.RotationY += ((float)Math.PI / 2);
                nonPlayer5.Model.RotationY += ((float)Math.PI / 2);
                nonPlayer6.Model.RotationY += ((float)Math.PI / 2);
                nonPlayer7.Model.RotationY += ((float)Math.PI / 2);
                nonPlayer8.Model.RotationY += ((float)Math.PI / 2);
                nonPlayer9.Model.RotationY += ((float)Math.PI / 2);
                nonPlayer10.Model.RotationY += ((float)Math.PI / 2);
                nonPlayer11.Model.RotationY += ((float)Math.PI / 2);
                nonPlayer12.Model.RotationY += ((float)Math.PI / 2);

                // These NPCs arrive after LoadContent, so their bodies are made here by hand,
                // after the graphics entries above, because each body takes its scene node's
                // model. They get the same zero bounce and no gravity as the first wave.
                phsxEngine.AddEntity(nonPlayer.ID, gEngine.getObject(nonPlayer.ID).getModel(), nonPlayer.Model.Position, nonPlayer.Model.Rotation, nonPlayer.Model.Scale, 10f);
                phsxEngine.SetElasticity(nonPlayer.ID, 0f);
                phsxEngine.SetGravity(nonPlayer.ID, false);
                phsxEngine.AddEntity(nonPlayer1.ID, gEngine.getObject(nonPlayer1.ID).getModel(), nonPlayer1.Model.Position, nonPlayer1.Model.Rotation, nonPlayer1.Model.Scale, 10f);
                phsxEngine.SetElasticity(nonPlayer1.ID, 0f);
                phsxEngine.SetGravity(nonPlayer1.ID, false);
                phsxEngine.AddEntity(nonPlayer2.ID, gEngine.getObject(nonPlayer2.ID).getModel(), nonPlayer2.Model.Position, nonPlayer2.Model.Rotation, nonPlayer2.Model.Scale, 10f);
                phsxEngine.SetElasticity(nonPlayer2.ID, 0f);
                phsxEngine.SetGravity(nonPlayer2.ID, false);
                phsxEngine.AddEntity(nonPlayer3.ID, gEngine.getObject(nonPlayer3.ID).getModel(), nonPlayer3.Model.Position, nonPlayer3.Model.Rotation, nonPlayer3.Model.Scale, 10f);
                phsxEngine.SetElasticity(nonPlayer3.ID, 0f);
                phsxEngine.SetGravity(nonPlayer3.ID, false);
                phsxEngine.AddEntity(nonPlayer4.ID, gEngine.getObject(nonPlayer4.ID).getModel(), nonPlayer4.Model.Position, nonPlayer4.Model.Rotation, nonPlayer4.Model.Scale, 10f);
                phsxEngine.SetElasticity(nonPlayer4.ID, 0f);
                phsxEngine.SetGravity(nonPlayer4.ID, false);
                phsxEngine.AddEntity(nonPlayer5.ID, gEngine.getObject(nonPlayer5.ID).getModel(), nonPlayer5.Model.Position, nonPlayer5.Model.Rotation, nonPlayer5.Model.Scale, 10f);
                phsxEngine.SetElasticity(nonPlayer5.ID, 0f);
                phsxEngine.SetGravity(nonPlayer5.ID, false);
                phsxEngine.AddEntity(nonPlayer6.ID, gEngine.getObject(nonPlayer6.ID).getModel(), nonPlayer6.Model.Position, nonPlayer6.Model.Rotation, nonPlayer6.Model.Scale, 10f);
                phsxEngine.SetElasticity(nonPlayer6.ID, 0f);
                phsxEngine.SetGravity(nonPlayer6.ID, false);
                phsxEngine.AddEntity(nonPlayer7.ID, gEngine.getObject(nonPlayer7.ID).getModel(), nonPlayer7.Model.Position, nonPlayer7.Model.Rotation, nonPlayer7.Model.Scale, 10f);
                phsxEngine.SetElasticity(nonPlayer7.ID, 0f);
                phsxEngine.SetGravity(nonPlayer7.ID, false);
                phsxEngine.AddEntity(nonPlayer8.ID, gEngine.getObject(nonPlayer8.ID).getModel(), nonPlayer8.Model.Position, nonPlayer8.Model.Rotation, nonPlayer8.Model.Scale, 10f);
                phsxEngine.SetElasticity(nonPlayer8.ID, 0f);
                phsxEngine.SetGravity(nonPlayer8.ID, false);
                phsxEngine.AddEntity(nonPlayer9.ID, gEngine.getObject(nonPlayer9.ID).getModel(), nonPlayer9.Model.Position, nonPlayer9.Model.Rotation, nonPlayer9.Model.Scale, 10f);
                phsxEngine.SetElasticity(nonPlayer9.ID, 0f);
                phsxEngine.SetGravity(nonPlayer9.ID, false);
                phsxEngine.AddEntity(nonPlayer10.ID, gEngine.getObject(nonPlayer10.ID).getModel(), nonPlayer10.Model.Position, nonPlayer10.Model.Rotation, nonPlayer10.Model.Scale, 10f);
                phsxEngine.SetElasticity(nonPlayer10.ID, 0f);
                phsxEngine.SetGravity(nonPlayer10.ID, false);
                phsxEngine.AddEntity(nonPlayer11.ID, gEngine.getObject(nonPlayer11.ID).getModel(), nonPlayer11.Model.Position, nonPlayer11.Model.Rotation, nonPlayer11.Model.Scale, 10f);
                phsxEngine.SetElasticity(nonPlayer11.ID, 0f);
                phsxEngine.SetGravity(nonPlayer11.ID, false);
                phsxEngine.AddEntity(nonPlayer12.ID, gEngine.getObject(nonPlayer12.ID).getModel(), nonPlayer12.Model.Position, nonPlayer12.Model.Rotation, nonPlayer12.Model.Scale, 10f);
                phsxEngine.SetElasticity(nonPlayer12.ID, 0f);
                phsxEngine.SetGravity(nonPlayer12.ID, false);
                phsxEngine.AddEntity(boss.ID, gEngine.getObject(boss.ID).getModel(), boss.Model.Position, boss.Model.Rotation, boss.Model.Scale, 10f);
                phsxEngine.SetElasticity(boss.ID, 0f);
                phsxEngine.SetGravity(boss.ID, false);
            }
        }

        /// <summary>
        /// Unloads the game's shared content manager, so every asset loaded through it is released,
        /// not just this screen's.
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();
        }

        /// <summary>
        /// Runs on each frame, but the gameplay step below is throttled and only runs while the
        /// screen is active. The order matters: input pushes go to physics, the camera moves,
        /// culling uses last step's positions, models take this step's physics transforms, the
        /// window clamp corrects them, then AI and physics step.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // Base update always runs, so screen transitions keep going. Example: with the last
            // step at 1000 ms, a call at 1010 ms returns here and one at 1016 ms runs; at most one
            // step every 16 ms, about 62 a second.
            if (gameTime.TotalGameTime.TotalMilliseconds - previousStepTime < 16) return;
            previousStepTime = gameTime.TotalGameTime.TotalMilliseconds;
            // Prints the frame rate to the console on every accepted step.
            Console.WriteLine(Timer.FPS);
            // Skipped while another screen, such as the pause menu, takes focus.
            if (IsActive)
            {
                // Runs every step: one sound instance is stopped and the other played.
                AudioEngine.GetSoundInstance("undeground1").Stop(true);
                AudioEngine.GetSoundInstance("usine1").Play();
                // Checked every step until the camera reaches the boss's trigger X.
                if (!bossChecked) CheckBoss(currentBossPos);
                if (stageClearAnim) AnimStageClear();
                // Reads input first, so the pushes it sends reach physics before the step below.
                InputsUpdate();
                cam.Update(gameTime);
                gEngine.Renderer.SetCamera(cam.Position, cam.ViewMatrix, cam.ProjectionMatrix);
                // Culling uses model positions from the last step, because UpdatePositions only
                // copies this step's transforms afterwards.
                visibleCharacters = GetVisibleEntities(enManager.NPCs);
                UpdatePositions(visibleCharacters, gameTime);
                // After UpdatePositions has read the player's position from physics.
                CheckInWindow();
                // AI sees the list after positions and clamping, but deaths in UpdatePositions do
                // not remove entries from this list.
                ai.UpdateBehavior(player,cam,visibleCharacters, enManager, content);

                // Physics steps after all pushes are queued; io.Update runs only after
                // InputsUpdate has read this step's actions.
                phsxEngine.Update(gameTime);
                io.Update();
                UpdateProjectiles(gameTime);
                this.water.Update(gameTime);
                // Moves the water 0.8 right per step, the same amount CheckInWindow shifts the
                // player's horizontal limits.
                this.water.Translate(new Vector3(0.8f,0f, 0f));
            }
        }

        /// <summary>
        /// Wakes the current boss once, when the camera's X reaches the given X. The two Translate
        /// calls push it 50 on X and 30 on Y, with bossId as the last argument where the player's
        /// calls use moveId.
        /// </summary>
        public void CheckBoss(float currentBossPos)
        {
            if(cam.Position.X >= currentBossPos)
            {
                this.bossChecked = true;
                this.phsxEngine.Translate(this.bossId, new Vector3(50f, 0f, 0f), 1f, this.bossId);
                this.phsxEngine.Translate(this.bossId, new Vector3(0f, 30f, 0f), 1f, this.bossId);
            }
        }
        /// <summary>
        /// Keeps the player inside a window that slides right by 0.8 each call. A player past an
        /// edge is snapped onto it and pushed 10 units back inside. Example: at Y = 125 the player
        /// is set to 120 and pushed -10 on Y.
        /// </summary>
        public void CheckInWindow()
        {
            // Both edges shift before the test, so the window keeps moving even when the player is
            // inside it.
            this.MIN_X += 0.8f;
            this.MAX_X += 0.8f;
            if (player.Model.Position.Y >= MAX_Y)
            {
                player.Model.PositionY = MAX_Y;
                phsxEngine.Translate(player.ID, new Vector3(0, -10, 0), 0.99f, moveId);
            }
            else if (player.Model.Position.Y <= MIN_Y)
            {
                player.Model.PositionY = MIN_Y;
                phsxEngine.Translate(player.ID, new Vector3(0, 10, 0), 0.99f, moveId);
            }

            // Same snap and push on X against the moving edges: with MIN_X at -180, a player at
            // -185 is set to -180 and pushed +10.
            if (player.Model.Position.X <= MIN_X)
            {
                player.Model.PositionX = MIN_X;
                phsxEngine.Translate(player.ID, new Vector3(10, 0, 0), 0.99f, moveId);
            }
            else if (player.Model.Position.X >= MAX_X)
            {
                player.Model.PositionX = MAX_X;
                this.phsxEngine.Translate(this.player.ID, new Vector3(-10f, 0f, 0f), 0.99f, this.moveId);
            }
            // The snapped position goes to the physics body, which UpdatePositions reads it from.
            phsxEngine.SetTranslation(player.ID, player.Model.Position);
        }

        /// <summary>
        /// Steps each effect and removes finished ones in place. The index only moves on when a
        /// projectile survives, because RemoveAt shifts the next item into slot i. With three items
        /// where the middle one ends, i goes from 0 to 1, item 1 is removed, and the old third
        /// item, now at 1, is checked next.
        /// </summary>
        private void UpdateProjectiles(GameTime gameTime)
        {

            int i = 0;
            while (i < this.projectiles.Count)
            {
                if (!projectiles[i].Update(gameTime)) {
                    this.projectiles.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }

        /// <summary>
        /// Returns the NPCs whose bounding sphere intersects the camera frustum. An entity that is
        /// outside the frustum and past the left plane, or above or below the vertical planes, is
        /// deleted from the entity manager, the graphics engine and physics. Entities still ahead to the
        /// right are kept but not returned.
        /// </summary>
        public List<Character> GetVisibleEntities(Dictionary<uint, Character> entities)
        {
            List<Character> visibleEntities = new List<Character>();
            var id_to_remove = new List<uint>();
            // The frustum comes from the camera's current view times projection, the same matrices
            // passed to the renderer in Update.
            BoundingFrustum bf = new BoundingFrustum(cam.ViewMatrix * cam.ProjectionMatrix);
            foreach (var entity in entities.Values)
            {
                // The radius comes from the first mesh of the entity's scene model, so each NPC
                // must have a graphics object with at least one mesh; the centre is the model
                // position from the last step.
                BoundingSphere bounds = new BoundingSphere(entity.Model.Position, GraphicsEngine.GetInstance().getObject(entity.ID).getModel().Meshes[0].BoundingSphere.Radius);

                /*** POUR CACHER LES MODELES ***/

                if (bf.Intersects(bounds))
                {
                    visibleEntities.Add(entity);
                } // Condition pour les retirer du tableau 
                else if (bf.Left.D > entity.Model.PositionX || Math.Abs(bf.Top.D) < entity.Model.PositionY || -Math.Abs(bf.Bottom.D) > entity.Model.PositionY)
                {
                    id_to_remove.Add(entity.ID);
                }

            }
            // Deletion waits until the loop ends, because a .NET Dictionary throws if it is
            // changed while foreach walks it.
            foreach (var id in id_to_remove)
            {
                enManager.RemoveNPC(id);
                GraphicsEngine.GetInstance().DeleteObject(id);
                phsxEngine.RemoveEntity(id);
            }
            return visibleEntities;
        }

        /// <summary>
        /// Copies physics transforms onto the player and each visible NPC, then settles collisions:
        /// enemies that touch the ship, and missiles that hit enemy projectiles, enemies, turrets,
        /// mines or the boss. Dead entities are removed from enManager, graphics and physics, and
        /// each removal spawns an explosion. A boss death here sets off the stage-clear sequence.
        /// </summary>
        protected void UpdatePositions(List<Character> entities, GameTime gameTime)
        {
            var shouldDie = new List<uint>();
            var shouldRemoveShield = new List<uint>();
            // Update player's position

            //**** GESTION COLLISION JOUEUR //
            NPC npc;
            Player player = this.player;
            // The player's scene node, rewritten from the physics result so the rendered ship
            // follows its body.
            SceneNode node = this.gEngine.getObject(player.ID);
            this.pos.X = player.Model.Position.X;
            this.pos.Y = player.Model.Position.Y;
            this.pos.Z = player.Model.Position.Z;
            this.rot.X = player.Model.Rotation.X;
            this.rot.Y = player.Model.Rotation.Y;
            this.rot.Z = player.Model.Rotation.Z;
            this.scale.X = player.Model.Scale.X;
            this.scale.Y = player.Model.Scale.Y;
            this.scale.Z = player.Model.Scale.Z;
            // Physics overwrites the scratch vectors through ref; they are filled from the model
            // first so the model's values are what the call receives.
            this.phsxEngine.GetEntityTransformations(player.ID, ref this.pos, ref this.rot, ref this.scale);
            player.Model.Position = this.pos;
            player.Model.Rotation = this.rot;
            player.Model.Scale = this.scale;
            node.Position = player.Model.Position;
            // Model rotations are kept as Euler angles: Y is yaw, X pitch and Z roll.
            node.Rotation = Quaternion.CreateFromYawPitchRoll(player.Model.Rotation.Y, player.Model.Rotation.X, player.Model.Rotation.Z);
            node.Scale = player.Model.Scale;

            // Update enemies' positions

            foreach (Character curCharac in entities)
            {
                // The cast requires every visible character to be an NPC; anything else in the
                // list throws InvalidCastException.
                npc = (NPC)curCharac;
                node = this.gEngine.getObject(npc.ID);
                this.pos.X = npc.Model.Position.X;
                this.pos.Y = npc.Model.Position.Y;
                this.pos.Z = npc.Model.Position.Z;
                this.rot.X = npc.Model.Rotation.X;
                this.rot.Y = npc.Model.Rotation.Y;
                this.rot.Z = npc.Model.Rotation.Z;
                this.scale.X = npc.Model.Scale.X;
                this.scale.Y = npc.Model.Scale.Y;
                this.scale.Z = npc.Model.Scale.Z;
                this.phsxEngine.GetEntityTransformations(npc.ID, ref this.pos, ref this.rot, ref this.scale);
                npc.Model.Position = this.pos;
                npc.Model.Rotation = this.rot;
                npc.Model.Scale = this.scale;
                node.Position = npc.Model.Position;
                node.Rotation = Quaternion.CreateFromYawPitchRoll(npc.Model.Rotation.Y, npc.Model.Rotation.X, npc.Model.Rotation.Z);
                node.Scale = npc.Model.Scale;

                // Player missiles skip the ship test, so a missile spawned at the ship's position
                // does not count as a hit on the player.
                if (npc.Name != "friendProj")
                {
                    // The boss is exempt from contact, so touching it neither removes it nor costs
                    // health.
                    if(npc.Model.Name != "boss" && this.phsxEngine.IsColliding(player.ID, npc.ID, gameTime))
                    {
                        this.enManager.RemoveNPC(npc.ID);
                        GraphicsEngine.GetInstance().DeleteObject(npc.ID);
                        this.phsxEngine.RemoveEntity(npc.ID);
                        // The decrement happens inside the test and anything below 0 is set back
                        // to 0: at health 1 a contact leaves 0, and at 0 it gives -1, reset to 0.
                        if ((this.player.Health -= 1) < 0)
                        {
                            this.player.Health = 0;
                        }
                        // Tells the HUD listener registered in Initialize about the new health.
                        this.player.RaiseEvent(EventType.ON_CHANGE_HEALTH, new CharacterEventArgs(0, this.player.Health, 0, 0, 0, 0));
                        // The explosion is placed at the ship rather than at the removed enemy.
                        this.projectiles.Add(new Projectile(this.explosionParticles, this.explosionSmokeParticles, this.projectileTrailParticles, this.player.Model.Position));
                    }
                }

            }
            // Second pass, after every position is up to date: each player missile is tested
            // against the other visible NPCs.
            foreach (Character curCharac in entities)
            {
                npc = (NPC)curCharac;
                if (npc.Name == "friendProj")
                {
                    // This loop also casts each entry to NPC, so the same rule holds as in the
                    // first loop.
                    foreach (NPC curCharac2 in entities)
                    {
                        if (curCharac2.Name != "friendProj")
                        {

                            // An enemy projectile and a missile destroy each other, with an
                            // explosion at each.
                            if (curCharac2.Name == "proj")
                            {
                                if (this.phsxEngine.IsColliding(npc.ID, curCharac2.ID, gameTime))
                                {
                                    this.enManager.RemoveNPC(curCharac2.ID);
                                    GraphicsEngine.GetInstance().DeleteObject(curCharac2.ID);
                                    this.phsxEngine.RemoveEntity(curCharac2.ID);
                                    this.enManager.RemoveNPC(npc.ID);
                                    GraphicsEngine.GetInstance().DeleteObject(npc.ID);
                                    this.phsxEngine.RemoveEntity(npc.ID);
                                    this.projectiles.Add(new Projectile(this.explosionParticles, this.explosionSmokeParticles, this.projectileTrailParticles, curCharac2.Model.Position));
                                    this.projectiles.Add(new Projectile(this.explosionParticles, this.explosionSmokeParticles, this.projectileTrailParticles, npc.Model.Position));
                                    // A missile is spent after one hit, so the scan stops here.
                                    break;
                                }
                                // A "proj" the missile does not touch is skipped, so enemy
                                // projectiles never take the damage branch below.
                                continue;
                            }
                            else
                            {
                                // Any other NPC, whether fighter, turret, mine or boss, takes 10
                                // damage and the missile is removed.
                                if (this.phsxEngine.IsColliding(npc.ID, curCharac2.ID, gameTime))
                                {
                                    // Example: an NPC with 30 life dies on the third hit: 30 goes
                                    // to 20, then 10, then 0, and 0 meets the Life <= 0 test.
                                    curCharac2.Life -= 10;
                                    this.enManager.RemoveNPC(npc.ID);
                                    GraphicsEngine.GetInstance().DeleteObject(npc.ID);
                                    this.phsxEngine.RemoveEntity(npc.ID);
                                    this.projectiles.Add(new Projectile(this.explosionParticles, this.explosionSmokeParticles, this.projectileTrailParticles, npc.Model.Position));
                                    if (curCharac2.Life <= 0)
                                    {
                                        this.enManager.RemoveNPC(curCharac2.ID);
                                        GraphicsEngine.GetInstance().DeleteObject(curCharac2.ID);
                                        this.phsxEngine.RemoveEntity(curCharac2.ID);
                                        this.projectiles.Add(new Projectile(this.explosionParticles, this.explosionSmokeParticles, this.projectileTrailParticles, curCharac2.Model.Position));
                                        // Killing a boss starts the stage-clear slide that
                                        // AnimStageClear runs from the next step.
                                        if(curCharac2.Model.Name == "boss")
                                        {
                                            this.stageClearAnim = true;
                                            // The overlay is built and registered only on the
                                            // first boss kill; later kills reuse it.
                                            if(isFirstLevel)
                                            {
                                                this.isFirstLevel = false;
                                                // Starts one full overlay width left of the screen,
                                                // at -1280, so AnimStageClear can slide it in to 0.
                                                this.stageClear = new OverlayContainer(new Vector2(-1280, 0) , 1280, 720, this.stageClearText);
                                                GraphicsEngine.GetInstance().AddInterface("levelClear", stageClear);
                                            }
                                        }
                                    }
                                    // One missile hits at most one target per step.
                                    break;
                                }
                            }

                        }

                    }
                    continue;
                }
            }
        }


        /// <summary>
        /// Lets the user handle the input, and decide what to do using it.
        protected void InputsUpdate()
        {
            //MOVE LEFT
            float moveLeft = io.GetActionPushValue(PlayerIndex.One, InputDevices.Action.LEFT);
            // Each of the four directions reads how hard its action is pushed and sends the
            // player's body a push of ten times that value along the matching axis.
            float percent = moveLeft;
            // Single.Epsilon is the smallest positive float, so this only filters a push value of
            // exactly 0.
            if (moveLeft != 0 && Math.Abs(percent) >= Single.Epsilon)
            {

                // Example: a half push of 0.5 moves the player 5 units left.
                phsxEngine.Translate(player.ID, new Vector3(-percent * 10, 0, 0), 0.99f, moveId);
            }
            //MOVE RIGHT
            float moveRight = io.GetActionPushValue(PlayerIndex.One, InputDevices.Action.RIGHT);
            percent = moveRight;
            if (moveRight != 0 && Math.Abs(percent) >= Single.Epsilon)
            {

                phsxEngine.Translate(player.ID, new Vector3(percent * 10, 0, 0), 0.99f, moveId);
            }
            //MOVE DOWN 
            float moveDown = io.GetActionPushValue(PlayerIndex.One, InputDevices.Action.DOWN);
            percent = moveDown;
            if (moveDown != 0 && Math.Abs(percent) >= Single.Epsilon)
            {

                phsxEngine.Translate(player.ID, new Vector3(0, -percent * 10, 0), 0.99f, moveId);
            }

            //MOVE UP
            float moveUp = io.GetActionPushValue(PlayerIndex.One, InputDevices.Action.UP);
            percent = moveUp;
            if (moveUp != 0 && Math.Abs(percent) >= Single.Epsilon)
            {

                phsxEngine.Translate(player.ID, new Vector3(0, percent * 10, 0), 0.99f, moveId);
            }


            // Fires once per press; holding the button does not repeat.
            if (io.IsActionPressedOnce(PlayerIndex.One, InputDevices.Action.FIRE)) Fire();
        }

        /// <summary>
        /// Spawns a player missile at the ship. It is an NPC named "friendProj", which
        /// UpdatePositions tests to apply missile hits, and it is registered in enManager, graphics
        /// and physics by hand because LoadContent has already run.
        /// </summary>
        private void Fire()
        {
            NPC nonPlayer = new NPC("friendProj");
            // Model and States are used here without being assigned, so the NPC constructor has to
            // supply both.
            nonPlayer.Model.Rotation = new Vector3(0, 0, MathHelper.ToRadians(180));
            nonPlayer.States.CurrentBehavior = StateMachine.Behaviors.InlineFriend;
            // It starts at the ship's current position; the "friendProj" exemption keeps this
            // overlap from counting as a contact with the player.
            nonPlayer.Model.Position = player.Model.Position;
            nonPlayer.Model.Scale = new Vector3(0.1f, 0.1f, 0.1f);
            enManager.AddNPC(nonPlayer);
            // The graphics side uses the rocket model at scale 0.05, with no texture.
            GraphicsEngine.GetInstance().AddEntity(nonPlayer.ID, "Models/rocketM", nonPlayer.Model.Position, Vector3.One, 0.05f, null);
            // The physics body is built from the player ship's scene model at the missile's 0.1
            // scale, with no bounce and no gravity.
            phsxEngine.AddEntity(nonPlayer.ID, GraphicsEngine.GetInstance().getObject(player.ID).getModel(), nonPlayer.Model.Position, nonPlayer.Model.Rotation, nonPlayer.Model.Scale, 10f);
            phsxEngine.SetElasticity(nonPlayer.ID, 0f);
            phsxEngine.SetGravity(nonPlayer.ID, false);
        }

        /// <summary>
        /// Responds to user input, including moving the player.
        public override void HandleInput(InputState input)
        {
            // A null input state is rejected before any lookup.
            if (input == null)
                throw new ArgumentNullException("input");

            // Look up inputs for the active player profile.
            int playerIndex = (int)ControllingPlayer.Value;

            // playerIndex comes from ControllingPlayer.Value, which throws
            // InvalidOperationException when the screen has no controlling player; it picks this
            // player's slot in the input arrays.
            KeyboardState keyboardState = input.CurrentKeyboardStates[playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];

            // The game pauses either if the user presses the pause button, or if
            // they unplug the active gamepad. This requires us to keep track of
            // whether a gamepad was ever plugged in, because we don't want to pause
            // on PC if they are playing with a keyboard and have no gamepad at all!
            bool gamePadDisconnected = !gamePadState.IsConnected &&
                                       input.GamePadWasConnected[playerIndex];

            // Each trigger pushes a new pause menu on top of this screen, which makes IsActive
            // false and stops the gameplay step.
            if (input.IsPauseGame(ControllingPlayer) || gamePadDisconnected)
            {
                PauseMenuScreen pauseMenu = new PauseMenuScreen();
                // When the pause menu terminates, Quit tears down this screen as well.
                pauseMenu.OnTerminate += new EventHandler<PlayerIndexEventArgs>(Quit);
                ScreenManager.AddScreen(pauseMenu, ControllingPlayer);
            }


        }

        /// <summary>
        /// Leaves the level: terminates this screen, hides every registered overlay, the
        /// stage-clear one included, and removes all screens from the manager.
        /// </summary>
        private void Quit(Object sender, PlayerIndexEventArgs e)
        {
            this.Terminate();
            foreach (OverlayContainer oc in GraphicsEngine.GetInstance().Manager.Interfaces.Values)
            {
                oc.IsVisible = false;
            }
            ScreenManager.RemoveAllScreens();
        }
        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // This game has a blue background. Why? Because!
            GDeviceManager.GraphicsDevice.Clear(Color.CornflowerBlue);

            // The explosion system and the water are passed in with the frame time; entity models
            // come from the graphics engine's own scene.
            gEngine.Draw(explosionParticles, gameTime,water);
        }

    }
}
