using System.Collections.Generic;

namespace SteelLife
{
    /// <summary>
    /// Holds the current behaviour of a character and, once AddState has been called, the map of
    /// conditions to the behaviour the AI switches to when that condition is met.
    /// </summary>
    public class StateMachine
    {
        /// <summary>
        /// Behaviours the AI runs; None is not handled by the AI, so a character left on it stays
        /// still.
        /// </summary>
        public enum Behaviors
        {
            None,
            Kamikaze,
            ShotInLine,
            ShotToPlayer,
            ShotInlineAndInline,
            ShotToPlayerAndInline,
            InLine,
            InlineFriend,
            VerticalMoveAndShotInLine,
            BossDashAndPush,
            ShotTurret,
        }

        /// <summary>
        /// Conditions checked by the AI before each update.
        /// </summary>
        public enum Conditions
        {
            FIFTY_POURCENT_LIFE,
            TWENTY_POURCENT_LIFE,
        }

        /// <summary>
        /// Stays null until the first AddState.
        /// </summary>
        private Dictionary<Conditions, Behaviors> map;
        private Behaviors currentBehavior;

        public Dictionary<Conditions, Behaviors> Map
        {
            get { return map; }
        }

        public Behaviors CurrentBehavior
        {
            get { return currentBehavior; }
            set { currentBehavior = value; }
        }

        public StateMachine()
        {
            currentBehavior = Behaviors.None;
        }

        /// <summary>
        /// Switches to behavior when condition is met.
        /// </summary>
        public void AddState(Conditions condition, Behaviors behavior)
        {
            if (map == null)
                map = new Dictionary<Conditions, Behaviors>();

            map.Add(condition, behavior);
        }
    }
}
