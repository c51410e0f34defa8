using System.Linq;
using IXNETEC.Business;
using Melsatra.MailService;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// Rewards sent by the game server's mail; claiming pays them all. A duplicate item pays gems.
    /// </summary>
    public class ServerMailPanelView : BasePanelView
    {
        public Text RewardListText;
        public Button ClaimButton;

        private MailService.MailRewardInfo[] _rewards;

        public void Init(params MailService.MailRewardInfo[] rewards)
        {
            _rewards = rewards;
            RewardListText.text = string.Join("\n", rewards.Select(x => x.RewardType + " " + x.RewardValue).ToArray());
            ClaimButton.gameObject.SetActive(rewards.Length > 0);
            UpdateTranslateText();
        }

        public void OnBtnClaimClick()
        {
            if (_rewards.Length > 0)
            {
                SoundManager.PlayButtonGem();
                foreach (var reward in _rewards)
                {
                    bool isAlreadyOwned;
                    int duplicateGem;
                    UserService.GainRewardFomrMail(reward, out isAlreadyOwned, out duplicateGem);
                }
                InvokeCommitDatabase();
                Init();
            }
        }

        public void OnBtnCloseClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }
    }
}
