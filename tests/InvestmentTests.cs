/*
 * Drives a fresh Game through named button clicks and direct UserService calls, then asserts
 * coins, gems, tokens, learning, lots, states and view texts for player investments, index company
 * bets and lending. Market and InWorld open the screen a test needs, while Bet, BetUntil, Lend and
 * Away are shared steps that also assert the states on the way. Each test owns its Game in a using
 * block, so its save folder is removed on Dispose, and the assembly turns off parallel runs
 * because the engine and service registry are static. Amounts come from game data, so many asserts
 * recompute expected values from the same fields the game uses.
 */
using System;
using Melsatra;
using IXNETEC.Business;
using IXNETEC.Managers;
using IXNETEC.Views;
using UnityEngine;
using Xunit;
using static IXNETEC.Business.UserLendRecord;

namespace IXNETEC.Tests
{
    /// <summary>Player investments, index companies and lending.</summary>
    public class InvestmentTests
    {
        /// <summary>
        /// Finds a scene object by name through Engine.Find and returns its component of type T, so
        /// asserts can read a view's buttons and texts.
        /// </summary>
        private static T View<T>(string name) where T : Component => Engine.Find(name).GetComponent<T>();

        /// <summary>
        /// Earns one key and unlocks the given world map, then has the ViewManager change world map
        /// before clicking the menu button; tests use map 3 for index companies and map 5 for
        /// lending.
        /// </summary>
        private static Game InWorld(int worldMapId, string menuButton)
        {
            var game = new Game();
            game.User.EarnKey(1);
            game.User.UnlockWorldMap(game.User.GetUserWorldMap(worldMapId));
            SC.Resolve<ViewManager>().ChangeWorldMap();
            game.Click("MenuButtonView", menuButton);
            return game;
        }

        /// <summary>
        /// Opens the player investment menu and then its buy panel, whose rows are named
        /// BuyPlayerInvestmentElementView plus the investment id.
        /// </summary>
        private static Game Market()
        {
            var game = new Game();
            game.Click("MenuButtonView", "OnPlayerInvestmentMenuButtonClick");
            game.Click("PlayerInvestmentMenuPanelView", "OnBuyButtonClick");
            return game;
        }

        /// <summary>
        /// The first click comes with only the starting coins, so it must change nothing; the
        /// second comes after 5000 more coins.
        /// </summary>
        [Fact]
        public void UnlockInvestmentNeedsItsPrice()
        {
            using (var game = Market())
            {
                var investment = game.User.GetUserPlayerInvestment(203);
                game.Click("BuyPlayerInvestmentElementView203", "OnUnlockButtonClick");
                Assert.False(investment.Unlocked);
                // The coins are unchanged, which shows the failed unlock took nothing.
                Assert.Equal(1000, game.User.GetCurrentCoin());

                game.User.EarnCoin(5000);
                game.Click("BuyPlayerInvestmentElementView203", "OnUnlockButtonClick");
                Assert.True(investment.Unlocked);
                // The game started with 1000 coins, earned 5000 and has 1000 left, so the unlock
                // took 5000.
                Assert.Equal(1000, game.User.GetCurrentCoin());
                var row = View<BuyPlayerInvestmentElementView>("BuyPlayerInvestmentElementView203");
                // Once unlocked, the row hides its unlock button and shows its buy button.
                Assert.True(row.BuyButton.gameObject.activeSelf);
                Assert.False(row.UnlockButton.gameObject.activeSelf);
            }
        }

