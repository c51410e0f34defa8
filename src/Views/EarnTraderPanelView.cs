/*
 * Sells one random trader at either of two prices: the coin price from the current trader gacha
 * config or the gem amount set in the inspector. Both buttons go through Hire, which checks the
 * balance, calls UserService.HireTrader with ref counters for what a duplicate pays, refreshes the
 * shown prices, commits the database and then opens the reveal overlay. A coin hire that goes
 * through finishes the "GetchaCoinButton" tutorial step, while a gem hire that cannot be paid
 * opens the currency store at that gem amount.
 */
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// Hiring: a random trader for coins or gems. The new trader is revealed on the
    /// overlay; a duplicate pays learning or tokens instead.
    /// </summary>
    public class EarnTraderPanelView : BasePanelView
    {
        public Text CoinPriceText;
        public Text GemPriceText;

        /// <summary>
        /// Set in the inspector; the config has a coin price only.
        /// </summary>
        public long HireGemAmount = 300;

        public void Init()
        {
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            // The coin price is read from the current config on every refresh, which is why Hire
            // calls this again after each hire.
            CoinPriceText.text = Converters.ShortenNumberText(UserService.GetCurrentTraderGetchaConfig().TraderGetchaCoin);
            GemPriceText.text = Converters.ShortenNumberText(HireGemAmount);
        }

        public void OnCoinButtonClick()
        {
            // A coin hire that cannot be paid does nothing visible; only the gem button leads on
            // to the store.
            if (Hire("Coin", UserService.GetCurrentTraderGetchaConfig().TraderGetchaCoin))
            {
                ViewManager.TutorialListView.FinishStep("GetchaCoinButton");
            }
        }

        public void OnGemButtonClick()
        {
            if (!Hire("Gem", HireGemAmount))
            {
                ViewManager.CurrencyStorePanelView.Show();
                ViewManager.CurrencyStorePanelView.Init("Gem", HireGemAmount);
            }
        }

        /// <summary>
        /// False when the price cannot be paid.
        /// </summary>
        private bool Hire(string currencyType, long amount)
        {
            // The balance is checked before any sound or state change, so a false return leaves
            // everything as it was.
            if (!UserService.CanSpendCurrency(currencyType, amount))
            {
                return false;
            }
            SoundManager.PlayButtonBuy();
            // HireTrader writes these through ref; any value above 0 marks the overlay as a
            // duplicate, e.g. learning 0 and token 5 passes true.
            int duplicateLearning = 0;
            int duplicateToken = 0;
            Trader trader = UserService.HireTrader(currencyType, amount, ref duplicateLearning, ref duplicateToken);
            UpdateTranslateText();
            InvokeCommitDatabase();
            // A null trader still returns true because the price check passed, so no store opens;
            // only the overlay is skipped.
            if (trader != null)
            {
                ViewManager.TraderMenuPanelView.UpdateTraderCount();
                // Input to the panels behind is switched off before the overlay is shown.
                ViewManager.EnableGraphicRaycaster(false);
                ViewManager.EarnTraderOverlayView.Show();
                ViewManager.EarnTraderOverlayView.Init(trader, duplicateLearning, duplicateToken, 0, duplicateLearning > 0 || duplicateToken > 0);
            }
            return true;
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }
    }
}
