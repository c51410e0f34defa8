/*
 * Row in the buy-investment list showing one player investment: its icon and type styling, current
 * price, refresh countdown, owned shares, and either an unlock button or a buy-max button. Init
 * stores the investment and sets static sprites. Resubscribe then registers weak property
 * subscriptions that redraw each part when the investment changes, and runs every handler once to
 * sync the row. Price changes also recompute affordability, which sets button labels, sprites and
 * enabled state. A buy click purchases as many lots as coins and the lot cap allow in one call,
 * while unlocking spends the investment's own unlock currency.
 */
using System;
using System.Linq.Expressions;
using Melsatra;
using IXNETEC.Business;
using IXNETEC.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    public class BuyPlayerInvestmentElementView : BaseView
    {
        public Image InvestmentIcon;
        public Image InvestmentTypeBg;
        public Image InvestmentTypeBar;
        public Text InvestmentNameText;
        public Text CurrentPriceText;
        public Text RefreshTimeText;
        public Text ShareCountText;

        public Button BuyButton;
        public Text BuyText;
        public Text BuyShareText;
        public Text BuyCostText;
        public Image BuyBackground;
        public GameObject MaxLotBlock;
        public GameObject AvailableContainer;

        public Button UnlockButton;
        public Text UnlockText;
        public Image UnlockCostIcon;
        public Text UnlockCostText;
        public Image UnlockBackground;

        public Text MaxLotText;
        public Text ShareText;

        public Image ImageBuyCoinIcon;
        public Image ImageCurrentBuyCoinIcon;
        public Chart Chart;

        public void Init(UserPlayerInvestment userPlayerInvestment)
        {
            UserPlayerInvestment = userPlayerInvestment;
            InvestmentIcon.sprite = ViewManager.IconAtlas.GetSprite(UserPlayerInvestment.PlayerInvestment.Icon);
            // Sprite names join a fixed prefix with the lower-cased investment type, so each type
            // needs matching frame and banner sprites in the UI atlas.
            InvestmentTypeBg.sprite = ViewManager.UIAtlas.GetSprite("button_frame_bg_" + UserPlayerInvestment.PlayerInvestment.InvestmentType.ToLower());
            InvestmentTypeBar.sprite = ViewManager.UIAtlas.GetSprite("panel_menu_box_banner_" + UserPlayerInvestment.PlayerInvestment.InvestmentType.ToLower());
            // Buying is always paid in coins; only the unlock cost uses the unlock currency.
            ImageBuyCoinIcon.sprite = ImageCurrentBuyCoinIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName("Coin"));
            UnlockCostIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(UserPlayerInvestment.PlayerInvestment.UnlockCurrencyType));
            UnlockCostText.text = Converters.ShortenNumberText(UserPlayerInvestment.PlayerInvestment.UnlockCurrencyAmount);
            Resubscribe();
            UpdateTranslateText();
        }

        public UserPlayerInvestment UserPlayerInvestment { get; set; }

        /// <summary>
        /// Refreshes fixed labels and the lot label, then re-evaluates the buttons. A Lot of 100
        /// reads as 100 followed by the translated shares word.
        /// </summary>
        public void UpdateTranslateText()
        {
            UpdateTranslateFontSize();
            MaxLotText.text = UserService.GetTranslatedNewMessage("UI_PlayerInvestment_MaxLotCount");
            ShareText.text = UserService.GetTranslatedNewMessage("UI_PlayerInvestment_Shares");
            InvestmentNameText.text = UserService.GetTranslatedNewMessage(UserPlayerInvestment.PlayerInvestment.InvestmentName);
            BuyShareText.text = UserPlayerInvestment.PlayerInvestment.Lot + " " + UserService.GetTranslatedNewMessage("UI_PlayerInvestment_Shares");
            UpdateButtonBackground();
        }

        /// <summary>
        /// Each call adds four more subscriptions, so a second call without ClearDisposables would
        /// run every handler twice per change.
        /// </summary>
        public void Resubscribe()
        {
            AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayerInvestment, int>(UserPlayerInvestment, () => UserPlayerInvestment.RemainRefreshTime, OnRemainRefreshTimeChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayerInvestment, float>(UserPlayerInvestment, () => UserPlayerInvestment.CurrentPrice, OnCurrentPriceChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayerInvestment, int>(UserPlayerInvestment, () => UserPlayerInvestment.LotCount, OnLotCountChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayerInvestment, bool>(UserPlayerInvestment, () => UserPlayerInvestment.Unlocked, OnUnlockedChanged));
            // Handlers are invoked directly so the row shows current values without waiting for a
            // change.
            OnRemainRefreshTimeChanged();
            OnCurrentPriceChanged();
            OnLotCountChanged();
            OnUnlockedChanged();
        }

        public void OnRemainRefreshTimeChanged()
        {
            RefreshTimeText.text = Converters.UnitTimerText(UserPlayerInvestment.RemainRefreshTime, false, 1);
        }

        public void OnCurrentPriceChanged()
        {
            // Prices of 1000 or more are truncated to an int and shortened, so 1234.7 shows as
            // 1234; smaller prices keep their fraction, such as 12.5.
            CurrentPriceText.text = UserPlayerInvestment.CurrentPrice >= 1000 ? Converters.ShortenNumberText((int)UserPlayerInvestment.CurrentPrice) : Converters.FloatText(UserPlayerInvestment.CurrentPrice);
            UpdateButtonBackground();
        }

        public void OnLotCountChanged()
        {
            // Shares are lots times lot size: 3 lots of 100 show 300.
            ShareCountText.text = Converters.ShortenNumberText(UserPlayerInvestment.LotCount * UserPlayerInvestment.PlayerInvestment.Lot);
            // The max-lot block appears only when the owned lot count equals the cap exactly.
            MaxLotBlock.gameObject.SetActive(UserPlayerInvestment.LotCount == UserService.GetMaxLot(UserPlayerInvestment.PlayerInvestment));
        }

        public void OnUnlockedChanged()
        {
            AvailableContainer.SetActive(UserPlayerInvestment.Unlocked);
            UnlockButton.gameObject.SetActive(!UserPlayerInvestment.Unlocked);
            BuyButton.gameObject.SetActive(UserPlayerInvestment.Unlocked);
            InvestmentIcon.color = UserPlayerInvestment.Unlocked ? Color.white : new Color(0.5f, 0.5f, 0.5f);
        }

        bool _canSpendBuy = false;
        int _allowLotCount = 0;
        bool _canSpendUnlock = false;
        public void UpdateButtonBackground()
        {
            // Affordable means at least one lot, with the lot cost truncated to a long before the
            // check.
            _canSpendBuy = UserService.CanSpendCurrency("Coin", (long)(UserPlayerInvestment.CurrentPrice * UserPlayerInvestment.PlayerInvestment.Lot));
            if (_canSpendBuy)
            {
                // Lots to buy are the smaller of the remaining cap and the whole lots the coins
                // cover. With cap 10, 4 owned, 5000 coins and a lot of 100 at price 12.5, this
                // gives min(6, 4) = 4, and the cost text reads 5000. At the cap it yields 0 and
                // the text shows 0; the cap check in OnBuyButtonClick blocks the purchase.
                _allowLotCount = (int)Math.Min((long)(UserService.GetMaxLot(UserPlayerInvestment.PlayerInvestment) - UserPlayerInvestment.LotCount), (long)(UserService.GetCurrentCoin() / (UserPlayerInvestment.PlayerInvestment.Lot * UserPlayerInvestment.CurrentPrice)));
                BuyCostText.text = Converters.ShortenNumberText((long)(_allowLotCount * UserPlayerInvestment.PlayerInvestment.Lot * UserPlayerInvestment.CurrentPrice));
            }
            else
            {
                // When even one lot is unaffordable, the cost of a single lot is shown instead.
                BuyCostText.text = Converters.ShortenNumberText((long)(UserPlayerInvestment.PlayerInvestment.Lot * UserPlayerInvestment.CurrentPrice));
            }
            string message = UserService.GetTranslatedNewMessage("UI_PlayerInvestment_BuyMax");
            BuyText.text = _canSpendBuy ? message : "<color=#666666>" + message + "</color>";
            BuyBackground.sprite = _canSpendBuy ? ViewManager.UIAtlas.GetSprite("button_menu_blue") : ViewManager.UIAtlas.GetSprite("button_menu_grey");
            // Turning off the Button component, not its GameObject, keeps the greyed button
            // visible but unclickable.
            BuyButton.enabled = _canSpendBuy;

            // Reset on each pass so an unlocked investment never keeps a stale true value; the
            // unlock widgets are updated only while the investment is locked.
            _canSpendUnlock = false;
            if (!UserPlayerInvestment.Unlocked)
            {
                _canSpendUnlock = UserService.CanSpendCurrency(UserPlayerInvestment.PlayerInvestment.UnlockCurrencyType, UserPlayerInvestment.PlayerInvestment.UnlockCurrencyAmount);
                string unlockMessage = UserService.GetTranslatedNewMessage("UI_Common_Unlock");
                UnlockText.text = _canSpendUnlock ? unlockMessage : "<color=#666666>" + unlockMessage + "</color>";
                UnlockBackground.sprite = _canSpendUnlock ? ViewManager.UIAtlas.GetSprite("button_menu_blue") : ViewManager.UIAtlas.GetSprite("button_menu_grey");
                UnlockButton.enabled = _canSpendUnlock;
            }
        }

        public void OnInvestmentButtonClick()
        {
            if (UserPlayerInvestment.Unlocked)
            {
                SoundManager.PlayButtonGeneral();
                UserService.CheckFinishTutorial("PlayerInvestmentDetail");
                // The detail panel is shown before Init and opened in the Buy detail mode. Scroll
                // handling of the buy list is then refreshed and a one-time tutorial event is
                // tracked.
                ViewManager.PlayerInvestmentPanelView.Show();
                ViewManager.PlayerInvestmentPanelView.Init(UserPlayerInvestment, PlayerInvestmentPanelView.InvestmentDetail.Buy, false);
                ViewManager.BuyPlayerInvestmentPanelView.UpdateEnableScrollRect();
                TapjoyManager.TrackTutorialEventOnce("tutorial_step_046_tapcrackacola", 1);
            }
        }

        public void OnBuyButtonClick()
        {
            // Rechecks at click time, since the button state refreshes only on price changes and
            // Init, and refuses a buy once the cap is reached.
            if (UserService.CanSpendCurrency("Coin", (long)(UserPlayerInvestment.PlayerInvestment.Lot * UserPlayerInvestment.CurrentPrice)) &&
                UserPlayerInvestment.LotCount < UserService.GetMaxLot(UserPlayerInvestment.PlayerInvestment))
            {
                SoundManager.PlayButtonBuy();
                // Same lot formula as the cost text, recomputed from the coins held at click time.
                int lotCount = (int)Math.Min((long)(UserService.GetMaxLot(UserPlayerInvestment.PlayerInvestment) - UserPlayerInvestment.LotCount), (long)(UserService.GetCurrentCoin() / (UserPlayerInvestment.PlayerInvestment.Lot * UserPlayerInvestment.CurrentPrice)));
                UserService.BuyPlayerInvestment(UserPlayerInvestment, lotCount);
            }
        }

        public void OnUnlockButtonClick()
        {
            if (UserService.CanSpendCurrency(UserPlayerInvestment.PlayerInvestment.UnlockCurrencyType, UserPlayerInvestment.PlayerInvestment.UnlockCurrencyAmount))
            {
                SoundManager.PlayButtonBuy();
                UserService.UnlockPlayerInvestment(UserPlayerInvestment);
            }
        }

        Chart.ChartData _chartData;
        /// <summary>
        /// Fills the chart bounds, the step unit, four stored prices and the current price as the
        /// fifth point. With no investment set, the previously filled or default values are
        /// returned unchanged.
        /// </summary>
        public Chart.ChartData GetChartData()
        {
            if (UserPlayerInvestment != null)
            {
                _chartData.max = UserPlayerInvestment.PlayerInvestment.MaxPrice;
                _chartData.min = UserPlayerInvestment.PlayerInvestment.MinPrice;
                _chartData.unit = UserPlayerInvestment.PlayerInvestment.ChangePriceUnit;
                _chartData.point1 = UserPlayerInvestment.ChartPrice1;
                _chartData.point2 = UserPlayerInvestment.ChartPrice2;
                _chartData.point3 = UserPlayerInvestment.ChartPrice3;
                _chartData.point4 = UserPlayerInvestment.ChartPrice4;
                _chartData.point5 = UserPlayerInvestment.CurrentPrice;
            }

            return _chartData;
        }
    }
}
