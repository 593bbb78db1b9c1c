/*
 * Steers every enemy and projectile on each pass. UpdateBehavior walks the entity list and lets
 * CheckSwitchState change an enemy's behavior at health thresholds. It then dispatches on that
 * behavior to movement and firing helpers. The firing helpers add a fixed amount to the weapon's
 * CurrentFrequency on each call; once it reaches the weapon's frequency, they spawn rocket NPCs.
 * Each rocket is registered with the entity manager, the graphics engine and the physics engine,
 * and gets its own behavior, so later passes move it through this same switch. Aiming goes through
 * TurnToFace and WrapAngle. The boss dash keeps a per-enemy phase in timerCount next to a named
 * Timer for each enemy ID.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

using SteelEngine.Core;
using SteelEngine.Physics;
using SteelEngine.Graphics;

namespace SteelLife.AI
{
    public  class AI
    {
        public enum Behaviors
        {
            None,
            Kamikaze,
            ShotInLine,
            ShotToPlayer,
            InLine,
            InlineFriend,
        }

        /// <summary>
        /// Dash phase (0, 1, 2) of each enemy dashing, by enemy ID.
        /// </summary>
        Dictionary<uint, int> timerCount;

        protected class Node
        {
            public Node(int parG, int parF, int parH, Node parParent)
            {
                g = parG;
                f = parF;
                h = parH;
                parent = parParent;
            }

            /** h */
            public int H
            {
                get { return h; }
                set { h = value; }
            }

            /// <summary>
            /// H + G
            /// </summary>
            public int F
            {
                get { return f; }
                set { f = value; }
            }

            /// <summary>
            /// G: Nombre de Noeud
            /// </summary>
            public int G
            {
                get { return g; }
                set { g = value; }
            }

            public Node Parent
            {
                get { return parent; }
                set { parent = value; }
            }

            int g;        //Nombre de Noeud pour atteindre la cible
            int f;        //h + g
            int h;
            Node parent;
        }

        public AI()
        {
            timerCount = new Dictionary<uint, int>();
        }

        /// <summary>
        /// The helpers advance movement and weapon charge by fixed amounts per call rather than by
        /// elapsed time, so their speeds and fire rates scale with how often this method runs.
        /// </summary>
        public void UpdateBehavior(Player player, SlidingCamera cam, List<Character> entities, EntityManager enManager, ContentManager content)
        {
            // The foreach casts each Character to NPC, so any entry that is not an NPC throws
            // InvalidCastException. Rockets spawned by the helpers are NPCs with a behavior set,
            // so they are driven here as well.
            foreach (NPC ennemy in entities)
            {
                // Health switches are applied before the dispatch, so a new behavior takes effect
                // in the same pass. An enemy with no Map keeps whatever behavior it was given.
                if(ennemy.States.Map != null)
                    CheckSwitchState(ennemy);

                // A behavior with no case here leaves the entity untouched for this pass. Combined
                // behaviors call their two helpers in the order written.
                switch (ennemy.States.CurrentBehavior)
                {
                    case StateMachine.Behaviors.Kamikaze:
                        UpdateKamikaze(player, ennemy);
                        break;

                    case StateMachine.Behaviors.ShotToPlayer:
                        UpdateShotToPlayer(player, ennemy, enManager);
                        break;

                    case StateMachine.Behaviors.ShotInLine:
                        UpdateShotInline(player, ennemy, enManager, content);
                        break;

                    case StateMachine.Behaviors.ShotInlineAndInline:
                        UpdateShotInline(player, ennemy, enManager, content);
                        FollowX(ennemy);
                        break;

                    case StateMachine.Behaviors.ShotToPlayerAndInline:
                        UpdateShotToPlayer(player, ennemy, enManager);
                        FollowX(ennemy);
                        break;

                    case StateMachine.Behaviors.InLine:
                        Inline(ennemy);
                        break;

                    case StateMachine.Behaviors.InlineFriend:
                        InlineFriend(ennemy);
                        break;

                    case StateMachine.Behaviors.VerticalMoveAndShotInLine:
                        VerticalMove(ennemy);
                        UpdateShotInline(player, ennemy, enManager, content);
                        break;

                    case StateMachine.Behaviors.BossDashAndPush:
                        VerticalMove(ennemy);
                        UpdateShotKamikaze(player, ennemy, enManager, content);
                        break;

                    case StateMachine.Behaviors.ShotTurret:
                        UpdateShotTurret(player, ennemy, enManager, content);
                        break;
                }
            }
        }

        /// <summary>
        /// Trace with HP 30, Life 8, and both conditions mapped (half to A, thirty-percent to B).
        /// If half comes first, the enemy goes to A, and then the second case moves it to B. If the
        /// thirty-percent case comes first, the enemy goes to B, and the half case is then blocked
        /// because B is a Map value. Either way the enemy ends on B, and later passes leave it
        /// there.
        /// </summary>
        private void CheckSwitchState(NPC ennemy)
        {
            foreach(KeyValuePair<StateMachine.Conditions, StateMachine.Behaviors>  pair in ennemy.States.Map)
            {

                switch (pair.Key)
                {
                    case StateMachine.Conditions.FIFTY_POURCENT_LIFE:
                        // Switches at half health or below, unless a condition has already
                        // switched the enemy, so it never undoes a later switch.
                        if (ennemy.States.CurrentBehavior != pair.Value && ennemy.Life <= ennemy.GameEntity.HP / 2 && !ennemy.States.Map.ContainsValue(ennemy.States.CurrentBehavior))
                            ennemy.States.CurrentBehavior = pair.Value;
                        break;

                    case StateMachine.Conditions.TWENTY_POURCENT_LIFE:
                        // The threshold is HP * 30 / 100 in integer math: 9 for HP 30, against 15
                        // for the half case. This case has no Map guard, so it can replace a
                        // behavior already set by the half-health case.
                        if (ennemy.States.CurrentBehavior != pair.Value && ennemy.Life <= ennemy.GameEntity.HP * 30 / 100)
                            ennemy.States.CurrentBehavior = pair.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// Issues a translation only when the enemy is at or beyond a Y bound of ±120, pushing it
        /// back toward the middle by 60. Within the band no call is made.
        /// </summary>
        private void VerticalMove(NPC ennemy)
        {
            Engine engine = Engine.GetInstance();
            if (ennemy.Model.PositionY <= -120)
                engine.Translate(ennemy.ID, new Vector3(0, 60, 0), 1, ennemy.ID);
            else if(ennemy.Model.PositionY >= 120)
                engine.Translate(ennemy.ID, new Vector3(0, -60, 0), 1, ennemy.ID);

        }

        private void UpdateKamikaze(Player player, NPC ennemy)
        {
            Engine engine = Engine.GetInstance();
            Vector2 position = new Vector2(ennemy.Model.Position.X, ennemy.Model.Position.Y);
            Vector2 target = new Vector2(player.Model.Position.X, player.Model.Position.Y);

            // The turn speed of 7 radians is larger than π, and the wrapped difference never
            // exceeds π, so the clamp in TurnToFace never limits it. The returned angle is exactly
            // the direction to the player.
            float angle = TurnToFace(position, target, ennemy.Model.Rotation.X, 7.0f);
            Vector2 dir = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
            // The value passed equals the old Orientation minus the new one (angle + π), shifted
            // by 2π.
            engine.Rotate(ennemy.ID,new Vector3(ennemy.Orientation - angle + (float)Math.PI, 0, 0));
                        ennemy.Orientation = angle + (float)Math.PI;
            // Moves 5 units along the aim direction. For example, with the enemy at (100, 0) and
            // the player at (0, 0), the angle is π, dir is (-1, 0), and the translation is (-5, 0,
            // 0).
            engine.Translate(ennemy.ID,new Vector3(dir.X * 5, dir.Y * 5, 0) , 0.99f, ennemy.ID);
        }

        private void UpdateShotKamikaze(Player player, NPC ennemy, EntityManager enManager, ContentManager content)
        {
            Engine engine = Engine.GetInstance();

            Gameplay.WeaponCaracteristics weaponPower = ennemy.GameEntity.Weapon.GetWeaponPower(ennemy.GameEntity.Weapon.Level);
            // Charges 1/300 per call. With a weapon frequency of 1, a volley fires on the 300th
            // call after the last one.
            ennemy.GameEntity.Weapon.CurrentFrequency += 1f / 300f;

            // Each enemy has its own named timer, keyed by its ID as a string, and it is started
            // on the first call.
            if (!Timer.GetInstance(ennemy.ID.ToString()).IsRunning)
                Timer.GetInstance(ennemy.ID.ToString()).Start();
            int phase;
            // TryGetValue leaves phase at 0 when the ID is absent, so a new enemy starts in phase
            // 0.
            timerCount.TryGetValue(ennemy.ID, out phase);

            // Timeline: after 5 s in phase 0, shift by -500 and go to phase 1. After 6 s in phase
            // 1, shift by +1000 and go to phase 2. After 7 s, shift by -500, go back to phase 0
            // and reset the timer. The three X shifts sum to zero. Testing the 7 s case first lets
            // the reset win over the earlier steps. The phase tests keep each step from repeating
            // on every call inside its window.
            if (Timer.GetInstance(ennemy.ID.ToString()).ElapsedMilliseconds > 7000)
            {
                engine.Translate(ennemy.ID, new Vector3(-500, 0, 0), 1, ennemy.ID);
                timerCount[ennemy.ID] = 0;
                Timer.GetInstance(ennemy.ID.ToString()).Reset();
            }
            else if (Timer.GetInstance(ennemy.ID.ToString()).ElapsedMilliseconds > 6000 && phase == 1)
            {
                timerCount[ennemy.ID] = 2;
                engine.Translate(ennemy.ID, new Vector3(1000, 0, 0), 1, ennemy.ID);
            }
            else if (Timer.GetInstance(ennemy.ID.ToString()).ElapsedMilliseconds > 5000 && phase == 0)
            {
                timerCount[ennemy.ID] = 1;
                engine.Translate(ennemy.ID, new Vector3(-500, 0, 0), 1, ennemy.ID);
            }


            // Each volley spawns three homing rockets: one at the enemy's position and two offset
            // by ±40 on Y.
            if (ennemy.GameEntity.Weapon.CurrentFrequency >= weaponPower.frequency)
            {
                ennemy.GameEntity.Weapon.CurrentFrequency = 0.0f;

                NPC proj = new NPC("proj");
                proj.States.CurrentBehavior = StateMachine.Behaviors.Kamikaze;
                proj.Model.Position = ennemy.Model.Position;
                proj.Model.Scale = new Vector3(0.1f, 0.1f, 0.1f);
                enManager.AddNPC(proj);       
                GraphicsEngine.GetInstance().AddEntity(proj.ID, "Models/rocketM", proj.Model.Position, Vector3.One, 0.05f);
                // The physics body is built from the model of the player's graphics object rather
                // than the rocket's, so the player must already be registered with GraphicsEngine.
                engine.AddEntity(proj.ID, GraphicsEngine.GetInstance().getObject(player.ID).getModel(), proj.Model.Position, proj.Model.Rotation, proj.Model.Scale, 10);
                engine.SetElasticity(proj.ID, 0.0f);
                engine.SetGravity(proj.ID, false);

                NPC proj2 = new NPC("proj");
                proj2.States.CurrentBehavior = StateMachine.Behaviors.Kamikaze;
                proj2.Model.Position = new Vector3(ennemy.Model.PositionX, ennemy.Model.PositionY + 40, ennemy.Model.PositionZ);
                proj2.Model.Scale = new Vector3(0.1f, 0.1f, 0.1f);
                enManager.AddNPC(proj2);
                GraphicsEngine.GetInstance().AddEntity(proj2.ID, "Models/rocketM", proj2.Model.Position, Vector3.One, 0.05f);
                engine.AddEntity(proj2.ID, GraphicsEngine.GetInstance().getObject(player.ID).getModel(), proj2.Model.Position, proj2.Model.Rotation, proj2.Model.Scale, 10);
                engine.SetElasticity(proj2.ID, 0.0f);
                engine.SetGravity(proj2.ID, false);

                NPC proj3 = new NPC("proj");
                proj3.States.CurrentBehavior = StateMachine.Behaviors.Kamikaze;
                proj3.Model.Position = new Vector3(ennemy.Model.PositionX, ennemy.Model.PositionY - 40, ennemy.Model.PositionZ);
                proj3.Model.Scale = new Vector3(0.1f, 0.1f, 0.1f);
                enManager.AddNPC(proj3);
                GraphicsEngine.GetInstance().AddEntity(proj3.ID, "Models/rocketM", proj3.Model.Position, Vector3.One, 0.05f);
                engine.AddEntity(proj3.ID, GraphicsEngine.GetInstance().getObject(player.ID).getModel(), proj3.Model.Position, proj3.Model.Rotation, proj3.Model.Scale, 10);
                engine.SetElasticity(proj3.ID, 0.0f);
                engine.SetGravity(proj3.ID, false);

            }
        }

        /// <summary>
        /// Does no aiming of its own. It fires a single Kamikaze rocket, which then turns toward
        /// the player on each pass, so every shot homes in.
        /// </summary>
        private void UpdateShotTurret(Player player, NPC ennemy, EntityManager enManager, ContentManager content)
        {
            Engine engine = Engine.GetInstance();

            Gameplay.WeaponCaracteristics weaponPower = ennemy.GameEntity.Weapon.GetWeaponPower(ennemy.GameEntity.Weapon.Level);
            ennemy.GameEntity.Weapon.CurrentFrequency += 1f / 300f;
            if (ennemy.GameEntity.Weapon.CurrentFrequency >= weaponPower.frequency)
            {
                ennemy.GameEntity.Weapon.CurrentFrequency = 0.0f;


                NPC proj = new NPC("proj");
                proj.States.CurrentBehavior = StateMachine.Behaviors.Kamikaze;
                proj.Model.Position = ennemy.Model.Position;
                proj.Model.Scale = new Vector3(0.1f, 0.1f, 0.1f);
                enManager.AddNPC(proj);
                GraphicsEngine.GetInstance().AddEntity(proj.ID, "Models/rocketM", proj.Model.Position, Vector3.One, 0.05f);
                engine.AddEntity(proj.ID, GraphicsEngine.GetInstance().getObject(player.ID).getModel(), proj.Model.Position, proj.Model.Rotation, proj.Model.Scale, 10);
                engine.SetElasticity(proj.ID, 0.0f);
                engine.SetGravity(proj.ID, false);
            }
        }

        private void UpdateShotInline(Player player, NPC ennemy, EntityManager enManager, ContentManager content)
        {
            Engine engine = Engine.GetInstance();
            Vector2 position = new Vector2(ennemy.Model.Position.X, ennemy.Model.Position.Y);
            // The target is 1000 units straight left, so the desired angle is atan2(0, -1000) = π
            // and the enemy always faces -X.
            Vector2 target = new Vector2(ennemy.Model.Position.X - 1000, ennemy.Model.Position.Y);
            float angle = TurnToFace(position, target, ennemy.Model.Rotation.X, 7.0f);
            engine.Rotate(ennemy.ID,new Vector3(ennemy.Orientation - angle + (float)Math.PI, 0, 0));
            ennemy.Orientation = angle + (float)Math.PI;

            Gameplay.WeaponCaracteristics weaponPower = ennemy.GameEntity.Weapon.GetWeaponPower(ennemy.GameEntity.Weapon.Level);
            // Charges 1/60 per call, five times faster than the 1/300 used by the turret and boss.
            // With a frequency of 1, it fires every 60 calls.
            ennemy.GameEntity.Weapon.CurrentFrequency += 1f / 60f;
            if (ennemy.GameEntity.Weapon.CurrentFrequency >= weaponPower.frequency)
            {
                ennemy.GameEntity.Weapon.CurrentFrequency = 0.0f;

                NPC proj = new NPC("proj");
                // Inline reads Rotation.X to choose the rocket's direction, so this value sets
                // where the shot travels.
                proj.Model.Rotation = new Vector3(proj.Orientation - angle + (float)Math.PI, 0, 0);
                proj.States.CurrentBehavior = StateMachine.Behaviors.InLine;
                proj.Model.Position = ennemy.Model.Position;
                proj.Model.Scale = new Vector3(0.1f, 0.1f, 0.1f);
                enManager.AddNPC(proj);

                GraphicsEngine.GetInstance().AddEntity(proj.ID, "Models/rocketM", proj.Model.Position, Vector3.One, 0.05f);
                engine.AddEntity(proj.ID, GraphicsEngine.GetInstance().getObject(player.ID).getModel(), proj.Model.Position, proj.Model.Rotation, proj.Model.Scale, 10);
                engine.SetElasticity(proj.ID, 0.0f);
                engine.SetGravity(proj.ID, false);

            }
        }

        /// <summary>
        /// Aims at the player with the same snap turn as UpdateKamikaze, then fires an InLine
        /// rocket.
        /// </summary>
        private void UpdateShotToPlayer(Player player, NPC ennemy, EntityManager enManager)
        {
            Engine engine = Engine.GetInstance();

            Vector2 position = new Vector2(ennemy.Model.Position.X, ennemy.Model.Position.Y);
            Vector2 target = new Vector2(player.Model.Position.X, player.Model.Position.Y);

            float angle = TurnToFace(position, target, ennemy.Model.Rotation.X, 7.0f);
            engine.Rotate(ennemy.ID,new Vector3(ennemy.Orientation - angle + (float)Math.PI, 0, 0));
            ennemy.Orientation = angle + (float)Math.PI;

            Gameplay.WeaponCaracteristics weaponPower = ennemy.GameEntity.Weapon.GetWeaponPower(ennemy.GameEntity.Weapon.Level);
            ennemy.GameEntity.Weapon.CurrentFrequency += 1f / 60f;
            if (ennemy.GameEntity.Weapon.CurrentFrequency >= weaponPower.frequency)
            {
                ennemy.GameEntity.Weapon.CurrentFrequency = 0.0f;

                NPC proj = new NPC("proj");
                // Unlike UpdateShotInline, this also copies the enemy's Orientation into the
                // rocket's Z rotation.
                proj.Model.Rotation = new Vector3(proj.Orientation - angle + (float)Math.PI, 0, ennemy.Orientation);
                proj.States.CurrentBehavior = StateMachine.Behaviors.InLine;
                proj.Model.Position = ennemy.Model.Position;
                proj.Model.Scale = new Vector3(0.1f, 0.1f, 0.1f);
                enManager.AddNPC(proj);


                GraphicsEngine.GetInstance().AddEntity(proj.ID, "Models/rocketM", proj.Model.Position, Vector3.One, 0.05f);
                engine.AddEntity(proj.ID, GraphicsEngine.GetInstance().getObject(player.ID).getModel(), proj.Model.Position, proj.Model.Rotation, proj.Model.Scale, 10);
                engine.SetElasticity(proj.ID, 0.0f);
                engine.SetGravity(proj.ID, false);

            }
        }

        /// <summary>
        /// Shifts the enemy by -3 on X on every call, using the two-argument Translate.
        /// </summary>
        private void FollowX(NPC ennemy)
        {
            Engine.GetInstance().Translate(ennemy.ID,new Vector3(-3, 0 , 0));
        }

        /// <summary>
        /// Moves 6 units along (cos, sin) of Rotation.X. Inline is the same with X negated, so at
        /// Rotation.X = 0 this moves (+6, 0) and Inline moves (-6, 0).
        /// </summary>
        private void InlineFriend(NPC ennemy)
        {
            Engine engine = Engine.GetInstance();
            Vector2 dir = new Vector2((float)Math.Cos(ennemy.Model.Rotation.X), (float)Math.Sin(ennemy.Model.Rotation.X));
            engine.Translate(ennemy.ID,new Vector3(dir.X * 6, dir.Y * 6, 0) , 0.99f, ennemy.ID);
        }

        private void Inline(NPC ennemy)
        {
            Engine engine = Engine.GetInstance();
            Vector2 dir = new Vector2((float)Math.Cos(ennemy.Model.Rotation.X), (float)Math.Sin(ennemy.Model.Rotation.X));
            engine.Translate(ennemy.ID, new Vector3(-1 * dir.X * 6, dir.Y * 6, 0), 0.99f, ennemy.ID);
        }

        /// <summary>
        /// Returns currentAngle moved toward the direction of faceThis by at most turnSpeed,
        /// wrapped into [-π, π]. For example, with current 0, desired π/2 and a turn speed of 0.1,
        /// it returns 0.1.
        /// </summary>
        private static float TurnToFace(Vector2 position, Vector2 faceThis, float currentAngle, float turnSpeed)
        {
            // consider this a 2d plane
            // now find the direction vector between the two points
            float x = faceThis.X - position.X;
            float y = faceThis.Y - position.Y;
            // calculate an angle in rad which rotates the object so that it is facing the new waypoint 
            float desiredAngle = (float)Math.Atan2(y, x);
            // find the difference between our current rotation angle and the required rotation angle 
            float difference = WrapAngle(desiredAngle - currentAngle);
            // clamp that between -turnSpeed and turnSpeed
            difference = MathHelper.Clamp(difference, -turnSpeed, turnSpeed);

            // so, apply that to our current angle
            return WrapAngle(currentAngle + difference);
        }
        /// <summary>
        /// Brings an angle into [-π, π] by adding or subtracting 2π, so 4 becomes about -2.28. Very
        /// large inputs take many loop passes. NaN fails both comparisons and comes back unchanged.
        /// </summary>
        private static float WrapAngle(float radians)
        {
            while (radians < -MathHelper.Pi)
            {
                radians += MathHelper.TwoPi;
            }
            while (radians > MathHelper.Pi)
            {
                radians -= MathHelper.TwoPi;
            }
            return radians;
        }
    }
}