        [Fact]
        public void BuyMaxUpToTheCapAndOneLotFromTheDetail()
        {
            using (var game = Market())
            {
                var investment = game.User.GetUserPlayerInvestment(201);
                // A lot is 10 shares, so one lot costs ten times the share price, truncated to
                // whole coins.
                long price = (long)investment.CurrentPrice * 10;
                // Buy max takes as many whole lots as the 1000 coins cover; at a share price of 30
                // a lot costs 300, so 3 lots are bought and 100 coins remain.
                int lots = (int)(1000 / price);
                game.Click("BuyPlayerInvestmentElementView201", "OnBuyButtonClick");
                Assert.Equal(lots, investment.LotCount);
                Assert.Equal(1000 - lots * price, game.User.GetCurrentCoin());
                // The row counts shares, not lots, so it shows ten times the lot count.
                Assert.Equal((lots * 10).ToString(), View<BuyPlayerInvestmentElementView>("BuyPlayerInvestmentElementView201").ShareCountText.text);

                // The detail buys one lot, and only when the coins cover it.
                game.Click("BuyPlayerInvestmentElementView201", "OnInvestmentButtonClick");
                // The coins left after buy max are below one lot by construction of the floor
                // division, so this detail buy must fail.
                game.Click("PlayerInvestmentPanelView", "OnBuyButtonClick");
                Assert.Equal(lots, investment.LotCount);
                game.User.EarnCoin(100000);
                game.Click("PlayerInvestmentPanelView", "OnBuyButtonClick");
                // With 100000 more coins, the same click adds exactly one lot.
                Assert.Equal(lots + 1, investment.LotCount);
                Assert.Equal(((lots + 1) * 10).ToString(), View<PlayerInvestmentPanelView>("PlayerInvestmentPanelView").ShareCountText.text);

                // Buy max stops at the cap of 20 lots.
                long coins = game.User.GetCurrentCoin();
                // The first buy max fills up to 20 lots and the second, at the cap, must buy
                // nothing.
                game.Click("BuyPlayerInvestmentElementView201", "OnBuyButtonClick");
                game.Click("BuyPlayerInvestmentElementView201", "OnBuyButtonClick");
                Assert.Equal(20, investment.LotCount);
                // After the detail buy the holding was lots + 1, so reaching 20 costs 19 - lots
                // more lots.
                Assert.Equal(coins - (19 - lots) * price, game.User.GetCurrentCoin());
                // Every lot was bought at the same price, so the average buy price equals the
                // current price.
                Assert.Equal(investment.CurrentPrice, investment.BuyPrice);
            }
        }

        [Fact]
        public void SellPaysTheMovedPrice()
        {
            using (var game = Market())
            {
                var investment = game.User.GetUserPlayerInvestment(201);
                float bought = investment.CurrentPrice;
                game.Click("BuyPlayerInvestmentElementView201", "OnBuyButtonClick");
                int lots = investment.LotCount;
                // Closing the buy panel shows the holdings list, where the row for 201 appears
                // because lots are held.
                game.Click("BuyPlayerInvestmentPanelView", "OnCloseButtonClick");
                Assert.True(Engine.Find("PlayerInvestmentElementView201").activeSelf);
                // The price has not moved since the purchase, so the change is +0%.
                Assert.Equal("<color=green>(+0%)</color>", View<PlayerInvestmentElementView>("PlayerInvestmentElementView201").PercentageText.text);
                // Runs frames one second past the next refresh; the assert that follows expects
                // that refresh to have moved the bought price into ChartPrice4.
                game.Wait(investment.RemainRefreshTime + 1);
                Assert.Equal(bought, investment.ChartPrice4);
                float price = investment.CurrentPrice;

                // The holdings list values the lots at the new price.
                Assert.Equal(Converters.ShortenNumberText((long)(price * 10 * lots)), View<PlayerInvestmentMenuPanelView>("PlayerInvestmentMenuPanelView").TotalValueText.text);

                // One lot from the detail, then the rest from the row.
                long coins = game.User.GetCurrentCoin();
                game.Click("PlayerInvestmentElementView201", "OnInvestmentButtonClick");
                game.Click("PlayerInvestmentPanelView", "OnSellButtonClick");
                Assert.Equal(lots - 1, investment.LotCount);
                game.Click("PlayerInvestmentElementView201", "OnSellButtonClick");
                Assert.Equal(0, investment.LotCount);
                // Both sales together pay the full holding at the new price.
                Assert.Equal(coins + (long)(price * 10 * lots), game.User.GetCurrentCoin());
                // With no lots left, the row leaves the holdings list and the total drops to "0".
                Assert.False(Engine.Find("PlayerInvestmentElementView201").activeSelf);
                Assert.Equal("0", View<PlayerInvestmentMenuPanelView>("PlayerInvestmentMenuPanelView").TotalValueText.text);
            }
        }

