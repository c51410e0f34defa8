/*
 * Opens the Tapjoy offerwall and credits what it reports. Init clears the result text, and the
 * offerwall callback pays the amount in gems, commits the database and shows the outcome.
 */
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// Free gems from the Tapjoy offerwall: what the wall reports earned is paid in gems.
    /// </summary>
    public class EarnCurrencyPanelView : BasePanelView
    {
        public Text ResultText;

        public void Init()
        {
            ResultText.text = string.Empty;
            UpdateTranslateText();
        }

        public void OnBtnOfferwallClick()
        {
            SoundManager.PlayButtonGeneral();
            TapjoyManager.ShowOfferwall(delegate(TapjoyOfferwallResult result, int amount)
            {
                // Gems are paid only on success with a positive amount; a success with zero shows
                // "+0" and pays nothing.
                if (result == TapjoyOfferwallResult.Success && amount > 0)
                {
                    UserService.EarnCurrency("Gem", amount);
                    InvokeCommitDatabase();
                }
                ResultText.text = result == TapjoyOfferwallResult.Success ? "+" + amount : result.ToString();
            });
        }

        public void OnBtnCloseClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }
    }
}
