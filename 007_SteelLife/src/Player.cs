/*
 * Character subtype that adds no members; both constructors defer to Character's.
 */
namespace SteelLife
{
    public class Player : Character
    {
        public Player()
         : base()
        {
        }

        public Player(string name)
            : base(name)
        {
        }
    }
}
