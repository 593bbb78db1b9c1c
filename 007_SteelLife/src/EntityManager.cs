/*
 * Keeps lookup tables of projectiles, NPCs and players keyed by uint IDs, with add, get and remove
 * helpers for characters. The dictionaries are static, so every EntityManager shares them, and
 * each new instance replaces all three with empty ones.
 */
using System.Collections.Generic;

namespace SteelLife
{
    public class EntityManager
    {
        static Dictionary<uint, Projectile> projectiles;
        static Dictionary<uint, Character>  npcs;
        static Dictionary<uint, Character> players;

        public Dictionary<uint, Projectile> Projectiles
        {
            get { return projectiles; }
            set { projectiles = value; }
        }

        public Dictionary<uint, Character> NPCs
        {
            get { return npcs; }
            set { npcs = value; }
        }

        public Dictionary<uint, Character> Players
        {
            get { return players; }
            set { players = value; }
        }

        public EntityManager()
        {
            projectiles = new Dictionary<uint, Projectile>();
            npcs = new Dictionary<uint, Character>();
            players = new Dictionary<uint, Character>();
        }

        /// <summary>
        /// Keys the player by a freshly generated ID rather than the player's own ID, so callers
        /// must keep the returned value to find it again.
        /// </summary>
        public uint AddPlayer(Player p)
        {
            uint id = SteelEngine.Core.IDGenerator.GenerateID();
            
            players.Add(id, p);

            return id;
        }

        public Character GetPlayer(uint id)
        {
            // Throws KeyNotFoundException when no player is stored under this ID.
            return players[id];
        }


        public uint AddNPC(NPC n)
        {
            // Throws ArgumentException if an NPC with the same ID is already stored.
            npcs.Add(n.ID, n);
            
            return n.ID;
        }

        public bool RemoveNPC(uint id)
        {
            return npcs.Remove(id);
        }

        public Character GetNPC(uint id)
        {
            return npcs[id];
        }

        public Dictionary<uint, Character> GetNPC()
        {
            return npcs;
        }
    }
}
