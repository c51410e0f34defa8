/*
 * Tells the player a currency ran short. Init sets that currency's icon and the shortened amount.
 * The store button closes every open panel and then toggles the store panel; the close button
 * closes only this panel.
 */
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// Not enough of a currency: shows what was needed and leads to the store.
    /// </summary>
    public class CurrencyStorePanelView : BasePanelView
    {
        public Image CurrencyIcon;
        public Text AmountText;

        public void Init(string currencyType, long amount)
        {
            CurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(currencyType));
            AmountText.text = Converters.ShortenNumberText(amount);
            UpdateTranslateText();
        }

        public void OnBtnStoreClick()
        {
            SoundManager.PlayButtonGeneral();
            // All panels are closed first, so the store does not open stacked over this one.
            ViewManager.CloseAllPanel();
            ViewManager.ToggleShow(ViewManager.StorePanelView);
        }

        public void OnBtnCloseClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }
    }
}
