/*
 * Shows one UserTrader that Init stores, and the TraderDetail value passed with it decides whether
 * the dismiss button exists; the dismiss handler checks that value again. Init marks the trader as
 * read through UserService.ReadUserTrader and sets the sprites. All text comes from
 * UpdateTranslateText, so a language change redraws it.
 */
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// A trader's card. Opened from an office seat (Active) it can send the trader on vacation;
    /// opened from the collection (None) it only shows the trader.
    /// </summary>
    public class TraderDetailPanelView : BasePanelView
    {
        public GameObject Background;
        public Image TraderHead;
        public Image TraderBody;
        public Text TraderNameText;
        public Text TraderDescriptionText;
        public Text TraderLevelText;
        public Text AccuracyText;
        public Text EarnCoinText;
        public Text SkillNameText;
        public Button DismissButton;

        private TraderDetail _traderDetail;

        public UserTrader UserTrader { get; set; }

        /// <summary>
        /// The collection opens the card over its own dimmed background.
        /// </summary>
        public override void Show(bool background = false)
        {
            // The override's parameter takes the place of transition, and base.Show runs with its
            // own default.
            Background.SetActive(background);
            base.Show();
        }

        public void Init(UserTrader userTrader, TraderDetail traderDetail)
        {
            UserTrader = userTrader;
            _traderDetail = traderDetail;
            UserService.ReadUserTrader(userTrader);
            TraderHead.sprite = ViewManager.GetHeadSprite(userTrader.Trader);
            TraderBody.sprite = ViewManager.GetBodySprite(userTrader.Trader);
            DismissButton.gameObject.SetActive(traderDetail == TraderDetail.Active);
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            // Before Init there is no trader, and so nothing to write.
            if (UserTrader == null)
            {
                return;
            }
            TraderNameText.text = UserService.GetTranslatedNewMessage(UserTrader.Trader.Name);
            TraderDescriptionText.text = UserService.GetTranslatedNewMessage(UserTrader.Trader.Description);
            // The level number is appended to the translated "UI_Common_LV" label, e.g. the label
            // followed by 3.
            TraderLevelText.text = UserService.GetTranslatedNewMessage("UI_Common_LV") + UserTrader.Level;
            SkillNameText.text = UserTrader.TraderSkill != null ? UserService.GetTranslatedNewMessage(UserTrader.TraderSkill.SkillName) : string.Empty;
            // Accuracy and earnings are written only for an owned trader; otherwise these texts
            // are left as they are.
            if (UserTrader.IsOwned)
            {
                // Accuracy comes from UserService rather than from a stored field; a ratio of 0.75
                // shows as 75%.
                AccuracyText.text = Converters.FloatText(UserService.GetTraderAccuracy(UserTrader) * 100f) + "%";
                EarnCoinText.text = Converters.ShortenNumberText(UserTrader.EarnCoin);
            }
        }

        /// <summary>
        /// Sends the seated trader on vacation; a trader busy with a deal stays.
        /// </summary>
        public void OnDismissButtonClick()
        {
            // Both conditions are checked even though the button is hidden for None; when
            // CanDismiss is false, nothing happens and the panel stays open.
            if (_traderDetail == TraderDetail.Active && UserTrader.CanDismiss)
            {
                SoundManager.PlayButtonNegative();
                // The panel closes only after DismissUserTrader has run.
                UserService.DismissUserTrader(UserTrader);
                Close();
            }
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }
    }
}
