using Xunit;

namespace IXNETEC.Tests
{
    public class StartTests
    {
        [Fact]
        public void NewGameIsSavedAndContinued()
        {
            using (var game = new Game(newGameNamed: false))
            {
                Assert.False(game.User.UserData.Inited);
                game.User.InitGame("Tester", 2);
                long coins = game.User.UserData.UserCoin;
                game.Restart();
                Assert.True(game.User.UserData.Inited);
                Assert.Equal("Tester", game.User.UserData.PlayerName);
                Assert.Equal(2, game.User.UserPlayer.PlayerCharacterId);
                Assert.Equal(coins, game.User.UserData.UserCoin);
            }
        }
    }
}
