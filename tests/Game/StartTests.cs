/*
 * Checks that a first run, driven through GameDriver.startFirstDoodle, reaches doodle 1 with at
 * least as many lice remaining as that doodle needs to win.
 */
using Xunit;

namespace Tests.Game
{
    public class StartTests
    {
        [Fact]
        public void firstRunGoesFromTheStartScreenIntoDoodleOne()
        {
            using (GameDriver game = new GameDriver())
            {
                game.startFirstDoodle();
                Assert.Equal(1, game.mGame.Doodle.Index);
                Assert.True(game.mGame.Doodle.RemainingLiceCount >= game.mGame.Doodle.WinningLiceCount);
            }
        }
    }
}
