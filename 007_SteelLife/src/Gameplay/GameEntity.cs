/*
 * Abstract base for game entities: subclasses supply read-only hit points, speed and armor, while
 * weapon, module and item are settable slots stored here without checks.
 */
namespace SteelLife.Gameplay
{
    public abstract class GameEntity
    {
        #region attributes
        private GameWeapon weapon;
        private GameModule module;
        private GameItem item;
        #endregion
        #region accessors
        /// <summary>
        /// The base stores no stat values; each subclass returns its own, for example as constants.
        /// </summary>
        public abstract int HP { get; }
        public abstract float SPEED { get; }
        public abstract int ARMOR { get; }
        public GameWeapon Weapon {
            get {
                return weapon;
            }
            set {
                this.weapon = value;
            }
        }
        public GameModule Module {
            get {
                return module;
            }
            set {
                this.module = value;
            }
        }
        public GameItem Item {
            get {
                return item;
            }
            set {
                this.item = value;
            }
        }
        #endregion
        protected GameEntity() { }
    }
}
