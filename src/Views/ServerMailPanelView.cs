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

        /// <summary>
        /// The rewards of the mails opened; none once claimed.
        /// </summary>
        public void Init(MailService.MailRewardInfo[] rewards = null)
        {
            _rewards = rewards ?? new MailService.MailRewardInfo[0];
            RewardListText.text = string.Join("\n", _rewards.Select(x => x.RewardType + " " + x.RewardValue).ToArray());
            ClaimButton.gameObject.SetActive(_rewards.Length > 0);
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
                    UserService.GainRewardFromMail(reward, out isAlreadyOwned, out duplicateGem);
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
