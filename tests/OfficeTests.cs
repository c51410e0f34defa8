/*
 * These tests drive a running Game through clicks on named views and their handlers, waits in
 * simulated seconds, and a text dump of the screen, then check the user model's coins, gems,
 * traders, investors and deals. Each test builds its own Game inside a using block, so nothing is
 * shared between tests. The helpers compose: FinishTutorial unlocks deals and visitors, HireFirst
 * seats a trader, and WaitForDeal advances time until that trader offers a coin deal in the wanted
 * state. Restart is used to check what survives a reload.
 */
using System;
using System.IO;
using System.Linq;
using IXNETEC.Business;
using IXNETEC.Views;
using UnityEngine;
using Xunit;

namespace IXNETEC.Tests
{
    /// <summary>
    /// The office: taps, hiring, levelling, seating and waking traders, and the deals they bring.
    /// </summary>
    public class OfficeTests
    {
        /// <summary>
        /// View names used both as click targets and as prefixes in the screen text, for the plain
        /// and the margin deal panels.
        /// </summary>
        const string Deal = "TraderInvestmentPanelView", Margin = "TraderInvestmentMarginalPanelView";

        /// <summary>Finishes the first world's tutorial, after which traders bring deals and visitors come.</summary>
        static void FinishTutorial(Game game)
        {
            // Each public field's static value is read as a tutorial step and marked finished, in
            // the order reflection returns them. Steps after the field whose name matches
            // Tutorial.FinishDialog stay unfinished.
            foreach (var field in typeof(Tutorial).GetFields())
            {
                // GetValue takes null because the fields are static. The cast throws if a field
                // does not hold a string.
                game.User.CheckFinishTutorial((string)field.GetValue(null));
                if (field.Name == Tutorial.FinishDialog) break;
            }
        }

        /// <summary>The first hire is always the same trader, seated at spot 1.</summary>
        static UserTrader HireFirst(Game game)
        {
            // HireTrader writes to learning and token through ref; their values are ignored here.
            int learning = 0, token = 0;
            game.User.HireTrader("Coin", 0, ref learning, ref token);
            // The trader is read back from spot 1 rather than taken from the hire's return value,
            // so callers depend on the first hire landing there.
            return game.User.GetUserTraderBySpot(1);
        }

        /// <summary>Runs the office until a trader waits with a coin deal in that state; gem deals are turned down,
        /// and the first trader is woken when a minute without a buy puts it to sleep.</summary>
        static UserTraderInvestment WaitForDeal(Game game, string action)
        {
            var u = game.User;
            // The loop runs at most 300 times and the increment waits one second, including after
            // each continue. That gives about 300 simulated seconds before the throw below.
            for (int i = 0; i < 300; i++, game.Wait(1))
            {
                // A sleeping trader at spot 1 would stop the deal flow, so it is woken by clicking
                // its button.
                if (u.GetUserTraderBySpot(1)?.ActionType == "IdleSleep") game.Click("TraderButtonView1", "OnTraderButtonClick");
                // Any action other than "BuyRecommend" reads the sell slot.
                var deal = action == "BuyRecommend" ? u.UserData.BuyRecommendInvestment : u.UserData.SellRecommendInvestment;
                // An empty slot, or a deal in another state, keeps the loop waiting.
                if (deal == null || deal.ActionType != action) continue;
                if (deal.TraderInvestment.CurrencyType == "Coin") return deal;
                // Gem deals are rejected so the trader can bring another, and the loop goes on
                // waiting for a coin deal.
                u.RejectBuyTraderInvestment(deal);
            }
            throw new Exception("no trader came with a deal");
        }

