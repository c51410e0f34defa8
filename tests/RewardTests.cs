/*
 * Drives a running Game through achievements, quests, the daily bonus and the visiting characters
 * (police, mailman, investor and recommended trader). Most steps click a view handler by object
 * name, then read the user's data or the screen text. Each test makes its own Game in a using
 * block, either fresh or already played through Game.Played(), and moves game time forward with
 * Wait. Visitors arrive on their own timers, so WaitFor polls until one reaches the state a test
 * needs before it acts. ViewManager is taken from the service container to check which panels are
 * open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Managers;
using Melsatra;
using Xunit;

namespace IXNETEC.Tests
{
    /// <summary>Achievements, quests, the daily bonus and the visitors.</summary>
    public class RewardTests
    {
        /// <summary>
        /// Resolved on each use rather than kept in a field, so each test reads the container as it
        /// stands at that moment.
        /// </summary>
        private static ViewManager Views => SC.Resolve<ViewManager>();

        /// <summary>
        /// Polls at most 200 times, advancing 5 units of game time between checks. A condition
        /// therefore gets up to 1000 units to come true, and the final Assert fails the test if it
        /// still hasn't.
        /// </summary>
        private static void WaitFor(Game game, Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++) game.Wait(5);
            Assert.True(done());
        }

        [Fact]
        public void AchievementIsClaimedOnceForGemsWhenTheGemArrives()
        {
            using (var game = new Game())
            {
                // Sets the tap count straight to the first tier's goal, so the reward can be
                // claimed without any tapping.
                game.User.UpdateAchievementAmount("TapCount", 100);
                long gems = game.User.UserData.UserGem;
                game.Click("HUDView", "OnAchievementButtonClick");
                game.Click("AchievementElementViewTapCount", "OnRewardButtonClick");
                // The second click comes while the first claim is still pending and must not pay a
                // second time.
                game.Click("AchievementElementViewTapCount", "OnRewardButtonClick");
                // The click itself doesn't move the gem balance. The reward lands only when the
                // gem arrives, and after 1.5 units of waiting the balance is up by exactly 5.
                Assert.Equal(gems, game.User.UserData.UserGem);
                game.Wait(1.5f);
                Assert.Equal(gems + 5, game.User.UserData.UserGem);
                Assert.Equal(1, game.User.GetUserAchievement("TapCount").Rating);
                // After the claim, the row shows the amount against the next tier's goal.
                Assert.Contains("AchievementElementViewTapCount/AmountText \"100/1K\"", game.Screen());
            }
        }

        [Fact]
        public void AchievementTiersPayInTurnAndReadingsKeepTheirBest()
        {
            using (var game = new Game())
            {
                var taps = game.User.GetUserAchievement("TapCount");
                // 999 clears the first tier but is one short of the second, so collecting pays the
                // first tier only and leaves nothing more to claim.
                game.User.UpdateAchievementAmount("TapCount", 999);
                game.User.CollectUserAchievementReward(taps);
                Assert.False(game.User.CanCollectUserAchievementReward(taps));
                // TapCount amounts add up: 999 + 1 makes 1000, which opens the second tier.
                game.User.UpdateAchievementAmount("TapCount", 1);
                Assert.True(game.User.CanCollectUserAchievementReward(taps));
                game.User.CollectUserAchievementReward(taps);
                Assert.Equal(2, taps.Rating);
                Assert.False(game.User.CanCollectUserAchievementReward(taps));

                var speed = game.User.GetUserAchievement("CoinPerSecond");
                game.User.UpdateAchievementAmount("CoinPerSecond", 50);
                // CoinPerSecond keeps its best reading instead of summing, so 50 followed by 20
                // leaves 50.
                game.User.UpdateAchievementAmount("CoinPerSecond", 20);
                Assert.Equal(50, speed.Amount);
            }
        }

        [Fact]
        public void QuestTaskIsDoneAndItsRewardClaimed()
        {
            using (var game = new Game())
            {
                game.Click("HUDView", "OnQuestButtonClick");
                // Go on the tap task closes the quest panel so the player can tap.
                game.Click("TaskElementView1", "OnBtnGoClick");
                Assert.False(Views.QuestPanelView.gameObject.activeSelf);
                // Twenty taps, each followed by Wait(0.5), are enough to complete the first task.
                for (int i = 0; i < 20; i++)
                {
                    game.Click("HUDView", "OnTapButtonClick");
                    game.Wait(0.5f);
                }
                long coins = game.User.GetCurrentCoin();
                game.Click("HUDView", "OnQuestButtonClick");
                // Claiming pays 500 coins and moves on to the next task, whose Go button opens the
                // trader menu.
                game.Click("QuestPanelView", "OnRewardButtonClick");
                Assert.Equal(coins + 500, game.User.GetCurrentCoin());
                Assert.Contains("TaskElementView2/TextTaskTitle \"Hire 1 traders\"", game.Screen());
                game.Click("TaskElementView2", "OnBtnGoClick");
                Assert.True(Views.TraderMenuPanelView.gameObject.activeSelf);
            }
        }

        [Fact]
        public void QuestPaysOnlyWhenFinishedAndOnlyOnce()
        {
            using (var game = new Game())
            {
                bool owned;
                int duplicateGem;
                long coins = game.User.GetCurrentCoin();
                // The current quest isn't finished yet, so asking for its reward returns false and
                // pays nothing.
                Assert.False(game.User.GetQuestReward(game.User.GetCurrentQuest().QuestId, out owned, out duplicateGem));
                game.User.CheatFinishCurrentQuest();
                // Once the quest is finished, only the current quest's id pays: quest 2 is
                // refused, quest 1 pays once, and a repeat of quest 1 is refused.
                Assert.False(game.User.GetQuestReward(2, out owned, out duplicateGem));
                Assert.True(game.User.GetQuestReward(1, out owned, out duplicateGem));
                Assert.False(game.User.GetQuestReward(1, out owned, out duplicateGem));
                // Exactly one 500-coin payment has landed, and the current quest has moved on to
                // 2.
                Assert.Equal(coins + 500, game.User.GetCurrentCoin());
                Assert.Equal(2, game.User.GetCurrentQuest().QuestId);
            }
        }

        [Fact]
        public void DailyBonusIsClaimedOncePerServerDay()
        {
            using (var game = Game.Played())
            {
                // Restarting a played game continues it, which shows What's New first; closing
                // that panel brings up the daily bonus.
                game.Restart();
                long coins = game.User.GetCurrentCoin();
                game.Click("WhatsNewPanelView", "OnBtnCloseClick");
                Assert.Contains("DailyBonusPanelView/RewardText \"1K coins\"", game.Screen());
                game.Click("DailyBonusPanelView", "OnBtnClaimClick");
                Assert.Equal(coins + 1000, game.User.GetCurrentCoin());
                // A second restart on the same server day must not offer the bonus again.
                game.Restart();
                game.Click("WhatsNewPanelView", "OnBtnCloseClick");
                Assert.False(Views.DailyBonusPanelView.gameObject.activeSelf);
                // Passing a timestamp 86400 seconds past now makes day 2 the next claimable bonus.
                game.User.InitDailyBonusTimestamp(DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 86400);
                Assert.Equal(2, game.User.GetNextClaimableDailyBonus().Day);
            }
        }

        [Fact]
        public void DailyBonusRunsThroughItsDaysAndGroupsThenStartsOver()
        {
            using (var game = new Game())
            {
                long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), gems = game.User.UserData.UserGem;
                var days = new List<string>();
                // Each pass sets the timestamp one more day ahead and then claims. Eleven claims
                // trace the whole cycle: group 1 runs days 1–7, group 2 runs days 1–3, and the
                // eleventh claim starts over at 1.1.
                for (int d = 1; d <= 11; d++)
                {
                    game.User.InitDailyBonusTimestamp(now + d * 86400);
                    var bonus = game.User.GetNextClaimableDailyBonus();
                    days.Add(bonus.GroupId + "." + bonus.Day);
                    game.User.ClaimDailyBonus(bonus);
                }
                Assert.Equal("1.1 1.2 1.3 1.4 1.5 1.6 1.7 2.1 2.2 2.3 1.1", string.Join(" ", days));
                // The cycle is expected to pay 10 and 20 gems, 30 in all.
                Assert.Equal(gems + 10 + 20, game.User.UserData.UserGem);
            }
        }

        /// <summary>The police come for a trader: bribe (paid either way) or refuse; a failed bribe jails twice as long.</summary>
        [Theory]
        [InlineData("OnBtnBribeClick", 1f, true, 0)]
        [InlineData("OnBtnBribeClick", 0f, true, 120)]
        [InlineData("OnBtnRefuseClick", 0f, false, 60)]
        [InlineData("OnBtnRefuseClick", 0f, false, 40, 20)]
        public void PoliceAreBribedOrRefused(string button, float accuracy, bool paid, int jailTime, int away = 0)
        {
            // Worked cases: a bribe at accuracy 1 holds and leaves the trader in PoliceSuccess; a
            // bribe at accuracy 0 is still paid and jails for 120; a refusal costs nothing and
            // jails for 60; a refusal followed by 20 seconds away leaves 40.
            using (var game = Game.Played())
            {
                int learning = 0, token = 0;
                game.User.HireTrader("Coin", 0, ref learning, ref token);
                game.User.HireTrader("Coin", 0, ref learning, ref token);
                var police = game.User.GetUserPolice();
                // Refreshing the police count and then raising one owned trader's police earn
                // count to 1 sets up the visit. The police then turn Active on their own timer.
                game.User.CheatRefreshPoliceCount();
                game.Wait(1);
                var trader = game.User.UserTraderList.First(x => x.IsOwned);
                game.User.UpdatePoliceEarnCount(trader, 1);
                // Once no deal waits at a seat: none comes while the police are here.
                WaitFor(game, () => police.ActionType == "Active" && game.User.UserData.BuyRecommendInvestment == null);
                // Setting Accuracy after the police arrive decides the bribe's outcome for each
                // case.
                police.Accuracy = accuracy;
                // Balance and bribe are read before the panel opens, so the assert compares
                // against the values from before the click.
                long coins = game.User.GetCurrentCoin(), bribe = police.BribeCoin;

                game.Click("CharacterListView", "OnPoliceClick");
                game.Click("PolicePanelView", button);
                // A bribe is taken whether it works or not, while a refusal leaves the coins
                // untouched.
                Assert.Equal(paid ? coins - bribe : coins, game.User.GetCurrentCoin());
                game.Click("PolicePanelView", "OnBtnConfirmClick");
                // The game closed as the police lead the trader away, and started again later.
                var now = DateTime.Now;
                // ResumeUpdateGameTime with a start time 'away' seconds back credits that time, so
                // a refusal's 60-second jail shrinks to 40 when away is 20.
                if (away > 0) game.User.ResumeUpdateGameTime(now.AddSeconds(-away), now, false);
                game.Wait(1);

                Assert.Equal(jailTime > 0 ? "Jail" : "PoliceSuccess", trader.ActionType);
                // The jail clock may already have ticked once in the second waited.
                if (jailTime > 0) Assert.InRange(trader.ActionRemainTime, jailTime - 1, jailTime);
                // The police themselves go into Cooldown in every case.
                Assert.Equal("Cooldown", police.ActionType);
            }
        }

        [Fact]
        public void MailmanDeliversAndReturnsAfterItsCooldown()
        {
            using (var game = Game.Played())
            {
                var userMail = game.User.GetUserMail();
                // The mailman arrives on his own timer; the test waits until he is Present.
                WaitFor(game, () => userMail.ActionType == "Present");
                var mail = userMail.Mail;
                // The mail is expected not to need an ad, so Collect pays directly.
                Assert.False(mail.WatchAds);
                long coins = game.User.GetCurrentCoin(), gems = game.User.UserData.UserGem;
                game.Click("CharacterListView", "OnMailmanClick");
                game.Click("MailRewardPanelView", "OnBtnCollectClick");
                game.Wait(1);
                Assert.Equal("Cooldown", userMail.ActionType);
                // Collecting counts once toward MailCollectCount.
                Assert.Equal(1, game.User.GetUserAchievement("MailCollectCount").Amount);
                // Coins are compared with >= because the balance keeps earning during the wait.
                // Gems must match exactly. Any other mail type must show up as a running buff of
                // the same type.
                if (mail.MailType == "CoinDrop") Assert.True(game.User.GetCurrentCoin() >= coins + game.User.GetMailCoinReward(mail));
                else if (mail.MailType == "GemDrop") Assert.Equal(gems + (long)mail.Amount, game.User.UserData.UserGem);
                else Assert.Contains(game.User.UserBuffList, x => x.BuffType == mail.MailType && x.RemainTime > 0);

                // After his cooldown the mailman comes back, and rejecting sends him off without
                // adding to the achievement.
                WaitFor(game, () => userMail.ActionType == "Present");
                game.Click("CharacterListView", "OnMailmanClick");
                game.Click("MailRewardPanelView", "OnBtnRejectClick");
                Assert.Equal("Cooldown", userMail.ActionType);
                Assert.Equal(1, game.User.GetUserAchievement("MailCollectCount").Amount);
            }
        }

        /// <summary>A coin mail pays 5 % of the world's max coin (in float, so a coin may be lost), at least 100 and at most 1M.</summary>
        [Theory]
        [InlineData(0, 100)]
        [InlineData(1999000, 100000)]
        [InlineData(99999000, 1000000)]
        public void CoinMailPaysAShareOfTheMaxCoinWithinItsBounds(long earned, long reward)
        {
            // Earning 0 hits the 100 floor, earning 1,999,000 is expected to pay 100,000, and
            // earning 99,999,000 is capped at 1M. The range allows one coin lost to float
            // rounding.
            using (var game = new Game())
            {
                game.User.EarnCoin(earned);
                // One unit of game time passes after earning and before mail 1 is priced.
                game.Wait(1);
                Assert.InRange(game.User.GetMailCoinReward(game.User.GetMail(1)), reward - 1, reward);
            }
        }

        /// <summary>The investor's tap event: coins tapped feed it; when it leaves it pays learning for the share reached.</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void InvestorPaysLearningForTheShareTapped(bool giveUp)
        {
            using (var game = Game.Played())
            {
                // UserInvestor is null until an investor shows up, so the condition uses ?. while
                // it waits for an Active investor.
                WaitFor(game, () => game.User.CurrentUserInvestor.UserInvestor?.ActionType == "Active");
                var investor = game.User.CurrentUserInvestor.UserInvestor;
                long amount = investor.Amount;
                // A single tap already raises the investor's amount.
                game.Click("HUDView", "OnTapButtonClick");
                game.Wait(0.2f);
                Assert.True(investor.Amount > amount);
                // Here EarnCoin with true counts toward the investor. Giving up tops the amount up
                // to half its requirement; otherwise the whole requirement is filled.
                game.User.EarnCoin(giveUp ? investor.RequireAmount / 2 - investor.Amount : investor.RequireAmount, true);
                if (giveUp) game.Click("HUDView", "OnInvestorGiveUpButtonClick");
                // The share is read after giving up and before the wait. Half the requirement
                // gives 0.5, so 50 * 0.5 = 25 learning is paid, while a filled investor pays all
                // 50.
                float share = (float)investor.Amount / investor.RequireAmount;
                game.Wait(5);
                Assert.Equal("Cooldown", investor.ActionType);
                Assert.Equal(giveUp ? (int)(50 * share) : 50, game.User.UserPlayer.TriggerPopLearning);
            }
        }

        /// <summary>
        /// Returns a played game that owns one trader and has the recommended trader visiting and
        /// Active. The caller owns the Game and disposes it.
        /// </summary>
        private static Game RecommendedTraderCame()
        {
            var game = Game.Played();
            int learning = 0, token = 0;
            game.User.HireTrader("Coin", 0, ref learning, ref token);
            WaitFor(game, () => game.User.GetUserRecommendTrader().ActionType == "Active");
            return game;
        }

        [Fact]
        public void RecommendedTraderIsHiredForGems()
        {
            using (var game = RecommendedTraderCame())
            {
                var visitor = game.User.GetUserRecommendTrader();
                var trader = visitor.Trader;
                // 100 gems are added so the hire can be paid for.
                game.User.EarnGem(100);
                long gems = game.User.UserData.UserGem;
                game.Click("CharacterListView", "OnRecommendTraderClick");
                game.Click("RecommendTraderPanelView", "OnHireButtonClick");
                // Exactly the trader's RecommendGem is taken, and the trader is owned at once; the
                // visitor goes into Cooldown after a unit of game time.
                Assert.Equal(gems - trader.RecommendGem, game.User.UserData.UserGem);
                Assert.True(game.User.GetUserTraderByTraderId(trader.TraderId).IsOwned);
                game.Wait(1);
                Assert.Equal("Cooldown", visitor.ActionType);
            }
        }

        [Fact]
        public void RecommendedTraderWithoutGemsSendsToTheStoreAndLeavesWhenRejected()
        {
            using (var game = RecommendedTraderCame())
            {
                var visitor = game.User.GetUserRecommendTrader();
                // Spending the whole balance leaves 0 gems, so the hire can't be paid.
                game.User.SpendGem(game.User.UserData.UserGem);
                game.Click("CharacterListView", "OnRecommendTraderClick");
                game.Click("RecommendTraderPanelView", "OnHireButtonClick");
                // Hiring without gems opens the currency store, and the visitor stays Active.
                Assert.True(Views.CurrencyStorePanelView.gameObject.activeSelf);
                Assert.Equal("Active", visitor.ActionType);
                game.Click("CharacterListView", "OnRecommendTraderClick");
                game.Click("RecommendTraderPanelView", "OnRejectButtonClick");
                game.Wait(1);
                Assert.Equal("Cooldown", visitor.ActionType);
                Assert.Equal(0, game.User.UserData.UserGem);
                // Rejecting charges nothing and adds no trader; the only owned trader is the one
                // RecommendedTraderCame hired.
                Assert.Equal(1, game.User.OwnedTraderCount);
            }
        }
    }
}
