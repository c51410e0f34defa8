/*
 * Shows a pending loan's terms and, on confirm, hands the record to UserService to accept it and
 * then commits the database. The record is set by Init and read by the later handlers, so Init
 * must run before them.
 */
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// Confirms a loan to a lender: the amount lent, the interest per payment and the total
    /// return.
    /// </summary>
    public class ConfirmLendPanelView : BasePanelView
    {
        public Text TextLenderName;
        public Image ImageCurrency;
        public Text TextLendAmount;
        public Text TextInterest;
        public Text TextTotalReturn;
        public Text TextDefaultRate;

        private UserLendRecord _userLendRecord;

        public void Init(UserLendRecord ulr)
        {
            _userLendRecord = ulr;
            ImageCurrency.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(ulr.LendCurrency));
            TextLendAmount.text = Converters.ShortenNumberText(ulr.LendAmount);
            TextInterest.text = Converters.ShortenNumberText(ulr.Interest);
            TextTotalReturn.text = Converters.ShortenNumberText(ulr.TotalReturn);
            // DefaultRate is a fraction; 0.05 is shown as 5 followed by a percent sign.
            TextDefaultRate.text = Converters.FloatText(ulr.DefaultRate * 100f) + "%";
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            // Null until Init, so a language change before then leaves the name untouched.
            if (_userLendRecord != null)
            {
                TextLenderName.text = UserService.GetTranslatedNewMessage(UserService.GetUserLender(_userLendRecord.LenderId).Lender.LenderName);
            }
        }

        public void OnBtnConfirmClick()
        {
            // When the balance falls short and the currency is Gem, the gem store opens asking for
            // the full lend amount; for any other currency the tap does nothing and the panel
            // stays open.
            if (UserService.CanSpendCurrency(_userLendRecord.LendCurrency, _userLendRecord.LendAmount))
            {
                SoundManager.PlayButtonBuy();
                // The accept is committed before the panel closes.
                UserService.AcceptLendRecord(_userLendRecord);
                InvokeCommitDatabase();
                Close();
            }
            else if (_userLendRecord.LendCurrency == "Gem")
            {
                ViewManager.CurrencyStorePanelView.Show();
                ViewManager.CurrencyStorePanelView.Init("Gem", _userLendRecord.LendAmount);
            }
        }

        public void OnBtnCancelClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }
    }
}
