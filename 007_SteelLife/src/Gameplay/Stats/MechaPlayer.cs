/*
 * A game entity whose stats are constants: 100 hit points, speed 5 and 100 armor.
 */
namespace SteelLife.Gameplay.Stats
{
    public class MechaPlayer : GameEntity
    {
        public override int HP { get { return 100; } }
        public override float SPEED { get { return 5f; } }
        public override int ARMOR { get { return 100; } }
        public MechaPlayer() : base() { }
    }
}
