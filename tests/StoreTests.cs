/*
 * Runs a whole Game through its store, bundles, event gacha, server mail, offline vault, news,
 * menus, settings and save upgrade. Tests act through Click on a named object and handler, then
 * read results from the user's data or from UI Text found by path. In-app purchases stay unpaid
 * unless the call runs inside Paid, which sets the static IAPManager.TestApprove hook and clears
 * it in finally, so no approval carries into later steps or tests. Some tests write input files
 * into game.DataDir first, and the upgrade test edits the SQLite save directly between Host.Stop
 * and game.Start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.External.InAppPurchase;
using IXNETEC.Business;
using IXNETEC.Views;
using Melsatra;
using Melsatra.Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace IXNETEC.Tests
{
    public class StoreTests
    {
        /// <summary>
        /// Looks up the GameObject named after the component's type, so each view is found by its
        /// class name.
        /// </summary>
        static T View<T>() where T : Component => Engine.Find(typeof(T).Name).GetComponent<T>();
        /// <summary>
        /// Uses activeInHierarchy, so a panel under an inactive parent counts as hidden.
        /// </summary>
        static bool Shown(string name) => Engine.Find(name).activeInHierarchy;
        static string Text(string path) => Engine.Find(path).GetComponent<Text>().text;

        /// <summary>Billing approves the purchases made inside; outside, every purchase is left unpaid.</summary>
        static void Paid(Game game, Action buy)
        {
            // Approves every product id while buy runs. The half-unit wait lets the purchase
            // finish before the hook is removed.
            IAPManager.TestApprove = id => true;
            try { buy(); game.Wait(0.5f); }
            finally { IAPManager.TestApprove = null; }
        }

        static void Hire(Game game)
        {
            int learning = 0, token = 0;
            game.User.HireTrader("Coin", 0, ref learning, ref token);
        }

        [Fact]
        public void StoreSellsForGemsAndGrantsIapOnlyWhenPaid()
        {
            using (var game = new Game())
            {
                var data = game.User.UserData;
                game.Click("HUDView", "OnGemButtonClick");
                game.Click("CurrencyStorePanelView", "OnBtnStoreClick");
                // The store link on the currency store replaces it with the new store.
                Assert.False(Shown("CurrencyStorePanelView"));
                Assert.Contains("11 Coins 10", Text("NewStorePanelView/ProductListText"));
                // Product 11 costs 10 gems: a fresh game's 50 gems drop to 40, and coins reach
                // 11,000.
                game.Click("NewStorePanelView", "OnProductButtonClick", "11");
                Assert.Equal((40L, 11000L), (data.UserGem, game.User.GetCurrentCoin()));
                // Product 13 changes neither gems nor keys.
                game.Click("NewStorePanelView", "OnProductButtonClick", "13");
                Assert.Equal((40L, 0), (data.UserGem, data.UserKey));
                // Outside Paid, an IAP product grants nothing, even after waiting.
                game.Click("NewStorePanelView", "OnProductButtonClick", "1");
                game.Wait(0.5f);
                Assert.Equal(40L, data.UserGem);
                // Paid, product 1 adds 100 gems (40 → 140).
                Paid(game, () => game.Click("NewStorePanelView", "OnProductButtonClick", "1"));
                Assert.Equal(140L, data.UserGem);
                // The coin crate can be bought again only after its cooldown.
                Paid(game, () => game.Click("NewStorePanelView", "OnProductButtonClick", "22"));
                // Of the two paid crates only one is granted: +50 gems and +50,000 coins.
                Paid(game, () => game.Click("NewStorePanelView", "OnProductButtonClick", "22"));
                Assert.Equal((190L, 61000L), (data.UserGem, game.User.GetCurrentCoin()));
                // A skill refresh ends the cooldown of the office's skills.
                game.User.EarnLearning(5);
                var skill = game.User.GetUserSkill(113, 1);
                game.User.UpgradeUserSkill(skill);
                game.User.ActivePlayerSkill(skill);
                game.Click("NewStorePanelView", "OnProductButtonClick", "16");
                Assert.Equal(("Idle", 180L), (skill.ActionType, data.UserGem));
                // Following the page pays once; the offerwall product opens the offerwall.
                game.Click("NewStorePanelView", "OnProductButtonClick", "17");
                // The second follow click pays nothing, so gems go only from 180 to 185.
                game.Click("NewStorePanelView", "OnProductButtonClick", "17");
                Assert.Equal(185L, data.UserGem);
                game.Click("NewStorePanelView", "OnProductButtonClick", "18");
                Assert.True(Shown("EarnCurrencyPanelView"));
            }
        }

        [Fact]
        public void StarterBundleIsGrantedWhenPaidAndTheOfferMovesOn()
        {
            using (var game = new Game())
            {
                game.Click("HUDView", "OnBundleButtonClick");
                Assert.Equal("Starter Pack", Text("StoreProductBundlePanelView/BundleNameText"));
                // Unpaid, the bundle stays unpurchased.
                game.Click("StoreProductBundlePanelView", "OnBtnBuyClick");
                game.Wait(0.5f);
                Assert.False(game.User.GetUserStoreProductBundle(31).Purchased);
                Paid(game, () => game.Click("StoreProductBundlePanelView", "OnBtnBuyClick"));
                // The paid Starter Pack leaves 150 gems and 11,000 coins.
                Assert.Equal((150L, 11000L), (game.User.UserData.UserGem, game.User.GetCurrentCoin()));
                game.Restart();
                // After a restart, the offer has moved on to bundle 32.
                Assert.Equal(32, game.User.UserData.CurrentBundleId);
                // The second pack runs out unbought: it is neither sold nor opened any more, and
                // the event bundle of its type is offered.
                game.Click("HUDView", "OnBundleButtonClick");
                // Resuming with a start two days back runs out the second pack's offer while its
                // panel is open, so the paid buy that follows is refused.
                game.User.ResumeUpdateGameTime(DateTime.Now.AddDays(-2), DateTime.Now, false);
                Paid(game, () => game.Click("StoreProductBundlePanelView", "OnBtnBuyClick"));
                Assert.False(game.User.GetUserStoreProductBundle(32).Purchased);
                game.Click("StoreProductBundlePanelView", "OnBtnCloseClick");
                game.Click("HUDView", "OnBundleButtonClick");
                Assert.False(Shown("StoreProductBundlePanelView"));
                // With the pack expired, choosing again with 0 offers the event bundle 41.
                game.User.InitStartBundleOrEventBundle(0);
                Assert.Equal(41, game.User.UserData.CurrentBundleId);
            }
        }

        [Fact]
        public void EventGachaDrawsForTokensThenGivesTheBonus()
        {
            using (var game = new Game())
            {
                // The events file in the data folder lists event 1 before the event menu is
                // opened.
                File.WriteAllText(Path.Combine(game.DataDir, "events.txt"), "1\n");
                game.User.EarnToken(5);
                game.Click("MenuButtonView", "OnEventMenuButtonClick");
                game.Click("EventMenuPanelView", "OnEventStoreButtonClick");
                game.Click("EventStorePanelView", "OnBtnGachaClick");
                // With only 5 tokens the draw is refused, and the tokens stay at 5.
                Assert.Equal(5L, game.User.UserData.UserToken);
                // Topping up to 200 tokens pays for up to 20 draws at 10 each.
                game.User.EarnToken(195);
                int draws = 0;
                // Draws go on until the bonus button appears. The cap of 20 makes a missing button
                // fail the asserts instead of looping forever.
                for (; draws < 20 && !Shown("EventStorePanelView/BonusButton"); draws++)
                {
                    game.Click("EventStorePanelView", "OnBtnGachaClick");
                }
                // Each draw after the three new items is a duplicate, paid in gems.
                Assert.Equal((200L - 10 * draws, 50L + 5 * (draws - 3)), (game.User.UserData.UserToken, game.User.UserData.UserGem));
                Assert.Equal("3/3", Text("EventStorePanelView/ProgressText"));
                // Claiming the bonus grants trader 602.
                game.Click("EventStorePanelView", "OnBtnBonusClick");
                Assert.True(game.User.GetUserTraderByTraderId(602).IsOwned);
            }
        }

        [Fact]
        public void ServerMailPaysEachRewardOnce()
        {
            using (var game = new Game())
            {
                // Two mails: the first pays 1000 coins, 5 gems and trader 601, and the second
                // repeats trader 601.
                File.WriteAllText(Path.Combine(game.DataDir, "mails.json"), """[[{"RewardType": "coin", "RewardValue": 1000}, {"RewardType": "gem", "RewardValue": 5}, {"RewardType": "trader", "RewardValue": 601}], [{"RewardType": "trader", "RewardValue": 601}]]""");
                long coins = game.User.GetCurrentCoin();
                game.Click("HUDView", "OnServerMailButtonClick");
                game.Click("ServerMailPanelView", "OnBtnClaimClick");
                game.Click("ServerMailPanelView", "OnBtnClaimClick");
                // The second mail's trader is a duplicate, paid in gems.
                Assert.Equal((coins + 1000, 60L, true), (game.User.GetCurrentCoin(), game.User.UserData.UserGem, game.User.GetUserTraderByTraderId(601).IsOwned));
                game.Click("ServerMailPanelView", "OnBtnCloseClick");
                game.Click("HUDView", "OnServerMailButtonClick");
                // Reopening shows an empty reward list, since both mails are spent.
                Assert.Equal("", Text("ServerMailPanelView/RewardListText"));
            }
        }

        [Fact]
        public void OfflineVaultFillsWhileClosedUpToItsCap()
        {
            using (var game = new Game())
            {
                // The vault is tested on an office with one trader, the tutorial finished and
                // 99,000 coins earned.
                Hire(game);
                game.User.CheckFinishTutorial("FinishDialog");
                game.User.EarnCoin(99000);
                var map = game.User.GetUserWorldMap(1);
                // 299 seconds away adds nothing to the vault.
                game.User.ResumeUpdateGameTime(DateTime.Now.AddSeconds(-299), DateTime.Now, false);
                Assert.Equal(0, map.OfflineCoin);
                // 600 seconds away puts 600 in the vault.
                game.User.ResumeUpdateGameTime(DateTime.Now.AddSeconds(-600), DateTime.Now, false);
                game.Wait(0.5f);
                Assert.Equal("600", Text("HUDView/OfflineVaultText"));
                long coins = game.User.GetCurrentCoin();
                game.Click("HUDView", "OnOfflineVaultButtonClick");
                game.Wait(3);
                // Claiming pays the 600, plus up to 10 earned during the three units of waiting.
                Assert.InRange(game.User.GetCurrentCoin() - coins, 600, 610);
                // A day away is capped at a tenth of the map's PlayerMaxCoin, truncated to long.
                game.User.ResumeUpdateGameTime(DateTime.Now.AddDays(-1), DateTime.Now, false);
                Assert.Equal((long)(map.PlayerMaxCoin * 0.1), map.OfflineCoin);
            }
        }

        [Fact]
        public void NewsListsWhatHappened()
        {
            using (var game = new Game())
            {
                Hire(game);
                game.Click("MenuButtonView", "OnNewsMenuButtonClick");
                // Hiring a trader is the only event, so the news list holds that single line.
                Assert.Equal("A new trader joins the office.", Text("NewsMenuPanelView/NewsListText"));
            }
        }

        [Fact]
        public void HeadlineChangesEachNewsPeriod()
        {
            using (var game = Game.Played())
            {
                float start = game.User.CurrentGameTime;
                // Waiting three news periods plus 2 units must publish at least three headlines
                // after the start, and the HUD must show the translation of the newest one.
                game.Wait(game.User.GeneralConfig.NewsCooldownTime * 3 + 2);
                var published = game.User.UserNewsRecordList.Where(x => x.PublishGameTime > start).OrderBy(x => x.PublishGameTime).ToList();
                Assert.True(published.Count >= 3, published.Count + " headlines");
                Assert.Equal(game.User.GetTranslatedNewMessage("News" + published.Last().NewsId), Text("HUDView/NewsText"));

                // The news menu keeps the last ten.
                game.Wait(game.User.GeneralConfig.NewsCooldownTime * 12);
                game.Click("MenuButtonView", "OnNewsMenuButtonClick");
                Assert.Equal(10, Text("NewsMenuPanelView/NewsListText").Split('\n').Length);
            }
        }

        [Fact]
        public void BottomMenuButtonsToggleTheirPanels()
        {
            using (var game = new Game())
            {
                string last = null;
                // Each button must open its panel and close the one opened before. Store breaks
                // the naming pattern for both its handler and its panel.
                foreach (var name in new[] { "Trader", "PlayerSkill", "PlayerInvestment", "Decoration", "Store", "News", "Event", "IndexChart", "Loan" })
                {
                    string panel = name == "Store" ? "NewStorePanelView" : name + "MenuPanelView";
                    game.Click("MenuButtonView", name == "Store" ? "OnStoreButtonClick" : "On" + name + "MenuButtonClick");
                    Assert.True(Shown(panel), panel);
                    Assert.True(last == null || !Shown(last), last);
                    last = panel;
                }
                // Pressing Loan again closes its own panel and clears the highlight.
                game.Click("MenuButtonView", "OnLoanMenuButtonClick");
                Assert.False(Shown(last));
                Assert.Null(View<MenuButtonView>().HighlightPanel);
            }
        }

        [Fact]
        public void BackKeyClosesPanelsThenAsksToQuit()
        {
            using (var game = Game.Played())
            {
                game.Restart(); // a continued game: no name panel
                // What's New, then the daily bonus it leads to.
                game.Click("ViewManager", "BackButtonClick");
                game.Click("ViewManager", "BackButtonClick");
                Assert.False(Shown("DailyBonusPanelView"));
                game.Click("MenuButtonView", "OnStoreButtonClick");
                game.Click("ViewManager", "BackButtonClick");
                Assert.False(Shown("NewStorePanelView"));
                // With no panel left open, back asks whether to quit, and Yes requests the quit.
                game.Click("ViewManager", "BackButtonClick");
                Assert.True(Shown("QuitGamePanelView"));
                game.Click("QuitGamePanelView", "OnBtnYesClick");
                Assert.True(Application.QuitRequested);
            }
        }

        [Fact]
        public void LanguageSwitchIsShownAndKept()
        {
            using (var game = new Game())
            {
                game.Click("HUDView", "OnSettingButtonClick");
                // Language button 4 selects jp, and the choice survives a restart.
                game.Click("SettingPanelView", "OnLanguageButtonClick", "4");
                Assert.Equal("jp", Text("SettingPanelView/LanguageText"));
                game.Restart();
                Assert.Equal(Translation.Language.jp, game.User.GetLang());
            }
        }

        [Fact]
        public void SettingsPromptsWithoutFacebookOrCloud()
        {
            using (var game = new Game())
            {
                game.Click("HUDView", "OnSettingButtonClick");
                game.Click("SettingPanelView", "OnFacebookButtonClick");
                // Without a Facebook login, both the button and the invite list go through the
                // login panel.
                Assert.True(Shown("FBLoginPanelView"));
                game.Click("SettingPanelView", "OnInviteButtonClick");
                game.Click("FBInviteFriendPanelView", "OnBtnClaimClick", "1");
                Assert.Equal("1 0\n3 0\n5 0", Text("FBInviteFriendPanelView/InviteListText"));
                game.Click("SettingPanelView", "OnCloudSaveButtonClick");
                Assert.True(Shown("iCloudAskToBackupPanelView"));
                // Answering yes closes the backup prompt.
                game.Click("iCloudAskToBackupPanelView", "OnBtnYesClick");
                Assert.False(Shown("iCloudAskToBackupPanelView"));
                // Rate us is asked once; declining thanks the player.
                game.Click("SettingPanelView", "OnRateUsButtonClick");
                game.Click("RateUsPanelView", "OnBtnNoClick");
                Assert.True(Shown("ThankForRatingPanelView"));
                game.Click("ThankForRatingPanelView", "OnBtnOKClick");
                // After one decline, Rate Us is not asked again.
                game.Click("SettingPanelView", "OnRateUsButtonClick");
                Assert.False(Shown("RateUsPanelView"));
            }
        }

        [Fact]
        public void OfferwallGrantsNothingWithoutTapjoy()
        {
            using (var game = new Game())
            {
                // A placement dismissed while no wall is shown starts nothing.
                SC.Resolve<TapjoyManager>().HandlePlacementContentDismiss(null);
                game.Click("HUDView", "OnEarnCurrencyButtonClick");
                // The offerwall fails to load, so the gems stay at 50 and the panel reports
                // LoadWallFail.
                game.Click("EarnCurrencyPanelView", "OnBtnOfferwallClick");
                Assert.Equal(50L, game.User.UserData.UserGem);
                Assert.Equal("LoadWallFail", View<EarnCurrencyPanelView>().ResultText.text);
            }
        }

        [Fact]
        public void TrillionaireIsCongratulatedOnce()
        {
            using (var game = new Game())
            {
                // Earning a trillion coins shows the congratulation panel within two units of game
                // time.
                game.User.EarnCoin(1000000000000L, false);
                game.Wait(2);
                Assert.True(Shown("TrillionairePanelView"));
                game.Click("TrillionairePanelView", "OnBtnOKClick");
                game.Restart();
                // After OK and a restart, Engine.Find returns null for the panel, so it is not
                // created again.
                Assert.Null(Engine.Find("TrillionairePanelView"));
            }
        }

        [Fact]
        public void CheatsWorkOnlyWhereEnabled()
        {
            using (var game = new Game())
            {
                // CurrentDetails comes through a static property, so EnableCheat is put back in
                // finally even if an assert fails.
                var details = IXNETECApplicationDetails.CurrentDetails;
                Assert.False(details.EnableCheat);
                // With cheats off, the cheat button grants no traders.
                game.Click("SettingPanelView", "OnCheatButtonClick", "AllTraders");
                Assert.Equal(0, game.User.OwnedTraderCount);
                details.EnableCheat = true;
                try
                {
                    game.Click("SettingPanelView", "OnCheatButtonClick", "AllTraders");
                    // With cheats on, AllTraders owns every trader in UserTraderList.
                    Assert.Equal(game.User.UserTraderList.Count, game.User.OwnedTraderCount);
                }
                finally
                {
                    details.EnableCheat = false;
                }
            }
        }

        [Fact]
        public void AlertAndYesNoDialogsAnswerOnce()
        {
            using (var game = new Game())
            {
                game.Click("HUDView", "OnWorldMapButtonClick");
                // World map 2 is locked, and clicking it explains that a key is needed.
                game.Click("WorldMapElementView2", "BtnLockedClick");
                Assert.Equal("You need a key to open this office.", Text("AlertPanelView/AlertText"));
                game.Click("AlertPanelView", "OnConfirmButtonClick");
                Assert.False(Shown("AlertPanelView"));
                var answers = new List<bool>();
                var yesNo = View<YesNoAlertPanelView>();
                yesNo.Show();
                // answers.Add is the callback, so each answer the panel reports is recorded.
                yesNo.Init("Sure?", "Yes", "No", answers.Add);
                game.Click("YesNoAlertPanelView", "OnBtnNoClick");
                game.Click("YesNoAlertPanelView", "OnBtnYesClick");
                // Only the first answer, No, is recorded; the later Yes does nothing because the
                // panel has already closed.
                Assert.Equal(new[] { false }, answers);
                Assert.False(Shown("YesNoAlertPanelView"));
            }
        }

        [Fact]
        public void UpgradeFromVersion125MovesTheSaveToTheFirstWorldMap()
        {
            using (var game = new Game())
            {
                Hire(game);
                // The game is stopped before its save is edited, and the connection is closed
                // before game.Start, so startup reads the edited save and upgrades it.
                Host.Stop();
                // A 1.2 save: one office kept in user_data, trader levels in user_trader.
                var db = SC.Resolve<TTBSQLiteDatabaseService>().Connection;
                foreach (var sql in new[] { "DELETE FROM user_world_map", "DELETE FROM user_trader_level",
                    "UPDATE user_data SET user_coin = 5000, user_learning = 70, max_profit = 9000", "UPDATE user_trader SET level = 3",
                    "UPDATE user_stats SET paid = 1", "UPDATE database_version SET version = '1.2.5'" })
                {
                    db.Execute(sql);
                }
                db.Close();
                game.Start();
                var map = game.User.GetUserWorldMap(1);
                // The office values kept in user_data move onto world map 1, the trader level 3
                // lands on the first gacha trader, and paid = 1 becomes RemoveAds.
                Assert.Equal((true, 5000L, 70L, 9000L), (map.IsOwned, map.UserCoin, map.UserLearning, map.PlayerMaxCoin));
                Assert.Equal(3, game.User.GetUserTraderByTraderId(game.User.InitialConfig.FirstGetchaTraderId).Level);
                Assert.True(game.User.UserData.RemoveAds);
            }
        }
    }
}
