/*
 * Checks how a game starts. A new, unnamed game shows the name panel first and saves what InitGame
 * sets, so a restart continues it. The loading screen's dots must keep running after the screen is
 * hidden and shown again.
 */
using UnityEngine;
using Xunit;

namespace IXNETEC.Tests
{
    public class StartTests
    {
        [Fact]
        public void NewGameIsSavedAndContinued()
        {
            // With newGameNamed false the game starts without a name, so Inited stays false until
            // InitGame runs.
            using (var game = new Game(newGameNamed: false))
            {
                Assert.False(game.User.UserData.Inited);
                game.User.InitGame("Tester", 2);
                long coins = game.User.UserData.UserCoin;
                // Restart reloads from the save; the name, character id 2 and coins must come back
                // unchanged.
                game.Restart();
                Assert.True(game.User.UserData.Inited);
                Assert.Equal("Tester", game.User.UserData.PlayerName);
                Assert.Equal(2, game.User.UserPlayer.PlayerCharacterId);
                Assert.Equal(coins, game.User.UserData.UserCoin);
            }
        }

        [Fact]
        public void NewGameAsksTheNameBeforeWhatsNew()
        {
            using (var game = new Game(newGameNamed: false))
            {
                Assert.True(Engine.Find("InitGamePanelView").activeInHierarchy);
                Assert.False(Engine.Find("WhatsNewPanelView").activeInHierarchy);
                // Starting with a name closes the name panel without going on to What's New or the
                // daily bonus.
                game.Click("InitGamePanelView", "OnBtnStartClick", "Ada");
                Assert.False(Engine.Find("WhatsNewPanelView").activeInHierarchy || Engine.Find("DailyBonusPanelView").activeInHierarchy);
            }
        }

        [Fact]
        public void LoadingDotsRunAgainAfterTheScreenWasHidden()
        {
            using (var game = new Game())
            {
                // Show takes its argument as text through Click. After hide and show again, the
                // dots must be animating within half a unit of game time.
                game.Click("AnimatedLoadingScreen", "Show", "True");
                game.Click("AnimatedLoadingScreen", "Show", "False");
                game.Click("AnimatedLoadingScreen", "Show", "True");
                game.Wait(0.5f);
                Assert.EndsWith(".", Engine.Find("AnimatedLoadingScreen").GetComponent<AnimatedLoadingScreen>().LoadText.text);
            }
        }
    }
}
