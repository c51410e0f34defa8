/*
 * Shows the outcome of one index company bet held in a UserIndexCompany. Init fills in the fixed
 * numbers once and switches between the win and lose layouts by IsWin, while UpdateTranslateText
 * refreshes only the company name. The panel is left through claim or recover, and both call
 * ClaimIndexCompanyOfferResult and commit the database before closing. Init must run before either
 * button, since both read the stored bet without a null check.
 */
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// The result of a bet on an index company: the forecast target, the price reached and what
    /// claiming pays.
    /// </summary>
    public class IndexForcastPanelView : BasePanelView
    {
        public Text CompanyNameText;
        public Text TargetPriceText;
        public Text ResultPriceText;
        public Text ClaimCoinText;
        public GameObject WinContainer;
        public GameObject LoseContainer;
        public Button RecoverButton;
        public Text RecoverGemText;

        /// <summary>
        /// Set in the inspector; no config gives the gem price of recovering a lost bet.
        /// </summary>
        public int RecoverGemAmount = 10;

        private UserIndexCompany _userIndexCompany;

        public void Init(UserIndexCompany userIndexCompany)
        {
            _userIndexCompany = userIndexCompany;
            bool isWin = userIndexCompany.IsWin;
            WinContainer.SetActive(isWin);
            LoseContainer.SetActive(!isWin);
            // The recover button exists only on a loss; its handler does not check IsWin again.
            RecoverButton.gameObject.SetActive(!isWin);
            RecoverGemText.text = RecoverGemAmount.ToString();
            TargetPriceText.text = Converters.ShortenNumberText(userIndexCompany.CurrentIndexRecommendation.TargetIndexPrice);
            ResultPriceText.text = Converters.ShortenNumberText(userIndexCompany.ResultIndexPrice);
            // A lost bet shows 0 instead of asking GetTotalClaimCoin.
            ClaimCoinText.text = Converters.ShortenNumberText(isWin ? UserService.GetTotalClaimCoin(userIndexCompany) : 0);
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            // Translation can be refreshed before Init has stored a bet.
            if (_userIndexCompany != null)
            {
                CompanyNameText.text = UserService.GetTranslatedNewMessage(_userIndexCompany.IndexCompany.CompanyName);
            }
        }

        public void OnClaimButtonClick()
        {
            // IsWin only picks the sound and the coin effect; the result is claimed either way.
            if (_userIndexCompany.IsWin)
            {
                SoundManager.PlayButtonSell();
                EffectManager.MassiveCoinEffect(null);
            }
            else
            {
                SoundManager.PlayButtonGeneral();
            }
            UserService.ClaimIndexCompanyOfferResult(_userIndexCompany);
            InvokeCommitDatabase();
            Close();
        }

        /// <summary>
        /// A lost bet: gems buy back the stake, then the result is claimed as a loss.
        /// </summary>
        public void OnRecoverButtonClick()
        {
            if (UserService.CanSpendCurrency("Gem", RecoverGemAmount))
            {
                SoundManager.PlayButtonGem();
                // The stake passed in is GetInvestedAmount of this bet, and the gem price goes
                // along with it; recovering and claiming share one database commit.
                UserService.RecoverIndexTrade(UserService.GetInvestedAmount(_userIndexCompany), RecoverGemAmount);
                UserService.ClaimIndexCompanyOfferResult(_userIndexCompany);
                InvokeCommitDatabase();
                Close();
            }
            else
            {
                // The store opens at the recover price and this panel stays open, so the player
                // can try again.
                ViewManager.CurrencyStorePanelView.Show();
                ViewManager.CurrencyStorePanelView.Init("Gem", RecoverGemAmount);
            }
        }
    }
}
