using Microsoft.Xna.Framework;
using SteelLifeScene.Renderable;
using Xunit;

namespace SteelLife.Tests.Scene
{
    public class SceneDataTests
    {
        [Fact]
        public void ModelPositionComponentsWriteThePositionInPlace()
        {
            // AI reads and moves models through PositionX/Y/Z and Position alike.
            var model = new SLModel();
            model.Position = new Vector3(600, 0, 0);
            model.PositionY += 40;
            Assert.Equal(new Vector3(600, 40, 0), model.Position);
        }
    }
}
