using Microsoft.Xna.Framework;
using GraphicsEngine;
using GraphicsEngine.Components.Graphics;
using Microsoft.Xna.Framework.Content;
using SteelEngine.Managers;
using GraphicsEngine.Json;
using GraphicsEngine.Managers;
using Microsoft.Xna.Framework.Input;
using GraphicsEngine.Components.Animations;
using GraphicsEngine.Components.Graph;
using GraphicsEngine.Components.Graphics.Texel;
using GraphicsEngine.Components.Menu;
using GraphicsEngine.Font.Other;
using GraphicsEngine.Components.Graphics.Tiling;
using SteelLife.Scene.Screen;
using GraphicsEngine.Components.Graphics.Parallax;
using SteelEngine.Components.Attachment;

namespace SteelLife.ScreenManagement
{
    /// <summary>
    /// Lifecycle of a screen: it enters with TransitionOn, runs while Active, leaves through
    /// TransitionOff, and ends Hidden.
    /// </summary>
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
