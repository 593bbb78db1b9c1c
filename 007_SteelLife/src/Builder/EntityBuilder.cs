using PhysicsEngine;
using PhysicsEngine.Components.BoundingVolumes;
using SteelEngine.Components.Attachment;
using GraphicsEngine.Components.Graphics;
using GraphicsEngine.Components.Graphics.Parallax;
using SteelEngine.Components.Graphics;
using SteelEngine.Managers.Int;
using SteelEngine.Entities_Int;
using AudioEngine.Components;
using SteelLife.Scene.Component;

namespace SteelLife.Builder
{
    /// <summary>
    /// Adds no members, so it behaves exactly like Builder; all behavior comes from that base
    /// class.
    /// </summary>
    class EntityBuilder : Builder
    {
    }
}
