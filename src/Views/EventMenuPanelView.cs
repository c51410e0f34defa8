using System.Collections.Generic;
using Melsatra.EventService;
using IXNETEC.Business;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// The running event, as the event server reports it: how many of its gacha items are owned,
    /// and the way into its store.
    /// </summary>
    public class EventMenuPanelView : BaseBottomPanelView
    {
        public Text EventProgressText;

        public EventData EventData { get; private set; }

        public override void Show(bool transition = true)
        {
            base.Show(transition);
            EventService.Instance.GetActiveEventInfo(OnActiveEventInfo, true);
        }

        /// <summary>
        /// The first active event with local event data is shown; none leaves the panel empty.
        /// </summary>
        public void OnActiveEventInfo(List<ServerEventInfo> eventList)
        {
            EventData = null;
            if (eventList != null)
            {
                foreach (var evt in eventList)
                {
                    if (EventData == null && UserService.EventDataDictionary.ContainsKey(evt.EventId))
                    {
                        EventData = UserService.EventDataDictionary[evt.EventId];
                    }
                }
            }
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            EventProgressText.text = EventData != null ? UserService.GetOwnedEventGachaCount(EventData.EventId) + "/" + UserService.GetEventGachaCountByEventId(EventData.EventId) : string.Empty;
        }

        public void OnEventStoreButtonClick()
        {
            if (EventData != null)
            {
                SoundManager.PlayButtonGeneral();
                ViewManager.EventStorePanelView.Show();
                ViewManager.EventStorePanelView.Init(EventData);
            }
        }
    }
}
