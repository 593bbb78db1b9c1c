/*
 * Drives a new game with a scripted key sequence and checks the menus it reaches: main-menu
 * wrapping and entries, key binding in the input configuration screen, and the size and centring
 * of configuration rows. Each Frames call must cover whole script lines, where a line names keys
 * with an optional frame count and a blank line is one idle frame. Frames returns true once the
 * game has ended. Private state is read by field name through GameHarness.Field, so a renamed
 * field breaks these helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using SteelEngine.Core;
using SteelEngine.Graphics;
using SteelLife.Menu;
using SteelLife.Menu.Main;
using SteelLife.Menu.Options;
using SteelLife.Screens;
using Xunit;

namespace SteelLife.Tests.Game
{
    public class MenuTests
    {
        /// <summary>
        /// Reads the private selected index of the MenuScreen that GameHarness.Top returns.
        /// </summary>
        static int Selected()
        {
            return GameHarness.Field<int>(GameHarness.Top<MenuScreen>(), "selectedEntry");
        }

        /// <summary>
        /// Casts the row to InputConfigGroup, so a row of another type throws. It returns the first
        /// text of the keyboard field's private overlay, which is the key name shown.
        /// </summary>
        static string RowText(int row)
        {
            InputConfigGroup group = (InputConfigGroup)GameHarness.Field<List<WindowComponent>>(GameHarness.Top<MenuInputConfigScreen>(), "menuEntries")[row];
            return GameHarness.Field<OverlayContainer>(group.KeyboardField, "component").Texts[0].Text;
        }

        [Fact]
        public void MainMenuUpAndDownWrapOverTheFourEntriesOneStepAPress()
        {
            // Frames line up with the script: 2 idle frames plus Up make the first 3. Each later 2
            // is a blank release frame and one press, and the final 6 are a blank frame and Down
            // held for 5.
            GameHarness.InNewGame(" 2\nUp\n\nDown\n\nDown\n\nUp\n\nDown 5\n", () =>
            {
                GameHarness.Frames(3);
                Assert.Equal(3, Selected()); // up from new wraps to quit
                GameHarness.Frames(2);
                Assert.Equal(0, Selected()); // down from quit wraps to new
                GameHarness.Frames(2);
                Assert.Equal(1, Selected());
                GameHarness.Frames(2);
                Assert.Equal(0, Selected());
                GameHarness.Frames(6);
                Assert.Equal(1, Selected()); // a held key moves once
            });
        }

        [Fact]
        public void MainMenuContinueDoesNothingThenOptionsOpensTheOptionsMenu()
        {
            // Each Frames(5) covers Down, a blank frame, Enter and 2 idle frames. The first Enter
            // lands on entry 1, the second on entry 2, which opens the options menu.
            GameHarness.InNewGame(" 2\nDown\n\nEnter\n 2\nDown\n\nEnter\n 2\n", () =>
            {
                GameHarness.Frames(2);
                MenuMainScreen menu = GameHarness.Top<MenuMainScreen>();
                Assert.False(GameHarness.Frames(5));
                Assert.Same(menu, GameHarness.Top<MenuMainScreen>());
                // No screen was pushed, so only the two screens from start-up remain.
                Assert.Equal(2, GameHarness.Screens().Count);

                GameHarness.Frames(5);
                Assert.NotNull(GameHarness.Top<MenuOptionsScreen>());
                Assert.DoesNotContain(menu, GameHarness.Screens());
            });
        }

        [Fact]
        public void MainMenuQuitEndsTheProgram()
        {
            // Up wraps from entry 0 to quit; the 4 frames end before Enter, which ends the game on
            // the fifth.
            GameHarness.InNewGame(" 2\nUp\n\nEnter\n", () =>
            {
                Assert.False(GameHarness.Frames(4));
                Assert.True(GameHarness.Frames(1));
            });
        }

        [Fact]
        public void MainMenuNewStartsTheGameplayScreen()
        {
            GameHarness.InNewGame(" 2\nEnter\n", () =>
            {
                GameHarness.Frames(4);
                Assert.NotNull(GameHarness.Top<GameplayScreen>());
                Assert.Null(GameHarness.Screens().Find(s => s is MenuMainScreen));
            });
        }

        [Fact]
        public void ConfigurationBindsTheNextKeyToTheRowThenEscapeGoesBackToOptionsAndMainMenu()
        {
            // Enter is held 3 frames: the "press any key" screen waits for it to be released.
            // W goes to row 0 (up), then F to row 6 (fire); a new game then fires on F alone.
            string keys = " 2\nDown\n\nDown\n\nEnter\n 2\nEnter\n 2\nEnter 3\n 2\nW\n"
                + string.Concat(Enumerable.Repeat("\nDown\n", 6)) + "Enter 3\n 2\nF\n"
                + " 2\nEscape\n 2\nEscape\n 2\nEnter\n 25\nSpace 5\n 5\nF\n 5\n";
            // Frames here match the script: 7 reach Enter on options, 3 reach Enter on the first
            // options entry, and 5 are 2 idle frames and Enter held 3. The next 3 end on W.
            GameHarness.InNewGame(keys, () =>
            {
                GameHarness.Frames(7);
                Assert.NotNull(GameHarness.Top<MenuOptionsScreen>());
                GameHarness.Frames(3);
                Assert.NotNull(GameHarness.Top<MenuInputConfigScreen>());
                GameHarness.Frames(5);
                Assert.NotNull(GameHarness.Top<MenuInputConfigAskScreen>());

                GameHarness.Frames(3);
                Assert.NotNull(GameHarness.Top<MenuInputConfigScreen>());
                Assert.Equal(Keys.W, SLOptions.GetInstance().Io.GetKey(PlayerIndex.One, InputDevices.Action.UP));
                Assert.Equal("W", RowText(0));

                // Six blank-and-Down pairs move from row 0 to row 6, then Enter held 3, 2 idle
                // frames and F: 12 + 3 + 2 + 1 = 18.
                GameHarness.Frames(18);
                Assert.Equal(Keys.F, SLOptions.GetInstance().Io.GetKey(PlayerIndex.One, InputDevices.Action.FIRE));
                Assert.Equal("F", RowText(6));

                GameHarness.Frames(3);
                Assert.NotNull(GameHarness.Top<MenuOptionsScreen>());
                // Escape on the options screen goes back to the main menu; unlike Escape on the
                // main menu, it does not end the game.
                Assert.False(GameHarness.Frames(3));
                Assert.NotNull(GameHarness.Top<MenuMainScreen>());

                GameHarness.Frames(3);
                GameplayScreen gs = GameHarness.Top<GameplayScreen>();
                Func<int> rockets = () => GameHarness.Field<EntityManager>(gs, "enManager").NPCs.Values.Count(c => c.Name == "friendProj");
                // 35 frames are 25 idle, Space held 5 and 5 idle, so no rocket means Space no
                // longer fires. The next 6 are F and 5 idle frames.
                GameHarness.Frames(35);
                Assert.Equal(0, rockets());
                GameHarness.Frames(6);
                Assert.Equal(1, rockets());
            });
        }

        [Fact]
        public void ConfigurationRowIsTwoFieldsWideAndMenuPartsCentreByTheirSize()
        {
            GameHarness.InNewGame(" 2\nDown\n\nDown\n\nEnter\n 2\nEnter\n 2\n", () =>
            {
                GameHarness.Frames(10);
                MenuInputConfigScreen screen = GameHarness.Top<MenuInputConfigScreen>();
                WindowComponent backgrd = GameHarness.Field<WindowComponent>(screen, "backgrd");
                // A row is its two fields side by side, each 542 x 89 at the menu's scale.
                InputConfigGroup row = (InputConfigGroup)GameHarness.Field<List<WindowComponent>>(screen, "menuEntries")[0];
                // With MinScale 0.5, for example, the row would be 542 wide and 44.5 high.
                Assert.Equal(2 * 542 * row.MinScale, row.Width, 3);
                Assert.Equal(89 * row.MinScale, row.Height, 3);

                // A row and a slide bar loaded centred under the background.
                WindowComponent[] parts =
                {
                    new InputConfigGroup(new InputConfigField("kb", null), new InputConfigField("gamepad", null)),
                    new SlideBar(0, 10, 1, "Interface/HUD/heatBar", "Interface/HUD/lifebarUnit", null),
                };
                // Centring leaves half the spare space on each side: a 136 x 30 bar in a 200 x 100
                // background would sit at (32, 35).
                foreach (WindowComponent part in parts)
                {
                    part.LoadContent(backgrd, Vector2.Zero, WindowComponent.EAlignment.CENTER);
                    Assert.Equal(new Vector2((backgrd.Width - part.Width) / 2, (backgrd.Height - part.Height) / 2), part.Position);
                }
                Assert.Equal(new Vector2(136, 30), new Vector2(parts[1].Width, parts[1].Height));
            });
        }

        [Fact]
        public void ConfigurationKeyForAnActionWithoutBindingLeavesItAndPrintsTheError()
        {
            // Row 4 is ACTION, which has no key.
            GameHarness.InNewGame(" 2\nDown\n\nDown\n\nEnter\n 2\nEnter\n 2\nDown\n\nDown\n\nDown\n\nDown\n\nEnter\n 2\nK\n 2\n", () =>
            {
                // Four Downs move from row 0 to row 4 before Enter asks for a key, and K is
                // pressed after 2 idle frames.
                GameHarness.Frames(28);
                Assert.NotNull(GameHarness.Top<MenuInputConfigScreen>());
                // (Keys)0 is Keys.None, so K left the action unbound.
                Assert.Equal((Keys)0, SLOptions.GetInstance().Io.GetKey(PlayerIndex.One, InputDevices.Action.ACTION));
                Assert.Contains("Error keyboard!", GameHarness.Output());
            });
        }
    }
}
