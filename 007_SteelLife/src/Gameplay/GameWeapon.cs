namespace SteelLife.Gameplay
{
    /// <summary>
    /// Base of every weapon: its level, the shot counter the AI raises each update, and the
    /// characteristics each weapon gives.
    /// </summary>
    public abstract class GameWeapon
    {
        #region attributes
        private int level;
        private float currentFrequency;
        #endregion
        #region accessors
        public int Level {
            get {
                return level;
            }
            set {
                this.level = value;
            }
        }
        /// <summary>
        /// A shot is fired when it reaches the frequency of GetWeaponPower(Level).
        /// </summary>
        public float CurrentFrequency {
            get {
                return currentFrequency;
            }
            set {
                this.currentFrequency = value;
            }
        }
        #endregion
        public abstract EWeaponType GetWeaponType();
        public abstract MecanicCaracteristics GetMecanicInitialCost();
        public abstract MecanicCaracteristics GetMecanicUpgradeCost();
        public abstract WeaponCaracteristics GetWeaponPower(int level);
        public abstract float GetHeatPerHit(int level);
        protected GameWeapon() { }
    }
}
