/*
 * Maps game actions to gamepad buttons, keyboard keys and mouse buttons or cursor motions for up
 * to four players, and answers per-frame queries about them. Every constructor rebuilds the static
 * default tables, then copies them into per-player mapping arrays indexed by PlayerIndex; the
 * mouse slot instead references its default table directly. A null slot means that device has no
 * bindings for that player. The held queries (IsActionPressed, GetActionPushValue) read live
 * device state, while the PressedOnce queries compare live state with the pushed tables that
 * Update refreshes. Mouse motion is measured against a snapshot taken after centering the cursor,
 * and queries that detect motion move the cursor back to that center.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace SteelEngine.Core
{
    /// <summary>
    /// Encapsulates xbox 360 pad and keyboard input into actions. 
    /// </summary>
    public class InputDevices
    {
        /// <summary>
        /// List of keys in action
        /// </summary>
        public enum Action
        {
            /// <summary>
            /// Actions are the keys of the per-player mapping dictionaries; one action may be bound
            /// on pad, keyboard and mouse at once, and the getters return 0, Keys.None or
            /// MouseButton.NONE where it is not bound.
            /// </summary>
            LEFT,
            RIGHT,
            UP,
            DOWN,
            FORWARD,
            BACKWARD,
            BACK,
            START,
            CAMERA_UNZOOM,
            CAMERA_ZOOM,
            CAMERA_LEFT,
            CAMERA_RIGHT,
            CAMERA_UP,
            CAMERA_DOWN,
            CAMERA_CHANGE,
            DEBUG_PLUS,
            DEBUG_MINUS,
            DEBUG_A,
            DEBUG_B,
            DEBUG_X,
            DEBUG_Y,
            TURN_X,
            TURN_Y,
            TURN_Z,
            JUMP,
            DEEP_SWITCH,
            SHOOT,
            MODULE,
            BOMB,
            WEAPON_CHANGE,
            MODULE_CHANGE,
            FIRE,
            FIELD_CHANGE,
            ACTION,
            BOOST,
            CAPACITY
        }

        /// <summary>
        /// Possible actions by mouse and according buttons
        /// </summary>
        public enum MouseButton
        {
            /// <summary>
            /// GetMouseButton returns NONE for an unbound action, and the mouse queries treat it as
            /// "not pressed" without reading the mouse.
            /// </summary>
            NONE,
            LEFT_BUTTON,
            RIGHT_BUTTON,
            MIDDLE_BUTTON,
            SCROLL_UP,
            SCROLL_DOWN,
            X_BUTTON_1,
            X_BUTTON_2,
            /// <summary>
            /// LEFT to DOWN name cursor motion directions measured from the reference position, not
            /// physical buttons; GetMousePushValue reads only these four.
            /// </summary>
            LEFT,
            RIGHT,
            UP,
            DOWN,
        }

        /// <summary>
        /// Default input mapping.
        /// </summary>
        protected static readonly Dictionary<Action, Buttons>      DEF_PAD_MAPPING_ = new Dictionary<Action, Buttons>();
        /// <summary>
        /// The default tables are static, so all instances share them; each constructor clears and
        /// refills them through the InitDef methods before copying from them.
        /// </summary>
        protected static readonly Dictionary<Action, Keys>         DEF_KEYB_MAPPING_ = new Dictionary<Action, Keys>();
        protected static readonly Dictionary<Action, MouseButton>  DEF_MOUSE_MAPPING_ = new Dictionary<Action, MouseButton>();

        /// <summary>
        /// Current inputs of all players
        /// </summary>
        protected Dictionary<Action, Buttons>[] padsMapping_;
        /// <summary>
        /// Each array has four slots, one per PlayerIndex value 0 to 3; most constructors fill
        /// every pad slot but only slot 0 for keyboard and mouse, so every lookup checks for null.
        /// </summary>
        protected Dictionary<Action, Keys>[]    keybMapping_;
        protected Dictionary<Action, MouseButton>[] mouseMapping_;

        /// <summary>
        /// Snapshot taken right after the cursor is centered; it holds the reference position, and
        /// also the wheel value and button states that IsMouseButtonPressed compares against.
        /// </summary>
        protected MouseState originalMouseState_;

        /// <summary>
        /// Pressed status of controllers
        /// </summary>
        protected Dictionary<Buttons, bool>[]   padsPushed_;
        /// <summary>
        /// Each pushed table maps a device key to whether it was down at the last Update, which the
        /// PressedOnce methods read as the previous frame's state; a slot is built only where the
        /// matching mapping slot is non-null.
        /// </summary>
        protected Dictionary<Keys, bool>[]      keybPushed_;
        protected Dictionary<MouseButton, bool>[] mousePushed_;

        #region Init Dictionaries
        #region Dict init functions
        /// <summary>
        /// Clear comes first because Add throws on an action already present, and this static table
        /// is filled again by every constructor; JUMP and FIRE both use Space, so one key press
        /// reports both actions.
        /// </summary>
        private void InitDefKeybMapping()
        {
            DEF_KEYB_MAPPING_.Clear();

            DEF_KEYB_MAPPING_.Add(Action.BACK,     Keys.Back);
            DEF_KEYB_MAPPING_.Add(Action.LEFT,     Keys.Left);
            DEF_KEYB_MAPPING_.Add(Action.RIGHT,    Keys.Right);
            DEF_KEYB_MAPPING_.Add(Action.UP,       Keys.Up);
            DEF_KEYB_MAPPING_.Add(Action.DOWN,     Keys.Down);
            DEF_KEYB_MAPPING_.Add(Action.JUMP,     Keys.Space);
            DEF_KEYB_MAPPING_.Add(Action.DEEP_SWITCH, Keys.LeftShift);
            DEF_KEYB_MAPPING_.Add(Action.CAMERA_CHANGE, Keys.LeftControl);
            DEF_KEYB_MAPPING_.Add(Action.FORWARD,  Keys.Z);
            DEF_KEYB_MAPPING_.Add(Action.BACKWARD, Keys.X);
            DEF_KEYB_MAPPING_.Add(Action.DEBUG_MINUS, Keys.PageDown);
            DEF_KEYB_MAPPING_.Add(Action.DEBUG_PLUS, Keys.PageUp);
            DEF_KEYB_MAPPING_.Add(Action.TURN_X,   Keys.Q);
            DEF_KEYB_MAPPING_.Add(Action.TURN_Y,   Keys.W);
            DEF_KEYB_MAPPING_.Add(Action.TURN_Z,   Keys.E);
            DEF_KEYB_MAPPING_.Add(Action.FIRE, Keys.Space);
        }

        /// <summary>
        /// DEBUG_A and JUMP share Buttons.A, and CAMERA_CHANGE is the right stick click, which the
        /// analog path in GetButtonPushValue treats as a digital button.
        /// </summary>
        private void InitDefPadMapping()
        {
            DEF_PAD_MAPPING_.Clear();

            DEF_PAD_MAPPING_.Add(Action.BACK,           Buttons.Back);
            DEF_PAD_MAPPING_.Add(Action.LEFT,           Buttons.LeftThumbstickLeft);
            DEF_PAD_MAPPING_.Add(Action.RIGHT,          Buttons.LeftThumbstickRight);
            DEF_PAD_MAPPING_.Add(Action.UP,             Buttons.LeftThumbstickUp);
            DEF_PAD_MAPPING_.Add(Action.DOWN,           Buttons.LeftThumbstickDown);

            DEF_PAD_MAPPING_.Add(Action.DEBUG_A,        Buttons.A);
            DEF_PAD_MAPPING_.Add(Action.DEBUG_B,        Buttons.B);
            DEF_PAD_MAPPING_.Add(Action.DEBUG_X,        Buttons.X);
            DEF_PAD_MAPPING_.Add(Action.DEBUG_Y,        Buttons.Y);
            DEF_PAD_MAPPING_.Add(Action.CAMERA_LEFT,    Buttons.RightThumbstickLeft);
            DEF_PAD_MAPPING_.Add(Action.CAMERA_RIGHT,   Buttons.RightThumbstickRight);
            DEF_PAD_MAPPING_.Add(Action.CAMERA_UP,      Buttons.RightThumbstickUp);
            DEF_PAD_MAPPING_.Add(Action.CAMERA_DOWN,    Buttons.RightThumbstickDown);
            DEF_PAD_MAPPING_.Add(Action.CAMERA_CHANGE,  Buttons.RightStick);
            DEF_PAD_MAPPING_.Add(Action.CAMERA_UNZOOM,  Buttons.LeftTrigger);
            DEF_PAD_MAPPING_.Add(Action.CAMERA_ZOOM,    Buttons.RightTrigger);
            DEF_PAD_MAPPING_.Add(Action.JUMP, Buttons.A);
            DEF_PAD_MAPPING_.Add(Action.DEEP_SWITCH, Buttons.RightShoulder);
        }

        /// <summary>
        /// The four camera directions come from cursor motion and the two zoom actions from the
        /// main buttons; only player One receives this table.
        /// </summary>
        private void InitDefMouseMapping()
        {
            DEF_MOUSE_MAPPING_.Clear();

            DEF_MOUSE_MAPPING_.Add(Action.CAMERA_UP,      MouseButton.UP);
            DEF_MOUSE_MAPPING_.Add(Action.CAMERA_DOWN,    MouseButton.DOWN);
            DEF_MOUSE_MAPPING_.Add(Action.CAMERA_LEFT,    MouseButton.LEFT);
            DEF_MOUSE_MAPPING_.Add(Action.CAMERA_RIGHT,   MouseButton.RIGHT);
            DEF_MOUSE_MAPPING_.Add(Action.CAMERA_UNZOOM,  MouseButton.RIGHT_BUTTON);
            DEF_MOUSE_MAPPING_.Add(Action.CAMERA_ZOOM,    MouseButton.LEFT_BUTTON);
        }

        /// <summary>
        /// Must run after keybMapping_ and keybPushed_ are allocated; the TryGetValue guard keeps a
        /// key bound to two actions, such as Space for JUMP and FIRE, from being added twice, which
        /// Add would reject with an exception.
        /// </summary>
        private void InitKeybPushed()
        {
            for (int i = 0; i < keybMapping_.Length; i++)
            {
                if (keybMapping_[i] == null)
                    continue;

                keybPushed_[i] = new Dictionary<Keys, bool>();
                foreach (var key in keybMapping_[i].Values)
                {
                    bool pushed;
                    if (!keybPushed_[i].TryGetValue(key, out pushed))
                        keybPushed_[i].Add(key, false);
                }
            }
        }

        /// <summary>
        /// Same dedupe as for the keyboard: Buttons.A is bound to DEBUG_A and JUMP but gets a
        /// single pushed entry.
        /// </summary>
        private void InitPadPushed()
        {
            for(int i = 0; i < padsMapping_.Length; i++)
            {
                if (padsMapping_[i] == null)
                    continue;

                padsPushed_[i] = new Dictionary<Buttons, bool>();
                foreach (var key in padsMapping_[i].Values)
                {
                    bool pushed;
                    if (!padsPushed_[i].TryGetValue(key, out pushed))
                        padsPushed_[i].Add(key, false);
                }
            }
        }

        /// <summary>
        /// Only the three physical buttons that Update refreshes get pushed entries; cursor
        /// motions, the wheel and the X buttons have none, which is why IsMouseButtonPressedOnce
        /// accepts only these three.
        /// </summary>
        private void InitMousePushed()
        {
            for(int i = 0; i < mouseMapping_.Length; i++)
            {
                if (mouseMapping_[i] == null)
                    continue;

                mousePushed_[i] = new Dictionary<MouseButton, bool>();
                mousePushed_[i].Add(MouseButton.LEFT_BUTTON, false);
                mousePushed_[i].Add(MouseButton.RIGHT_BUTTON, false);
                mousePushed_[i].Add(MouseButton.MIDDLE_BUTTON, false);
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Order matters: defaults first because the player tables copy them, then the mouse
        /// snapshot, then the mappings, and the pushed tables last because they are derived from
        /// the mappings.
        /// </summary>
        public InputDevices(int screenWidth, int screenHeight)
        {
            InitDefPadMapping();
            InitDefKeybMapping();
            InitDefMouseMapping();

            // For a 1280x720 screen the cursor goes to (640, 360); integer division rounds odd
            // sizes down, so a width of 1279 gives 639.
            Mouse.SetPosition(screenWidth / 2, screenHeight / 2);
            originalMouseState_ = Mouse.GetState();

            // Every player gets its own copy of the default pad dictionary, so SetButton for one
            // player changes neither the others nor the static default.
            padsMapping_ = new Dictionary<Action, Buttons>[4];
            for (int i = 0; i < 4; i++)
                padsMapping_[i] = new Dictionary<Action, Buttons>(DEF_PAD_MAPPING_);

            mouseMapping_ = new Dictionary<Action, MouseButton>[4];
            // Slot 0 receives the static default dictionary itself, not a copy; slots 1 to 3 stay
            // null, so mouse queries for other players return NONE, 0 or false.
            mouseMapping_[0] = DEF_MOUSE_MAPPING_;

            keybMapping_ = new Dictionary<Action, Keys>[4];
            // Only player One gets keyboard bindings; the other slots stay null, so GetKey returns
            // Keys.None and the keyboard queries return false for them.
            keybMapping_[(int)PlayerIndex.One] = new Dictionary<Action, Keys>(DEF_KEYB_MAPPING_);

            mousePushed_ = new Dictionary<MouseButton, bool>[4];
            keybPushed_ = new Dictionary<Keys, bool>[4];
            padsPushed_ = new Dictionary<Buttons, bool>[4];

            InitKeybPushed();
            InitMousePushed();
            InitPadPushed();
        }

        /// <summary>
        /// Runs the default constructor first and then gives all four players a copy of the one
        /// given pad dictionary; padsPushed_ is built again from it, so every bound button has a
        /// pushed state.
        /// </summary>
        public InputDevices(int screenWidth, int screenHeight, Dictionary<Action, Buttons> padMapping) :
            this(screenWidth, screenHeight)
        {
            for (int i = 0; i < padsMapping_.Length; i++)
                padsMapping_[i] = new Dictionary<Action, Buttons>(padMapping);
            InitPadPushed();
        }

        /// <summary>
        /// As above for the keyboard: keybPushed_ is built again from the given keys after this
        /// replacement.
        /// </summary>
        public InputDevices(int screenWidth, int screenHeight, Dictionary<Action, Keys> keybMapping) :
            this(screenWidth, screenHeight)
        {
            // The caller's dictionary is stored as is, not copied, so later changes to it, whether
            // by the caller or through SetKey, are shared between both.
            keybMapping_[(int)PlayerIndex.One] = keybMapping;
            InitKeybPushed();
        }

        /// <summary>
        /// Repeats the base constructor's steps instead of chaining to it: the keyboard dictionary
        /// is stored by reference in slot 0 only, while each pad slot gets its own copy of
        /// padMapping.
        /// </summary>
        public InputDevices(int screenWidth, int screenHeight, Dictionary<Action, Keys> keybMapping, Dictionary<Action, Buttons> padMapping)
        {
            InitDefPadMapping();
            InitDefKeybMapping();
            InitDefMouseMapping();

            Mouse.SetPosition(screenWidth / 2, screenHeight / 2);
            originalMouseState_ = Mouse.GetState();

            mouseMapping_ = new Dictionary<Action, MouseButton>[4];
            mouseMapping_[0] = DEF_MOUSE_MAPPING_;

            keybMapping_ = new Dictionary<Action, Keys>[4];
            keybMapping_[0] = keybMapping;

            padsMapping_ = new Dictionary<Action, Buttons>[4];
            for (int i = 0; i < 4; i++)
                padsMapping_[i] = new Dictionary<Action, Buttons>(padMapping);

            mousePushed_ = new Dictionary<MouseButton, bool>[4];
            keybPushed_ = new Dictionary<Keys, bool>[4];
            padsPushed_ = new Dictionary<Buttons, bool>[4];

            InitKeybPushed();
            InitMousePushed();
            InitPadPushed();
        }

        /// <summary>
        /// Each array replaces the defaults only when it has exactly four entries, and is then kept
        /// as the same array object, so its dictionaries are shared with the caller and a null
        /// entry leaves that player unmapped. Any other length, including zero, gives all four
        /// players copies of the defaults, keyboard included. A null array throws on the Length
        /// read.
        /// </summary>
        public InputDevices(int screenWidth, int screenHeight, Dictionary<Action, Keys>[] keybMapping, Dictionary<Action, Buttons>[] padsMapping)
        {
            InitDefPadMapping();
            InitDefKeybMapping();
            InitDefMouseMapping();

            Mouse.SetPosition(screenWidth / 2, screenHeight / 2);
            originalMouseState_ = Mouse.GetState();

            mouseMapping_ = new Dictionary<Action, MouseButton>[4];
            mouseMapping_[0] = DEF_MOUSE_MAPPING_;

            if (keybMapping.Length == 4)
                keybMapping_ = keybMapping;
            else
            {
                keybMapping_ = new Dictionary<Action, Keys>[4];
                for (int i = 0; i < 4; i++)
                    keybMapping_[i] = new Dictionary<Action, Keys>(DEF_KEYB_MAPPING_);
            }

            if (padsMapping.Length == 4)
                padsMapping_ = padsMapping;
            else
            {
                padsMapping_ = new Dictionary<Action, Buttons>[4];
                for (int i = 0; i < 4; i++)
                    padsMapping_[i] = new Dictionary<Action, Buttons>(DEF_PAD_MAPPING_);
            }

            mousePushed_ = new Dictionary<MouseButton, bool>[4];
            keybPushed_ = new Dictionary<Keys, bool>[4];
            padsPushed_ = new Dictionary<Buttons, bool>[4];

            InitKeybPushed();
            InitMousePushed();
            InitPadPushed();
        }

        /// <summary>
        /// Returns the shared static dictionary itself; each player holds a copy of it, so changes
        /// made through it reach no player already set up.
        /// </summary>
        public static Dictionary<Action, Buttons> GetDefaultPadMapping()
        {
            return DEF_PAD_MAPPING_;
        }

        public static Dictionary<Action, Keys> GetDefaultKeybMapping()
        {
            return DEF_KEYB_MAPPING_;
        }

        public Buttons GetButton(PlayerIndex playerIndex, Action action)
        {
            // As in the keyboard and mouse getters, a null pad slot or an unbound action yields
            // button value 0.
            return (padsMapping_[(int)playerIndex] != null && padsMapping_[(int)playerIndex].ContainsKey(action)) ? padsMapping_[(int)playerIndex][action] : (Buttons)0;
        }

        /// <summary>
        /// playerIndex indexes the array directly, so a value cast outside 0 to 3 throws
        /// IndexOutOfRangeException instead of returning Keys.None.
        /// </summary>
        public Keys GetKey(PlayerIndex playerIndex, Action action)
        {
            return (keybMapping_[(int)playerIndex] != null && keybMapping_[(int)playerIndex].ContainsKey(action)) ? keybMapping_[(int)playerIndex][action] : Keys.None;
        }

        public MouseButton GetMouseButton(PlayerIndex playerIndex, Action action)
        {
            return (mouseMapping_[(int)playerIndex] != null && mouseMapping_[(int)playerIndex].ContainsKey(action)) ?
                mouseMapping_[(int)playerIndex][action] : MouseButton.NONE; 
        }

        /// <summary>
        /// Returns pressed value of button bound to given action. Thumbstick
        /// directions return the absolute deflection along their axis.
        /// </summary>
        public float GetButtonPushValue(PlayerIndex playerIndex, Action action)
        {
            // The pad state is polled again on every call; nothing is cached between queries.
            GamePadState state = GamePad.GetState(playerIndex);

            Buttons button = GetButton(playerIndex, action);
            // The enum name drives the parsing; for example, Buttons.LeftThumbstickLeft gives
            // "LeftThumbstickLeft", while LeftStick and RightStick (the stick clicks) contain no
            // "Thumb" and take the digital path.
            string but_str = button.ToString();

            // The button's enum name picks the path: any name without "Thumb" is a plain digital
            // button, and an unbound action (value 0) falls here and returns 0; value 0 is tested
            // first, since IsButtonDown counts an empty mask as down.
            if (!but_str.Contains("Thumb"))
            {
                if ((int)button != 0 && state.IsButtonDown(button))
                    return 1.0f;
                else return 0.0f;
            }
            else 
            {
                // Trace: "LeftThumbstickLeft" contains "LeftThumb" and ends with "Left", so with
                // Left.X = -0.6 the result is 0.6, and with Left.X = 0.3 the direction does not
                // match and the result is 0; names starting with "RightThumb" go to the else
                // branch.
                if (but_str.Contains("LeftThumb"))
                {
                    if ((but_str.EndsWith("Left") && state.ThumbSticks.Left.X < 0) ||
                        (but_str.EndsWith("Right") && state.ThumbSticks.Left.X > 0))
                        return Math.Abs(state.ThumbSticks.Left.X);
                    if ((but_str.EndsWith("Down") && state.ThumbSticks.Left.Y < 0) ||
                        (but_str.EndsWith("Up") && state.ThumbSticks.Left.Y > 0))
                        return Math.Abs(state.ThumbSticks.Left.Y);
                }
                else
                {
                    if ((but_str.EndsWith("Left") && state.ThumbSticks.Right.X < 0) ||
                        (but_str.EndsWith("Right") && state.ThumbSticks.Right.X > 0))
                        return Math.Abs(state.ThumbSticks.Right.X);
                    if ((but_str.EndsWith("Down") && state.ThumbSticks.Right.Y < 0) ||
                        (but_str.EndsWith("Up") && state.ThumbSticks.Right.Y > 0))
                        return Math.Abs(state.ThumbSticks.Right.Y);
                }

                // Reached when the stick sits at zero or leans away from the bound direction, so a
                // thumbstick action never yields a negative value.
                return 0.0f;
            }
        }

        /// <summary>
        /// Returns mouse button pushed value relating to mouse motion
        /// (since actions have only one motion value, simple mapping is
        ///  used).
        /// </summary>
        public float GetMousePushValue(PlayerIndex playerIndex, Action action)
        {
            // An unbound action returns before the mouse is read, so it never moves the cursor.
            MouseButton mb = GetMouseButton(playerIndex, action);
            if (mb == MouseButton.NONE)
                return 0.0f;

            MouseState mouse_state = Mouse.GetState();
            int vectorX, vectorY;

            float result = 0.0f;
            // Y is reversed so that upward motion is positive; for example, with a reference of
            // (640, 360) and a cursor at (630, 375), vectorX = -10 and vectorY = -15, so LEFT
            // returns -10, DOWN returns -15, and RIGHT and UP return 0. The sign is kept and the
            // value is in pixels, so it can be larger than 1.
            vectorX = mouse_state.X - originalMouseState_.X;
            vectorY = originalMouseState_.Y - mouse_state.Y;
            //  get one motion along X-axis
            if ((mb == MouseButton.LEFT && vectorX < 0) || (mb == MouseButton.RIGHT && vectorX > 0))
                result = vectorX;
            //  otherwise get one along Y-axis
            else if ((mb == MouseButton.DOWN && vectorY < 0) || (mb == MouseButton.UP && vectorY > 0))
                result = vectorY;
            else return 0.0f;

            // The cursor is re-centered only when a value is returned, so the motion is consumed:
            // another action queried later in the same frame finds the cursor at center and gets
            // 0.
            Mouse.SetPosition(originalMouseState_.X, originalMouseState_.Y);

            return result;
        }

        /// <summary>
        /// The devices are tried in order and the first non-zero value wins, with no summing: a
        /// held key gives 1.0, a pad gives 0 to 1, and the mouse gives a pixel count. Because the
        /// float.Epsilon threshold counts only exact zero as "nothing", the mouse, which re-centers
        /// the cursor, is queried only when the keyboard and pad report nothing.
        /// </summary>
        public float GetActionPushValue(PlayerIndex playerIndex, Action action)
        {
            float result = 0.0f;

            if (IsKeyPressed(playerIndex, action))
                return 1.0f;

            result = GetButtonPushValue(playerIndex, action);
            if (result > float.Epsilon)
                return result;

            result = Math.Abs(GetMousePushValue(playerIndex, action));
            if (result > float.Epsilon)
                return result;

            return 0.0f;
        }

        /// <summary>
        /// This is a digital test of the mapped button, thumbstick direction flags included, unlike
        /// the analog reading in GetButtonPushValue.
        /// </summary>
        public bool IsButtonPressed(PlayerIndex playerIndex, Action action)
        {
            GamePadState state = GamePad.GetState(playerIndex);
            Buttons button = GetButton(playerIndex, action);

            return ((int)button != 0 && state.IsButtonDown(button));
        }

        /// <summary>
        /// The keyboard state is global, not per player; playerIndex only picks whose key binding
        /// is checked.
        /// </summary>
        public bool IsKeyPressed(PlayerIndex playerIndex, Action action)
        {
            KeyboardState state = Keyboard.GetState();
            Keys key = GetKey(playerIndex, action);

            if (key == Keys.None)
                return false;

            return state.IsKeyDown(key);
        }

        /// <summary>
        /// Returns pressed status. In case of motions,
        /// AXIS-to-ACTION mapping is similar to above mentioned (GetMousePushValue).
        /// </summary>
        public bool IsMouseButtonPressed(PlayerIndex playerIndex, Action action)
        {
            bool result = false;

            MouseButton mb = GetMouseButton(playerIndex, action);

            if (mb == MouseButton.NONE)
                return false;

            MouseState mouse_state = Mouse.GetState();
            //  for now I'm not sure whether I should really mind about previous
            //  actual position of mouse and just return true in case when the
            //  motion is in the given direction and ignore time when it occurred
            //  (originalMouseState_ equals to mouse_state - more typical of
            //  controller and joystick stuff)

            if (mouse_state != originalMouseState_)
            {
                switch (mb)
                {
                    case MouseButton.LEFT:
                        result = (mouse_state.X < originalMouseState_.X);
                        break;
                    case MouseButton.RIGHT:
                        result = (mouse_state.X > originalMouseState_.X);
                        break;
                    // The vertical cases use the same Y convention as the horizontal ones, with
                    // the reference as the origin.
                    case MouseButton.UP:
                        // Screen Y grows downwards, so UP is a smaller Y, as in GetMousePushValue.
                        result = (mouse_state.Y < originalMouseState_.Y);
                        break;
                    case MouseButton.DOWN:
                        result = (mouse_state.Y > originalMouseState_.Y);
                        break;
                    case MouseButton.LEFT_BUTTON:
                        result = mouse_state.LeftButton == ButtonState.Pressed;
                        break;
                    case MouseButton.RIGHT_BUTTON:
                        result = mouse_state.RightButton == ButtonState.Pressed;
                        break;
                    case MouseButton.MIDDLE_BUTTON:
                        result = mouse_state.MiddleButton == ButtonState.Pressed;
                        break;
                    case MouseButton.SCROLL_DOWN:
                        // The wheel is compared with the value captured at construction, which
                        // re-centering does not change, so the result reflects the total scroll
                        // since then.
                        result = originalMouseState_.ScrollWheelValue > mouse_state.ScrollWheelValue;
                        break;
                    case MouseButton.SCROLL_UP:
                        result = originalMouseState_.ScrollWheelValue < mouse_state.ScrollWheelValue;
                        break;
                    case MouseButton.X_BUTTON_1:
                        result = mouse_state.XButton1 == ButtonState.Pressed;
                        break;
                    case MouseButton.X_BUTTON_2:
                        result = mouse_state.XButton2 == ButtonState.Pressed;
                        break;
                    default: result = false;
                        break;
                }
                
                // This runs for any true result, button results included, so a successful query
                // re-centers the cursor and consumes the motion for any later query in the same
                // frame.
                if (result)
                    Mouse.SetPosition(originalMouseState_.X, originalMouseState_.Y);   //  return motion back to center
            }

            return result;
        }

        /// <summary>
        /// Evaluation short-circuits, pad first, then keyboard, then mouse, so the mouse check, and
        /// the re-centering it can cause, runs only when the other two are false.
        /// </summary>
        public bool IsActionPressed(PlayerIndex playerIndex, Action action)
        {
            return IsButtonPressed(playerIndex, action) || IsKeyPressed(playerIndex, action) ||
                    IsMouseButtonPressed(playerIndex, action);
        }

        /// <summary>
        /// Edge detection: true only when the button is down now and was up at the last Update. A
        /// button that is unbound, or bound in a null slot, returns false before the pushed table
        /// is indexed.
        /// </summary>
        public bool IsButtonPressedOnce(PlayerIndex playerIndex, Action action)
        {
            Buttons button;
            if (padsMapping_[(int)playerIndex] == null || !padsMapping_[(int)playerIndex].TryGetValue(action, out button))
                return false;
            // The indexer holds because InitPadPushed added every bound button, and SetButton adds
            // the button it binds.
            return IsButtonPressed(playerIndex, action) && !padsPushed_[(int)playerIndex][button];
        }

        /// <summary>
        /// Same rule as for the pad: down now and not down at the previous Update; without that
        /// Update call between frames, the pushed state never advances.
        /// </summary>
        public bool IsKeyPressedOnce(PlayerIndex playerIndex, Action action)
        {
            Keys key;
            if (keybMapping_[(int)playerIndex] == null || !keybMapping_[(int)playerIndex].TryGetValue(action, out key))
                return false;
            // SetKey adds the key it binds to keybPushed_, so the indexer holds here too.
            return IsKeyPressed(playerIndex, action) && !keybPushed_[(int)playerIndex][key];
        }

        /// <summary>
        /// The action must map to one of the three buttons that have pushed entries; cursor motions
        /// and the wheel return false here even when IsMouseButtonPressed would report them.
        /// </summary>
        public bool IsMouseButtonPressedOnce(PlayerIndex playerIndex, Action action)
        {
            MouseButton mb;
            if (mouseMapping_[(int)playerIndex] == null || !mouseMapping_[(int)playerIndex].TryGetValue(action, out mb))
                return false;
            if (!(mb == MouseButton.LEFT_BUTTON || mb == MouseButton.RIGHT_BUTTON || mb == MouseButton.MIDDLE_BUTTON))
                return false;
            return IsMouseButtonPressed(playerIndex, action) && !mousePushed_[(int)playerIndex][mb];
        }

        /// <summary>
        /// Pad, keyboard, then mouse, with short-circuiting as in IsActionPressed.
        /// </summary>
        public bool IsActionPressedOnce(PlayerIndex playerIndex, Action action)
        {
            return IsButtonPressedOnce(playerIndex, action) || IsKeyPressedOnce(playerIndex, action) ||
                    IsMouseButtonPressedOnce(playerIndex, action);
        }

        /// <summary>
        /// Call once per frame after that frame's PressedOnce queries; if it runs before them in
        /// the same frame, the pushed state equals the live state and they never fire. Pad slot i
        /// is read as the state of PlayerIndex i.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < padsPushed_.Length; i++)
            {
                if (padsPushed_[i] != null)
                {
                    Buttons[] buttons = new Buttons[padsPushed_[i].Keys.Count];
                    GamePadState gamepad_state = GamePad.GetState((PlayerIndex)i);

                    // The keys are copied into an array first because assigning through the
                    // indexer while enumerating Keys would invalidate the enumeration.
                    padsPushed_[i].Keys.CopyTo(buttons, 0);
                    foreach (var b in buttons)
                        padsPushed_[i][b] = gamepad_state.IsButtonDown(b);
                }

                if (keybPushed_[i] != null)
                {
                    Keys[] keys = new Keys[keybPushed_[i].Keys.Count];
                    // All keyboard slots read the same global keyboard state; only the set of
                    // tracked keys differs per player.
                    KeyboardState keyboard_state = Keyboard.GetState();

                    keybPushed_[i].Keys.CopyTo(keys, 0);
                    foreach (var k in keys)
                        keybPushed_[i][k] = keyboard_state.IsKeyDown(k);
                }

                if (mousePushed_[i] != null)
                {
                    // Only the three tracked buttons are refreshed, matching the entries
                    // InitMousePushed created.
                    MouseState mouse_state = Mouse.GetState();
                    mousePushed_[i][MouseButton.LEFT_BUTTON] = (mouse_state.LeftButton == ButtonState.Pressed);
                    mousePushed_[i][MouseButton.MIDDLE_BUTTON] = (mouse_state.MiddleButton == ButtonState.Pressed);
                    mousePushed_[i][MouseButton.RIGHT_BUTTON] = (mouse_state.RightButton == ButtonState.Pressed);
                }
            }
        }

        /// <summary>
        /// Only rebinds an action that already has a binding; an unbound action returns false and
        /// adds nothing. The replaced key keeps its pushed entry, and Update goes on polling it.
        /// Debug.Assert checks the index only in debug builds.
        /// </summary>
        public bool SetKey(Keys newKey, Action action, PlayerIndex playerIndex)
        {
            Debug.Assert((int)playerIndex >= 0 && (int)playerIndex < keybMapping_.Length);

            Keys key;
            int p = (int)playerIndex;

            if (keybMapping_[p].TryGetValue(action, out key))
            {
                keybMapping_[p][action] = newKey;
                // The new key starts as "not pushed", so IsKeyPressedOnce can index it; if another
                // action already uses that key, its existing state is kept.
                if (!keybPushed_[p].ContainsKey(newKey)) keybPushed_[p].Add(newKey, false);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Same contract as SetKey; where the player holds its own copy of the pad dictionary, the
        /// change affects only that player, not the others or the static default.
        /// </summary>
        public bool SetButton(Buttons newButton, Action action, PlayerIndex playerIndex)
        {
            Debug.Assert((int)playerIndex >= 0 && (int)playerIndex < padsMapping_.Length);

            Buttons button;
            int p = (int)playerIndex;

            if (padsMapping_[p].TryGetValue(action, out button))
            {
                padsMapping_[p][action] = newButton;
                // Adding the entry keeps the indexer in IsButtonPressedOnce from throwing for the
                // newly bound button.
                if (!padsPushed_[p].ContainsKey(newButton)) padsPushed_[p].Add(newButton, false);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns keyboard keys currently being pressed.
        /// </summary>
        public List<Keys> GetPressedKBKeys()
        {
            // A new list is built on every call from the keys down at that moment, independent of
            // any action mapping or player.
            return new List<Keys>(Keyboard.GetState().GetPressedKeys());
        }       
    }
}
