// Stand-in for XNA Framework 3.1: Mouse and MouseState. The mouse stays where SetPosition put it
// and no button is ever pressed.
namespace Microsoft.Xna.Framework.Input
{
    public static class Mouse
    {
        private static int x, y;

        public static MouseState GetState()
        {
            return new MouseState(x, y);
        }

        /// <summary>
        /// Only stores the point; XNA also moves the system cursor in the game window.
        /// </summary>
        public static void SetPosition(int x, int y)
        {
            Mouse.x = x;
            Mouse.y = y;
        }
    }

    public struct MouseState
    {
        private readonly int x, y;

        internal MouseState(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public int X { get { return x; } }
        public int Y { get { return y; } }
        /// <summary>
        /// Always 0 here; XNA gives the wheel's total since the game started.
        /// </summary>
        public int ScrollWheelValue { get { return 0; } }
        public ButtonState LeftButton { get { return ButtonState.Released; } }
        public ButtonState MiddleButton { get { return ButtonState.Released; } }
        public ButtonState RightButton { get { return ButtonState.Released; } }
        public ButtonState XButton1 { get { return ButtonState.Released; } }
        public ButtonState XButton2 { get { return ButtonState.Released; } }

        public static bool operator ==(MouseState left, MouseState right)
        {
            return left.x == right.x && left.y == right.y;
        }

        public static bool operator !=(MouseState left, MouseState right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return obj is MouseState && this == (MouseState)obj;
        }

        public override int GetHashCode()
        {
            return x * 31 + y;
        }
    }
}
