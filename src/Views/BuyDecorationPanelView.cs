/*
 * Panel offering one decoration from the decoration trader at index 0 at a discounted price. Init
 * pauses that trader, fills sprites and prices, and starts a 0.2 s loop that greys the buy button
 * when coins are short. Close unpauses the trader, clears subscriptions and lets the base panel
 * stop the loop. Buying requires the discounted price to be affordable; a gem shortfall opens the
 * currency store instead.
 */
using System.Collections;
using System.Collections.Generic;
using Melsatra;
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    public class BuyDecorationPanelView : BasePanelView
    {
        public Text DialogText;
        public Text DiscountText;
        public Image DecorationImage;
        public Text DecorationNameText;
        public Text DecorationDescriptionText;

        public Image BuyCurrencyIcon;
        public Text BuyText;
        public Image BuyBackground;
        public Text BuyCurrencyText;

        public void Init(Decoration decoration)
        {
            UserService.GetUserDecorationTrader(0).Paused = true;
            ViewManager.CharacterListView.ShowRenderDecorationTrader();
            // Set before UpdateTranslateText and UpdateInfo, both of which read Decoration.
            Decoration = decoration;
            DecorationImage.sprite = ViewManager.GetDecorationSprite(decoration);
            DecorationImage.GetComponent<RectTransform>().SetSize(Converters.GetSpriteResize(DecorationImage.sprite, 50, 50));
            BuyCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(Decoration.CurrencyType));
            BuyCurrencyText.text = Converters.ShortenNumberText(UserService.GetDecorationDiscountPrice(Decoration));
            // Shows the share taken off the price: a Discount of 0.75 becomes 25 before formatting
            // and the percent sign.
            DiscountText.text = Converters.FloatText((1 - UserService.GetUserDecorationTrader(0).Discount) * 100) + "%";
            UpdateTranslateText();
            InvokeCommitDatabase();
            StartCoroutine(UpdateInfo());
        }

        public Decoration Decoration { get; set; }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            DecorationNameText.text = UserService.GetTranslatedNewMessage(Decoration.Name);
            DecorationDescriptionText.text = UserService.GetDecorationDescription(Decoration);
            DialogText.text = UserService.GetTranslatedNewMessage(Decoration.SellDialog);
            UpdateButtonBackground();
        }

        IEnumerator UpdateInfo()
        {
            while (true)
            {
                UpdateButtonBackground();
                yield return new WaitForSeconds(0.2f);
            }
        }

        bool _canSpendCoin = false;
        public void UpdateButtonBackground()
        {
            // Only coin prices get the affordability styling; other currencies keep whatever text
            // and sprite the button already had.
            if (Decoration.CurrencyType == "Coin")
            {
                _canSpendCoin = UserService.CanSpendCoin(UserService.GetDecorationDiscountPrice(Decoration), 0);
                string message = UserService.GetTranslatedNewMessage("UI_Btn_SmallBuy");
                // The unaffordable state greys the label with rich-text colour tags and swaps to
                // the grey sprite.
                BuyText.text = _canSpendCoin ? message : "<color=#666666>" + message + "</color>";
                BuyBackground.sprite = _canSpendCoin ? ViewManager.UIAtlas.GetSprite("button_normal_blue") : ViewManager.UIAtlas.GetSprite("button_normal_grey");
            }
        }

        public void OnRejectButtonClick()
        {
            SoundManager.PlayButtonNegative();
            // Sends trader 0 the leave action before closing, which also unpauses it.
            UserService.UpdateDecorationTraderAction("LeaveTransition", 0);
            Close();
        }

        public void OnBuyButtonClick()
        {
            if (UserService.CanSpendCurrency(Decoration.CurrencyType, UserService.GetDecorationDiscountPrice(Decoration)))
            {
                SoundManager.PlayButtonBuy();
                // Closing first unpauses the trader and stops the refresh loop before the purchase
                // is applied.
                Close();
                UserService.BuyDecoration(Decoration, true);
                TapjoyManager.LogGetDecoration(Decoration);
            }
            else if (Decoration.CurrencyType == "Gem")
            {
                // A coin shortfall does nothing here; a gem shortfall shows the store and passes
                // the discounted price needed.
                ViewManager.CurrencyStorePanelView.Show();
                ViewManager.CurrencyStorePanelView.Init(Decoration.CurrencyType, UserService.GetDecorationDiscountPrice(Decoration));
            }
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        public override void Close(bool transition = true)
        {
            // Undoes the pause set in Init. base.Close then disposes again, which does nothing on
            // the already emptied list.
            UserService.GetUserDecorationTrader(0).Paused = false;
            ClearDisposables();
            base.Close(transition);
        }
    }
}