        [Fact]
        public void RowChartsHoldTheLastFivePrices()
        {
            using (var game = Market())
            {
                var investment = game.User.GetUserPlayerInvestment(201);
                game.Click("BuyPlayerInvestmentElementView201", "OnBuyButtonClick");
                float price = investment.CurrentPrice;
                while (investment.CurrentPrice == price) game.User.RefreshPlayerInvestmentPrice(investment);
                var prices = (investment.ChartPrice1, investment.ChartPrice2, investment.ChartPrice3, investment.ChartPrice4, investment.CurrentPrice);
                foreach (var row in new[] { "BuyPlayerInvestmentElementView201", "PlayerInvestmentElementView201" })
                {
                    // Both the buy row and the holdings row have a child named Chart, and each
                    // must plot ChartPrice1 to ChartPrice4 and then the current price as points 1
                    // to 5.
                    var data = Engine.Find(row + "/Chart").GetComponent<Chart>().Data;
                    Assert.Equal(prices, (data.point1, data.point2, data.point3, data.point4, data.point5));
                }
            }
        }

        [Fact]
        public void PricesMoveOnTheirGridWithinBounds()
        {
            using (var game = new Game())
            {
                foreach (int id in new[] { 201, 202, 211 })
                {
                    var investment = game.User.GetUserPlayerInvestment(id);
                    var config = investment.PlayerInvestment;
                    // Fifty refreshes per investment check each rule on every step, not just once.
                    for (int i = 0; i < 50; i++)
                    {
                        float previous = investment.CurrentPrice;
                        game.User.RefreshPlayerInvestmentPrice(investment);
                        float price = investment.CurrentPrice;
                        // Each refresh moves the previous price into ChartPrice4.
                        Assert.Equal(previous, investment.ChartPrice4);
                        Assert.InRange(price, config.MinPrice, config.MaxPrice);
                        // A step is at most three price units; with a unit of 0.5 and a previous
                        // price of 12, the new price must lie between 10.5 and 13.5.
                        Assert.True(Math.Abs(price - previous) <= 3 * config.ChangePriceUnit);
                        // Prices stay on the grid MinPrice + k × ChangePriceUnit; with a minimum
                        // of 10 and a unit of 0.5, 12.5 is allowed and 12.3 is not.
                        Assert.Equal(0, (price - config.MinPrice) % config.ChangePriceUnit);
                    }
                }
            }
        }

        [Fact]
        public void BuyPriceIsTheLotWeightedAverage()
        {
            using (var game = new Game())
            {
                game.User.EarnCoin(100000);
                var investment = game.User.GetUserPlayerInvestment(202);
                game.User.UnlockPlayerInvestment(investment);
                float first = investment.CurrentPrice;
                // Two lots are bought at the first price and three at the first different price.
                game.User.BuyPlayerInvestment(investment, 2);
                while (investment.CurrentPrice == first) game.User.RefreshPlayerInvestmentPrice(investment);
                float second = investment.CurrentPrice;
                game.User.BuyPlayerInvestment(investment, 3);
                // Example: 2 lots at 10 and 3 at 15 give (20 + 45) / 5 = 13, compared to three
                // decimals.
                Assert.Equal((2 * first + 3 * second) / 5, investment.BuyPrice, 3);
            }
        }

