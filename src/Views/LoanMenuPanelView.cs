/*
 * Builds two rows per lender class on each show, one in the lend record list and one in the loan
 * list, and feeds both the same user lend record. A coroutine then refreshes every row and the
 * token reward counter once a second. Close destroys the rows, so the next Show rebuilds them from
 * the service. Language changes are passed down to every row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// Lending: for each lender class, its lend record row and its loan row (shown only while the
    /// loan runs). Timers run down while open, so the rows are refreshed every second.
    /// </summary>
    public class LoanMenuPanelView : BaseBottomPanelView
    {
        public Transform LendRecordContent;
        public LendRecordElementView LendRecordElementPrefab;
        public Transform LoanContent;
        public LoanElementView LoanElementPrefab;
        public Text TokenRewardCountText;
        public Button TokenRewardButton;

        /// <summary>
        /// Both lists hold the rows built by Show, one per lender class each, in the same lender
        /// order; Close empties them.
        /// </summary>
        private List<LendRecordElementView> _lendRecordList = new List<LendRecordElementView>();
        private List<LoanElementView> _loanList = new List<LoanElementView>();

        public override void Show(bool transition = true)
        {
            base.Show(transition);
            // The prefabs stay hidden as templates; each clone is activated after it is parented.
            LendRecordElementPrefab.gameObject.SetActive(false);
            LoanElementPrefab.gameObject.SetActive(false);
            foreach (var lenderClass in UserService.GetAllLenderClass())
            {
                var userLendRecord = UserService.GetUserLendRecord(lenderClass);

                var lendRecord = GameObject.Instantiate(LendRecordElementPrefab);
                lendRecord.name = "LendRecordElementView" + lenderClass;
                lendRecord.transform.SetParent(LendRecordContent);
                lendRecord.gameObject.SetActive(true);
                // The lend record row gets no click callback here.
                lendRecord.Init(userLendRecord, null);
                _lendRecordList.Add(lendRecord);

                var loan = GameObject.Instantiate(LoanElementPrefab);
                loan.name = "LoanElementView" + lenderClass;
                loan.transform.SetParent(LoanContent);
                loan.gameObject.SetActive(true);
                loan.Init(userLendRecord);
                _loanList.Add(loan);
            }
            UpdateTokenReward();
            StartCoroutine(UpdateInfo());
        }

        public override void Close(bool transition = true)
        {
            CommonUIFunction.ClearElements(_lendRecordList);
            CommonUIFunction.ClearElements(_loanList);
            base.Close(transition);
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            foreach (var elem in _lendRecordList)
            {
                elem.UpdateTranslateText();
            }
            foreach (var elem in _loanList)
            {
                elem.UpdateTranslateText();
            }
        }

        IEnumerator UpdateInfo()
        {
            while (true)
            {
                // Waits before the first pass, since Show has just drawn everything.
                yield return new WaitForSeconds(1f);
                foreach (var elem in _lendRecordList)
                {
                    elem.Refresh();
                }
                foreach (var elem in _loanList)
                {
                    elem.Refresh();
                }
                UpdateTokenReward();
            }
        }

        /// <summary>
        /// The repaid loans counted toward the token reward, and its claim once they reach the count.
        /// </summary>
        private void UpdateTokenReward()
        {
            // Shows progress as done/required; for example, 3 repaid loans against a configured 5
            // reads "3/5".
            TokenRewardCountText.text = UserService.UserData.LendSuccessCount + "/" + UserService.GeneralConfig.LendSuccessCount;
            // The claim button is visible only while the service reports that the reward can be
            // claimed.
            TokenRewardButton.gameObject.SetActive(UserService.CanClaimLendTokenReward());
        }

        public void OnTokenRewardButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.ClaimLoanTokenReward();
            // Redrawn at once, so the counter and button reflect the claim without waiting for the
            // next tick.
            UpdateTokenReward();
        }
    }
}
