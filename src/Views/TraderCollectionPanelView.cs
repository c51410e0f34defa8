/*
 * Init rebuilds the tiles from scratch: the old ones are cleared, then one copy of the hidden
 * prefab is made per user trader, parented to the scroll view, activated and initialised.
 * Translation refreshes the owned/total count and every tile. Closing clears the tiles, and the
 * close button finishes the CloseTraderCollectionPanel tutorial step after closing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// Every trader, owned or not, one tile each, and the owned count.
    /// </summary>
    public class TraderCollectionPanelView : BasePanelView
    {
        public ScrollRect TraderScrollRect;
        public TraderCollectionElementView TraderCollectionElementPrefab;
        public Text OwnedCountText;

        private List<TraderCollectionElementView> _list = new List<TraderCollectionElementView>();

        public void Init()
        {
            ClearElements();
            // Tiles sit directly under the scroll view, which they look up as a parent.
            TraderCollectionElementPrefab.gameObject.SetActive(false);
            foreach (var userTrader in UserService.UserTraderList)
            {
                var elem = GameObject.Instantiate(TraderCollectionElementPrefab);
                elem.name = "TraderCollectionElementView" + userTrader.TraderId;
                elem.transform.SetParent(TraderScrollRect.transform);
                elem.gameObject.SetActive(true);
                elem.Init(userTrader);
                _list.Add(elem);
            }
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            // For example, 12 owned traders out of 40 reads 12/40.
            OwnedCountText.text = UserService.OwnedTraderCount + "/" + UserService.UserTraderList.Count;
            foreach (var elem in _list)
            {
                elem.UpdateTranslateText();
            }
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
            ViewManager.TutorialListView.FinishStep("CloseTraderCollectionPanel");
        }

        public override void Close(bool transition = true)
        {
            ClearElements();
            base.Close(transition);
        }

        private void ClearElements()
        {
            // Called by both Init and Close on the same list, so reopening the panel starts from
            // an empty list.
            CommonUIFunction.ClearElements(_list);
        }
    }
}
