/*
 * Drives one row of an index-chart trading list. Init binds a UserIndexCompany, fills the icons
 * and unlock price that don't change, and then calls UpdateElement. UpdateElement switches each
 * widget on or off from IsUnlocked, State ("Idle", "Bought", "CanClaim", "Cooldown") and the
 * current recommendation. Each button handler checks affordability through UserService, spends
 * currency, changes the company through UserService, redraws with UpdateElement and raises
 * OnElementSelected. UpdateCooldown and UpdateRemainTime are public and only rewrite countdown
 * texts and refresh costs. Init must run before any handler or update, because they all read
 * UserIndexCompany, and UpdateCooldown also reads UserIndexChart.
 */
using System;
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    public class IndexChartElementView : BaseElementView
    {
        public Image IndexCompanyIcon;
        public Text CompanyNameText;
        public Text CompanyDescriptionText;
        public Text TargetPriceText;
        public Image TargetPriceCurrencyTypeIcon;
        public Text TargetTimeText;
        public Text InvestedAmountText;
        public Image InvestedAmountCurrencyTypeIcon;
        public Button BuyHighButton;
        public Image BuyHighButtonBlocker;
        public Button BuyLowButton;
        public Image BuyLowButtonBlocker;
        public Image MaxLotImage;
        public Button UnlockButton;
        public Text UnlockCurrenctAmountText;
        public Image UnlockButtonBlocker;
        public Button ResultButton;
        public Text BuyHighButtonAmountText;
        public Text BuyLowButtonAmountText;
        public Image ImageBuyHighCoinIcon;
        public Image ImageBuyLowCoinIcon;
        public Image ImageUnlockCurrencyTypeIcon;

        public GameObject OfferDetails;
        public Text CooldownText;
        public Text ResultIndexText;
        public Text OwnedLotTypeText;
        public Button RefreshCooldownButton;
        public Text RefreshCooldownLearningCostText;
        public Image RefreshCooldownButtonBlocker;
        public Image WaitingImage;
        public Text WinBonusText;
        public Image WinBonusCurrencyTypeIcon;

        public GameObject WinBonusContainer;
        public GameObject OwnedLotContainer;
        public GameObject RefreshContainer;

        /// <summary>
        /// Set only in Init, from chart 0; read only by UpdateCooldown for the Bought countdown.
        /// </summary>
        private UserIndexChart UserIndexChart {get; set;}
        /// <summary>
        /// The company this row shows; it stays null until Init runs, and every other method
        /// dereferences it.
        /// </summary>
        public UserIndexCompany UserIndexCompany {get; set;}

        /// <summary>
        /// Raised by the buy, unlock, refresh and preview handlers with this row's company, and by
        /// the result button with null.
        /// </summary>
        public Action<UserIndexCompany> OnElementSelected {get; set;}
        public Text WaitCountdownText;
        public Image SelectedImage;

        public IndexChartElementView()
        {
        }

        public void Init(UserIndexCompany userIndexCompany)
        {
            // Chart 0 is fetched again on every Init, so a rebound row picks up the current chart
            // object.
            UserIndexChart = UserService.GetUserIndexChart(0);

            UserIndexCompany = userIndexCompany;
            
            IndexCompanyIcon.sprite = ViewManager.IconAtlas.GetSprite(UserIndexCompany.IndexCompany.Icon);
            ImageUnlockCurrencyTypeIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(UserIndexCompany.IndexCompany.UnlockCurrencyType));
            UnlockCurrenctAmountText.text = Converters.ShortenNumberText(userIndexCompany.IndexCompany.UnlockAmount);

            // The invested amount and both buy buttons share the coin icon, which matches the
            // "Coin" currency the buy handlers spend.
            InvestedAmountCurrencyTypeIcon.sprite = ImageBuyHighCoinIcon.sprite = ImageBuyLowCoinIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCoinIconName(0));
            UpdateElement();
            Resubscribe();
        }

        public void Resubscribe()
        {
            UpdateTranslateText();
        }

        public void OnUnlockButtonClick()
        {
            // If the unlock price can't be paid, nothing is spent or unlocked, but the selection
            // callback below still fires.
            if (UserService.CanSpendCurrency(UserIndexCompany.IndexCompany.UnlockCurrencyType, UserIndexCompany.IndexCompany.UnlockAmount))
            {
                UserService.SpendCurrency(UserIndexCompany.IndexCompany.UnlockCurrencyType, UserIndexCompany.IndexCompany.UnlockAmount);
                UserService.UnlockIndexCompany(UserIndexCompany);
                // Redraws before the sound so the row leaves the locked layout right after the
                // unlock.
                UpdateElement();
                if (UserIndexCompany.IndexCompany.UnlockCurrencyType == "Gem")
                {
                    SoundManager.PlayButtonGem();
                }
                else
                {
                    SoundManager.PlayButtonBuy();
                }
            }

            if (OnElementSelected != null) OnElementSelected(UserIndexCompany);
        }

        /// <summary>
        /// Buys one "Low" lot. There are two gates, CanBuyLot for the side and then
        /// CanSpendCurrency for the coins. Failing either skips the purchase but still raises the
        /// selection.
        /// </summary>
        public void OnBuyLowButtonClick()
        {
            if (UserService.CanBuyLot(UserIndexCompany, "Low"))
            {
                // Same formula UpdateElement shows on the buttons, so the charged price equals the
                // displayed one. If the product has a fraction, the cast drops it, for example
                // 187.5 becomes 187.
                long lotPrice = (long)(UserIndexCompany.CurrentIndexRecommendation.IndexTradingPrice * UserIndexCompany.IndexCompany.PriceMultiplier);
                if (UserService.CanSpendCurrency("Coin", lotPrice))
                {
                    // Coins are deducted before BuyIndexCompanyOffer is called with the same
                    // lotPrice.
                    UserService.SpendCurrency("Coin", lotPrice);
                    UserService.BuyIndexCompanyOffer(UserIndexCompany, "Low", 1, lotPrice);
    
                    // Redraws so the blockers, owned-lot texts and MaxLot/Waiting images reflect
                    // the new lot.
                    UpdateElement();
                    UserService.CheckFinishTutorial("SpookyIndexBuyHighLowButton");
                    SoundManager.PlayButtonBuy();
                    TapjoyManager.TrackTutorialEventOnce("tutorial_step_052_buy_high", 0);
                    TapjoyManager.TrackTutorialEventOnce("tutorial_step_051_buy_low", 1);
                }
            }

            if (OnElementSelected != null) OnElementSelected(UserIndexCompany);
        }

        /// <summary>
        /// Mirrors OnBuyLowButtonClick except for the "High" side string and the flags passed to
        /// the tutorial events.
        /// </summary>
        public void OnBuyHighButtonClick()
        {
            if (UserService.CanBuyLot(UserIndexCompany, "High"))
            {
                long lotPrice = (long)(UserIndexCompany.CurrentIndexRecommendation.IndexTradingPrice * UserIndexCompany.IndexCompany.PriceMultiplier);
                if (UserService.CanSpendCurrency("Coin", lotPrice))
                {
                    UserService.SpendCurrency("Coin", lotPrice);
                    UserService.BuyIndexCompanyOffer(UserIndexCompany, "High", 1, lotPrice);
                    UpdateElement();
                    UserService.CheckFinishTutorial("SpookyIndexBuyHighLowButton");
                    SoundManager.PlayButtonBuy();
                    TapjoyManager.TrackTutorialEventOnce("tutorial_step_052_buy_high", 1);
                    TapjoyManager.TrackTutorialEventOnce("tutorial_step_051_buy_low", 0);
                }
            }
            
            if (OnElementSelected != null) OnElementSelected(UserIndexCompany);
        }

        public void OnResultButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.IndexForcastPanelView.Show();
            // The forecast panel is shown and then bound to this company. The row then passes null
            // to the selection callback.
            ViewManager.IndexForcastPanelView.Init(UserIndexCompany);
            UpdateElement();
            TapjoyManager.TrackTutorialEventOnce("tutorial_step_053_open_result", 1);
            TapjoyManager.TrackTutorialEventOnce("tutorial_step_054_claim_reward", 1);
            UserService.CheckFinishTutorial("SpookyIndexResultReadyButton");
            UserService.CheckStartTutorial("SpookyIndexResultDialog");
            if (OnElementSelected != null) OnElementSelected(null);
        }

        public void OnRefreshCooldownButtonClick()
        {
            // The cost is computed from the shown time, one second less than CooldownRemainTime,
            // as UpdateCooldown does. If it can't be paid, nothing changes and no selection is raised.
            int refreshCost = UserService.GetIndexChartRefreshLearningCost(UserIndexCompany.CooldownRemainTime - 1);
            if (UserService.CanSpendLearning(refreshCost))
            {
                UserService.SpendLearning(refreshCost);
                UserService.RefreshIndexCompanyCooldown(UserIndexCompany);
                UpdateElement();
                SoundManager.PlayButtonGem();
                
                if (OnElementSelected != null) OnElementSelected(UserIndexCompany);
            }
        }

        /// <summary>
        /// First sets baseline visibility from IsUnlocked and State, then lets later branches
        /// override it. The Waiting branch hiding the buy buttons must stay after the baseline
        /// lines that show them.
        /// </summary>
        public void UpdateElement()
        {
            UnlockButton.gameObject.SetActive(!UserIndexCompany.IsUnlocked);
            CompanyDescriptionText.gameObject.SetActive(!UserIndexCompany.IsUnlocked);
            
            // The offer details show only for an unlocked company that is not cooling down.
            OfferDetails.gameObject.SetActive(UserIndexCompany.IsUnlocked && UserIndexCompany.State != "Cooldown");
            BuyHighButton.gameObject.SetActive(UserIndexCompany.State == "Idle" || UserIndexCompany.State == "Bought");
            BuyLowButton.gameObject.SetActive(UserIndexCompany.State == "Idle" || UserIndexCompany.State == "Bought");
            ResultButton.gameObject.SetActive(UserIndexCompany.State == "CanClaim");
            
            RefreshContainer.gameObject.SetActive(UserIndexCompany.State == "Cooldown");
            // These three are hidden on every pass. Only MaxLotImage and WaitingImage are switched
            // back on further down.
            ResultIndexText.gameObject.SetActive(false);
            MaxLotImage.gameObject.SetActive(false);
            WaitingImage.gameObject.SetActive(false);
            // The owned-lot widgets appear only when the company is unlocked and holds at least
            // one lot.
            OwnedLotTypeText.gameObject.SetActive(UserIndexCompany.IsUnlocked && UserIndexCompany.OwnedLots > 0);
            InvestedAmountText.gameObject.SetActive(UserIndexCompany.IsUnlocked && UserIndexCompany.OwnedLots > 0);
            InvestedAmountCurrencyTypeIcon.gameObject.SetActive(UserIndexCompany.IsUnlocked && UserIndexCompany.OwnedLots > 0);

            CompanyNameText.text = UserService.GetTranslatedNewMessage(UserIndexCompany.IndexCompany.CompanyName);

            if (UserIndexCompany.IsUnlocked)
            {
                // Without a recommendation the prices, blockers, bonus and texts keep their
                // earlier values, but UpdateCooldown still runs.
                if (UserIndexCompany.CurrentIndexRecommendation != null)
                {
                    var indexRecommendation = UserIndexCompany.CurrentIndexRecommendation;
                    long totalCost = (long)(indexRecommendation.IndexTradingPrice * UserIndexCompany.IndexCompany.PriceMultiplier);
                    BuyHighButtonAmountText.text = (BuyLowButtonAmountText.text =
                        Converters.ShortenNumberText(totalCost));
                    
                    // A side is blocked when the coins fall short or CanBuyLot refuses that side.
                    BuyHighButtonBlocker.gameObject.SetActive(!UserService.CanSpendCoin(totalCost) || !UserService.CanBuyLot(UserIndexCompany, "High"));
                    BuyLowButtonBlocker.gameObject.SetActive(!UserService.CanSpendCoin(totalCost) || !UserService.CanBuyLot(UserIndexCompany, "Low"));
                    
                    // The gate uses the recommendation's WinBonus, but the number shown comes from
                    // UserService.GetWinBonus.
                    if (indexRecommendation.WinBonus > 0f)
                    {
                        WinBonusContainer.gameObject.SetActive(true);
                        float winBonus = UserService.GetWinBonus(UserIndexCompany);
                        // A Coin bonus is shown as a percentage, so 0.25 becomes "25%". Other
                        // currencies print the truncated value, so 3.7 shows "3".
                        bool isPercent = indexRecommendation.BonusCurrencyType == "Coin";
                        if (isPercent) winBonus *= 100f;
                        WinBonusCurrencyTypeIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(indexRecommendation.BonusCurrencyType));
                        WinBonusText.text = string.Format("{0}{1}", (int)winBonus, isPercent ? "%" : string.Empty);
                    }
                    else
                    {
                        WinBonusContainer.gameObject.SetActive(false);
                    }

                    TargetPriceText.text = indexRecommendation.TargetIndexPrice.ToString();
                    
                    UpdateRemainTime();

                    InvestedAmountText.text = Converters.ShortenNumberText(UserService.GetInvestedAmount(UserIndexCompany));

                    OwnedLotTypeText.text = UserIndexCompany.OwnedLotType == "High" ? UserService.GetTranslatedNewMessage("UI_IndexChart_InvestedHigh") : UserService.GetTranslatedNewMessage("UI_IndexChart_InvestedLow");
                    // A ResultIndexPrice of zero or less leaves the text empty.
                    ResultIndexText.text = UserIndexCompany.ResultIndexPrice > 0 ? UserIndexCompany.ResultIndexPrice.ToString() : string.Empty;
                    OwnedLotContainer.gameObject.SetActive(UserIndexCompany.OwnedLots > 0);
                    // The max-lot badge needs all of: Bought, OwnedLots equal to GetMaxLot, and
                    // TargetPriceRefreshCount equal to RemainRefreshCount. It moves over the owned
                    // side's button. Any other OwnedLotType leaves it where it was.
                    if (UserIndexCompany.State == "Bought" && 
                        UserIndexCompany.OwnedLots == UserService.GetMaxLot(UserIndexCompany) &&
                        UserIndexCompany.CurrentIndexRecommendation.TargetPriceRefreshCount == UserIndexCompany.RemainRefreshCount)
                    {
                        MaxLotImage.gameObject.SetActive(true);
                        if (UserIndexCompany.OwnedLotType == "High")
                        {
                            MaxLotImage.transform.localPosition = BuyHighButton.transform.localPosition;
                        }
                        else if (UserIndexCompany.OwnedLotType == "Low")
                        {
                            MaxLotImage.transform.localPosition = BuyLowButton.transform.localPosition;
                        }
                    }

                    // The count test is the opposite of the one above, so the max-lot badge and
                    // the waiting image never show together. While waiting, both buy buttons are
                    // hidden.
                    if (UserIndexCompany.State == "Bought" && 
                        UserIndexCompany.CurrentIndexRecommendation.TargetPriceRefreshCount != UserIndexCompany.RemainRefreshCount)
                    {
                        WaitingImage.gameObject.SetActive(true);
                        BuyHighButton.gameObject.SetActive(false);
                        BuyLowButton.gameObject.SetActive(false);
                    }
                }
             
                // Runs for every unlocked company, whether or not it has a recommendation.
                UpdateCooldown();
            }
            else
            {
                CompanyDescriptionText.text = UserService.GetTranslatedNewMessage(UserIndexCompany.IndexCompany.CompanyDescription);
                // A locked row blocks its unlock button while the unlock price can't be paid.
                UnlockButtonBlocker.gameObject.SetActive(!UserService.CanSpendCurrency(UserIndexCompany.IndexCompany.UnlockCurrencyType, UserIndexCompany.IndexCompany.UnlockAmount));
                OwnedLotContainer.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Only the Bought and Cooldown states change text here. For Bought, with 3 refreshes left,
        /// a 60 s interval and 25 s left on the chart, (3−1)×60+25 gives 145 s. For Cooldown, a
        /// CooldownRemainTime of 30 shows 29, and the learning cost is priced from 29.
        /// </summary>
        public void UpdateCooldown()
        {
            if (UserIndexCompany.State == "Bought")
            {
                int remainRefreshTimeInSeconds = ((UserIndexCompany.RemainRefreshCount - 1) * UserService.GeneralConfig.IndexChartRefreshInterval) + UserIndexChart.RemainRefreshTime;
                WaitCountdownText.text = Converters.UnitTimerText(remainRefreshTimeInSeconds);
            }
            else if (UserIndexCompany.State == "Cooldown")
            {
                int remainCooldownTimeInSeconds = UserIndexCompany.CooldownRemainTime - 1;
                CooldownText.text = Converters.UnitTimerText(remainCooldownTimeInSeconds);

                int refreshCost = UserService.GetIndexChartRefreshLearningCost(remainCooldownTimeInSeconds);
                RefreshCooldownLearningCostText.text = refreshCost.ToString();
                // The refresh blocker tracks the same cost that OnRefreshCooldownButtonClick
                // charges.
                RefreshCooldownButtonBlocker.gameObject.SetActive(!UserService.CanSpendLearning(refreshCost));
            }
        }

        /// <summary>
        /// Target time is TargetPriceRefreshCount times the refresh interval, for example 4×60 =
        /// 240 s. With no recommendation it is 0.
        /// </summary>
        public void UpdateRemainTime()
        {
            var indexRecommendation = UserIndexCompany.CurrentIndexRecommendation;
            int remainRefreshCount = 0;
            if (indexRecommendation != null)
            {
                remainRefreshCount = indexRecommendation.TargetPriceRefreshCount;
            }

            TargetTimeText.text = Converters.UnitTimerText(remainRefreshCount * UserService.GeneralConfig.IndexChartRefreshInterval, true, 1);
        }

        /// <summary>
        /// Raises the selection without changing any state.
        /// </summary>
        public void OnPreviewButtonClicked()
        {
            if (OnElementSelected != null) OnElementSelected(UserIndexCompany);
        }

        /// <summary>
        /// Only toggles the highlight and does not raise OnElementSelected.
        /// </summary>
        public void SetSelected(bool isSelected)
        {
            SelectedImage.gameObject.SetActive(isSelected);
        }
    }
}
