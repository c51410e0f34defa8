/*
 * Init binds the panel to one user investment and shows only the buy or the sell button. It also
 * subscribes to the investment's price, lot count and refresh timer, so every change redraws the
 * figures through OnChanged. UpdateTranslateText sets the name and redraws as well. The buy and
 * sell handlers check their own limits and pass one lot to the service.
 */
using IXNETEC.Business;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// One player investment in detail: price, holding and refresh time, with a one-lot buy
    /// (from the market) or sell (from the holdings).
    /// </summary>
    public class PlayerInvestmentPanelView : BasePanelView
    {
        /// <summary>
        /// Chooses which of the two action buttons Init shows.
        /// </summary>
        public enum InvestmentDetail
        {
            Buy,
            Sell,
        }

        public Image InvestmentIcon;
        public Text InvestmentNameText;
        public Text CurrentPriceText;
        public Text BuyPriceText;
        public Text ShareCountText;
        public Text RefreshTimeText;
        public Button BuyButton;
        public Button SellButton;

        public UserPlayerInvestment UserPlayerInvestment { get; set; }

        /// <summary>
        /// fromNews is false from both lists.
        /// </summary>
        public void Init(UserPlayerInvestment userPlayerInvestment, InvestmentDetail investmentDetail, bool fromNews)
        {
            // Drops the subscriptions of any investment shown before, since the panel is reused
            // for each one.
            ClearDisposables();
            UserPlayerInvestment = userPlayerInvestment;
            InvestmentIcon.sprite = ViewManager.IconAtlas.GetSprite(userPlayerInvestment.PlayerInvestment.Icon);
            BuyButton.gameObject.SetActive(investmentDetail == InvestmentDetail.Buy);
            SellButton.gameObject.SetActive(investmentDetail == InvestmentDetail.Sell);
            AddDisposable(PropertyWeakSubscription.Subscribe(userPlayerInvestment, () => userPlayerInvestment.CurrentPrice, OnChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(userPlayerInvestment, () => userPlayerInvestment.LotCount, OnChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(userPlayerInvestment, () => userPlayerInvestment.RemainRefreshTime, OnChanged));
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            // There is nothing to draw until Init has set an investment.
            if (UserPlayerInvestment != null)
            {
                InvestmentNameText.text = UserService.GetTranslatedNewMessage(UserPlayerInvestment.PlayerInvestment.InvestmentName);
                OnChanged();
            }
        }

        public void OnChanged()
        {
            CurrentPriceText.text = Converters.FloatText(UserPlayerInvestment.CurrentPrice);
            BuyPriceText.text = Converters.FloatText(UserPlayerInvestment.BuyPrice);
            // Shares are lots times lot size; for example, 3 lots of 100 show 300.
            ShareCountText.text = Converters.ShortenNumberText(UserPlayerInvestment.LotCount * UserPlayerInvestment.PlayerInvestment.Lot);
            RefreshTimeText.text = Converters.UnitTimerText(UserPlayerInvestment.RemainRefreshTime, false, 1);
        }

        public void OnBuyButtonClick()
        {
            // Buying needs coins for a whole lot at the current price, truncated to long (100 ×
            // 12.5 = 1250), and a lot count still under the service's maximum. Otherwise the tap
            // is ignored.
            if (UserService.CanSpendCurrency("Coin", (long)(UserPlayerInvestment.PlayerInvestment.Lot * UserPlayerInvestment.CurrentPrice)) &&
                UserPlayerInvestment.LotCount < UserService.GetMaxLot(UserPlayerInvestment.PlayerInvestment))
            {
                SoundManager.PlayButtonBuy();
                UserService.BuyPlayerInvestment(UserPlayerInvestment);
            }
        }

        public void OnSellButtonClick()
        {
            // With no lots held, the tap is ignored and no sound plays.
            if (UserPlayerInvestment.LotCount > 0)
            {
                SoundManager.PlayButtonSell();
                UserService.SellPlayerInvestment(UserPlayerInvestment);
            }
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }
    }
}
