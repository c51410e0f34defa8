/*
 * Lists the Facebook invite reward tiers, sorted by invite count, with their state, and claims a
 * tier. Init sets up the invite records through UserService before the first draw. A claim moves a
 * reached tier to claimed, commits the database and redraws.
 */
using System.Linq;
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// Rewards for inviting Facebook friends, one per invite count; a reached tier is claimed.
    /// </summary>
    public class FBInviteFriendPanelView : BasePanelView
    {
        public Text InviteListText;

        public void Init()
        {
            UserService.InitFacebookInvite();
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            // Sorting by InviteAmount shows the tiers from the smallest count up, for example 5,
            // 10, 20, each followed by its numeric state.
            InviteListText.text = string.Join("\n", UserService.UserFacebookInviteDictionary.Values.OrderBy(x => x.InviteAmount)
                .Select(x => x.InviteAmount + " " + x.State).ToArray());
        }

        /// <summary>
        /// State 1 is a reached tier, 2 a claimed one.
        /// </summary>
        public void OnBtnClaimClick(int inviteAmount)
        {
            UserFacebookInvite userFacebookInvite = UserService.GetUserFacebookInvite(inviteAmount);
            // Unknown counts and tiers not in state 1 are ignored, so a tier cannot be claimed
            // twice.
            if (userFacebookInvite != null && userFacebookInvite.State == 1)
            {
                SoundManager.PlayButtonGem();
                UserService.ChangeInviteToClaimState(userFacebookInvite);
                InvokeCommitDatabase();
                UpdateTranslateText();
            }
        }

        public void OnBtnCloseClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }
    }
}
