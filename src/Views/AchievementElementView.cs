/*
 * One achievement row. Init stores the UserAchievement and subscribes weakly to its Rating and
 * Amount. Both change handlers end in UpdateDisplay, which sets the progress text and fill. It
 * also shows exactly one of three things: the claim button, the progress bar, or the max badge.
 * Clicking claim marks the reward collected immediately but credits the currency only when the gem
 * effect's callback fires.
 */
using System;
using System.Collections.Generic;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using IXNETEC.Business;
using IXNETEC.Managers;
using IXNETEC.Services;
using Tween = DG.Tweening.Tween;
using Sequence = DG.Tweening.Sequence;

namespace IXNETEC.Views
{
    public class AchievementElementView : BaseElementView
    {
        public Image AchievementIcon;
        public Image BackgroundIcon;
        public Text AchievementTitleText;
        public List<GameObject> RatingList;

        public GameObject RewardContainer;
        public Text RewardAmountText;
        public Button RewardButton;

        public GameObject ReachMax;
        public GameObject AmountBar;
        public Image AmountProgress;
        public Text AmountText;

        public UserAchievement UserAchievement { get; set; }

        public void Init(UserAchievement userAchievement)
        {
            UpdateScrollRect();

            UserAchievement = userAchievement;

            Resubscribe();

            UpdateTranslateText();
        }

        public void Resubscribe()
        {
            // The subscriptions go into the view's disposables, which the menu panel clears on
            // Close. The panel then calls Resubscribe on the next Init. Calling both handlers
            // straight away makes the row reflect current values without waiting for a change.
            AddDisposable(PropertyWeakSubscription.Subscribe(UserAchievement, () => UserAchievement.Rating, OnRatingChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(UserAchievement, () => UserAchievement.Amount, OnAmountChanged));
            
            OnRatingChanged();
            OnAmountChanged();
        }

        public void OnRatingChanged()
        {
            //update ui
            AchievementIcon.sprite = ViewManager.IconAtlas.GetSprite(UserAchievement.Achievement.Icon);
            AchievementTitleText.text = UserService.GetTranslatedNewMessage(UserAchievement.Achievement.AchievementTitleId);

            for (int i = 0; i < RatingList.Count; i++)
            {
                // The first Rating entries are switched on. Example: Rating 2 with five stars
                // activates indexes 0 and 1 only.
                RatingList[i].SetActive(i < UserAchievement.Rating);
            }

            UpdateDisplay();
            RewardAmountText.text = UserAchievement.Achievement.RewardAmount.ToString();
        }

        public void OnAmountChanged()
        {
            UpdateDisplay();
        }

        public void OnUserGemChanged()
        {
            UpdateDisplay();
        }

        private void UpdateDisplay()
        {
            //update the amount view
            AmountText.text = Converters.ShortenNumberText(UserAchievement.Amount) + "/" + Converters.ShortenNumberText(UserAchievement.Achievement.Amount);
            // The float casts avoid integer truncation. Example: 30 of 120 gives a fill of 0.25.
            AmountProgress.fillAmount = (float)UserAchievement.Amount / (float)UserAchievement.Achievement.Amount;

            var canClaim = UserService.CanCollectUserAchievementReward(UserAchievement);
            // The row is at max when the user's rating equals the achievement's top Rating.
            var reachMax = UserAchievement.Rating == UserAchievement.Achievement.Rating;

            //button
            if (RewardButton.gameObject.activeSelf != (canClaim && !reachMax))
            {
                RewardButton.gameObject.SetActive(canClaim && !reachMax);
            }
            if (AmountBar.gameObject.activeSelf != (!canClaim && !reachMax))
            {
                AmountBar.gameObject.SetActive(!canClaim && !reachMax);
            }
            if (ReachMax.gameObject.activeSelf != reachMax)
            {
                ReachMax.gameObject.SetActive(reachMax);
                RewardContainer.gameObject.SetActive(!reachMax);
            }

            BackgroundIcon.sprite = ViewManager.UIAtlas.GetSprite(UserAchievement.Achievement.BackgroundIcon);
        }

        public void OnRewardButtonClick()
        {
            // Checked again at click time, so a stale button cannot pay out.
            if (UserService.CanCollectUserAchievementReward(UserAchievement))
            {
                var rewardAmount = UserAchievement.Achievement.RewardAmount;

                // The amount is read before CollectUserAchievementReward runs. RewardType,
                // however, is read from UserAchievement only when the effect's callback fires,
                // after collection has been recorded.
                EffectManager.UIPopGemEffect(RewardButton.transform.position, rewardAmount, () =>
                {
                    UserService.EarnCurrency(UserAchievement.Achievement.RewardType, rewardAmount);
                    UserService.UpdateStatsAction("AchievementGems", rewardAmount);
                });

                UserService.CollectUserAchievementReward(UserAchievement);
            }
        }

    }
}
