/*
 * Defines a delegate type for methods that take no arguments and return void.
 */
namespace SteelLife.Menu.Options
{
    public delegate void InputConfigFieldDelegate();

}
