/*
 * Lets a player rebind eight input actions, each row showing a keyboard field and a gamepad field.
 * LoadContent builds the panel and rows, and hooks each row's Selected event to a handler that
 * sets the nested logic object's Action for that row and then opens an ask screen. When that
 * screen accepts an input, the logic object stores it in the shared options' input devices and
 * raises OnInputSet. This screen handles that event by writing the key or button name into the
 * currently selected row. Cancelling clears the screen stack and returns to the options screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using SteelLife.ScreenManagement;
using SteelEngine.Core;
using SteelEngine.Graphics;
using SteelLife.Screens;

namespace SteelLife.Menu.Options
{
    /// <summary>
    /// Screen that allow config of input (needed to be finished)
    /// </summary>
    public class MenuInputConfigScreen : MenuScreen
    {
#region Reference Parameter
        private List<float> selectorY = new List<float>();
        protected List<EditableWindowComponent> settings =
            new List<EditableWindowComponent>();
#endregion
#region Window Components
        private void InitWindowComponents()
        {
        }
        private void InitEvents()
        {
        }
#endregion
#region Constructor
        public MenuInputConfigScreen()
            :base("", "Interface//Menu//backgrd")
        {
        }
#endregion
#region load content
        public override void LoadContent()
        {
            base.LoadContent();
            // Built before the rows so the OnInputSet subscription at the end of this method has
            // an object to attach to; the row handlers read this field when they fire.
            logic = new MenuInputConfigLogic(ScreenManager);
            // Centred horizontally at y 316; it becomes the parent of every row group.
            var panel = AddElement(new WindowComponent(false, 
                "Interface//Menu//Options//KeyboardGamepad//panel"),
                new Vector2(0f, 316f), WindowComponent.EAlignment.CENTER_H);
            AddElement(new WindowComponent(false, "Interface//Menu//Options//title"),
                new Vector2(56f, 27f), WindowComponent.EAlignment.NONE);
            // Eight rows, matching AskKeyWrapper's indices: 0 to 6 are named actions and row 7
            // falls through to CAPACITY.
            for(int i = 0; i < 8; i++) {
                InputConfigGroup group = new InputConfigGroup(
                    new InputConfigField("kb", null),
                    new InputConfigField("gamepad", null));
                // Every group loads at the same offset; the vertical spacing between rows comes
                // only from Draw.
                group.LoadContent(panel, new Vector2(647f, 217f), WindowComponent.EAlignment.NONE);
                MenuEntries.Add(group);
                // Indexing by i assumes the list was empty before the loop, so index i is the
                // group just added.
                MenuEntries[i].Selected += AskKeyWrapper(i);
            }
            logic.OnInputSet += logic_OnInputSet;
        }
#endregion
#region logic event
        /// <summary>
        /// Updates whichever row has the cursor when the binding completes; entries that are not
        /// InputConfigGroup are ignored. A non-zero Key means a keyboard key was captured,
        /// otherwise the gamepad button is shown.
        /// </summary>
        void logic_OnInputSet(object sender, InputEvent e) {
            InputConfigGroup group = MenuEntries[selectedEntry] as InputConfigGroup;
            if (group == null)
                return;
            if (e.Key != 0) {
                group.KeyboardField.SetText(e.Key.ToString());
            }
            else
            {
                group.GamepadField.SetText(e.Button.ToString());
            }
        }
        /// <summary>
        /// Each call captures its own keyIndex, so for example row 5's handler sets BOOST. Action
        /// must be set before AskKey, because RetrievePressedInput reads it only once the input
        /// arrives.
        /// </summary>
        private EventHandler<PlayerIndexEventArgs> AskKeyWrapper(int keyIndex) {
            return (sender, args) => {
                // Index order is up, right, left, down, action, boost, fire, and any other index
                // maps to capacity.
                if (keyIndex == 0)
                    logic.Action = InputDevices.Action.UP;
                else if (keyIndex == 1)
                    logic.Action = InputDevices.Action.RIGHT;
                else if (keyIndex == 2)
                    logic.Action = InputDevices.Action.LEFT;
                else if (keyIndex == 3)
                    logic.Action = InputDevices.Action.DOWN;
                else if (keyIndex == 4)
                    logic.Action = InputDevices.Action.ACTION;
                else if (keyIndex == 5)
                    logic.Action = InputDevices.Action.BOOST;
                else if (keyIndex == 6)
                    logic.Action = InputDevices.Action.FIRE;
                else
                    logic.Action = InputDevices.Action.CAPACITY;
                logic.AskKey(sender, args);
            };
        }
#endregion
#region input
        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            PlayerIndex playerIndex;
            if (input.IsMenuCancel(ControllingPlayer, out playerIndex)) {
                // Remove from the screen manager.
                ScreenManager.RemoveScreen(this);
                // Hides every overlay registered with the graphics engine, not only this screen's,
                // before the whole stack is cleared.
                foreach (OverlayContainer container in GraphicsEngine.GetInstance().Manager.Interfaces.Values)
                {
                    container.IsVisible = false;
                }
                ScreenManager.RemoveAllScreens();
                ScreenManager.AddScreen(new MenuOptionsScreen(), playerIndex);
            }
        }
#endregion
#region drawing
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch batch = ScreenManager.SpriteBatch;
            batch.Begin();
            // Rows start at design y 235 and step by 93, then are scaled by the background. Row 2,
            // for example, sits at 235 + 186 = 421 times backgrd.Scale.Y, with x fixed at 647
            // times Scale.X.
            for (int y = 235, i = 0; i < MenuEntries.Count; i++, y += 93)
            {
                MenuEntries[i].Draw(this, new Vector2(647f * backgrd.Scale.X, y * backgrd.Scale.Y), (selectedEntry == i), gameTime);
            }
            batch.End();
        }
#endregion
#region internal classes
        /// <summary>
        /// Holds the action being rebound and turns an input captured by the ask screen into a
        /// stored binding.
        /// </summary>
        private class MenuInputConfigLogic
        {
            ScreenManager screenManager;
            PlayerIndex controllingPlayer;
            /// <summary>
            /// Gets and sets the action that must be changed
            /// </summary>
            public InputDevices.Action Action { get; set; }
            /// <summary>
            /// Handle event when an input has been set
            /// </summary>
            public event EventHandler<InputEvent> OnInputSet;
            public MenuInputConfigLogic(ScreenManager screenManager)
            {
                this.screenManager = screenManager;
            }
            /// <summary>
            /// Each selection creates a new ask screen for the selecting player, so Accepted
            /// handlers do not pile up on one screen.
            /// </summary>
            public void AskKey(object sender, PlayerIndexEventArgs args) {
                MenuInputConfigAskScreen confirmInput = new MenuInputConfigAskScreen();
                confirmInput.Accepted += RetrievePressedInput;
                screenManager.AddScreen(confirmInput, args.PlayerIndex);
            }
            private void RetrievePressedInput(object sender, InputEvent e) {
                // Bindings go to the shared options instance, keyed by the player index carried in
                // the event.
                InputDevices inputDevices = SLOptions.GetInstance().Io;
                if (e.Key != 0) {
                    if(!inputDevices.SetKey(e.Key, Action, e.PlayerIndex)) {
                        Console.WriteLine("Error keyboard!");
                        return;
                    }
                }
                else {
                    if (! inputDevices.SetButton(e.Button.Value, Action, e.PlayerIndex)) {
                        Console.WriteLine("Error gamepad!");
                        return;
                    }
                }
                // The field text is updated only once the binding is made; a failure is written
                // to the console and leaves the field as it was.
                RaiseOnInputSet(e);
            }
            /// <summary>
            /// The null check makes raising a no-op when nothing is subscribed.
            /// </summary>
            private void RaiseOnInputSet(InputEvent e) {
                if (OnInputSet != null)
                    OnInputSet(this, e);
            }
        }
#endregion
#region attribute
        /// <summary>
        /// Null until LoadContent runs.
        /// </summary>
        private MenuInputConfigLogic logic;
#endregion
    }
}