        [Fact]
        public void TapsEarnCoinsAndPopGemsTokensAndLearning()
        {
            using (var game = new Game())
            {
                var u = game.User;
                // These are baselines taken before any tap.
                long coins = u.GetCurrentCoin(), gems = u.UserData.UserGem;
                for (int i = 0; i < 20; i++) game.Click("HUDView", "OnTapButtonClick");
                Assert.True(u.UserPlayer.PopEarnCoin > 0);
                // Each tap pays exactly PopEarnCoin. For example, with 5 per tap, the 20 taps must
                // add 100 coins.
                Assert.Equal(coins + 20 * u.UserPlayer.PopEarnCoin, u.GetCurrentCoin());
                // The first tap pops a gem and a token; learning pops every 10 to 20 taps.
                Assert.Equal((gems + 1, 1L), (u.UserData.UserGem, u.UserData.UserToken));
                Assert.True(u.GetCurrentLearning() > 0);
                // The pause gives the HUD time to redraw the new gem count before the screen is
                // read.
                game.Wait(0.3f);
                Assert.Contains("GemText \"" + u.UserData.UserGem + "\"", game.Screen());
            }
        }

        [Fact]
        public void TapsFeedTheInvestorsTapEvent()
        {
            using (var game = new Game())
            {
                FinishTutorial(game);
                // After the tutorial, two seconds is enough for an investor to arrive and become
                // Active.
                game.Wait(2);
                var investor = game.User.CurrentUserInvestor.UserInvestor;
                Assert.Equal("Active", investor.ActionType);
                for (int i = 0; i < 10; i++) game.Click("HUDView", "OnTapButtonClick");
                // The investor's amount must equal the coins tapped since it arrived, which
                // assumes it started at zero.
                Assert.Equal(10 * game.User.UserPlayer.PopEarnCoin, investor.Amount);
                game.Wait(0.3f);
                Assert.Contains("InvestorText \"" + investor.Amount + "/" + investor.RequireAmount + "\"", game.Screen());
                game.Click("HUDView", "OnInvestorGiveUpButtonClick");
                Assert.Equal("Complete", investor.ActionType);
            }
        }

        [Fact]
        public void HoldingTheOfficeTapsAtTheHoldSkillsRate()
        {
            using (var game = new Game())
            {
                var u = game.User;
                var hold = u.GetUserSkill(111);
                // The 100 learning pays for the skill's upgrade before it is activated.
                u.EarnLearning(100);
                u.UpgradeUserSkill(hold);
                u.ActivePlayerSkill(hold);
                // A single tap before the baseline keeps that tap's coins out of the held total,
                // and PopEarnCoin is read after it.
                game.Click("HUDView", "OnTapButtonClick");
                long coins = u.GetCurrentCoin(), perTap = u.UserPlayer.PopEarnCoin;
                game.Click("HUDView", "OnTapButtonDown");
                // Holding five seconds past the skill's duration checks that taps stop when the
                // skill ends.
                game.Wait(hold.CurrentSkillUpgrade.Duration + 5);
                game.Click("HUDView", "OnTapButtonUp");
                // Amount taps a second while the skill runs, and none after.
                long max = (long)(hold.CurrentSkillUpgrade.Duration * hold.CurrentSkillUpgrade.Amount) * perTap;
                // Half of the maximum is accepted as a lower bound. For example, a duration of 10,
                // an amount of 3 and 4 coins per tap give a max of 120, so anything from 60 to 120
                // passes. The cast truncates the product before it is multiplied by perTap.
                Assert.InRange(u.GetCurrentCoin() - coins, max / 2, max);
            }
        }

        [Fact]
        public void HireTradersForCoinsAndGems()
        {
            using (var game = new Game())
            {
                var u = game.User;
                // The gem baseline is taken before the 300 gems are added, so the gem hire below
                // must cost exactly those 300. The coin figure is what should remain after one
                // coin hire.
                long gems = u.UserData.UserGem, coins = u.GetCurrentCoin() - u.GetCurrentTraderGetchaConfig().TraderGetchaCoin;
                u.EarnGem(300);
                game.Click("MenuButtonView", "OnTraderMenuButtonClick");
                game.Click("TraderMenuPanelView", "OnHireButtonClick");
                game.Click("EarnTraderPanelView", "OnCoinButtonClick");
                Assert.Equal((coins, 1), (u.GetCurrentCoin(), u.OwnedTraderCount));
                Assert.Contains("EarnTraderOverlayView/TraderNameText \"" + u.GetTranslatedNewMessage(u.OwnedUserTraderList[0].Trader.Name) + "\"", game.Screen());
                // The overlay has to be closed before the second hire button can be clicked.
                game.Click("EarnTraderOverlayView", "OnBtnOKClick");
                game.Click("EarnTraderPanelView", "OnGemButtonClick");
                Assert.Equal((gems, 2), (u.UserData.UserGem, u.OwnedTraderCount));
                Assert.Contains("TraderCountText \"" + u.OwnedTraderCount + "/", game.Screen());
            }
        }

