/*
 * Declares an internal EntityBuilder class that inherits from Builder and adds nothing.
 */
namespace SteelLife.Builder
{
    class EntityBuilder : Builder
    {
    }
}
