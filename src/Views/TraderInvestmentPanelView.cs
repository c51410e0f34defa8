/*
 * Shows a trader's buy or sell recommendation for one investment and carries out the player's
 * choice. Init pauses the investment, finds the trader on the investment's spot, shows its render
 * and dialog line, then fills either the buy block (cost, target, profit, lots, accuracy) or the
 * sell block (profit or loss title, buy and sell totals) and picks buttons by ActionType. For buy
 * offers, a coroutine refreshes the buy button's look every 0.2 seconds. The click handlers check
 * ActionType and funds, close the panel and ask UserService to buy, reject, sell or recover with
 * gems. Close unpauses the investment.
 */
using System;
using System.Linq.Expressions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using IXNETEC.Services;
using IXNETEC.Business;
using Melsatra;

namespace IXNETEC.Views
{
    public class TraderInvestmentPanelView : BasePanelView
    {
        public Image TraderBubbleArrow;
        public Image TraderBubble;
        public Text TraderDialogText;

        public Image InvestmentTypeBg;
        public Image InvestmentIcon;
        public Text InvestmentNameText;

        public GameObject BuyContainer;
        public Image BuyCurrencyIcon;
        public Image TargetCurrencyIcon;
        public Text BuyCurrencyText;
        public Text TargetCurrencyText;
        public Text ShareOfferText;
        public Text TargetProfitText;
        public Text AccuracyText;

        public GameObject SellContainer;
        public Text SellTitleText;
        public Image SellBuyCurrencyIcon;
        public Image SellCurrencyIcon;
        public Text SellBuyCurrencyText;
        public Text SellCurrencyText;

        public Button RejectButton;

        public Button BuyButton;
        public Text BuyText;
        public Image BuyButtonIcon;
        public Image BuyBackground;
        public Text BuyButtonText;

        public Button RecoverButton;
        public Text RecoverGemText;

        public Button SellButton;

        public Button ShareButton;

        /// <summary>
        /// Gem price of a recovery, set in Init for sell offers and charged by
        /// OnRecoverButtonClick.
        /// </summary>
        private int _recoverGemAmount;
        /// <summary>
        /// Latest affordability result from UpdateButtonBackground; it only drives the buy button's
        /// look.
        /// </summary>
        private bool _canSpendBuy;

        /// <summary>
        /// Filled on first use by the SocialService property.
        /// </summary>
        private SocialService _socialService;

        public UserTraderInvestment UserTraderInvestment
        {
            get;
            set;
        }

        public UserTrader UserTrader
        {
            get;
            set;
        }

        /// <summary>
        /// Virtual so the margin panel can add its debit fields after this runs. It must run before
        /// any button handler, because all of them read UserTraderInvestment.
        /// </summary>
        public virtual void Init(UserTraderInvestment userTraderInvestment)
        {
            this.UserTraderInvestment = userTraderInvestment;
            // Kept paused while the panel is open; Close sets it back to false.
            UserTraderInvestment.Paused = true;

            // The trader is looked up by the investment's spot, and the render, dialog, accuracy
            // and share text all use it.
            this.UserTrader = this.UserService.GetUserTraderBySpot(UserTraderInvestment.Spot);
            this.ViewManager.CharacterListView.ShowRenderTrader(this.UserTrader.TraderId, this.UserTrader.Trader.Body, "StandIdle", new Vector3(0, 180, 0));

            this.InvestmentIcon.sprite = this.ViewManager.IconAtlas.GetSprite(UserTraderInvestment.TraderInvestment.Icon);
            // The background sprite name is built from the lower-cased investment type, so a type
            // "Stock" gives "button_frame_bg_stock".
            this.InvestmentTypeBg.sprite = this.ViewManager.UIAtlas.GetSprite("button_frame_bg_" + this.UserTraderInvestment.TraderInvestment.InvestmentType.ToLower());
            this.InvestmentNameText.text = this.UserService.GetTranslatedNewMessage(this.UserTraderInvestment.TraderInvestment.Tid);
            // All five currency icons get the same sprite, chosen by the investment's currency.
            this.BuyButtonIcon.sprite = this.SellBuyCurrencyIcon.sprite = this.SellCurrencyIcon.sprite = this.TargetCurrencyIcon.sprite = this.BuyCurrencyIcon.sprite = this.ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(userTraderInvestment.TraderInvestment.CurrencyType));

