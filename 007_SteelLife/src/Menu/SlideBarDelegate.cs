/*
 * Defines a delegate type for void methods that receive a single float named pos.
 */
namespace SteelLife.Menu
{
    public delegate void SlideBarDelegate(float pos);
}