        [Fact]
        public void UnlockIndexCompanyNeedsItsPrice()
        {
            // Index companies are shown on world map 3.
            using (var game = InWorld(3, "OnIndexChartMenuButtonClick"))
            {
                var company = game.User.GetUserIndexCompany(2);
                game.Click("IndexChartElementView2", "OnUnlockButtonClick");
                Assert.False(company.IsUnlocked);

                game.User.EarnCoin(50000);
                game.Click("IndexChartElementView2", "OnUnlockButtonClick");
                Assert.True(company.IsUnlocked);
                // The test expects the unlock to use up every coin held, leaving 0.
                Assert.Equal(0, game.User.GetCurrentCoin());
                // A newly unlocked company starts Idle, with its buy-high button shown.
                Assert.Equal("Idle", company.State);
                Assert.True(View<IndexChartElementView>("IndexChartElementView2").BuyHighButton.gameObject.activeSelf);
            }
        }

        /// <summary>Bets on company 1 and waits for the result.</summary>
        private static void Bet(Game game, UserIndexCompany company, bool high, int lots)
        {
            // Each click buys one more lot on the chosen side of the company 1 row.
            for (int i = 0; i < lots; i++) game.Click("IndexChartElementView1", high ? "OnBuyHighButtonClick" : "OnBuyLowButtonClick");
            // Bets stay on one side.
            game.Click("IndexChartElementView1", high ? "OnBuyLowButtonClick" : "OnBuyHighButtonClick");
            Assert.Equal(lots, company.OwnedLots);
            Assert.Equal(high ? "High" : "Low", company.OwnedLotType);
            // Waits 91 seconds of frames, after which the bet must have a result ready to claim.
            game.Wait(3 * 30 + 1);
            Assert.Equal("CanClaim", company.State);
        }

        [Fact]
        public void IndexBetDuringTheTutorialWinsAndPaysStakeProfitAndBonus()
        {
            using (var game = InWorld(3, "OnIndexChartMenuButtonClick"))
            {
                game.User.EarnCoin(100000);
                var company = game.User.GetUserIndexCompany(1);
                var offer = company.CurrentIndexRecommendation;
                // Each lot stakes 5% of the trading price, truncated; at a trading price of 1000
                // that is 50 per lot.
                long stake = (long)(offer.IndexTradingPrice * 0.05f);
                Bet(game, company, true, 2);
                // A tutorial bet on high must end at or above the target, that is, win.
                Assert.True(company.ResultIndexPrice >= offer.TargetIndexPrice);

                long coins = game.User.GetCurrentCoin();
                long tokens = game.User.UserData.UserToken;
                // The profit is the price move × 2 lots × 5%; a move from 1000 to 1100 gives 100 ×
                // 2 × 0.05 = 10.
                long profit = (long)(Math.Abs(offer.IndexTradingPrice - company.ResultIndexPrice) * 2 * 0.05f);
                // A coin bonus is the staked coins times HighBonus, for example 100 × 0.1 = 10; a
                // token bonus adds nothing here and is checked on tokens below.
                long bonus = offer.BonusCurrencyType == "Coin" ? (long)(2 * stake * offer.HighBonus) : 0;
                game.Click("IndexChartElementView1", "OnResultButtonClick");
                // The claim panel shows stake, profit and bonus together, 100 + 10 + 10 = 110 in
                // the example, before anything is paid.
                Assert.Equal(Converters.ShortenNumberText(2 * stake + profit + bonus), View<IndexForcastPanelView>("IndexForcastPanelView").ClaimCoinText.text);
                game.Click("IndexForcastPanelView", "OnClaimButtonClick");
                Assert.Equal(coins + 2 * stake + profit + bonus, game.User.GetCurrentCoin());
                Assert.Equal(tokens + (offer.BonusCurrencyType == "Token" ? (long)offer.WinBonus : 0), game.User.UserData.UserToken);
                // After a claim the company cools down and holds no lots.
                Assert.Equal("Cooldown", company.State);
                Assert.Equal(0, company.OwnedLots);
            }
        }