            if (UserTraderInvestment.ActionType == "BuyRecommend")
            {
                BuyContainer.SetActive(true);
                SellContainer.SetActive(false);
                BuyCurrencyText.text = Converters.ShortenNumberText(UserTraderInvestment.TotalBuyPrice);
                TargetCurrencyText.text = Converters.ShortenNumberText(UserTraderInvestment.TotalTargetPrice);
                // Profit is the target total minus the buy total, followed by the target
                // percentage truncated to int: buy 1000, target 1250 and 25.7% show 250 shortened
                // with (+25%).
                TargetProfitText.text = Converters.ShortenNumberText(UserTraderInvestment.TotalTargetPrice - UserTraderInvestment.TotalBuyPrice) + " (+" + ((int)UserTraderInvestment.TargetPercentage).ToString() + "%)";
                // Shares offered are lots times lot size, so 3 lots of 100 show 300.
                ShareOfferText.text = (UserTraderInvestment.LotCount * UserTraderInvestment.TraderInvestment.Lot).ToString();
                AccuracyText.text = Converters.FloatText(this.UserService.GetTraderAccuracy(UserTrader) * 100f) + "%";
                // Only buy offers start the UpdateInfo refresh loop.
                StartCoroutine(UpdateInfo());
            }
            else
            {
                BuyContainer.SetActive(false);
                SellContainer.SetActive(true);
                // Only margin trades count their debit; other trades use 0.
                float debit = UserTraderInvestment.InvestmentType == TraderInvestmentType.Marginal ? UserTraderInvestment.Debit : 0.0f;
                // Profit is the sell total minus the buy total plus the truncated debit. Selling
                // for 1300 after a 1000 buy with 200 debit is 100 profit; selling for 1100 is a
                // 100 loss.
                long profit = UserTraderInvestment.TotalSellPrice - (UserTraderInvestment.TotalBuyPrice + (long)debit);
                string profitText = UserService.GetTranslatedNewMessage("UI_TraderInvestment_Profit");
                string lostText = UserService.GetTranslatedNewMessage("UI_TraderInvestment_Lost");
                // Coin results get a dollar sign and gem results a translated gem word; other
                // currencies leave the title untouched. A profit of exactly 0 uses the loss
                // wording and red.
                if (userTraderInvestment.TraderInvestment.CurrencyType == "Coin")
                {
                    SellTitleText.text = (profit > 0 ? profitText + "<color=#a7ff49> $" : lostText + "<color=red> $") + Converters.ShortenNumberText(Math.Abs(profit)) + ".</color>";
                }
                else if (userTraderInvestment.TraderInvestment.CurrencyType == "Gem")
                {
                    SellTitleText.text = (profit > 0 ? profitText + "<color=#a7ff49> " : lostText + "<color=red> ") + Converters.ShortenNumberText(Math.Abs(profit)) + " " + UserService.GetTranslatedNewMessage(CurrencyType.GetKey("Gem")) + ".</color>";
                }
                SellBuyCurrencyText.text = Converters.ShortenNumberText(this.UserTraderInvestment.TotalBuyPrice);
                // Unlike the title, a zero profit colors the sell total green.
                SellCurrencyText.text = profit >= 0 ? "<color=green>" + Converters.ShortenNumberText(this.UserTraderInvestment.TotalSellPrice) + "</color>" : "<color=red>" + Converters.ShortenNumberText(this.UserTraderInvestment.TotalSellPrice) + "</color>";
            }

            // Buy and reject show only for buy offers; sell, recover and share only for sell
            // offers.
            BuyButton.gameObject.SetActive(UserTraderInvestment.ActionType == "BuyRecommend");
            BuyButtonText.text = Converters.ShortenNumberText(this.UserTraderInvestment.TotalBuyPrice);

            RejectButton.gameObject.SetActive(userTraderInvestment.ActionType == "BuyRecommend");


