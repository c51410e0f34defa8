/*
 * Keeps the top bar in step with the user data. Init subscribes to the player's pop and trigger
 * properties and to user-data flags; each handler credits the popped amount or toggles part of the
 * UI. Init then draws once and starts a 0.2 s loop that rewrites every currency text and takes the
 * pending news headline. The button handlers play a sound and open a panel, calling Show before
 * Init, or pass taps and holds on to UserService.
 */
using System.Collections;
using Melsatra;
using IXNETEC.Services;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// The always-on top bar: the current world's currencies, the office tap and the buttons that
    /// open the world map, settings, achievements, quests and the other panels. Taps pop coins,
    /// gems, learning and tokens on the player, which are collected at once.
    /// </summary>
    public class HUDView : BaseView
    {
        public Image CoinIcon;
        public Text CoinText;
        public Text GemText;
        public Text LearningText;
        public Text TokenText;
        public Text KeyText;
        public Text OfflineVaultText;
        public Text InvestorText;
        public Text NewsText;
        public GameObject WorldMapButton;
        public GameObject BgOverlay;

        public void Init()
        {
            var userPlayer = UserService.UserPlayer;
            // Each subscription is added as a disposable, so it is released together with the
            // view's other disposables.
            AddDisposable(PropertyWeakSubscription.Subscribe(userPlayer, () => userPlayer.PopEarnCoin, OnPopEarnCoin));
            AddDisposable(PropertyWeakSubscription.Subscribe(userPlayer, () => userPlayer.TriggerPopGem, OnTriggerPopGem));
            AddDisposable(PropertyWeakSubscription.Subscribe(userPlayer, () => userPlayer.TriggerPopLearning, OnTriggerPopLearning));
            AddDisposable(PropertyWeakSubscription.Subscribe(userPlayer, () => userPlayer.TriggerPopToken, OnTriggerPopToken));
            AddDisposable(PropertyWeakSubscription.Subscribe(UserService.UserData, () => UserService.UserData.WorldMapButtonActive, OnWorldMapButtonActiveChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(UserService.UserData, () => UserService.UserData.BecomeTrillionaire, OnBecomeTrillionaire));
            // The map button and the currency texts are set from the current values right away,
            // not only on the next change.
            OnWorldMapButtonActiveChanged();
            OnWorldMapChanged();
            UpdateTranslateText();
            // Calling Init again would start a second loop and repeat the subscriptions.
            StartCoroutine(UpdateInfo());
        }

        /// <summary>
        /// The coins reached a trillion: the panel that LoadOthers drops for those already past it.
        /// </summary>
        public void OnBecomeTrillionaire()
        {
            // The flag is checked because the handler also runs when the flag changes back to
            // false.
            if (UserService.UserData.BecomeTrillionaire)
            {
                ViewManager.TrillionairePanelView.Show();
            }
        }

        public void OnWorldMapChanged()
        {
            // The coin icon depends on the current world, so it is reloaded along with the
            // currencies on each world change.
            CoinIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCoinIconName());
            UpdateCurrency();
        }

        public void UpdateTranslateText()
        {
            // Translation here only adjusts font sizes, because the bar's texts are numbers set by
            // UpdateCurrency.
            UpdateTranslateFontSize();
        }

        public void ToggleBgOverlay(bool show)
        {
            BgOverlay.SetActive(show);
        }

        /// <summary>
        /// Coins and learning of a world raise no change event, so the bar is refreshed every
        /// 0.2 s. The current news record is shown as the headline and then cleared, so the next
        /// one can come.
        /// </summary>
        IEnumerator UpdateInfo()
        {
            while (true)
            {
                UpdateCurrency();
                var news = UserService.UserData.CurrentNewsRecord;
                if (news != null)
                {
                    // The headline key is built from the news id; for example, id 7 gives the key
                    // News7, which is then translated.
                    NewsText.text = UserService.GetTranslatedNewMessage(string.Format("News{0}", news.NewsId));
                    // Clearing the record after showing it means each news record is shown only
                    // once, and the headline stays until the next one arrives.
                    UserService.ClearCurrentNewsRecord();
                }
                yield return new WaitForSeconds(0.2f);
            }
        }

        public void UpdateCurrency()
        {
            CoinText.text = Converters.ShortenNumberText(UserService.GetCurrentCoin());
            GemText.text = Converters.ShortenNumberText(UserService.UserData.UserGem);
            LearningText.text = Converters.ShortenNumberText(UserService.GetCurrentLearning());
            TokenText.text = Converters.ShortenNumberText(UserService.UserData.UserToken);
            KeyText.text = UserService.UserData.UserKey.ToString();
            // The offline vault shows the offline coins stored for the current world map.
            OfflineVaultText.text = Converters.ShortenNumberText(UserService.GetUserWorldMap(UserService.GetCurrentWorldMapId()).OfflineCoin);
            // The tap event shows the invested amount against the requirement while it runs.
            var userInvestor = UserService.CurrentUserInvestor.UserInvestor;
            // This text is empty unless there is an investor whose ActionType is Active; for
            // example, 250 invested of 1000 required shows the shortened 250/1000.
            InvestorText.text = userInvestor != null && userInvestor.ActionType == "Active" ? Converters.ShortenNumberText(userInvestor.Amount) + "/" + Converters.ShortenNumberText(userInvestor.RequireAmount) : string.Empty;
        }

        public void OnWorldMapButtonActiveChanged()
        {
            // The world map button follows the user-data flag and is shown only while the flag is
            // true.
            WorldMapButton.SetActive(UserService.UserData.WorldMapButtonActive);
        }

        /// <summary>
        /// Tap coins feed the visiting investor's tap event.
        /// </summary>
        public void OnPopEarnCoin()
        {
            // Each pop handler credits the current value of the property that changed.
            UserService.EarnCoin(UserService.UserPlayer.PopEarnCoin, true);
        }

        public void OnTriggerPopGem()
        {
            UserService.EarnGem(UserService.UserPlayer.TriggerPopGem);
        }

        public void OnTriggerPopLearning()
        {
            UserService.EarnLearning(UserService.UserPlayer.TriggerPopLearning);
        }

        public void OnTriggerPopToken()
        {
            UserService.EarnToken(UserService.UserPlayer.TriggerPopToken);
        }

        /// <summary>
        /// One tap on the office: the coin tap skill and the gem, learning and token tap counts.
        /// </summary>
        public void OnTapButtonClick()
        {
            UserService.ActivePlayerSkill(UserService.CoinTap);
            UserService.UpdateLearningTapCount();
            UserService.UpdateGemTapCount();
            UserService.UpdateTokenTapCount();
            // Finishing the tutorial step here lets the coin tap hint end on the first real tap.
            ViewManager.TutorialListView.FinishStep("CoinTapHint");
        }

        public void OnTapButtonDown()
        {
            // Down and up are reported separately, so UserService knows while a finger is held on
            // the office.
            UserService.UpdateFingerDown(true);
        }

        public void OnTapButtonUp()
        {
            UserService.UpdateFingerDown(false);
        }

        public void OnOfflineVaultButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.CollectOfflineVaultCoin();
        }

        public void OnInvestorGiveUpButtonClick()
        {
            SoundManager.PlayButtonNegative();
            UserService.GiveUpUserInvestor();
        }

        public void OnWorldMapButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Each opener calls Show before Init, so the panel is shown before its contents are
            // filled.
            ViewManager.WorldMapView.Show();
            ViewManager.WorldMapView.Init();
            ViewManager.TutorialListView.FinishStep("WorldMapButton");
        }

        public void OnSettingButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.SettingPanelView.Show();
            ViewManager.SettingPanelView.Init();
        }

        public void OnAchievementButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.AchievementMenuPanelView.Show();
            ViewManager.AchievementMenuPanelView.Init();
        }

        public void OnLeaderboardButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.SubmitToLeaderboard();
            // The score is submitted before the board opens, and the leaderboard chosen depends on
            // the current world map.
            SC.Resolve<SocialService>().ShowLeaderBoard(ApplicationDetails.CurrentDetails.LeaderboardInfo.GetLeaderboardId(UserService.GetCurrentWorldMapId()));
        }

        public void OnQuestButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.QuestPanelView.Show();
            ViewManager.QuestPanelView.Init();
            ViewManager.TutorialListView.FinishStep("QuestButton");
        }

        public void OnPlayerButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.PlayerCustomPanelView.Show();
            ViewManager.PlayerCustomPanelView.Init();
        }

        public void OnGemButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.CurrencyStorePanelView.Show();
            // Opened from the gem button with an amount of 0, the shortage panel serves as a way
            // into the store.
            ViewManager.CurrencyStorePanelView.Init("Gem", 0);
        }

        /// <summary>
        /// The starter or event bundle on offer (UserData.CurrentBundleId), while its time runs.
        /// </summary>
        public void OnBundleButtonClick()
        {
            var userStoreProductBundle = UserService.GetUserStoreProductBundle(UserService.UserData.CurrentBundleId);
            // A missing bundle, or one whose remaining time is zero or less, opens nothing and
            // plays no sound.
            if (userStoreProductBundle == null || userStoreProductBundle.RemainTime <= 0)
            {
                return;
            }
            SoundManager.PlayButtonGeneral();
            ViewManager.StoreProductBundlePanelView.Show();
            ViewManager.StoreProductBundlePanelView.Init();
        }

        public void OnEarnCurrencyButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.EarnCurrencyPanelView.Show();
            ViewManager.EarnCurrencyPanelView.Init();
        }

        public void OnKeyButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.EarnKeyPanelView.Show();
            ViewManager.EarnKeyPanelView.Init();
        }

        public void OnServerMailButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.ServerMailPanelView.Show();
            // The mail rewards are taken from the mail service when the panel opens and are handed
            // to the panel.
            ViewManager.ServerMailPanelView.Init(Melsatra.MailService.MailService.Instance.TakeMailRewards());
        }
    }
}
