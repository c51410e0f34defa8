/*
 * Init reads the current recommended trader from UserService, pauses its visit, and fills in the
 * trader's sprites, gem price and translated texts. Every exit goes through the Close override,
 * which resumes the visit. With enough gems, hiring closes the panel, pays the gems, sets the
 * trader's action to leave, commits, refreshes the office trader count and plays the earn overlay.
 * Without enough gems, the gem store opens for the trader's price instead. Rejecting also sets the
 * leave action before closing, while the close button only closes.
 */
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// The visiting trader of this world offers to join for gems; the visit is paused while the
    /// panel is open.
    /// </summary>
    public class RecommendTraderPanelView : BasePanelView
    {
        public Image TraderHead;
        public Image TraderBody;
        public Text TraderNameText;
        public Text DialogText;
        public Text GemText;

        /// <summary>
        /// Null until Init runs. UpdateTranslateText and Close check for that, but the click
        /// handlers assume Init has already run.
        /// </summary>
        private UserRecommendTrader _userRecommendTrader;

        public void Init()
        {
            _userRecommendTrader = UserService.GetUserRecommendTrader();
            _userRecommendTrader.Paused = true;
            TraderHead.sprite = ViewManager.GetHeadSprite(_userRecommendTrader.Trader);
            TraderBody.sprite = ViewManager.GetBodySprite(_userRecommendTrader.Trader);
            GemText.text = Converters.ShortenNumberText(_userRecommendTrader.Trader.RecommendGem);
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            if (_userRecommendTrader != null && _userRecommendTrader.Trader != null)
            {
                TraderNameText.text = UserService.GetTranslatedNewMessage(_userRecommendTrader.Trader.Name);
                DialogText.text = UserService.GetTranslatedNewMessage(_userRecommendTrader.Trader.RecommendDialog);
            }
        }

        public void OnHireButtonClick()
        {
            Trader trader = _userRecommendTrader.Trader;
            if (UserService.CanSpendCurrency("Gem", trader.RecommendGem))
            {
                SoundManager.PlayButtonGem();
                int duplicateLearning = 0;
                int duplicateToken = 0;
                // Close runs before the hire, so the visit is unpaused through the Close override
                // before the leave action is set below.
                Close();
                // Both duplicate counts start at zero and are passed by reference for HireTrader
                // to fill.
                UserService.HireTrader("Gem", trader.RecommendGem, ref duplicateLearning, ref duplicateToken, trader.TraderId);
                UserService.UpdateRecommendTraderAction("LeaveTransition");
                InvokeCommitDatabase();
                // The office trader list's owned/total count is refreshed because the hire adds an
                // owned trader.
                ViewManager.TraderMenuPanelView.UpdateTraderCount();
                ViewManager.EnableGraphicRaycaster(false);
                ViewManager.EarnTraderOverlayView.Show();
                ViewManager.EarnTraderOverlayView.Init(trader, 0, 0, 0, false);
            }
            else
            {
                SoundManager.PlayButtonGeneral();
                ViewManager.CurrencyStorePanelView.Show();
                // The store is opened on gems with the amount this trader costs, so the player
                // sees what is needed.
                ViewManager.CurrencyStorePanelView.Init("Gem", trader.RecommendGem);
            }
        }

        public void OnRejectButtonClick()
        {
            SoundManager.PlayButtonNegative();
            UserService.UpdateRecommendTraderAction("LeaveTransition");
            Close();
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        /// <summary>
        /// Every way out resumes the visit.
        /// </summary>
        public override void Close(bool transition = true)
        {
            // The guard is needed because Close can be reached before Init has set the trader, and
            // then there is nothing to resume.
            if (_userRecommendTrader != null)
            {
                _userRecommendTrader.Paused = false;
            }
            base.Close(transition);
        }
    }
}
