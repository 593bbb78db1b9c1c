using SteelEngine.Entities_Int;
using GraphicsEngine.Components.Menu;
using Microsoft.Xna.Framework;
using SteelLife.Menu.Controller;
using SteelEngine.Events;
using GraphicsEngine.Font;


namespace SteelLife.Menu
{
    /// <summary>
    /// Parameterless callback, so a handler cannot tell which button fired from its arguments.
    /// </summary>
    public delegate void RadioButtonDelegate();
}
