/*
 * Defines a delegate type for parameterless methods that return nothing to the caller.
 */
namespace SteelLife.Menu
{
    public delegate void RadioButtonDelegate();
}
