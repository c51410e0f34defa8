using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// A lender defaulted: the debt collector settles the loan. What the lender paid back before
    /// defaulting is all that is recovered; the result panel reports it.
    /// </summary>
    public class ConfirmDebtPanelView : BasePanelView
    {
        public Text TextLenderName;
        public Image ImageCurrency;
        public Text TextDefaultedAmount;

        private UserLendRecord _userLendRecord;

        public void Init(UserLendRecord ulr)
        {
            _userLendRecord = ulr;
            ImageCurrency.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(ulr.LendCurrency));
            TextDefaultedAmount.text = Converters.ShortenNumberText(ulr.Defaulted);
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            if (_userLendRecord != null)
            {
                TextLenderName.text = UserService.GetTranslatedNewMessage(UserService.GetUserLender(_userLendRecord.LenderId).Lender.LenderName);
            }
        }

        /// <summary>
        /// The collector succeeds when the lender paid anything back. The amounts are read before
        /// LendFailResult clears them.
        /// </summary>
        public void OnBtnConfirmClick()
        {
            SoundManager.PlayButtonGeneral();
            string currency = _userLendRecord.LendCurrency;
            long lendAmount = _userLendRecord.LendAmount;
            long collected = _userLendRecord.CollectedAmount + _userLendRecord.CollectAmount;
            int lenderId = _userLendRecord.LenderId;
            UserService.LendFailResult(_userLendRecord);
            InvokeCommitDatabase();
            Close();
            ViewManager.LendResultPanelView.Show(true);
            ViewManager.LendResultPanelView.Init(currency, lendAmount, collected, lenderId, collected > 0 ? LendResultPanelView.SuccessType.DebtSuccess : LendResultPanelView.SuccessType.DebtFail);
        }
    }
}
