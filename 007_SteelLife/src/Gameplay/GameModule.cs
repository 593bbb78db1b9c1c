/*
 * An empty gameplay class that declares no members or behaviour.
 */
namespace SteelLife.Gameplay
{
    public class GameModule
    {
    }
}
