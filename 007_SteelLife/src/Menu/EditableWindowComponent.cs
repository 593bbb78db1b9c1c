namespace SteelLife.Menu
{
    /// <summary>
    /// All child of this class can be change values with
    /// left and right inputs
    /// </summary>
    public abstract class EditableWindowComponent : WindowComponent
    {
        /// <summary>
        /// Make actions when left input has been done
        /// </summary>
        public abstract void onLeft();
        /// <summary>
        /// Make actions when right inout has been done.
        /// </summary>
        public abstract void onRight();
        /// <summary>
        /// Init a new Window component that can be stretched.
        /// </summary>
        /// <param name="isStretchable"></param>
        public EditableWindowComponent(bool isStretchable)
            : base(isStretchable)
        {
        }
    }
}
