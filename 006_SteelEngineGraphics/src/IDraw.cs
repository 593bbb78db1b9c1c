/*
 * Declares three immediate-mode draw calls for a model, a sphere and a cube.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace SteelEngine.Graphics
{
    public interface IDraw
    {
        void DrawModel(Model model);
        void DrawSphere(Vector3 center, float radius, int slices, int stacks);
        void DrawCube(Vector3 center, float side);
    }
}