            if (UserTraderInvestment.ActionType == "SellRecommend")
            {
                this.SellButton.gameObject.SetActive(true);
                // Same margin debit rule as the sell block, used for the recovery test below.
                float debit = UserTraderInvestment.InvestmentType == TraderInvestmentType.Marginal ? UserTraderInvestment.Debit : 0.0f;
                // Recovery is offered only for coin investments where the total sell price is below
                // the total buy price plus debit.
                this.RecoverButton.gameObject.SetActive(UserTraderInvestment.TotalSellPrice < (UserTraderInvestment.TotalBuyPrice + debit) && UserTraderInvestment.TraderInvestment.CurrencyType == "Coin");

                // The recovery price comes from the investment's config. With the GemRecoverReduce
                // buff it is scaled by the daily bonus skill amount and truncated, so 30 gems at
                // 0.75 become 22.
                this._recoverGemAmount = userTraderInvestment.TraderInvestmentConfig.RecoverGem;
                if (UserService.IsUserBuffExist("GemRecoverReduce"))
                {
                    this._recoverGemAmount = (int)(this._recoverGemAmount * UserService.GetDailyBonusSkillAmount(501));
                }
                this.RecoverGemText.text = this._recoverGemAmount.ToString();
                // The sell button sits at x 41 when the recover button is visible and at x 0
                // otherwise, at y -2 in both cases.
                this.SellButton.GetComponent<RectTransform>().anchoredPosition = this.RecoverButton.gameObject.activeSelf ? new Vector2(41, -2) : new Vector2(0, -2);
            }
            else
            {
                this.SellButton.gameObject.SetActive(false);
                this.RecoverButton.gameObject.SetActive(false);
            }

            // Must run after UserTrader is set, because it reads that trader's id.
            UpdateTraderDialog(UserTrader);

            this.ShareButton.gameObject.SetActive(this.UserTraderInvestment.ActionType == "SellRecommend");

            InvokeCommitDatabase();
            UpdateTranslateText();
        }

        /// <summary>
        /// Reruns UpdateButtonBackground every 0.2 seconds so the buy button follows currency
        /// changes while the panel is open; the loop has no exit condition of its own.
        /// </summary>
        IEnumerator UpdateInfo()
        {
            while (true)
            {
                this.UpdateButtonBackground();
                yield return new WaitForSeconds(0.2f);
            }
        }

        /// <summary>
        /// Picks a per-trader dialog key for a buy, a profitable sale or a losing sale. It compares
        /// unit sell and buy prices, not totals with debit, and an equal price counts as a loss.
        /// Any other action leaves the text unchanged.
        /// </summary>
        public void UpdateTraderDialog(UserTrader userTrader)
        {
            string dialogKey = null;
            if (UserTraderInvestment.ActionType == "BuyRecommend")
            {
                dialogKey = TraderDialogType.GetDialogKey(userTrader.TraderId, "Buy");
            }
            else if (UserTraderInvestment.ActionType == "SellRecommend")
            {
                if (UserTraderInvestment.SellPrice > UserTraderInvestment.BuyPrice)
                {
                    dialogKey = TraderDialogType.GetDialogKey(userTrader.TraderId, "SellProfit");
                }
                else
                {
                    dialogKey = TraderDialogType.GetDialogKey(userTrader.TraderId, "SellLoss");
                }
            }

            if (dialogKey != null)
            {
                this.TraderDialogText.text = this.UserService.GetTranslatedNewMessage(dialogKey);
            }
        }

        public void SetLine(Image Line, Vector3 pointA, Vector3 pointB)
        {
            Vector3 differenceVector = pointB - pointA;

            RectTransform lineTransform = Line.rectTransform;
            lineTransform.sizeDelta = new Vector2(differenceVector.magnitude, 3f);
            lineTransform.pivot = new Vector2(0, .5f);
            lineTransform.localPosition = pointA;
            float angle = Mathf.Atan2(differenceVector.y, differenceVector.x) * Mathf.Rad2Deg;
            lineTransform.rotation = Quaternion.Euler(0, 0, angle);
        }

