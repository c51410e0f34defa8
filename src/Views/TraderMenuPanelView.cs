using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// The office trader list: one row per trader spot of the current world, built when the
    /// panel opens and dropped when it closes.
    /// </summary>
    public class TraderMenuPanelView : BaseBottomPanelView
    {
        public ScrollRect TraderScrollRect;
        public TraderElementView TraderElementPrefab;
        public Text TraderCountText;

        private List<TraderElementView> _list = new List<TraderElementView>();

        public override void Show(bool transition = true)
        {
            base.Show(transition);
            // Rows sit directly under the scroll view, which they look up as a parent.
            TraderElementPrefab.gameObject.SetActive(false);
            foreach (var userTraderSpot in UserService.GetUserTraderSpotList())
            {
                var elem = GameObject.Instantiate(TraderElementPrefab);
                elem.name = "TraderElementView" + userTraderSpot.Spot;
                elem.transform.SetParent(TraderScrollRect.transform);
                elem.gameObject.SetActive(true);
                elem.Init(userTraderSpot);
                _list.Add(elem);
            }
            UpdateTraderCount();
            StartCoroutine(UpdateInfo());
        }

        /// <summary>
        /// Refreshes the rows' earnings, cost and level-up affordability every 0.2 s while open.
        /// </summary>
        IEnumerator UpdateInfo()
        {
            while (true)
            {
                foreach (var elem in _list)
                {
                    elem.UpdateTraderInfo();
                    elem.UpdateButtonBackground();
                }
                yield return new WaitForSeconds(0.2f);
            }
        }

        public override void Close(bool transition = true)
        {
            CommonUIFunction.ClearElements(_list);
            base.Close(transition);
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            foreach (var elem in _list)
            {
                elem.UpdateTranslateText();
            }
        }

        /// <summary>
        /// Owned traders out of all traders.
        /// </summary>
        public void UpdateTraderCount()
        {
            TraderCountText.text = UserService.OwnedTraderCount + "/" + UserService.UserTraderList.Count;
        }

        public void OnHireButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.EarnTraderPanelView.Show();
            ViewManager.EarnTraderPanelView.Init();
            ViewManager.TutorialListView.FinishStep("HireTraderButton");
        }

        public void OnCollectionButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.TraderCollectionPanelView.Show();
            ViewManager.TraderCollectionPanelView.Init();
        }
    }
}
