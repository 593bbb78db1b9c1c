/*
 * Declares an internal GameInformations class with no fields, properties or methods.
 */
namespace SteelLife
{
    class GameInformations
    {
    }
}