        /// <summary>
        /// Bets on company 1 on the side the index must move for (to lose) or must not move
        /// against (to win), claiming and cooling down, until a bet ends so; opens that result.
        /// </summary>
        private static void BetUntil(Game game, UserIndexCompany company, bool win)
        {
            // Ends that tutorial step first; the tutorial test above expects its bet to win, while
            // these rounds need the outcome to follow the price.
            game.User.CheckFinishTutorial("SpookyIndexResultReadyButton");
            for (int round = 0; ; round++)
            {
                // A bet's outcome depends on the price, so up to 15 rounds are tried before the
                // test fails.
                Assert.True(round < 15, "no bet ended so");
                var offer = company.CurrentIndexRecommendation;
                // Parsed as (target > trading) != win. With a target of 1100 over a trading price
                // of 1000, a win bets low (won while the index stays under 1100) and a loss bets
                // high (won only if it reaches 1100).
                bool high = offer.TargetIndexPrice > offer.IndexTradingPrice != win;
                Bet(game, company, high, 1);
                // Works out the outcome from the bet's rule and checks that the game's IsWin
                // agrees.
                bool won = high ? company.ResultIndexPrice >= offer.TargetIndexPrice : company.ResultIndexPrice < offer.TargetIndexPrice;
                Assert.Equal(won, company.IsWin);
                game.Click("IndexChartElementView1", "OnResultButtonClick");
                // Returns with the wanted result panel open and unclaimed; any other result is
                // claimed, and the 61-second wait outlasts the cooldown so the next round starts
                // Idle.
                if (won == win) return;
                game.Click("IndexForcastPanelView", "OnClaimButtonClick");
                game.Wait(61);
                Assert.Equal("Idle", company.State);
            }
        }

        [Fact]
        public void LostIndexBetPaysNothingAndCooldownSkipCostsLearning()
        {
            using (var game = InWorld(3, "OnIndexChartMenuButtonClick"))
            {
                game.User.EarnCoin(1000000);
                var company = game.User.GetUserIndexCompany(1);
                BetUntil(game, company, false);
                long coins = game.User.GetCurrentCoin();
                // Claiming a lost bet must pay nothing.
                game.Click("IndexForcastPanelView", "OnClaimButtonClick");
                Assert.Equal(coins, game.User.GetCurrentCoin());

                // 60 s of cooldown cost one minute of learning (5); without it nothing changes.
                Assert.Equal("Cooldown", company.State);
                Assert.Equal(5, game.User.GetIndexChartRefreshLearningCost(company.CooldownRemainTime));
                // Sixty-one seconds reach into a second minute and cost 10, that is, 5 per minute
                // started.
                Assert.Equal(10, game.User.GetIndexChartRefreshLearningCost(61));
                // With all learning spent, the skip click must leave the company cooling down.
                game.User.SpendLearning(game.User.GetCurrentLearning());
                game.Click("IndexChartElementView1", "OnRefreshCooldownButtonClick");
                Assert.Equal("Cooldown", company.State);
                // Seven learning pay the cost of 5, so 2 remain, and the skip leaves the company
                // Idle with a new recommendation.
                game.User.EarnLearning(7);
                game.Click("IndexChartElementView1", "OnRefreshCooldownButtonClick");
                Assert.Equal("Idle", company.State);
                Assert.Equal(2, game.User.GetCurrentLearning());
                Assert.NotNull(company.CurrentIndexRecommendation);
            }
        }

        [Fact]
        public void LostIndexBetIsRecoveredForGems()
        {
            using (var game = InWorld(3, "OnIndexChartMenuButtonClick"))
            {
                game.User.EarnCoin(1000000);
                var company = game.User.GetUserIndexCompany(1);
                BetUntil(game, company, false);
                // Recovery is expected to give back the invested amount, so the target is the
                // current coins plus that amount.
                long coins = game.User.GetCurrentCoin() + game.User.GetInvestedAmount(company);
                // Short of the 10 gems, the currency store opens and the bet stays lost.
                game.User.SpendGem(game.User.UserData.UserGem - 9);
                game.Click("IndexForcastPanelView", "OnRecoverButtonClick");
                Assert.True(Engine.Find("CurrencyStorePanelView").activeSelf);
                Assert.Equal("CanClaim", company.State);
                game.User.EarnGem(1);
                // With exactly 10 gems the recovery pays back the bet and uses them all.
                game.Click("IndexForcastPanelView", "OnRecoverButtonClick");
                Assert.Equal((coins, 0L), (game.User.GetCurrentCoin(), game.User.UserData.UserGem));
                Assert.Equal("Cooldown", company.State);
            }
        }

