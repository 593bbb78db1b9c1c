/*
 * Declares four screen states with implicit values: TransitionOn 0, Active 1, TransitionOff 2,
 * Hidden 3.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace SteelLife.ScreenManagement
{
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
