/*
 * Checks start-up in two ways. In process, the first frames show the background screen under the
 * main menu with music playing, and Escape then ends the game. As a separate mono process, the
 * game reads a key script from standard input and must exit with code 0.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Xna.Framework.Audio;
using SteelEngine.Audio;
using SteelLife.Menu.Main;
using Xunit;

namespace SteelLife.Tests.Game
{
    public class StartTests
    {
        [Fact]
        public void StartShowsBackgroundAndMainMenuWithMusicThenEscapeExits()
        {
            GameHarness.InNewGame(" 5\nEscape\n", () =>
            {
                Assert.False(GameHarness.Frames(5));
                Assert.Equal("BackgroundScreen", GameHarness.Screens()[0].GetType().Name);
                Assert.NotNull(GameHarness.Top<MenuMainScreen>());
                Assert.Equal(SoundState.Playing, AudioEngine.GetSoundInstance("undeground1").State);
                Assert.True(GameHarness.Frames(10));
            });
        }

        [Fact]
        public void ExeStartedWithEscapeOnStandardInputExitsWithCodeZero()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(dir, "SteelLife.exe") + "\"");
            start.WorkingDirectory = dir;
            start.UseShellExecute = false;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;

            using (Process game = Process.Start(start))
            {
                // Draining output and error asynchronously keeps the game from blocking on a full
                // pipe.
                game.BeginOutputReadLine();
                game.BeginErrorReadLine();
                game.StandardInput.Write(" 10\nEscape\n\nEscape\n");
                // Closing standard input ends the script after the two Escapes.
                game.StandardInput.Close();

                bool exited = game.WaitForExit(60000);
                // Killing on timeout keeps a hung game from outliving the test run.
                if (!exited)
                    game.Kill();
                Assert.True(exited, "the game did not exit within 60 s");
                Assert.Equal(0, game.ExitCode);
            }
        }
    }
}