        public void UpdateButtonBackground()
        {
            // Gem buys always look affordable here; OnBuyButtonClick sends a gem buy the player
            // can't afford to the store instead.
            if(UserTraderInvestment.TraderInvestment.CurrencyType == "Coin")
            {
                _canSpendBuy = UserService.CanSpendCurrency("Coin", UserTraderInvestment.TotalBuyPrice);
            }
            else
            {
                _canSpendBuy = true;
            }

            string message = this.UserService.GetTranslatedNewMessage("UI_Btn_SmallBuy");
            BuyText.text = _canSpendBuy ? message : "<color=#666666>" + message + "</color>";
            BuyBackground.sprite = _canSpendBuy ? ViewManager.UIAtlas.GetSprite("button_normal_blue") : ViewManager.UIAtlas.GetSprite("button_normal_grey");
        }

        /// <summary>
        /// Only buy offers can be rejected, and the panel closes in both branches.
        /// </summary>
        public void OnRejectButtonClick()
        {
            if (UserTraderInvestment.ActionType == "BuyRecommend")
            {
                SoundManager.PlayButtonNegative();
                UserService.RejectBuyTraderInvestment(UserTraderInvestment);
            }
            else
            {
                Debug.Log("something went wrong!");
            }
            Close();
        }

        public void OnBuyButtonClick()
        {
            if (UserTraderInvestment.ActionType == "BuyRecommend")
            {
                // On success the panel closes before the buy is sent, then the buy-button tutorial
                // step and its tracking event follow. A coin buy the player can't afford does
                // nothing and leaves the panel open.
                if (UserService.CanSpendCurrency(UserTraderInvestment.TraderInvestment.CurrencyType, UserTraderInvestment.TotalBuyPrice))
                {
                    SoundManager.PlayButtonBuy();
                    Close();
                    this.UserService.BuyTraderInvestment(UserTraderInvestment);
                    this.UserService.CheckFinishTutorial("TraderInvestmentBuyButton");
                    TapjoyManager.TrackTutorialEventOnce("tutorial_step_036_tapbuy", 1);
                }
                else if (UserTraderInvestment.TraderInvestment.CurrencyType == "Gem")
                {
                    SoundManager.PlayButtonGeneral();
                    ViewManager.CurrencyStorePanelView.Show();
                    ViewManager.CurrencyStorePanelView.Init("Gem", UserTraderInvestment.TotalBuyPrice);
                }
            }
            else
            {
                Debug.Log("something went wrong!");
            }
        }

        public void OnRecoverButtonClick()
        {
            if (UserTraderInvestment.ActionType == "SellRecommend")
            {
                // Recovery costs the gem price fixed in Init. Without enough gems, the gem store
                // opens for that amount and this panel stays open.
                if (UserService.CanSpendCurrency("Gem", _recoverGemAmount))
                {
                    SoundManager.PlayButtonGem();
                    Close();
                    UserService.RecoverTraderInvestment(UserTraderInvestment, _recoverGemAmount);
                }
                else
                {
                    ViewManager.CurrencyStorePanelView.Show();
                    ViewManager.CurrencyStorePanelView.Init("Gem", _recoverGemAmount);
                }

            }
            else
            {
                Debug.Log("something went wrong!");
            }
        }

        public void OnSellButtonClick()
        {
            if (UserTraderInvestment.ActionType == "SellRecommend")
            {
                bool isProfit = false;

                // A unit sell price above the buy price plays the coin or gem burst and marks the
                // sale as profitable for the rating prompt.
                if (UserTraderInvestment.SellPrice > UserTraderInvestment.BuyPrice)
                {
                    if (UserTraderInvestment.TraderInvestment.CurrencyType == "Coin")
                    {
                        this.EffectManager.MassiveCoinEffect();
                    }
                    else if (UserTraderInvestment.TraderInvestment.CurrencyType == "Gem")
                    {
                        this.EffectManager.MassiveGemEffect();          
                    }
                    isProfit = true;
                }

                SoundManager.PlayButtonSell();
                // Close runs before the sale is sent, and it also unpauses the investment.
                Close();
                UserService.SellTraderInvestment(UserTraderInvestment);
                // If either tutorial step starts after the sale, all panels close. Because of ||,
                // the second step is tried only when the first does not start.
                if (UserService.CheckStartTutorial("PlayerInvestmentMenuDialog") || UserService.CheckStartTutorial("JapanMargineTradeFinishDialog"))
                {
                    ViewManager.CloseAllPanel();
                    if (UserService.IsTutorialStarted("PlayerInvestmentMenuDialog"))
                    {
                        TapjoyManager.TrackTutorialEventOnce("tutorial_step_041_nowletssee", 1);
                    }
                }

                //show rate us
                if(isProfit && UserService.UserStats.SuccessTrade >= 3)
                {
                    // The rating prompt needs this sale to be profitable and at least 3 successful
                    // trades in the player's stats.
                    ViewManager.ShowRateUs();
                }
            }
            else
            {
                Debug.Log("something went wrong!");
            }
        }

