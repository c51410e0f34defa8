/*
 * Init fetches the current quest from the service and builds one task row per task, each given
 * OnTaskGoClick as its callback. A go tap closes the panel and opens the menu or HUD screen that
 * matches the task id. A reward tap claims through the service, commits, and calls Init again, so
 * the next quest replaces the old rows. Close destroys the rows.
 */
using System.Collections.Generic;
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// The current quest: its title, reward and one row per task. A task's go button closes the
    /// panel so the player can do the task; the reward is claimed once the quest is finished.
    /// </summary>
    public class QuestPanelView : BasePanelView
    {
        public Text QuestTitleText;
        public Text RewardText;
        public Transform TaskContent;
        public TaskElementView TaskElementPrefab;

        /// <summary>
        /// Task rows of the quest currently shown; ClearElements empties them on Init and Close.
        /// </summary>
        private List<TaskElementView> _list = new List<TaskElementView>();

        public UserQuest UserQuest { get; private set; }

        public void Init()
        {
            // Clears first because Init runs again after each claim and would otherwise stack
            // rows.
            ClearElements();
            TaskElementPrefab.gameObject.SetActive(false);
            UserQuest = UserService.GetCurrentQuest();
            // With no current quest, no rows are built and the title and reward texts keep their
            // previous values.
            if (UserQuest != null)
            {
                foreach (var userTask in UserQuest.AllUserTask)
                {
                    var elem = GameObject.Instantiate(TaskElementPrefab);
                    elem.name = "TaskElementView" + userTask.UserTaskId;
                    elem.transform.SetParent(TaskContent);
                    elem.gameObject.SetActive(true);
                    elem.Init(userTask, OnTaskGoClick);
                    _list.Add(elem);
                }
            }
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            if (UserQuest != null)
            {
                QuestTitleText.text = UserService.GetTranslatedNewMessage(UserQuest.QuestTitleKey);
                // Plain amount and type, for example "50 Gem"; this text is not translated.
                RewardText.text = UserQuest.Quest.RewardAmount + " " + UserQuest.Quest.RewardType;
            }
            foreach (var elem in _list)
            {
                elem.UpdateTranslateText();
            }
        }

        /// <summary>
        /// Sends the player where the task's goal is done (the goals that show the go button).
        /// </summary>
        public void OnTaskGoClick(UserTask userTask)
        {
            SoundManager.PlayButtonGeneral();
            // Closes first; task ids not listed below only close the panel.
            Close();
            switch ((TaskId)userTask.TaskId)
            {
                case TaskId.BuyPlayerInvestment:
                case TaskId.SellPlayerInvestment:
                case TaskId.UnlockPlayerInvestment:
                    // The menu handlers go through TogglePanel, so the panel opens by the same
                    // path as a menu tap, including its tutorial step.
                    ViewManager.MenuButtonView.OnPlayerInvestmentMenuButtonClick();
                    break;
                case TaskId.HireNewTrader:
                case TaskId.HirePremiumTrader:
                    ViewManager.MenuButtonView.OnTraderMenuButtonClick();
                    break;
                case TaskId.UnlockPlayerSkill:
                case TaskId.UpgradePlayerSkill:
                    ViewManager.MenuButtonView.OnPlayerSkillMenuButtonClick();
                    break;
                case TaskId.HaveDecoration:
                    ViewManager.MenuButtonView.OnDecorationMenuButtonClick();
                    break;
                case TaskId.UnlockIndexCompany:
                    ViewManager.MenuButtonView.OnIndexChartMenuButtonClick();
                    break;
                case TaskId.HavePlayerCustom:
                    ViewManager.HUDView.OnPlayerButtonClick();
                    break;
                case TaskId.UnlockWorld:
                    ViewManager.HUDView.OnWorldMapButtonClick();
                    break;
            }
        }

        /// <summary>
        /// Duplicate rewards are already paid in gems by the service. The next quest is shown
        /// after a claim.
        /// </summary>
        public void OnRewardButtonClick()
        {
            bool isAlreadyOwned;
            int duplicateGem;
            // The three checks short-circuit, so the service claim runs only for a finished quest;
            // the two out values are not used here.
            if (UserQuest != null && UserQuest.IsQuestCanGetReward() && UserService.GetQuestReward(UserQuest.QuestId, out isAlreadyOwned, out duplicateGem))
            {
                SoundManager.PlayButtonBuy();
                InvokeCommitDatabase();
                // Re-reads the current quest so the claimed one is replaced.
                Init();
            }
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        public override void Close(bool transition = true)
        {
            // Rows are destroyed before the base close, so a later Init starts empty.
            ClearElements();
            base.Close(transition);
        }

        private void ClearElements()
        {
            CommonUIFunction.ClearElements(_list);
        }
    }
}
