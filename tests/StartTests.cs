/*
 * Checks that a new install starts on the Earth map with 2,000,000 cash, a city at tile (0,0) and
 * the tutorial as the current task.
 */
using Xunit;
using meldenex.data;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void AFirstStartCreatesTheEarthMapWithTheStartCash()
        {
            Play.NewInstall();

            Assert.Equal(MapAreaType.Earth, Play.map.mapArea);
            Assert.Equal(2000000d, (double)Play.map.cash);
            Assert.Same(Play.map.GetTile(0, 0), Play.map.metropolisBuildings[0].tile);
            Assert.IsType<meldenex.tasks.quests.Tutorial>(Play.game.taskControl.currentTask);
        }
    }
}
