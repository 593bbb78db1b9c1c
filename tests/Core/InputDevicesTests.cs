/*
 * Drives InputDevices through a keyboard fed from a StringReader set as standard input and a mouse
 * moved with SetPosition. The tests cover action lookups, actions pressed by mouse motion,
 * pressed-once detection (which compares the current frame with the state Update stored),
 * constructors that take custom mappings, and rebinding with SetKey and SetButton. Each frame is
 * advanced with Keyboard.NextFrame, and the pressed-once tests call Update after every read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using SteelEngine.Core;
using Xunit;

namespace SteelLife.Tests.Core
{
    // Keyboard, Mouse, standard input and the default mappings are shared by the whole process.
    [Collection("XNA globals")]
    public class InputDevicesTests
    {
        const PlayerIndex One = PlayerIndex.One;

        // The stand-in keyboard reads one line of standard input a frame.
        internal static void KeyLines(string lines)
        {
            // Invokes Keyboard's non-public static Reset before installing the new input, so each
            // call starts the keyboard over.
            typeof(Keyboard).GetMethod("Reset", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            // Each Keyboard.NextFrame then takes its key state from these lines.
            Console.SetIn(new StringReader(lines));
        }

        [Fact]
        public void ActionIsReadThroughItsKey()
        {
            var io = new InputDevices(800, 600);
            KeyLines("Left\n");
            // NextFrame takes the Left line; LEFT then reads as pressed through its default key,
            // with a push value of 1 for a key.
            Keyboard.NextFrame();

            Assert.True(io.IsActionPressed(One, InputDevices.Action.LEFT));
            Assert.Equal(1f, io.GetActionPushValue(One, InputDevices.Action.LEFT));
            Assert.False(io.IsActionPressed(One, InputDevices.Action.RIGHT));
        }

        [Theory]
        [InlineData(280, InputDevices.Action.CAMERA_UP)]
        [InlineData(320, InputDevices.Action.CAMERA_DOWN)]
        public void MouseMotionPressesTheActionOfItsDirection(int y, InputDevices.Action action)
        {
            var io = new InputDevices(800, 600); // puts the mouse in the centre, (400, 300)
            Mouse.SetPosition(400, y);
            // The mouse starts at the centre, so y 280 is 20 pixels up and 320 is 20 down; the
            // push value is that distance in pixels.
            Assert.Equal(20f, io.GetActionPushValue(One, action));
            Mouse.SetPosition(400, y);           // reading a motion puts the mouse back
            Assert.True(io.IsActionPressed(One, action));
        }

        [Fact]
        public void PressedOnceHoldsOnlyOnTheFirstFrameAfterWhatUpdateStored()
        {
            var io = new InputDevices(800, 600);
            // The expected values fit a count after the key name holding the key that many frames.
            // Frame 0: Space goes down (true). Frame 1: it is still held and Update stored it
            // (false). Frame 2: the empty line releases it (false). Frame 3: it goes down again
            // (true).
            KeyLines("Space 2\n\nSpace\n");
            var seen = new bool[4];
            for (int frame = 0; frame < 4; frame++)
            {
                Keyboard.NextFrame();
                seen[frame] = io.IsActionPressedOnce(One, InputDevices.Action.JUMP);
                // Update must follow each read, since it stores this frame's state for the next
                // IsActionPressedOnce to compare with.
                io.Update();
            }
            Assert.Equal(new[] { true, false, false, true }, seen);
        }

        [Fact]
        public void ConstructorsGivenMappingsTrackTheirKeysForPressedOnce()
        {
            // A is none of the default keys.
            var keys = new Dictionary<InputDevices.Action, Keys> { { InputDevices.Action.FIRE, Keys.A } };
            var pads = new Dictionary<InputDevices.Action, Buttons> { { InputDevices.Action.FIRE, Buttons.X } };
            // One instance of each constructor that takes mappings; the third takes one mapping
            // per player, and only player One gets keys here.
            var ios = new[]
            {
                new InputDevices(800, 600, keys),
                new InputDevices(800, 600, keys, pads),
                new InputDevices(800, 600, new[] { keys, null, null, null }, new[] { pads, pads, pads, pads }),
            };
            // A is held for two frames: pressed-once must be true on the first and false on the
            // second, for each instance after its own Update.
            KeyLines("A 2\n");
            foreach (bool once in new[] { true, false })
            {
                Keyboard.NextFrame();
                foreach (var io in ios)
                {
                    Assert.Equal(once, io.IsActionPressedOnce(One, InputDevices.Action.FIRE));
                    io.Update();
                }
            }
        }

        [Fact]
        public void SetKeyAndSetButtonRebindOnlyBoundActions()
        {
            var io = new InputDevices(800, 600);
            // SetKey and SetButton return true for JUMP, which has a default binding, and false
            // for SHOOT, which has none, so SHOOT's key stays (Keys)0.
            Assert.True(io.SetKey(Keys.A, InputDevices.Action.JUMP, One));
            Assert.False(io.SetKey(Keys.B, InputDevices.Action.SHOOT, One));
            Assert.True(io.SetButton(Buttons.Y, InputDevices.Action.JUMP, One));
            Assert.False(io.SetButton(Buttons.X, InputDevices.Action.SHOOT, One));
            Assert.Equal(Buttons.Y, io.GetButton(One, InputDevices.Action.JUMP));
            Assert.Equal((Keys)0, io.GetKey(One, InputDevices.Action.SHOOT));

            // The new key is read, and Update keeps its state like the old one's.
            KeyLines("A\n");
            Keyboard.NextFrame();
            // With A down on this frame, the rebound JUMP is a new press; once Update has stored A
            // as down, the same frame no longer counts as one.
            Assert.True(io.IsActionPressedOnce(One, InputDevices.Action.JUMP));
            io.Update();
            Assert.False(io.IsActionPressedOnce(One, InputDevices.Action.JUMP));
        }
    }
}
