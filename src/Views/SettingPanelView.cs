using IXNETEC.Business;
using IXNETEC.Services;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// Settings: language, cloud backup, Facebook save and invite, Game Center / Google Play
    /// sign-in, and rating.
    /// </summary>
    public class SettingPanelView : BasePanelView
    {
        public Text LanguageText;

        public void Init()
        {
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            LanguageText.text = UserService.GetLang().ToString();
        }

        /// <summary>
        /// lang is a Translation.Language value, e.g. 1 for English.
        /// </summary>
        public void OnLanguageButtonClick(int lang)
        {
            SoundManager.PlayButtonGeneral();
            UserService.SetLang((Translation.Language)lang);
            ViewManager.UpdateTranslation();
        }

        public void OnCloudSaveButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.ShowAskiCloudPanel(null);
        }

        /// <summary>
        /// A logged-in player saves to Facebook; otherwise the login flow starts.
        /// </summary>
        public void OnFacebookButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            if (FacebookService.IsLoggedIn)
            {
                FacebookService.SaveData(delegate(bool success)
                {
                    Debug.Log("save facebook in setting success:" + success);
                });
            }
            else
            {
                ViewManager.ShowFBLogin();
            }
        }

        /// <summary>
        /// Signs out of Game Center / Google Play when signed in; otherwise signs in and, once
        /// signed in, starts the service as the start does.
        /// </summary>
        public void OnSocialButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            var socialService = SC.Resolve<SocialService>();
            if (socialService.Inited)
            {
                socialService.SignOut();
            }
            else
            {
                socialService.SignIn(delegate(bool success)
                {
                    Debug.Log("social sign in success:" + success);
                    if (success)
                    {
                        socialService.Init(UserService.GetSocialAchievementProgress());
                    }
                });
            }
        }

        public void OnInviteButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.FBInviteFriendPanelView.Show();
            ViewManager.FBInviteFriendPanelView.Init();
        }

        public void OnRateUsButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.ShowRateUs();
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        /// <summary>
        /// The debug buttons of a build with cheats on: FinishQuest, NextQuest, Police, AllTraders.
        /// </summary>
        public void OnCheatButtonClick(string cheat)
        {
            if (!IXNETECApplicationDetails.CurrentDetails.EnableCheat)
            {
                return;
            }
            switch (cheat)
            {
                case "FinishQuest":
                    UserService.CheatFinishCurrentQuest();
                    break;
                case "NextQuest":
                    UserService.CheatNextDynamicQuest();
                    break;
                case "Police":
                    UserService.CheatRefreshPoliceCount();
                    break;
                case "AllTraders":
                    UserService.UnlockAllTrader();
                    break;
            }
        }
    }
}