        [Fact]
        public void HireWithoutEnoughCurrencyGrantsNothing()
        {
            using (var game = new Game())
            {
                var u = game.User;
                // This leaves exactly one coin below the hire price. For example, 1000 coins and a
                // price of 300 means spending 701, which leaves 299.
                u.SpendCoin(u.GetCurrentCoin() - u.GetCurrentTraderGetchaConfig().TraderGetchaCoin + 1);
                long coins = u.GetCurrentCoin(), gems = u.UserData.UserGem;
                game.Click("MenuButtonView", "OnTraderMenuButtonClick");
                game.Click("TraderMenuPanelView", "OnHireButtonClick");
                game.Click("EarnTraderPanelView", "OnCoinButtonClick");
                Assert.Equal((coins, gems, 0), (u.GetCurrentCoin(), u.UserData.UserGem, u.OwnedTraderCount));
                Assert.DoesNotContain("EarnTraderOverlayView", game.Screen());
            }
        }

        [Fact]
        public void LevelUpFromTheTradersRowCostsTheConfiguredPriceUpToMaxLevel()
        {
            using (var game = new Game())
            {
                var u = game.User;
                var trader = HireFirst(game);
                // cost(n) is the configured price of reaching level n at this trader's rank.
                Func<int, long> cost = level => u.GetTraderUpgrade(trader.Trader.TraderRank, level).UpgradeCurrencyCost;
                game.Click("MenuButtonView", "OnTraderMenuButtonClick");
                // This leaves the user one coin short of the level-2 price, so the click must
                // change nothing.
                u.SpendCoin(u.GetCurrentCoin() - cost(2) + 1);
                game.Click("TraderElementView1", "OnUpgradeButtonClick");
                Assert.Equal((1, cost(2) - 1), (trader.Level, u.GetCurrentCoin()));
                u.EarnCoin(100000);
                long coins = u.GetCurrentCoin();
                game.Click("TraderElementView1", "OnUpgradeButtonClick");
                Assert.Equal((2, coins - cost(2)), (trader.Level, u.GetCurrentCoin()));
                Assert.Contains("TraderElementView1/TraderLevelText \"<color=white>LV</color> 2\"", game.Screen());
                // These clicks raise the trader from level 2 up to MaxLevel.
                for (int i = 2; i < trader.Trader.MaxLevel; i++) game.Click("TraderElementView1", "OnUpgradeButtonClick");
                // At the top level there is no next upgrade to pay for.
                u.UpgradeUserTrader(trader, 1);
                Assert.Equal(trader.Trader.MaxLevel, trader.Level);
                // The total spent is cost(2) through cost(MaxLevel). For example, with a MaxLevel
                // of 5, Range(2, 4) covers 2, 3, 4 and 5. The direct call at the top level must
                // have added nothing.
                Assert.Equal(coins - Enumerable.Range(2, trader.Level - 1).Sum(cost), u.GetCurrentCoin());
                Assert.Contains("TraderElementView1/MaxContainer", game.Screen());
                Assert.DoesNotContain("TraderElementView1/UpgradeButton", game.Screen());
            }
        }

