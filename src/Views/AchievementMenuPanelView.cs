/*
 * Achievement menu. The first Init creates one element per qualifying achievement under the grid.
 * Later Inits call Resubscribe on the existing elements, because Close clears each element's
 * subscriptions. Every Init also subscribes to the user's gem count and forwards changes to all
 * elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Melsatra;
using IXNETEC.Business;
using IXNETEC.Managers;
using IXNETEC.Services;
using Tween = DG.Tweening.Tween;
using Sequence = DG.Tweening.Sequence;

namespace IXNETEC.Views
{
    public class AchievementMenuPanelView : BasePanelView
    {
        public LayoutGroup AchievementElementGrid;
        public GameObject AchievementElementPrefab;
        public Button SocialAchievementButton;
        public Text SocialAchievementText;
        bool _inited = false;
        public List<AchievementElementView> List = new List<AchievementElementView>();

        public List<UserAchievement> UserAchievementList { get; set; }

        public void Init()
        {
            // Hidden when the social service is not initialised; nothing here shows it again.
            if (!SC.Resolve<SocialService>().Inited)
            {
                SocialAchievementButton.gameObject.SetActive(false);
            }

            if (!_inited)
            {
                _inited = true;
                UserAchievementList = UserService.UserAchievementList;
                // For users for whom IsOldUserBefore1_3_0 is true, every achievement is kept; for
                // all others, only NewPlayerOnly ones. The list is built once per panel.
                List = UserAchievementList.Where(x => (x.Achievement.NewPlayerOnly && UserService.IsOldUserBefore1_3_0() == false) || UserService.IsOldUserBefore1_3_0() == true).Select(x => CreateElementView(x)).ToList();
            }
            else
            {
                foreach (var elem in List)
                {
                    elem.Resubscribe();
                }
            }
            // Added on every Init call, alongside the element subscriptions.
            AddDisposable(PropertyWeakSubscription.Subscribe(UserService.UserData, () => UserService.UserData.UserGem, OnUserGemChanged));

            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();

            SocialAchievementText.text = UserService.GetTranslatedNewMessage("UI_Achievement_AndroidAchievement");

            // Each element's text is refreshed after the panel's own.
            for (int i = 0, l = List.Count; i < l; ++i)
            {
                var elem = List[i];
                elem.UpdateTranslateText();
            }
        }

        public AchievementElementView CreateElementView(UserAchievement userAchievement)
        {
            var elementObject = GameObject.Instantiate(AchievementElementPrefab);
            elementObject.name = "AchievementElementView" + userAchievement.AchievementType;
            // SetParent keeps world position by default, so the scale is reset to one afterwards.
            elementObject.transform.SetParent(AchievementElementGrid.transform);
            elementObject.transform.localScale = Vector3.one;

            var elem = elementObject.GetComponent<AchievementElementView>();
            elem.Init(userAchievement);
            return elem;
        }

        public void OnUserGemChanged()
        {
            foreach (var elem in List)
            {
                elem.OnUserGemChanged();
            }
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        public void OnSocialAchievementButtonClick()
        {
            Debug.Log("open game center achievement");
            SC.Resolve<SocialService>().ShowAchievements();
        }

        /// <summary>
        /// Clears element subscriptions before the base close, so the next Init must resubscribe
        /// them.
        /// </summary>
        public override void Close(bool transition = true)
        {
            foreach (var elem in List)
            {
                elem.ClearDisposables();
            }

            base.Close(transition);
        }
    }
}
