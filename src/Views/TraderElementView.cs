/*
 * Shows one trader spot in a scrolling list, as either an empty-slot button or the assigned
 * trader's portrait, grade frame, level, per-minute earnings, accuracy and upgrade button. Init
 * stores the spot and calls Resubscribe, which drops earlier subscriptions and subscribes weakly
 * to the spot's Show flag and UserTraderId. When a trader is assigned, it also subscribes to that
 * trader's Level. A new trader id reruns Resubscribe, so the row rebinds itself. A level change
 * reruns OnLevelChanged, which refreshes the stats through UpdateTraderInfo and the upgrade
 * button's look through UpdateButtonBackground.
 */
using System;
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.UI;
using IXNETEC.Business;
using Melsatra;

namespace IXNETEC.Views
{
    public class TraderElementView : BaseElementView
    {
        public GameObject TraderContainer;
        public GameObject EmptyButton;
        public Image TraderHead;
        public Image TraderBody;

        public Image TraderGradeBg;
        public Image TraderGradeFrame;
        public Text TraderRankText;

        public Text TraderLevelText;
        public Text TraderNameText;
        public Text AccuracyText;
        public Text EarnCoinText;

        public Text UpgradeText;
        public Text UpgradeCostText;
        public Image UpgradeBackground;
        public Button UpgradeButton;
        public Image UpgradeCostIcon;

        public Image ImageWorld;
        public Image ImageEarnIcon;

        public GameObject MaxContainer;

        /// <summary>
        /// The spot this row shows. Resubscribe and OnShowChanged read it without a null check, so
        /// Init must set it before anything else runs.
        /// </summary>
        public UserTraderSpot UserTraderSpot
        {
            get;
            set;
        }

        /// <summary>
        /// Cached trader of the spot, set by Resubscribe. Null means the slot is empty;
        /// UpdateTranslateText, UpdateTraderInfo and UpdateButtonBackground then skip their trader
        /// work.
        /// </summary>
        public UserTrader UserTrader
        {
            get;
            set;
        }

        public void Init(UserTraderSpot userTraderSpot)
        {
            UpdateScrollRect();
            // The spot has to be stored before Resubscribe, which subscribes to it and reads its
            // trader.
            this.UserTraderSpot = userTraderSpot;
            this.Resubscribe();
            this.UpdateTranslateText();
        }

        /// <summary>
        /// Refreshes the trader name and the level-dependent texts after a language change; an
        /// empty slot only gets the base refresh.
        /// </summary>
        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            if (this.UserTrader != null)
            {
                this.TraderNameText.text = this.UserService.GetTranslatedNewMessage(UserTrader.Trader.Name);
                // OnLevelChanged rebuilds the translated level label and the upgrade caption, so
                // it is rerun here too.
                this.OnLevelChanged();
            }
        }