        /// <summary>
        /// Resolved on first use and cached, so later shares reuse the same instance.
        /// </summary>
        private SocialService SocialService
        {
            get
            {
                if(_socialService == null)
                {
                    _socialService = SC.Resolve<SocialService>();
                }

                return _socialService;
            }
        }

        public void OnShareButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            string shareTitle;
            string shareDescription;
            string shareLink = AppsFlyerService.IXNETECTrackingLinkURL;
            string image = "http://cdn.example/facebook_img/";
            // Uses the same margin debit rule as Init, so the shared amount matches the sell
            // title: selling for 900 after a 1000 buy with 200 debit shares a loss of 300.
            long debit = UserTraderInvestment.InvestmentType == TraderInvestmentType.Marginal ? (long)UserTraderInvestment.Debit : 0;
            long buyPricePlusDebit = UserTraderInvestment.TotalBuyPrice + debit;
            long amount = Math.Abs(UserTraderInvestment.TotalSellPrice - buyPricePlusDebit);
            string traderName = this.UserService.GetTranslatedNewMessage(UserTrader.Trader.Name);
            string numberText = Converters.ShortenNumberText(amount);

            // Breaking even on the total buy price plus debit counts as a success.
            if(UserTraderInvestment.TotalSellPrice >= buyPricePlusDebit)
            {
                // Placeholders take the translated trader name and the shortened amount; the
                // templates themselves are not translated.
                shareTitle = "Bravo [TRADER_NAME] just made me $[AMOUNT] PROFIT!!!";
                shareTitle = shareTitle.Replace("[TRADER_NAME]", traderName);
                shareTitle = shareTitle.Replace("[AMOUNT]", numberText);

                shareDescription = "I bet your traders can't make as much PROFIT even if you played Tap Tap Trillionaire RIGHT NOW.";
                // The success image name depends on the player's gender, while the loss image name
                // uses the trader id.
                image += "success_" + (UserService.UserPlayer.IsMale() ? "m.png" : "f.png");
            }
            else
            {
                shareTitle = "[TRADER_NAME] just lost me $[AMOUNT]...";
                shareTitle = shareTitle.Replace("[TRADER_NAME]", traderName);
                shareTitle = shareTitle.Replace("[AMOUNT]", numberText);

                shareDescription = "Play Tap Tap Trillionaire NOW to help me FIRE [TRADER_NAME]!";
                shareDescription = shareDescription.Replace("[TRADER_NAME]", traderName);
                // sell fail:
                image += "fail_" + UserTrader.TraderId.ToString() + ".png";
            }

            Debug.Log("share title:" + shareTitle);
            Debug.Log("share description:" + shareDescription);
            Debug.Log("image:" + image);

            // The shared message is the title, description and tracking link, each on its own
            // line.
            string message = string.Format("{0}\n{1}\n{2}", shareTitle, shareDescription, shareLink);
            this.SocialService.ShowNativeShare(message);



            // Share and close each pass 1 for their own tutorial tracking step and 0 for the other
            // one's.
            this.TapjoyManager.TrackTutorialEventOnce("tutorial_step_039_tapfbshare", 1);
            this.TapjoyManager.TrackTutorialEventOnce("tutorial_step_040_tapokay", 0);
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
            TapjoyManager.TrackTutorialEventOnce("tutorial_step_040_tapokay", 1);
            TapjoyManager.TrackTutorialEventOnce("tutorial_step_039_tapfbshare", 0);
        }

        /// <summary>
        /// Each close, from a button or after an action, unpauses the investment and drops
        /// subscriptions before the base close runs.
        /// </summary>
        public override void Close(bool transition = true)
        {
            UserTraderInvestment.Paused = false;
            ClearDisposables();
            base.Close(transition);
        }
    }
}
