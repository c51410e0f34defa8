/*
 * Show starts a loop that redraws the skill list right away and then once a second; world changes
 * and language changes redraw it too. The list merges the shared, world and unique skill sets,
 * keeps only menu skills the user has a record for, and prints one line per skill. Upgrade and
 * activate take a skill id, check the skill, act through the service and redraw at once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// The player's menu skills of the current world: shared, world and unique skills, one line
    /// each, with upgrade and activate buttons per skill id.
    /// </summary>
    public class PlayerSkillMenuPanelView : BaseBottomPanelView
    {
        public Text SkillListText;

        public override void Show(bool transition = true)
        {
            base.Show(transition);
            StartCoroutine(UpdateInfo());
        }

        public void OnWorldMapChanged()
        {
            UpdateSkillList();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            UpdateSkillList();
        }

        /// <summary>
        /// Timers and costs change while the panel is open, so the list is redrawn every second.
        /// </summary>
        IEnumerator UpdateInfo()
        {
            while (true)
            {
                // Draws before the first wait, so the list appears as soon as the panel opens.
                UpdateSkillList();
                yield return new WaitForSeconds(1f);
            }
        }

        public List<UserSkill> GetUserSkillList()
        {
            // Order follows the concatenation: shared skills, then the set picked by the call
            // without an argument, then unique skills. Skills without a user record are dropped.
            return UserService.GetSkillListByWorldMapSkillType("Player_All")
                .Concat(UserService.GetSkillListByWorldMapSkillType())
                .Concat(UserService.GetSkillListByWorldMapSkillType("Player_Unique"))
                .Where(x => x.DisplayLocation == "Menu")
                .Select(x => UserService.GetUserSkill(x.SkillId))
                .Where(x => x != null).ToList();
        }

        public void UpdateSkillList()
        {
            // Line fields are id, name, level label, level and action type, then the next
            // upgrade's cost, or an empty string when no further upgrade exists.
            SkillListText.text = string.Join("\n", GetUserSkillList().Select(x => string.Format("{0} {1} {2} {3} {4} {5}",
                x.SkillId, UserService.GetTranslatedNewMessage(x.Skill.Name), UserService.GetTranslatedNewMessage("UI_Common_LV"), x.Level,
                x.ActionType, x.NextSkillUpgrade != null ? Converters.ShortenNumberText(x.NextSkillUpgrade.CurrencyCost) : string.Empty)).ToArray());
        }

        public void OnUpgradeButtonClick(int skillId)
        {
            var userSkill = UserService.GetUserSkill(skillId);
            // Upgrades by one level only when the skill exists, is unlocked and has a next
            // upgrade.
            if (userSkill != null && !userSkill.Locked && userSkill.NextSkillUpgrade != null)
            {
                SoundManager.PlayButtonBuy();
                UserService.UpgradeUserSkill(userSkill, 1);
                ViewManager.TutorialListView.FinishStep("PlayerSkillUpgrade");
                UpdateSkillList();
            }
        }

        public void OnActiveButtonClick(int skillId)
        {
            var userSkill = UserService.GetUserSkill(skillId);
            // Only a skill with at least one level whose action type is "Idle" can be activated.
            if (userSkill != null && userSkill.Level > 0 && userSkill.ActionType == "Idle")
            {
                SoundManager.PlayButtonGeneral();
                UserService.ActivePlayerSkill(userSkill);
                UpdateSkillList();
            }
        }
    }
}
