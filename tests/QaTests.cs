using Xunit;

namespace Game.Tests
{
    public class QaTests
    {
        [Fact]
        public void TheCashShownKeepsThreeDecimalsOfItsSuffix()
        {
            Economy.Fresh();
            Play.map.cash = 2.001e10;
            Play.Ticks(1);
            Assert.Equal("20.01 Billion", Play.game.uiGame.money.text);
        }
    }
}
