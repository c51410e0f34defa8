/*
 * Runs one police visit taken from UserService.GetUserPolice, whose ActionType string drives the
 * panel: "Active" shows the offer, while "BribeSuccess" and "BribeFail" show the result. Bribing
 * keeps the panel open on the result, and refusing closes it at once. UpdateState is called after
 * every change so that the containers and the video button follow the new state, and each button
 * checks the state again itself. Close confirms a finished bribe whichever button closed the
 * panel.
 */
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// The police came for a trader: bribe them (the coins are paid either way), or refuse and
    /// let the trader go to jail for the short term. A failed bribe means the long term unless a
    /// video is watched.
    /// </summary>
    public class PolicePanelView : BasePanelView
    {
        public Image PoliceHead;
        public Image PoliceBody;
        public Text PoliceIntroText;
        public Text TraderAccuseText;
        public Text TraderNameText;
        public Text BribeCoinText;
        public Text ChanceText;
        public GameObject OfferContainer;
        public GameObject SuccessContainer;
        public GameObject FailContainer;
        public Button WatchAdsButton;

        private UserPolice _userPolice;

        public void Init()
        {
            _userPolice = UserService.GetUserPolice();
            PoliceHead.sprite = ViewManager.GetPoliceHeadSprite();
            PoliceBody.sprite = ViewManager.GetPoliceBodySprite();
            BribeCoinText.text = Converters.ShortenNumberText(_userPolice.BribeCoin);
            // The chance shown is the police accuracy plus the trader's bribe buff, both ratios:
            // e.g. 0.4 + 0.1 gives 50 before the percent sign.
            ChanceText.text = Converters.FloatText((_userPolice.Accuracy + UserService.GetBuffPoliceBribeChanceRatio(_userPolice.TraderId)) * 100f) + "%";
            UpdateState();
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            if (_userPolice != null)
            {
                PoliceIntroText.text = _userPolice.PoliceIntroText;
                TraderAccuseText.text = _userPolice.TraderAccuseText;
                TraderNameText.text = _userPolice.Trader != null ? UserService.GetTranslatedNewMessage(_userPolice.Trader.Name) : string.Empty;
            }
        }

        private void UpdateState()
        {
            // Exactly one container is on for each of the three states; any other ActionType hides
            // all three.
            OfferContainer.SetActive(_userPolice.ActionType == "Active");
            SuccessContainer.SetActive(_userPolice.ActionType == "BribeSuccess");
            FailContainer.SetActive(_userPolice.ActionType == "BribeFail");
            // The video is offered only after a failed bribe, only while it has not been watched
            // and only when ads are enabled.
            WatchAdsButton.gameObject.SetActive(_userPolice.ActionType == "BribeFail" && !_userPolice.AdsWatched && UserService.AdsEnabled);
        }

        public void OnBtnBribeClick()
        {
            // Coins are checked before BribePolice; with too few, nothing happens and no store
            // opens.
            if (_userPolice.ActionType == "Active" && UserService.CanSpendCurrency("Coin", _userPolice.BribeCoin))
            {
                SoundManager.PlayButtonBuy();
                UserService.BribePolice();
                InvokeCommitDatabase();
                // The panel stays open so that the success or fail container can show.
                UpdateState();
            }
        }

        public void OnBtnRefuseClick()
        {
            if (_userPolice.ActionType == "Active")
            {
                SoundManager.PlayButtonNegative();
                // Close then runs on whatever state RejectBribePolice leaves; only the two bribe
                // results are confirmed there.
                UserService.RejectBribePolice();
                InvokeCommitDatabase();
                Close();
            }
        }

        /// <summary>
        /// Only offered while the ads service has a video to show.
        /// </summary>
        public void OnBtnWatchAdsClick()
        {
            // The button's own visibility serves as the gate, so the same conditions as in
            // UpdateState apply.
            if (WatchAdsButton.gameObject.activeSelf)
            {
                SoundManager.PlayButtonGeneral();
                UserService.WatchAdsUserPolice();
                // Refreshed so that the containers and the button follow the state the watch
                // leaves.
                UpdateState();
            }
        }

        public void OnBtnConfirmClick()
        {
            // Confirm is ignored while the offer is showing, so it cannot skip the choice between
            // bribing and refusing.
            if (!OfferContainer.activeSelf)
            {
                SoundManager.PlayButtonGeneral();
                Close();
            }
        }

        public void OnBtnCloseClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        /// <summary>
        /// After a bribe the police leave only once the result is confirmed, so every way out
        /// confirms it.
        /// </summary>
        public override void Close(bool transition = true)
        {
            // The null check covers a Close that runs before Init.
            if (_userPolice != null && (_userPolice.ActionType == "BribeSuccess" || _userPolice.ActionType == "BribeFail"))
            {
                UserService.ConfirmPolice();
                InvokeCommitDatabase();
            }
            base.Close(transition);
        }
    }
}