        public void Resubscribe()
        {
            // Clearing first keeps repeated calls, including those from the UserTraderId
            // subscription below, from stacking subscriptions or keeping the Level subscription of
            // a trader that has left the spot.
            ClearDisposables();
            AddDisposable(PropertyWeakSubscription.Subscribe<UserTraderSpot, bool>(this.UserTraderSpot, () => this.UserTraderSpot.Show, this.OnShowChanged));
            // When the spot gets another trader, the whole row rebinds itself through this same
            // method.
            AddDisposable(PropertyWeakSubscription.Subscribe<UserTraderSpot, int>(this.UserTraderSpot, () => this.UserTraderSpot.UserTraderId, this.Resubscribe));

            if (this.UserTraderSpot.UserTrader != null)
            {
                this.ImageWorld.gameObject.SetActive(true);
                // The world map with index 0 supplies the world and coin icons; if it is null,
                // both icons keep their previous sprites.
                var worldMap = this.UserService.GetWorldMap(0);
                if (worldMap != null)
                {
                    this.ImageWorld.sprite = this.ViewManager.UIAtlas.GetSprite(worldMap.WorldIconSpriteName);
                    this.ImageEarnIcon.sprite = this.ViewManager.UIAtlas.GetSprite(worldMap.CoinIconSpriteName);
                }

                this.UserTrader = this.UserTraderSpot.UserTrader;
                // Each later Level change reruns OnLevelChanged for as long as this subscription
                // is held.
                AddDisposable(PropertyWeakSubscription.Subscribe<UserTrader, int>(this.UserTrader, () => this.UserTrader.Level, this.OnLevelChanged));

                this.TraderHead.sprite = this.ViewManager.GetHeadSprite(this.UserTrader.Trader);
                this.TraderBody.sprite = this.ViewManager.GetBodySprite(this.UserTrader.Trader);

                if (this.TraderHead.sprite != null)
                {
                    this.TraderHead.SetNativeSize();
                    // SetNativeSize sizes the image to its sprite, then this offset moves the
                    // sprite's pixel pivot onto the anchor: for a 200x300 rect with pivot (100, 0)
                    // the position becomes (0, 150).
                    this.TraderHead.rectTransform.anchoredPosition = new Vector2(this.TraderHead.sprite.textureRect.width/2 - this.TraderHead.sprite.pivot.x, this.TraderHead.sprite.textureRect.height/2 - this.TraderHead.sprite.pivot.y);
                }

                if (this.TraderBody.sprite != null)
                {
                    this.TraderBody.SetNativeSize();
                    // Same placement as the head, shifted a further 12 units down.
                    this.TraderBody.rectTransform.anchoredPosition = new Vector2(this.TraderBody.sprite.textureRect.width/2 - this.TraderBody.sprite.pivot.x, this.TraderBody.sprite.textureRect.height/2 - this.TraderBody.sprite.pivot.y - 12);
                }

                // Any grade other than exactly "Normal" gets the premium background and gold
                // frame.
                this.TraderGradeBg.sprite = this.ViewManager.UIAtlas.GetSprite(this.UserTrader.Trader.TraderGrade == "Normal" ? "button_frame_bg_normal" : "button_frame_bg_premium");
                this.TraderGradeFrame.sprite = this.ViewManager.UIAtlas.GetSprite(this.UserTrader.Trader.TraderGrade == "Normal" ? "button_frame_silver" : "button_frame_gold");
                this.TraderRankText.text = this.UserTrader.Trader.TraderRank.ToString();

                this.TraderNameText.text = this.UserService.GetTranslatedNewMessage(this.UserTrader.Trader.Name);
                this.OnLevelChanged();
            }
            else
            {
                // Clearing the cache makes the null checks elsewhere treat the slot as empty.
                this.UserTrader = null;
                this.ImageWorld.gameObject.SetActive(false);
            }
            // Exactly one of the empty button and the trader container is active.
            this.EmptyButton.SetActive(this.UserTrader == null);
            this.TraderContainer.SetActive(this.UserTrader != null);
            // Visibility is applied last, so a hidden spot stays hidden after rebinding.
            this.OnShowChanged();
        }

        public void OnShowChanged()
        {
            this.gameObject.SetActive(this.UserTraderSpot.Show);
        }

        public long GetUpgradeCost()
        {
            return this.UserService.GetTraderNextUpgradeCost(this.UserTrader);
        }

        /// <summary>
        /// Assumes UserTrader is set. Resubscribe, UpdateTranslateText and the Level subscription
        /// only call it with a trader assigned.
        /// </summary>
        public void OnLevelChanged()
        {
            this.TraderLevelText.text = "<color=white>" + this.UserService.GetTranslatedNewMessage("UI_Common_LV") + "</color> " + this.UserTrader.Level;

            this.UpdateTraderInfo();

            if (this.UserTrader.NextTraderUpgrade != null)
            {
                this.UpgradeCostIcon.sprite = this.ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(this.UserTrader.NextTraderUpgrade.UpgradeCurrencyType));
            }

            // The button shows only below max level with a next upgrade whose level is above 1;
            // for example, level 5 of max 10 with a next upgrade of level 6 shows it.
            this.UpgradeButton.gameObject.SetActive(this.UserTrader.Level < this.UserTrader.Trader.MaxLevel && this.UserTrader.NextTraderUpgrade != null && this.UserTrader.NextTraderUpgrade.Level > 1);
            // At exactly max level, the max marker shows instead. Below max with no next upgrade,
            // both the button and the marker are hidden.
            this.MaxContainer.SetActive(this.UserTrader.Level == this.UserTrader.Trader.MaxLevel);

