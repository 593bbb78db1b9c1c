namespace SteelLife.Gameplay
{
    /**
     * Class use to declare an item (such as weapon, mb, mp ...) in Shop
     */
    public class GameItem
    {
    }
}
