/*
 * Extends the investment panel for margin trades. After the base Init fills the shared fields, it
 * copies the buy currency icon onto the debit icons and shows the debit, as the borrowed amount on
 * a buy offer or as a red deduction on a sale. Buying goes through a confirmation alert unless the
 * player has turned it off, and the margin-trade tutorial steps are finished or started to match
 * the path taken.
 */
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.UI;
using IXNETEC.Business;
using Melsatra;

namespace IXNETEC.Views
{
    public class TraderInvestmentMarginalPanelView : TraderInvestmentPanelView
    {
        public Image BorrowDebitCurrencyIcon;
        public Text BorrowDebitCurrencyText;

        public Image SellDebitCurrencyIcon;
        public Text SellDebitCurrencyText;

        public GameObject PanelAlert;
        public Toggle ToggleDontShowAgain;

        public override void Init(UserTraderInvestment userTraderInvestment)
        {
            // The alert is hidden before the base Init, so a reopened panel starts without it.
            this.PanelAlert.gameObject.SetActive(false);
            base.Init(userTraderInvestment);

            if (this.BorrowDebitCurrencyIcon != null && this.SellDebitCurrencyIcon != null)
            {
                // Both debit icons are optional here and are set only when both are assigned.
                this.SellDebitCurrencyIcon.sprite = this.BorrowDebitCurrencyIcon.sprite = this.BuyCurrencyIcon.sprite;
            }

            // Any action other than "BuyRecommend" is treated as a sale. The debit is truncated to
            // long before shortening, so 1234.9 becomes 1234.
            if (UserTraderInvestment.ActionType == "BuyRecommend")
            {
                if (UserTraderInvestment.InvestmentType == TraderInvestmentType.Marginal && this.BorrowDebitCurrencyText != null)
                {
                    this.BorrowDebitCurrencyText.text = Converters.ShortenNumberText((long)UserTraderInvestment.Debit);
                }
            }
            else
            {
                if (this.UserTraderInvestment.InvestmentType == TraderInvestmentType.Marginal)
                {
                    // On a sale the debit appears as a red minus amount, for example -1500 for a
                    // debit of 1500, in shortened form.
                    SellDebitCurrencyText.text = "<color=red>-" + Converters.ShortenNumberText((long)UserTraderInvestment.Debit) + "</color>";
                }
            }
        }

        // button listener
        public void OnMarginalBuyClick()
        {
            // With the alert turned off, the buy runs at once. Otherwise the alert opens and the
            // buy waits for OnAlertOkClick.
            if (this.UserService.IsDontShowMarginalAlert())
            {
                this.OnBuyButtonClick();
            }
            else
            {
                this.PanelAlert.gameObject.SetActive(true);
            }

            // While the accept step runs, it is finished. The confirm step is then finished
            // directly when no alert was shown, or started to go with the open alert.
            if (UserService.IsTutorialStarted("JapanMargineTradeAcceptButton"))
            {
                UserService.CheckFinishTutorial("JapanMargineTradeAcceptButton");
                if (UserService.IsDontShowMarginalAlert())
                {
                    UserService.CheckFinishTutorial("JapanMargineTradeAreYouSureButton");
                }
                else
                {
                    UserService.CheckStartTutorial("JapanMargineTradeAreYouSureButton");
                }
            }
        }

        public void OnAlertOkClick()
        {
            // The opt-out is stored only if the toggle is on when OK is pressed; the buy then goes
            // through the base handler, which checks funds.
            if (this.ToggleDontShowAgain.isOn)
            {
                this.UserService.SetDontShowMarginalAlert();
            }
            if (UserService.IsTutorialStarted("JapanMargineTradeAreYouSureButton"))
            {
                UserService.CheckFinishTutorial("JapanMargineTradeAreYouSureButton");
            }
            this.OnBuyButtonClick();
        }

        /// <summary>
        /// Closing the alert cancels the buy; the panel itself stays open.
        /// </summary>
        public void OnCloseAlertClick()
        {
            this.PanelAlert.gameObject.SetActive(false);
        }
    }
}