        [Fact]
        public void ThreeIndexWinsPayTheTokenRewardOnce()
        {
            using (var game = InWorld(3, "OnIndexChartMenuButtonClick"))
            {
                game.User.EarnCoin(1000000);
                var company = game.User.GetUserIndexCompany(1);
                var menu = View<IndexChartMenuPanelView>("IndexChartMenuPanelView");
                for (int win = 0; win < 3; win++)
                {
                    // The token reward button stays hidden until the third win.
                    Assert.False(menu.TokenRewardButton.gameObject.activeSelf);
                    BetUntil(game, company, true);
                    game.Click("IndexForcastPanelView", "OnClaimButtonClick");
                    // Waits out the cooldown so the next BetUntil starts from Idle.
                    game.Wait(61);
                }
                Assert.Equal("3/3", menu.TokenRewardCountText.text);
                long tokens = game.User.UserData.UserToken;
                game.Click("IndexChartMenuPanelView", "OnTokenRewardButtonClick");
                // The second click checks that the reward pays only once: 5 tokens in all and the
                // count back at 0/3.
                game.Click("IndexChartMenuPanelView", "OnTokenRewardButtonClick");
                Assert.Equal(tokens + 5, game.User.UserData.UserToken);
                Assert.Equal("0/3", menu.TokenRewardCountText.text);
            }
        }

        [Fact]
        public void UnlockLenderClassNeedsItsPrice()
        {
            // The lending screens are on world map 5.
            using (var game = InWorld(5, "OnLoanMenuButtonClick"))
            {
                var record = game.User.GetUserLendRecord(2);
                game.Click("LendRecordElementView2", "OnBtnUnlockClick");
                Assert.Equal(LendRecordState.Lock, record.State);

                game.User.EarnCoin(20000);
                game.Click("LendRecordElementView2", "OnBtnUnlockClick");
                Assert.Equal(LendRecordState.WaitForAccept, record.State);
                // Starting from 1000 coins, earning 20000 and being left with 1000 means the
                // unlock took 20000; the class then offers a loan to accept.
                Assert.Equal(1000, game.User.GetCurrentCoin());
                Assert.True(View<LendRecordElementView>("LendRecordElementView2").BtnAccept.gameObject.activeSelf);
            }
        }

        [Fact]
        public void FirstLoanIsRepaidWithInterest()
        {
            using (var game = InWorld(5, "OnLoanMenuButtonClick"))
            {
                var record = game.User.GetUserLendRecord(1);
                Assert.Equal("100%", View<LendRecordElementView>("LendRecordElementView1").TextDefaultRate.text);
                game.Click("LendRecordElementView1", "OnBtnAcceptClick");
                game.Click("ConfirmLendPanelView", "OnBtnConfirmClick");
                Assert.Equal(LendRecordState.Collecting, record.State);
                // Accepting lends all 1000 coins.
                Assert.Equal(0, game.User.GetCurrentCoin());
                // The interest is TargetInterest percent of the 1000 lent; a TargetInterest of 12
                // gives 120.
                long interest = record.TargetInterest * 1000 / 100;
                Assert.Equal(interest, record.Interest);

                // After 20.5 seconds of frames this loan is expected to have ended.
                game.Wait(20.5f);
                Assert.Equal(LendRecordState.Result, record.State);
                long coins = game.User.GetCurrentCoin();
                game.Click("LoanElementView1", "OnBtnResultClick");
                // The result click pays back the 1000 lent plus the interest.
                Assert.Equal(coins + 1000 + interest, game.User.GetCurrentCoin());
                Assert.Equal("You earned " + interest + "!", View<LendResultPanelView>("LendResultPanelView").TextTitle.text);
                Assert.Equal(LendRecordState.WaitForNextLender, record.State);
                Assert.Equal(1, game.User.GetUserLender(record.LenderId).SuccessReturnCount);
            }
        }

