/*
 * Defines another delegate type whose target takes no parameters and returns void.
 */
namespace SteelLife.Menu.Options
{
    public delegate void InputConfigGroupDelegate();
    
}
