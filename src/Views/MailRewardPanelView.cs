/*
 * Init reads the user's pending mail from the service and sets which of the collect or watch-video
 * buttons shows, the reward icon and the reward text. Collect, watch and reject each close the
 * panel, tell the service, then commit the database. A plain close leaves the mail untouched.
 */
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// The mailman's delivery: coins, gems or a timed buff. A mail that asks for a video is
    /// collected by watching one.
    /// </summary>
    public class MailRewardPanelView : BasePanelView
    {
        public Image RewardIcon;
        public Text RewardText;
        public Button CollectButton;
        public Button WatchAdsButton;

        private UserMail _userMail;

        public void Init()
        {
            _userMail = UserService.GetUserMail();
            Mail mail = _userMail.Mail;
            // A video is needed only when the mail asks for one and none has been watched yet. If
            // ads are disabled as well, neither button shows and only reject or close remain.
            bool needAds = mail.WatchAds && !_userMail.AdsWatched;
            CollectButton.gameObject.SetActive(!needAds);
            WatchAdsButton.gameObject.SetActive(needAds && UserService.AdsEnabled);
            // Any mail type other than CoinDrop shows the gem icon.
            string currency = mail.MailType == "CoinDrop" ? "Coin" : "Gem";
            RewardIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(currency));
            // A timed mail shows its duration. Otherwise CoinDrop shows the service's computed
            // coin reward and any other type shows its raw Amount.
            RewardText.text = mail.Duration > 0 ? Converters.UnitTimerText(mail.Duration)
                : Converters.ShortenNumberText(mail.MailType == "CoinDrop" ? UserService.GetMailCoinReward(mail) : (long)mail.Amount);
            UpdateTranslateText();
        }

        public void OnBtnCollectClick()
        {
            // Ignores the call while the button is hidden.
            if (CollectButton.gameObject.activeSelf)
            {
                SoundManager.PlayButtonGem();
                Close();
                UserService.ActiveUserMail();
                InvokeCommitDatabase();
            }
        }

        /// <summary>
        /// Only offered while the ads service has a video to show.
        /// </summary>
        public void OnBtnWatchAdsClick()
        {
            if (WatchAdsButton.gameObject.activeSelf)
            {
                SoundManager.PlayButtonGem();
                Close();
                UserService.WatchAdsUserMail();
                UserService.ActiveUserMail();
                InvokeCommitDatabase();
            }
        }

        public void OnBtnRejectClick()
        {
            SoundManager.PlayButtonNegative();
            Close();
            UserService.RejectUserMail();
            InvokeCommitDatabase();
        }

        public void OnBtnCloseClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }
    }
}
