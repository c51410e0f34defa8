/*
 * Init stores the target spot and starts from the first owned trader that is not in the active
 * list. The prev and next buttons step through candidates using
 * UserService.GetPrevDismissUserTrader and GetNextDismissUserTrader. Each shown candidate sets the
 * sprites, the empty marker, and the translated name, level and accuracy. Confirm dismisses the
 * spot's seated trader if it can be dismissed, assigns the candidate, finishes the
 * SwitchTraderButton tutorial step, commits and closes.
 */
using System.Linq;
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// Seats a trader who is on vacation at an office spot, sending the spot's current trader on
    /// vacation. The candidates are browsed one at a time.
    /// </summary>
    public class SwitchTraderMenuPanelView : BasePanelView
    {
        public Image TraderHead;
        public Image TraderBody;
        public Text TraderNameText;
        public Text TraderLevelText;
        public Text AccuracyText;
        public GameObject EmptyContainer;

        private UserTraderSpot _userTraderSpot;
        private UserTrader _candidate;

        public void Init(UserTraderSpot userTraderSpot)
        {
            _userTraderSpot = userTraderSpot;
            // Except removes every trader that is in the active list. FirstOrDefault gives null
            // when none are left, and that null shows the empty container.
            ShowCandidate(UserService.OwnedUserTraderList.Except(UserService.AllActiveUserTraderList).FirstOrDefault());
        }

        private void ShowCandidate(UserTrader userTrader)
        {
            _candidate = userTrader;
            // With no candidate, the previous sprites and texts are not cleared; only the empty
            // container is turned on.
            EmptyContainer.SetActive(_candidate == null);
            if (_candidate != null)
            {
                TraderHead.sprite = ViewManager.GetHeadSprite(_candidate.Trader);
                TraderBody.sprite = ViewManager.GetBodySprite(_candidate.Trader);
            }
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            if (_candidate != null)
            {
                TraderNameText.text = UserService.GetTranslatedNewMessage(_candidate.Trader.Name);
                TraderLevelText.text = UserService.GetTranslatedNewMessage("UI_Common_LV") + _candidate.Level;
                // The accuracy value is multiplied by 100 before formatting; for example, 0.85 is
                // shown as 85%.
                AccuracyText.text = Converters.FloatText(UserService.GetTraderAccuracy(_candidate) * 100f) + "%";
            }
        }

        public void OnPrevButtonClick()
        {
            // Browsing needs a current candidate to step from, so with none both buttons do
            // nothing and play no sound.
            if (_candidate != null)
            {
                SoundManager.PlayButtonGeneral();
                ShowCandidate(UserService.GetPrevDismissUserTrader(_candidate));
            }
        }

        public void OnNextButtonClick()
        {
            if (_candidate != null)
            {
                SoundManager.PlayButtonGeneral();
                ShowCandidate(UserService.GetNextDismissUserTrader(_candidate));
            }
        }

        /// <summary>
        /// A seated trader busy with a deal cannot be sent away, so the spot keeps it.
        /// </summary>
        public void OnConfirmButtonClick()
        {
            if (_candidate == null)
            {
                return;
            }
            // A null result means no trader is seated, and the candidate is then simply assigned.
            UserTrader seated = UserService.GetUserTrader(_userTraderSpot.UserTraderId);
            if (seated != null && !seated.CanDismiss)
            {
                return;
            }
            SoundManager.PlayButtonGeneral();
            if (seated != null)
            {
                // The seated trader is dismissed before the candidate is assigned to the same
                // spot.
                UserService.DismissUserTrader(seated);
            }
            UserService.AssignUserTrader(_candidate, _userTraderSpot);
            ViewManager.TutorialListView.FinishStep("SwitchTraderButton");
            InvokeCommitDatabase();
            Close();
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }
    }
}
