/*
 * Shows a waiting screen that captures the next keyboard key or gamepad button the user presses
 * and reports it through the Accepted event as an InputEvent. HandleInput first waits for a frame
 * in which nothing is held on any keyboard or gamepad. After that, it turns each pressed key or
 * button into an InputEvent tagged with the screen's controlling player, raises Accepted and
 * removes the screen from the ScreenManager. GetPressedButtons supplies the gamepad half of both
 * steps.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SteelEngine.Core;
using SteelEngine.Graphics;
using System;
using SteelLife.Screens;
using SteelLife.ScreenManagement;
using System.Linq;

namespace SteelLife.Menu.Options
{
    /// <summary>
    /// Version d'action lié à une d'un SteelEngine.Core.InputDevices
    /// </summary>
    public class InputEvent : EventArgs
    {
        protected Keys keyPressed;
        protected Buttons buttonPressed;
        /// <summary>
        /// True when the event came from a keyboard; it decides which of the two pressed fields is
        /// meaningful.
        /// </summary>
        bool isKey;
        PlayerIndex playerIndex;
        
        /// <summary>
        /// Créer un nouvel InputEvent pour un touche enfoncé sur un clavier
        /// </summary>
        /// <param name="key">Touche du clavier</param>
        public InputEvent(Keys key, PlayerIndex playerIndex)
        {
            keyPressed = key;
            isKey = true;
            this.playerIndex = playerIndex;
        }

        /// <summary>
        /// Créer un nouvel InputEvent pour un boutton enfoncé sur un manette
        /// </summary>
        /// <param name="button">bouton de la manette</param>
        public InputEvent(Buttons button, PlayerIndex playerIndex)
        {
            buttonPressed = button;
            isKey = false;
            this.playerIndex = playerIndex;
        }

        public override string ToString()
        {
            return "isKeyboard : "+isKey +" Button Pressed : "+(isKey?keyPressed.ToString():buttonPressed.ToString());
        }

        public bool IsKeyEvent
        {
            get { return isKey; }
        }

        public Keys Key
        {
            // Returns the key field even for a gamepad event, where it still holds its default
            // value, so check IsKeyEvent first.
            get { return keyPressed; }
        }

        public Buttons? Button
        {
            // Null for keyboard events, so callers can tell the two kinds apart without reading
            // IsKeyEvent.
            get { return isKey ? (Buttons?)null : buttonPressed; }
        }

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
    }

    /// <summary>
    /// Ecran d'attente d'une action utilisateur
    /// </summary>
    public class MenuInputConfigAskScreen : MenuScreen
    {
        /// <summary>
        /// Latches to true once a frame with no input held has been seen and is never reset, so the
        /// press that opened this screen is not taken as the answer.
        /// </summary>
        bool inputReleased = false;
        /// <summary>
        /// Raised once for each captured key or button, with this screen as sender.
        /// </summary>
        public event EventHandler<InputEvent> Accepted;

        /// <summary>
        /// Créer un nouvel écran d'attente d'un entrée utilisateur
        /// </summary>
        public MenuInputConfigAskScreen()
            : base("Press Any Key", "blank")
        {}

        /// <summary>
        /// Chargement des ressources graphique
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
        }

        /// <summary>
        /// Renvoi tout les buttons de la gamepad étant enfoncés sous une forme grossière
        /// </summary>
        /// <param name="gs">gamepadstate à vérifier</param>
        /// <returns>Liste des Buttons enfoncés</returns>
        private List<Buttons> GetPressedButtons(GamePadState gs)
        {
            var value = new List<Buttons>();

            // Only these ten digital buttons plus the two triggers are checked, so D-pad and
            // thumbstick directions are never reported.
            Dictionary<Buttons, ButtonState> dic = new Dictionary<Buttons, ButtonState>();

            dic.Add(Buttons.A, gs.Buttons.A);
            dic.Add(Buttons.B, gs.Buttons.B);
            dic.Add(Buttons.X, gs.Buttons.X);
            dic.Add(Buttons.Y, gs.Buttons.Y);
            dic.Add(Buttons.LeftShoulder, gs.Buttons.LeftShoulder);
            dic.Add(Buttons.LeftStick, gs.Buttons.LeftStick);
            dic.Add(Buttons.RightShoulder, gs.Buttons.RightShoulder);
            dic.Add(Buttons.RightStick, gs.Buttons.RightStick);
            dic.Add(Buttons.Start, gs.Buttons.Start);
            dic.Add(Buttons.Back, gs.Buttons.Back);

            foreach (Buttons b in dic.Keys)
                if (dic[b] == ButtonState.Pressed)
                    value.Add(b);

            // Any trigger pull above float.Epsilon counts as a press. For example, a left trigger
            // at 0.3 with A held yields A and LeftTrigger.
            if (gs.Triggers.Left > float.Epsilon)
                value.Add(Buttons.LeftTrigger);

            if (gs.Triggers.Right > float.Epsilon)
                value.Add(Buttons.RightTrigger);

            return value;
        }

        /// <summary>
        /// Vérifie si un "Accepte" à eu lieu
        /// </summary>
        /// <param name="input">objet state box</param>
        public override void HandleInput(InputState input)
        {
            bool foundAtLeastOneKeyboardKey = false;
            bool foundAtLeastOneGamepadButton = false;

            SteelEngine.Core.InputDevices io = SLOptions.GetInstance().Io;

            foundAtLeastOneKeyboardKey = false;
            // Stops at the first keyboard state that has a key down. The gamepads are scanned only
            // when no key is down.
            for (int i = 0; i < input.CurrentKeyboardStates.Length && foundAtLeastOneKeyboardKey == false; i++)
            {
                foundAtLeastOneKeyboardKey = input.CurrentKeyboardStates[i].GetPressedKeys().Length != 0;
            }

            if (!foundAtLeastOneKeyboardKey)
            {
                foundAtLeastOneGamepadButton = false;
                for (int i = 0; i < input.CurrentGamePadStates.Length && foundAtLeastOneGamepadButton == false; i++)
                    foundAtLeastOneGamepadButton = GetPressedButtons(input.CurrentGamePadStates[i]).Count != 0;
            }

            // The compound OR keeps the latch set once any empty frame has occurred.
            inputReleased |= !(foundAtLeastOneKeyboardKey || foundAtLeastOneGamepadButton);

            if (inputReleased)
            {
                for (int c = 0; c < input.CurrentKeyboardStates.Count(); c++)
                {
                    foreach (Keys k in input.CurrentKeyboardStates[c].GetPressedKeys())
                    {
                        // ControllingPlayer must have a value here because .Value is read. The
                        // event carries that player, not the index c of the device where the key
                        // was found.
                        RaiseAccepted(new InputEvent(k, ControllingPlayer.Value));

                        // Each pressed key raises Accepted and calls RemoveScreen, so keys held
                        // together in one frame produce one event each.
                        ScreenManager.RemoveScreen(this);
                    }
                }

                for (int c = 0; c < input.CurrentGamePadStates.Count(); c++)
                {
                    foreach (Buttons b in GetPressedButtons(input.CurrentGamePadStates[c]))
                    {
                        RaiseAccepted(new InputEvent(b, ControllingPlayer.Value));

                        ScreenManager.RemoveScreen(this);
                    }
                }
            }
        }

        private void RaiseAccepted(InputEvent e)
        {
            // Accepted is null when no handler is subscribed; the check avoids a
            // NullReferenceException.
            if (Accepted != null)
                Accepted(this, e);
        }
    }
}