        [Fact]
        public void DismissSwitchAndSeatTraders()
        {
            using (var game = new Game())
            {
                var u = game.User;
                var first = HireFirst(game);
                int learning = 0, token = 0;
                u.EarnGem(300);
                // The second hire uses the 300 gems just earned. Only its TraderId is kept, for
                // comparing after the restart.
                int second = u.HireTrader("Gem", 300, ref learning, ref token).TraderId;
                game.Click("MenuButtonView", "OnTraderMenuButtonClick");
                game.Click("TraderElementView1", "OnTraderButtonClick");
                game.Click("TraderDetailPanelView", "OnDismissButtonClick");
                // A UserTraderId of 0 marks spot 1 as empty.
                Assert.Equal(0, u.GetUserTraderSpot(1).UserTraderId);
                Assert.DoesNotContain(first, u.AllActiveUserTraderList);
                // Switching seats the trader on vacation and sends the seated one away.
                game.Click("TraderElementView2", "OnSwitchButtonClick");
                game.Click("SwitchTraderMenuPanelView", "OnConfirmButtonClick");
                Assert.Same(first, u.GetUserTraderBySpot(2));
                // Switching at spot 1 seats the second trader there.
                game.Click("TraderElementView1", "OnSwitchButtonClick");
                game.Click("SwitchTraderMenuPanelView", "OnConfirmButtonClick");
                Assert.Contains("TraderElementView1/TraderNameText \"" + u.GetTranslatedNewMessage(u.GetTrader(second).Name) + "\"", game.Screen());
                // The restart reloads the game, and both seats must persist.
                game.Restart();
                Assert.Equal((second, first.TraderId), (game.User.GetUserTraderBySpot(1).TraderId, game.User.GetUserTraderBySpot(2).TraderId));
            }
        }

        [Fact]
        public void ContinuedGameKeepsTheSeatedTraderAtWorkAndTheStartedQuest()
        {
            using (var game = new Game())
            {
                HireFirst(game);
                // The quest that has started is recorded before the restart.
                int quest = game.User.GetCurrentQuest().QuestId;
                game.Wait(30);
                game.Restart();
                var u = game.User;
                long coins = u.GetCurrentCoin();
                game.Wait(10);
                // The trader at spot 1 must still earn during ten seconds after the reload.
                Assert.True(u.GetCurrentCoin() > coins);
                game.Click("MenuButtonView", "OnTraderMenuButtonClick");
                game.Click("TraderElementView1", "OnUpgradeButtonClick");
                // Upgrading from the row works after the reload and raises the trader from 1 to 2.
                Assert.Equal(2, u.GetUserTraderBySpot(1).Level);
                Assert.Equal(quest, u.GetCurrentQuest(false)?.QuestId);
            }
        }

        [Fact]
        public void SleepingTraderEarnsNothingUntilWokenByItsButtonOrATap()
        {
            using (var game = new Game())
            {
                var u = game.User;
                var trader = HireFirst(game);
                // Waiting twenty seconds past the sleep cooldown puts the trader to sleep. Two
                // earning periods are long enough for at least one payout to fall inside a waking
                // stretch.
                int sleep = u.GetCurrentTraderConfig().TraderSleepCooldownTime + 20, period = 2 * trader.Trader.EarnCoinPeriod;
                game.Wait(sleep);
                Assert.Equal("IdleSleep", trader.ActionType);
                Assert.Contains("TraderButtonView1", game.Screen());
                long coins = u.GetCurrentCoin();
                game.Wait(period);
                // No coins arrive while the trader sleeps.
                Assert.Equal(coins, u.GetCurrentCoin());
                game.Click("TraderButtonView1", "OnTraderButtonClick");
                game.Wait(period);
                Assert.True(u.GetCurrentCoin() > coins);
                Assert.DoesNotContain("TraderButtonView1", game.Screen());
                // The trader falls asleep again, this time to be woken by a tap instead of its
                // button.
                game.Wait(sleep);
                Assert.Equal("IdleSleep", trader.ActionType);
                game.Click("HUDView", "OnTapButtonClick");
                game.Wait(1.5f);
                Assert.NotEqual("IdleSleep", trader.ActionType);
            }
        }