        [Fact]
        public void ThreeRepaidLoansPayTheTokenRewardOnce()
        {
            using (var game = InWorld(5, "OnLoanMenuButtonClick"))
            {
                game.User.EarnCoin(1000000);
                var record = game.User.GetUserLendRecord(1);
                var menu = View<LoanMenuPanelView>("LoanMenuPanelView");
                // Each second this accepts any offer and opens any result, confirming the debt
                // panel when a loan defaulted, until the reward button appears after three repaid
                // loans; after 1500 seconds the test fails.
                for (int second = 0; !menu.TokenRewardButton.gameObject.activeSelf; second++)
                {
                    Assert.True(second < 1500, "three loans not repaid");
                    game.Wait(1);
                    if (record.State == LendRecordState.WaitForAccept)
                    {
                        game.Click("LendRecordElementView1", "OnBtnAcceptClick");
                        game.Click("ConfirmLendPanelView", "OnBtnConfirmClick");
                    }
                    else if (record.State == LendRecordState.Result)
                    {
                        game.Click("LoanElementView1", "OnBtnResultClick");
                        if (Engine.Find("ConfirmDebtPanelView").activeSelf) game.Click("ConfirmDebtPanelView", "OnBtnConfirmClick");
                    }
                }
                Assert.Equal("3/3", menu.TokenRewardCountText.text);
                long tokens = game.User.UserData.UserToken;
                game.Click("LoanMenuPanelView", "OnTokenRewardButtonClick");
                // The second click checks that the reward pays once: 5 tokens in all and the count
                // reset.
                game.Click("LoanMenuPanelView", "OnTokenRewardButtonClick");
                Assert.Equal(tokens + 5, game.User.UserData.UserToken);
                Assert.Equal("0/3", menu.TokenRewardCountText.text);
            }
        }

        /// <summary>Takes the offer of that lender class; returns the interest per payment.</summary>
        private static long Lend(Game game, UserLendRecord record)
        {
            game.Click("LendRecordElementView" + record.LenderClassType, "OnBtnAcceptClick");
            game.Click("ConfirmLendPanelView", "OnBtnConfirmClick");
            Assert.Equal(LendRecordState.Collecting, record.State);
            // Each loan repays in 2 to 6 periods, with a period reduce rate of 5%.
            Assert.InRange(record.PeriodCount, 2, 6);
            Assert.Equal(0.05f, record.ReturnPeriodReduceRate);
            return record.Interest;
        }

        private static void Away(Game game, double seconds)
        {
            var now = DateTime.Now;
            // Simulates the game having been closed: the pause is set the given number of seconds
            // back from now and ended at now.
            game.User.ResumeUpdateGameTime(now.AddSeconds(-seconds), now, false);
        }

