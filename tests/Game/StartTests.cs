using System.Linq;
using SteelLife.Menu.Main;
using SteelLife.Screens;
using Xunit;

namespace SteelLife.Tests.Game
{
    public class StartTests
    {
        [Fact]
        public void StartShowsBackgroundAndMainMenuThenEscapeExits()
        {
            GameHarness.InNewGame(" 5\nEscape\n", () =>
            {
                Assert.False(GameHarness.Frames(5));
                Assert.Equal("BackgroundScreen", GameHarness.Screens()[0].GetType().Name);
                Assert.NotNull(GameHarness.Top<MenuMainScreen>());
                Assert.True(GameHarness.Frames(10));
            });
        }
    }
}