        [Fact]
        public void TraderBringsADealThatIsBoughtSharedAndSold()
        {
            using (var game = new Game())
            {
                var u = game.User;
                FinishTutorial(game);
                var trader = HireFirst(game);
                var deal = WaitForDeal(game, "BuyRecommend");
                game.Click("CharacterListView", "OnBuyRecommendClick");
                // The buy button shows the shortened total price.
                Assert.Contains(Deal + "/BuyButtonText \"" + Converters.ShortenNumberText(deal.TotalBuyPrice) + "\"", game.Screen());
                long coins = u.GetCurrentCoin() - deal.TotalBuyPrice;
                game.Click(Deal, "OnBuyButtonClick");
                // Buying deducts exactly TotalBuyPrice and moves the deal to Holding.
                Assert.Equal((coins, "Holding"), (u.GetCurrentCoin(), deal.ActionType));
                // The returned deal is not used. The test relies on the same object moving into
                // the sell state.
                WaitForDeal(game, "SellRecommend");
                game.Click("CharacterListView", "OnSellRecommendClick");
                var shared = new StringWriter();
                // Sharing writes its message to the error stream, so the stream is redirected to a
                // StringWriter for the click and then put back.
                var stderr = Console.Error;
                Console.SetError(shared);
                game.Click(Deal, "OnShareButtonClick");
                Console.SetError(stderr);
                // The message names the trader and the profit, TotalSellPrice minus TotalBuyPrice,
                // shortened.
                Assert.Contains("Bravo " + u.GetTranslatedNewMessage(trader.Trader.Name) + " just made me $" + Converters.ShortenNumberText(deal.TotalSellPrice - deal.TotalBuyPrice), shared.ToString());
                Assert.Contains(AppsFlyerService.IXNETECTrackingLinkURL, shared.ToString());
                // Selling pays TotalSellPrice and clears the deal's state to None.
                coins = u.GetCurrentCoin() + deal.TotalSellPrice;
                game.Click(Deal, "OnSellButtonClick");
                Assert.Equal((coins, "None"), (u.GetCurrentCoin(), deal.ActionType));
            }
        }

        [Fact]
        public void RejectedOrUnansweredDealCostsNothingAndKeepsTheTraderSeated()
        {
            using (var game = new Game())
            {
                var u = game.User;
                FinishTutorial(game);
                var trader = HireFirst(game);
                var deal = WaitForDeal(game, "BuyRecommend");
                long coins = u.GetCurrentCoin();
                game.Click("MenuButtonView", "OnTraderMenuButtonClick");
                game.Click("TraderElementView1", "OnTraderButtonClick");
                // Dismissing while a deal is pending must leave the same trader in spot 1.
                game.Click("TraderDetailPanelView", "OnDismissButtonClick");
                Assert.Same(trader, u.GetUserTraderBySpot(1));
                game.Click("TraderDetailPanelView", "OnCloseButtonClick");
                game.Click("CharacterListView", "OnBuyRecommendClick");
                game.Click(Deal, "OnRejectButtonClick");
                // Rejecting costs nothing, clears the deal, and sends the trader back.
                Assert.Equal((coins, "None", "BuyReturn"), (u.GetCurrentCoin(), deal.ActionType, trader.ActionType));
                deal = WaitForDeal(game, "BuyRecommend");
                // A second deal left unanswered for two seconds past RemainTime ends as None.
                game.Wait(deal.RemainTime + 2);
                Assert.Equal("None", deal.ActionType);
            }
        }