        [Fact]
        public void RejectThenInterestIsPaidEveryPeriodAlsoWhileAway()
        {
            using (var game = InWorld(5, "OnLoanMenuButtonClick"))
            {
                game.User.CheckFinishTutorial("EnglandLendDialog");
                game.User.EarnLearning(20);
                game.User.UpgradeUserSkill(game.User.GetUserSkill(128, 5));
                var record = game.User.GetUserLendRecord(1);
                // A rejection costs popularity, which makes the next lender come later.
                game.Click("LendRecordElementView1", "OnBtnRejectClick");
                Assert.Equal(LendRecordState.WaitForNextLender, record.State);
                Assert.Equal(4, game.User.UserData.LendPopularity);
                Assert.Equal(20, record.CoolDown);
                game.Wait(22);

                // The whole loan passes while the game is closed: every payment is due.
                long interest = Lend(game, record);
                // One thousand seconds away covers every period, so every payment is counted and
                // the loan ends.
                Away(game, 1000);
                Assert.Equal(LendRecordState.Result, record.State);
                Assert.Equal(record.PeriodCount * interest, record.CollectAmount);
                long coins = game.User.GetCurrentCoin();
                game.Click("LoanElementView1", "OnBtnCollectClick");
                Assert.Equal(coins + record.PeriodCount * interest, game.User.GetCurrentCoin());

                // One and a half periods pass while closed, the rest in play.
                game.User.EarnCoin(100000);
                game.Click("LendRecordElementView2", "OnBtnUnlockClick");
                record = game.User.GetUserLendRecord(2);
                interest = Lend(game, record);
                // One and a half periods away count one full payment; with 4 periods of 10 s and
                // 30 interest, 15 s away gives 30.
                Away(game, 1.5 * record.RealInterestReturnPeriod);
                Assert.Equal(interest, record.CollectAmount);
                // Running the remaining time in play must complete all payments, 120 in the
                // example.
                game.Wait(record.CoolDown + 1);
                Assert.Equal(LendRecordState.Result, record.State);
                Assert.Equal(record.PeriodCount * interest, record.CollectAmount);
            }
        }

        [Fact]
        public void DefaultedLoanGoesToTheDebtCollector()
        {
            using (var game = InWorld(5, "OnLoanMenuButtonClick"))
            {
                game.User.EarnCoin(1000000);
                game.Click("LendRecordElementView2", "OnBtnUnlockClick");
                UserLendRecord record = null;
                // Each second this lends from both classes and opens each result until one of them
                // shows the debt panel; a repaid result must return the amount lent plus interest.
                for (int second = 0; record == null; second++)
                {
                    Assert.True(second < 1500, "no loan defaulted");
                    game.Wait(1);
                    foreach (int lenderClass in new[] { 1, 2 })
                    {
                        var lent = game.User.GetUserLendRecord(lenderClass);
                        if (lent.State == LendRecordState.WaitForAccept)
                        {
                            game.Click("LendRecordElementView" + lenderClass, "OnBtnAcceptClick");
                            game.Click("ConfirmLendPanelView", "OnBtnConfirmClick");
                        }
                        else if (record == null && lent.State == LendRecordState.Result)
                        {
                            long coins = game.User.GetCurrentCoin();
                            game.Click("LoanElementView" + lenderClass, "OnBtnResultClick");
                            // Only a defaulted loan opens the debt panel, and the first one found
                            // is kept.
                            if (Engine.Find("ConfirmDebtPanelView").activeSelf) record = lent;
                            else Assert.Equal(coins + lent.LendAmount + lent.Interest, game.User.GetCurrentCoin());
                        }
                    }
                }

                // The interest was paid; the lent coins are lost.
                Assert.Equal(record.LendAmount, record.Defaulted);
                Assert.Equal(Converters.ShortenNumberText(record.LendAmount), View<ConfirmDebtPanelView>("ConfirmDebtPanelView").TextDefaultedAmount.text);
                long before = game.User.GetCurrentCoin();
                int popularity = game.User.UserData.LendPopularity;
                game.Click("ConfirmDebtPanelView", "OnBtnConfirmClick");
                // Confirming the debt pays nothing back, costs one popularity point and counts one
                // failed return for the lender.
                Assert.Equal(before, game.User.GetCurrentCoin());
                Assert.Equal(popularity - 1, game.User.UserData.LendPopularity);
                Assert.Equal(1, game.User.GetUserLender(record.LenderId).FailReturnCount);
                Assert.Equal(LendRecordState.WaitForNextLender, record.State);
                Assert.Equal("The debt collector got it back!", View<LendResultPanelView>("LendResultPanelView").TextTitle.text);
            }
        }
    }
}