            UpdateButtonBackground();

        }

        public void UpdateTraderInfo()
        {
            if(this.UserTrader == null)
            {
                return;
            }
            
            // Per-period earnings are turned into a per-minute rate: earnings divided by
            // EarnCoinPeriod, times 60, so 50 coins over a period of 10 show as 300 with the
            // translated minute suffix.
            EarnCoinText.text = Converters.ShortenNumberText((long)((UserService.GetTraderEarnCoin(UserTrader, true) / UserTrader.Trader.EarnCoinPeriod) * 60)) + "/" + this.UserService.GetTranslatedNewMessage("UI_Time_min");
            // The text turns green when the earn-coin buff is above zero; accuracy below follows
            // the same rule with its own buff.
            if (UserService.TraderEarnCoinBuff(UserTrader) > 0)
            {
                EarnCoinText.text = "<color=#00ff00>" + EarnCoinText.text + "</color>";
            }

            // Accuracy is a fraction scaled to a percentage, so 0.85 is passed to FloatText as 85.
            AccuracyText.text = Converters.FloatText(UserService.GetTraderAccuracy(UserTrader) * 100f) + "%";
            if (UserService.TraderAccuracyBuff(UserTrader) > 0)
            {
                AccuracyText.text = "<color=#00ff00>" + AccuracyText.text + "</color>";
            }

            // With no next upgrade, the cost text keeps its last value.
            if (this.UserTrader.NextTraderUpgrade != null)
            {
                UpgradeCostText.text = Converters.ShortenNumberText(this.GetUpgradeCost());
            }
        }

        public void UpdateButtonBackground()
        {
            if (this.UserTrader != null)
            {
                // The button can be used only when a next upgrade exists and its cost can be paid
                // in that upgrade's currency; otherwise the caption is greyed and the background
                // turns grey.
                bool canUpgrade = this.UserTrader.NextTraderUpgrade != null && UserService.CanSpendCurrency(this.UserTrader.NextTraderUpgrade.UpgradeCurrencyType, this.GetUpgradeCost());
                string message = this.UserService.GetTranslatedNewMessage("UI_Btn_LevelUp");
                this.UpgradeText.text = canUpgrade ? message : "<color=#666666>" + message + "</color>";
                this.UpgradeBackground.sprite = canUpgrade ? ViewManager.UIAtlas.GetSprite("button_menu_blue") : ViewManager.UIAtlas.GetSprite("button_menu_grey");
                // Disabling the Button component blocks clicks but leaves the button visible.
                this.UpgradeButton.enabled = canUpgrade;
            }
        }

        public void OnTraderButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.TraderDetailPanelView.Show();
            ViewManager.TraderDetailPanelView.Init(this.UserTrader, TraderDetail.Active);
            // Moves the tutorial from the detail-button step to the switch-trader step, and only
            // while the detail-button step is running.
            if (UserService.IsTutorialStarted("TraderDetailButton"))
            {
                UserService.CheckFinishTutorial("TraderDetailButton");
                UserService.CheckStartTutorial("SwitchTraderButton");
            }
        }

        public void OnUpgradeButtonClick()
        {
            // Affordability is checked again at click time. The argument 1 asks for one level, and
            // any Level change that follows reaches OnLevelChanged through the subscription.
            if (UserService.CanSpendCurrency(this.UserTrader.NextTraderUpgrade.UpgradeCurrencyType, this.GetUpgradeCost()))
            {
                SoundManager.PlayButtonBuy();
                this.UserService.UpgradeUserTrader(this.UserTrader, 1);
            }
        }

        public void OnSwitchButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.SwitchTraderMenuPanelView.Show(true);
            ViewManager.SwitchTraderMenuPanelView.Init(UserTraderSpot);
        }

        public void ScrollTo()
        {
            // Layout is forced first so the positions read below reflect the current layout.
            Canvas.ForceUpdateCanvases();
            RectTransform contentPanel = gameObject.GetComponentInParent<VerticalLayoutGroup>().GetComponent<RectTransform>();
            ScrollRect m_ScrollRect = this.GetComponentInParent<ScrollRect>();
            m_ScrollRect.StopMovement();
            // The content offset is the vertical distance in scroll-rect space from the content's
            // pivot to this row's pivot, minus 4: with the content at y 0 and the row at y -300,
            // the content moves to 296.
            float itemY = m_ScrollRect.transform.InverseTransformPoint(contentPanel.position).y - m_ScrollRect.transform.InverseTransformPoint(this.transform.position).y - 4;
            contentPanel.anchoredPosition = new Vector2(contentPanel.anchoredPosition.x, itemY);
        }
    }
}
