/*
 * Shows the player's keys and the coin progress toward this map's key target, and lets the key be
 * claimed once. UpdateTranslateText redraws everything and shows the claim button only while
 * CanClaim holds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// The world key of this map: earned once, when the coins reach the map's key target.
    /// </summary>
    public class EarnKeyPanelView : BasePanelView
    {
        public Text KeyCountText;
        public Text TargetText;
        public Button ClaimButton;

        public void Init()
        {
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            KeyCountText.text = UserService.UserData.UserKey.ToString();
            TargetText.text = Converters.ShortenNumberText(UserService.GetCurrentCoin()) + "/" + Converters.ShortenNumberText(UserService.GetEarnKeyTarget());
            ClaimButton.gameObject.SetActive(CanClaim());
        }

        private bool CanClaim()
        {
            // Both conditions must hold: the key must not be earned yet, and current coins must be
            // at least the target; for example, 900 coins against a target of 1000 keeps the
            // button hidden.
            return !UserService.IsKeyEarned() && UserService.GetCurrentCoin() >= UserService.GetEarnKeyTarget();
        }

        public void OnBtnClaimClick()
        {
            // The check is repeated on click, so a click only pays when both conditions still hold
            // at that moment.
            if (CanClaim())
            {
                SoundManager.PlayButtonGem();
                UserService.EarnWorldKey();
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