        [Fact]
        public void SalesPayTheSalePriceAndALossCanBeRecoveredWithGems()
        {
            using (var game = new Game())
            {
                var u = game.User;
                FinishTutorial(game);
                // Past the first sales, which always make a profit.
                u.UpdateAchievementAmount("TraderSellStock", u.InitialConfig.InitialTraderInvestmentProfitCount + 1);
                HireFirst(game);
                // The first lost deal is sold normally, and the second one is used for recovery.
                bool soldALoss = false;
                for (int i = 0; i < 30; i++)
                {
                    var deal = WaitForDeal(game, "BuyRecommend");
                    game.Click("CharacterListView", "OnBuyRecommendClick");
                    game.Click(Deal, "OnBuyButtonClick");
                    WaitForDeal(game, "SellRecommend");
                    game.Click("CharacterListView", "OnSellRecommendClick");
                    bool lost = deal.TotalSellPrice < deal.TotalBuyPrice;
                    // The recover button appears only when the sale would lose money.
                    Assert.Equal(lost, game.Screen().Contains(Deal + "/RecoverButton"));
                    long coins = u.GetCurrentCoin();
                    if (!lost || !soldALoss)
                    {
                        game.Click(Deal, "OnSellButtonClick");
                        Assert.Equal(coins + deal.TotalSellPrice, u.GetCurrentCoin());
                        soldALoss |= lost;
                        continue;
                    }
                    // Recovering refunds the stake for gems, and needs them.
                    int price = deal.TraderInvestmentConfig.RecoverGem;
                    // This leaves one gem below the recovery price.
                    u.SpendGem(u.UserData.UserGem - price + 1);
                    game.Click(Deal, "OnRecoverButtonClick");
                    // With too few gems, recovering changes nothing and the deal stays up for
                    // sale.
                    Assert.Equal((coins, price - 1L, "SellRecommend"), (u.GetCurrentCoin(), u.UserData.UserGem, deal.ActionType));
                    u.EarnGem(1);
                    game.Click(Deal, "OnRecoverButtonClick");
                    // With exactly the price in gems, recovering refunds TotalBuyPrice, spends
                    // every gem, and closes the deal.
                    Assert.Equal((coins + deal.TotalBuyPrice, 0L, "None"), (u.GetCurrentCoin(), u.UserData.UserGem, deal.ActionType));
                    return;
                }
                // The test fails if thirty deals pass without two losses.
                Assert.Fail("too few deals were lost");
            }
        }

        [Fact]
        public void MarginTradeAsksOnceThenRepaysTheDebitFromTheSale()
        {
            using (var game = new Game())
            {
                var u = game.User;
                FinishTutorial(game);
                // The key pays for unlocking the second world map.
                u.EarnKey(1);
                // Japan comes with a trader who borrows for his deals.
                u.UnlockWorldMap(u.GetUserWorldMap(2));
                var deal = WaitForDeal(game, "BuyRecommend");
                Assert.Equal(TraderInvestmentType.Marginal, deal.InvestmentType);
                game.Click("CharacterListView", "OnBuyRecommendClick");
                // The panel component is fetched so that its alert object can be inspected.
                var panel = Engine.Find(Margin).GetComponent<TraderInvestmentMarginalPanelView>();
                game.Click(Margin, "OnMarginalBuyClick");
                // The first margin buy only shows the alert and buys nothing.
                Assert.Equal((true, "BuyRecommend"), (panel.PanelAlert.activeSelf, deal.ActionType));
                // This sets the toggle's isOn property to true through its setter.
                game.Click("ToggleDontShowAgain", "set_isOn", "True");
                long coins = u.GetCurrentCoin() - deal.TotalBuyPrice;
                // Confirming the alert buys the deal and records the choice not to show the alert
                // again.
                game.Click(Margin, "OnAlertOkClick");
                Assert.Equal((coins, true), (u.GetCurrentCoin(), u.IsDontShowMarginalAlert()));
                WaitForDeal(game, "SellRecommend");
                game.Click("CharacterListView", "OnSellRecommendClick");
                // The sale pays TotalSellPrice minus the debit. For example, a sale of 500 with a
                // debit of 200 adds 300 coins.
                coins = u.GetCurrentCoin() + deal.TotalSellPrice - (long)deal.Debit;
                game.Click(Margin, "OnSellButtonClick");
                Assert.Equal(coins, u.GetCurrentCoin());
            }
        }
    }
}
