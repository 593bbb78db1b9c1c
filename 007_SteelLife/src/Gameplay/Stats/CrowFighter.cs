namespace SteelLife.Gameplay.Stats
{
    /// <summary>
    /// Fixed stats for this enemy type: 30 HP, speed 10, armour 10.
    /// </summary>
    public class CrowFighter : GameEntity
    {

        // Donne le nombre d'hp d'un personnage
        public override int HP
        {
            get { return 30; }
        }

        // Donne la vitesse de deplacement d'un personnage
        public override float SPEED
        {
            get { return 10; }
        }

        // Donne l'armure d'un personnage
        public override int ARMOR
        {
            get { return 10; }
        }

    }
}
