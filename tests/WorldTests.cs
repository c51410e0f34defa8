/*
 * xUnit tests that play the game through a Game harness. Each test builds a fresh Game inside a
 * using block, so it is disposed when the test ends. Tests drive the game by calling named view
 * handlers through game.Click, move time forward with game.Wait, and then check the User state,
 * the scene and the text dump from game.Screen(). Clicks on a panel assume an earlier click or
 * helper has opened it. The CallDecorationTrader helper, for example, must run before any click on
 * BuyDecorationPanelView.
 */
using IXNETEC.Business;
using IXNETEC.Managers;
using IXNETEC.Services;
using IXNETEC.Views;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace IXNETEC.Tests
{
    /// <summary>Decorations, player skills, the player outfit and the world map.</summary>
    public class WorldTests
    {
        /// <summary>
        /// Engine.Find's result is used through ?., and null == true is false, so an object that is
        /// missing counts as hidden, the same as an inactive one. activeInHierarchy is also false
        /// when a parent object is inactive.
        /// </summary>
        static bool Shown(string name) => Engine.Find(name)?.activeInHierarchy == true;

        /// <summary>After the tutorial the decoration trader comes when its cooldown ends; a tap opens its offer.</summary>
        static UserDecorationTrader CallDecorationTrader(Game game)
        {
            // The tutorial step is marked done first; the existing summary says the trader only
            // comes after the tutorial.
            game.User.CheckFinishTutorial("FinishDialog");
            // The wait is 2 longer than the trader cooldown, so the timer has surely run out
            // before the tap.
            game.Wait(game.User.GeneralConfig.DecorationTraderCooldownTime + 2);
            game.Click("CharacterListView", "OnDecorationTraderClick");
            Assert.True(Shown("BuyDecorationPanelView"));
            // Later tests read ActionType and DecorationId from this object after further clicks,
            // so it is expected to show the trader's later state.
            return game.User.GetUserDecorationTrader();
        }

        /// <summary>
        /// Checks the offer price, the gem charge and the state of the decoration and the trader
        /// after a purchase.
        /// </summary>
        [Fact]
        public void DecorationTraderSellsAtItsDiscount()
        {
            using (var game = new Game())
            {
                UserDecorationTrader trader = CallDecorationTrader(game);
                Decoration decoration = trader.Decoration;
                long price = game.User.GetDecorationDiscountPrice(decoration);
                // Discount is a multiplier, and the cast truncates. For example, a price of 30
                // with a discount of 0.8 gives 24.
                Assert.Equal((long)(decoration.CurrencyAmount * trader.Discount), price);
                // The bounds are inclusive, so the discounted price must be at least 1 and below
                // the full price, which proves the discount really lowers it.
                Assert.InRange(price, 1, decoration.CurrencyAmount - 1);
                long gem = game.User.UserData.UserGem;
                game.Click("BuyDecorationPanelView", "OnBuyButtonClick");
                game.Wait(1);
                Assert.Equal(gem - price, game.User.UserData.UserGem);
                Assert.True(game.User.GetUserDecoration(decoration.DecorationId).Owned);
                // A bought decoration also becomes the one in use for its type.
                Assert.Equal(decoration.DecorationId, game.User.GetUserDecorationType(decoration.DecorationType).DecorationId);
                Assert.Equal("Cooldown", trader.ActionType);
                Assert.False(Shown("BuyDecorationPanelView"));
            }
        }

        /// <summary>
        /// Turning the trader away costs nothing, gives nothing, and still puts the trader on
        /// cooldown.
        /// </summary>
        [Fact]
        public void DecorationTraderSentAway()
        {
            using (var game = new Game())
            {
                UserDecorationTrader trader = CallDecorationTrader(game);
                // The id is read before the reject click, so the ownership check is about the
                // decoration that was offered.
                int decorationId = trader.DecorationId;
                long gem = game.User.UserData.UserGem;
                game.Click("BuyDecorationPanelView", "OnRejectButtonClick");
                game.Wait(1);
                Assert.Equal("Cooldown", trader.ActionType);
                Assert.False(game.User.GetUserDecoration(decorationId).Owned);
                Assert.Equal(gem, game.User.UserData.UserGem);
            }
        }

        /// <summary>
        /// Decoration 1012 is bought directly. A click through the decoration menu then replaces it
        /// with 1005, which drops 1012's skill.
        /// </summary>
        [Fact]
        public void DecorationSwitchedAndItsSkillWithIt()
        {
            using (var game = new Game())
            {
                Decoration plant = game.User.GetDecoration(1012);
                game.User.BuyDecoration(plant, false);
                // The skill amount is a percentage, so the expected value is divided by 100. For
                // example, a SkillAmount of 10 gives 0.1.
                Assert.Equal(plant.SkillAmount / 100f, game.User.GetDecorationSkillAmount(plant.SkillId));
                game.Click("MenuButtonView", "OnDecorationMenuButtonClick");
                game.Click("DecorationMenuPanelView", "OnSwitchButtonClick", "Plant");
                // Click passes handler arguments as strings, so the id 1005 goes in as "1005".
                game.Click("SwitchDecorationMenuPanelView", "OnDecorationButtonClick", "1005");
                Assert.Equal(1005, game.User.GetUserDecorationType("Plant").DecorationId);
                Assert.False(game.User.HasDecorationSkill(plant.SkillId));
                // The screen dump shows the new decoration's type and name once the switch is
                // made.
                Assert.Contains("Plant Plain plant", game.Screen());
            }
        }

        [Fact]
        public void DecorationNotAffordableIsNotBought()
        {
            using (var game = new Game())
            {
                // Decoration 1011 stays unowned after a direct buy, which shows the starting gems
                // are not enough for it.
                game.User.BuyDecoration(game.User.GetDecoration(1011), false);
                Assert.False(game.User.GetUserDecoration(1011).Owned);
                UserDecorationTrader trader = CallDecorationTrader(game);
                // Another decoration keeps its full price while the trader offers one.
                Decoration plant = game.User.GetDecoration(1012);
                Assert.Equal(plant.CurrencyAmount, game.User.GetDecorationDiscountPrice(plant));
                // The whole gem balance is spent, so the trader's discounted price can no longer
                // be paid.
                game.User.SpendGem(game.User.UserData.UserGem);
                game.Click("BuyDecorationPanelView", "OnBuyButtonClick");
                Assert.False(game.User.GetUserDecoration(trader.DecorationId).Owned);
                // A failed purchase opens the currency store instead.
                Assert.True(Shown("CurrencyStorePanelView"));
            }
        }

        /// <summary>
        /// Traces learning costs. The 4 earned first are too few for skill 105's first level. 4 + 1
        /// pays 5, then 20, 45, 80 and 125 buy levels 2 to 5, for 275 in all. Of the 375 earned,
        /// 100 are left over.
        /// </summary>
        [Fact]
        public void SkillUpgradeCostsLearningUpToTheLastLevel()
        {
            using (var game = new Game())
            {
                UserSkill skill = game.User.GetUserSkill(105);
                game.User.EarnLearning(4);
                game.Click("PlayerSkillMenuPanelView", "OnUpgradeButtonClick", "105");
                Assert.Equal(0, skill.Level);
                // Skill 106 starts locked, and the click on it below leaves it at level 0.
                Assert.True(game.User.GetUserSkill(106).Locked);
                game.User.EarnLearning(1 + 20 + 45 + 80 + 125 + 100);
                game.Click("PlayerSkillMenuPanelView", "OnUpgradeButtonClick", "106");
                Assert.Equal(0, game.User.GetUserSkill(106).Level);
                // There are six clicks but only five levels. The sixth click shows that a skill
                // with no next upgrade ignores further clicks.
                for (int i = 0; i < 6; i++) game.Click("PlayerSkillMenuPanelView", "OnUpgradeButtonClick", "105");
                Assert.Equal(5, skill.Level);
                Assert.Null(skill.NextSkillUpgrade);
                Assert.Equal(100, game.User.GetCurrentLearning());
                Assert.False(game.User.GetUserSkill(106).Locked);
            }
        }

        /// <summary>
        /// Activating a skill pays coins only when its duration ends. The skill then stays on
        /// cooldown, even if clicked again, until the cooldown time has passed.
        /// </summary>
        [Fact]
        public void ActiveSkillPaysAtItsEndThenCoolsDown()
        {
            using (var game = new Game())
            {
                // 5 learning covers the first level of skill 105, as the upgrade test shows.
                game.User.EarnLearning(5);
                UserSkill skill = game.User.GetUserSkill(105);
                game.User.UpgradeUserSkill(skill);
                long coin = game.User.GetCurrentCoin();
                game.Click("PlayerSkillMenuPanelView", "OnActiveButtonClick", "105");
                // The 1.5 past the duration is a margin so the payout has happened before the
                // checks.
                game.Wait(skill.CurrentSkillUpgrade.Duration + 1.5f);
                Assert.Equal("Cooldown", skill.ActionType);
                // The gain is Amount times the buff, truncated. For example, an Amount of 100 and
                // a buff of 1.5 give 150 more coins.
                Assert.Equal(coin + (long)(skill.CurrentSkillUpgrade.Amount * game.User.KatchingMomentBuff), game.User.GetCurrentCoin());
                game.Click("PlayerSkillMenuPanelView", "OnActiveButtonClick", "105");
                Assert.Equal("Cooldown", skill.ActionType);
                // The cooldown began during the previous wait, so one more CooldownTime is enough
                // to reach Idle.
                game.Wait(skill.CurrentSkillUpgrade.CooldownTime);
                Assert.Equal("Idle", skill.ActionType);
            }
        }

        // The test game's player is not the male character, so the female outfit items are used.
        [Fact]
        public void OutfitBrowsedAndBought()
        {
            using (var game = new Game())
            {
                game.Click("HUDView", "OnPlayerButtonClick");
                // Tab "1" lists the head items, among them element 102.
                game.Click("PlayerCustomPanelView", "OnBtnTapClick", "1");
                Assert.True(Shown("PlayerCustomElementView102"));
                game.Click("PlayerCustomElementView102", "OnElementClick");
                Assert.Contains("TextBuyAmount \"50\"", game.Screen());
                game.Click("PlayerCustomPanelView", "OnBtnBuyClick");
                Assert.True(game.User.GetUserPlayerCustom(102).IsOwned());
                Assert.Equal(102, game.User.GetWearedPlayerCustomIdByType("Head"));
                // Gems drop to 0, so the starting balance equals the 50 shown as the price: 50 -
                // 50 = 0.
                Assert.Equal(0, game.User.UserData.UserGem);
            }
        }

        [Fact]
        public void OutfitClaimed()
        {
            using (var game = new Game())
            {
                // 20000 coins are earned before opening the panel. The claim button is then used
                // on item 105, on the tab that is open by default.
                game.User.EarnCoin(20000);
                game.Wait(1);
                game.Click("HUDView", "OnPlayerButtonClick");
                game.Click("PlayerCustomElementView105", "OnElementClick");
                game.Click("PlayerCustomPanelView", "OnBtnClaimClick");
                Assert.True(game.User.GetUserPlayerCustom(105).IsOwned());
                // A claimed item is worn straight away in its slot.
                Assert.Equal(105, game.User.GetWearedPlayerCustomIdByType("Accessory"));
            }
        }

        [Fact]
        public void OutfitEquippedWhenLeavingItsTab()
        {
            using (var game = new Game())
            {
                // Buying 102 also wears it, which the check after the preview confirms.
                game.User.BuyPlayerCustom(102);
                game.Click("HUDView", "OnPlayerButtonClick");
                game.Click("PlayerCustomPanelView", "OnBtnTapClick", "1");
                game.Click("PlayerCustomElementView3", "OnElementClick");
                // Tapping element 3 only previews it, so the worn head item stays 102 until the
                // panel closes.
                Assert.Equal(102, game.User.GetWearedPlayerCustomIdByType("Head"));
                game.Click("PlayerCustomPanelView", "OnBtnCloseClick");
                Assert.Equal(3, game.User.GetWearedPlayerCustomIdByType("Head"));
                Assert.False(game.User.GetUserPlayerCustom(102).Wear);
            }
        }

        [Fact]
        public void OutfitPreviewTakenOffWhenNothingOfItsTypeIsWorn()
        {
            using (var game = new Game())
            {
                game.Click("HUDView", "OnPlayerButtonClick");
                // The aura image is taken from the panel's Animator, so its sprite shows what the
                // preview displays.
                Image aura = Engine.Find("PlayerCustomPanelView").GetComponent<PlayerCustomPanelView>().Animator.BgSprite;
                game.Click("PlayerCustomPanelView", "OnBtnTapClick", "3");
                game.Click("PlayerCustomElementView112", "OnElementClick");
                game.Wait(1);
                Assert.NotNull(aura.sprite);
                // Going to another tab and back resets the preview. Nothing of this type is worn,
                // so the aura shows no sprite.
                game.Click("PlayerCustomPanelView", "OnBtnTapClick", "1");
                game.Click("PlayerCustomPanelView", "OnBtnTapClick", "3");
                game.Wait(1);
                Assert.Null(aura.sprite);
                // Tapped again, the preview goes back to no aura as well.
                game.Click("PlayerCustomElementView112", "OnElementClick");
                game.Click("PlayerCustomElementView112", "OnElementClick");
                game.Wait(1);
                Assert.Null(aura.sprite);
                // 0 means no Fire item is worn, because the previews of 112 did not equip it.
                Assert.Equal(0, game.User.GetWearedPlayerCustomIdByType("Fire"));
            }
        }

        /// <summary>
        /// Two cases run. An ordinary name changes only the name, while "King Arthur" also grants
        /// the reward trader and shows its overlay.
        /// </summary>
        [Theory]
        [InlineData("Ann", false)]
        [InlineData("King Arthur", true)]
        public void PlayerRenamedAndTheEasterEgg(string name, bool gainsTrader)
        {
            using (var game = new Game())
            {
                game.Click("HUDView", "OnPlayerButtonClick");
                // Click can also call a property setter by name. Here it sets the name field's
                // text as if the player typed it.
                game.Click("TextPlayerName", "set_text", name);
                game.Click("PlayerCustomPanelView", "OnBtnCloseClick");
                Assert.Equal(gainsTrader, game.User.GetUserTraderByTraderId(UserService.KingArthurRewardTraderId).IsOwned);
                Assert.Equal(gainsTrader, Shown("EarnTraderOverlayView"));
                // After a restart, the name is read back to show that it was saved.
                game.Restart();
                Assert.Equal(name, game.User.UserData.PlayerName);
            }
        }

        [Fact]
        public void OutfitNotAffordableIsNotBought()
        {
            using (var game = new Game())
            {
                game.Click("HUDView", "OnPlayerButtonClick");
                // Tab "2" holds item 104, priced in coins, and item 111, priced in gems.
                game.Click("PlayerCustomPanelView", "OnBtnTapClick", "2");
                // A coin price out of reach shows the lock instead of the buy button.
                game.Click("PlayerCustomElementView104", "OnElementClick");
                Assert.False(Shown("BtnBuy"));
                Assert.True(Shown("ImageLock"));
                game.Click("PlayerCustomPanelView", "OnBtnBuyClick");
                Assert.False(game.User.GetUserPlayerCustom(104).IsOwned());
                // A gem price out of reach opens the gem store.
                game.Click("PlayerCustomElementView111", "OnElementClick");
                game.Click("PlayerCustomPanelView", "OnBtnBuyClick");
                Assert.False(game.User.GetUserPlayerCustom(111).IsOwned());
                Assert.True(Shown("CurrencyStorePanelView"));
                // The gem balance stays at the starting 50, because the failed purchase took
                // nothing.
                Assert.Equal(50, game.User.UserData.UserGem);
            }
        }
        [Fact]
        public void WorldKeyClaimedOnceAtItsTarget()
        {
            using (var game = new Game())
            {
                // Coins are raised to one short of the key target. For example, a target of 1000
                // with 200 coins means earning 799, for a total of 999.
                game.User.EarnCoin(game.User.GetEarnKeyTarget() - game.User.GetCurrentCoin() - 1);
                game.Click("HUDView", "OnKeyButtonClick");
                game.Click("EarnKeyPanelView", "OnBtnClaimClick");
                Assert.Equal(0, game.User.UserData.UserKey);
                // One more coin reaches the target exactly, which is enough to claim.
                game.User.EarnCoin(1);
                // The panel is closed and reopened so it shows the new coin total.
                game.Click("EarnKeyPanelView", "OnBtnCloseClick");
                game.Click("HUDView", "OnKeyButtonClick");
                game.Click("EarnKeyPanelView", "OnBtnClaimClick");
                // A second claim adds nothing: only one key is given per target.
                game.Click("EarnKeyPanelView", "OnBtnClaimClick");
                Assert.Equal(1, game.User.UserData.UserKey);
                Assert.True(game.User.IsKeyEarned());
                Assert.Contains("KeyCountText \"1\"", game.Screen());
            }
        }

        [Fact]
        public void WorldUnlockedWithAKey()
        {
            using (var game = new Game())
            {
                game.User.EarnKey(1);
                game.Click("HUDView", "OnWorldMapButtonClick");
                // Unlocking uses up the key and moves the player to the unlocked map.
                game.Click("WorldMapElementView2", "BtnUnlockClick");
                Assert.True(game.User.GetUserWorldMap(2).IsOwned);
                Assert.Equal(2, game.User.GetCurrentWorldMapId());
                Assert.Equal(0, game.User.UserData.UserKey);
            }
        }

        [Fact]
        public void WorldUnlockNeedsAKey()
        {
            using (var game = new Game())
            {
                // Without a key, the direct unlock call leaves map 2 locked.
                game.User.UnlockWorldMap(game.User.GetUserWorldMap(2));
                Assert.False(game.User.GetUserWorldMap(2).IsOwned);
                game.Click("HUDView", "OnWorldMapButtonClick");
                Assert.False(Shown("WorldMapElementView2/BtnUnlock"));
                game.Click("WorldMapElementView2", "BtnLockedClick");
                Assert.Contains("You need a key", game.Screen());
                // A map that is not open yet stays locked whatever the keys.
                game.User.EarnKey(1);
                // Map 4 opens the preparing panel instead of unlocking, even with a key on hand.
                game.Click("WorldMapElementView4", "BtnLockedClick");
                Assert.True(Shown("OfficePreparingPanel"));
                Assert.False(game.User.GetUserWorldMap(4).IsOwned);
            }
        }

        /// <summary>
        /// Each world keeps its own coin balance. Map 2 is unlocked, the player travels to map 1
        /// and back, and coins earned in one world do not show in the other.
        /// </summary>
        [Fact]
        public void TravelKeepsEachWorldsCoins()
        {
            using (var game = new Game())
            {
                game.User.EarnKey(1);
                game.User.UnlockWorldMap(game.User.GetUserWorldMap(2));
                // These 700 coins go to the current world, map 2. The later check of exactly 700
                // shows map 2 began with 0.
                game.User.EarnCoin(700);
                long usCoin = game.User.GetUserCoinByWorldId(1);
                game.Click("HUDView", "OnWorldMapButtonClick");
                game.Click("WorldMapElementView1", "BtnTravelClick");
                Assert.Equal(1, game.User.GetCurrentWorldMapId());
                Assert.Equal(usCoin, game.User.GetCurrentCoin());
                // The 5 coins are earned while on map 1, so only map 1's balance goes up.
                game.User.EarnCoin(5);
                game.Click("HUDView", "OnWorldMapButtonClick");
                game.Click("WorldMapElementView2", "BtnTravelClick");
                Assert.Equal(700, game.User.GetCurrentCoin());
                Assert.Equal(usCoin + 5, game.User.GetUserCoinByWorldId(1));
            }
        }

        [Fact]
        public void WorldInfoShown()
        {
            using (var game = new Game())
            {
                game.Click("HUDView", "OnWorldMapButtonClick");
                // The info button opens a panel with the map's name and its goal.
                game.Click("WorldMapElementView3", "BtnInfoClick");
                Assert.True(Shown("WorldInfoPanelView"));
                Assert.Contains("TextWorldName \"Haunted Office\"", game.Screen());
                Assert.Contains("Reach 5M coins", game.Screen());
            }
        }
    }
}
