using SteelEngine.Entities_Int;
using Microsoft.Xna.Framework;
using GraphicsEngine.Components.Graphics;
using GraphicsEngine.Json;
using GraphicsEngine.Components.Animations;
using GraphicsEngine.Components.Graphics.Texel;
using GraphicsEngine.Components.Menu;
using SteelLife.Menu.Controller;
using SteelEngine.Events;
using GraphicsEngine.Font;

namespace SteelLife.Menu
{
    /// <summary>
    /// Callback raised with the slider position as a float; the range of pos is set by the caller.
    /// </summary>
    public delegate void SlideBarDelegate(float pos);
}
