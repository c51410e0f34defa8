/*
 * Shows one daily bonus and pays it. Init stores the bonus and fills the texts.
 * UpdateTranslateText picks the reward's display name by its RewardType. Claiming hands the bonus
 * to UserService, drops it, commits the database and closes the panel.
 */
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// Today's login bonus; claiming pays it and records the day.
    /// </summary>
    public class DailyBonusPanelView : BasePanelView
    {
        public Text DayText;
        public Text RewardText;

        private DailyBonus _dailyBonus;

        public void Init(DailyBonus dailyBonus)
        {
            _dailyBonus = dailyBonus;
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            // This also runs from the base refresh, before Init or after a claim, when there is no
            // bonus to show.
            if (_dailyBonus == null)
            {
                return;
            }
            DayText.text = _dailyBonus.Day.ToString();
            switch (_dailyBonus.RewardType)
            {
                case "Skill":
                    RewardText.text = UserService.GetTranslatedNewMessage(UserService.GetSkill(_dailyBonus.RewardId).Name);
                    break;
                case "Trader":
                    RewardText.text = UserService.GetTranslatedNewMessage(UserService.GetTrader(_dailyBonus.RewardId).Name);
                    break;
                case "Decoration":
                    RewardText.text = UserService.GetTranslatedNewMessage(UserService.GetDecoration(_dailyBonus.RewardId).Name);
                    break;
                case "PlayerCustom":
                    // Player custom rewards have a separate item for female players, chosen by the
                    // player's gender.
                    RewardText.text = UserService.GetTranslatedNewMessage(UserService.GetPlayerCustom(UserService.UserPlayer.IsMale() ? _dailyBonus.RewardId : _dailyBonus.RewardIdFemale).ItemName);
                    break;
                default:
                    // Any other RewardType is taken as a currency key, shown as the shortened
                    // amount followed by the translated currency name.
                    RewardText.text = Converters.ShortenNumberText(_dailyBonus.RewardAmount) + " " + UserService.GetTranslatedNewMessage(CurrencyType.GetKey(_dailyBonus.RewardType));
                    break;
            }
        }

        public void OnBtnClaimClick()
        {
            if (_dailyBonus != null)
            {
                SoundManager.PlayButtonGem();
                UserService.ClaimDailyBonus(_dailyBonus);
                // The bonus is cleared before closing, so a second click does nothing and the
                // bonus is paid only once per Init.
                _dailyBonus = null;
                InvokeCommitDatabase();
                Close();
            }
        }
    }
}
