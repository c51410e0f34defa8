using System.Collections.Generic;
using IXNETEC.Models;
using IXNETEC.Business;

namespace IXNETEC.Services
{
	public partial class UserService
	{
		#region Event

		/// <summary>
		/// The event gacha items grouped by event; also fills the item ids of every event by item type.
		/// </summary>
		[Preload]
		public Dictionary<int, EventData> EventDataDictionary
		{
			get
			{
				if (_eventDataDictionary == null)
				{
					_eventDataDictionary = new Dictionary<int, EventData>();
					_allEventItemId = new Dictionary<string, HashSet<int>>();
					foreach (EventGacha eventGacha in EventGachaDao.GetAll())
					{
						if (!_eventDataDictionary.ContainsKey(eventGacha.EventId))
						{
							_eventDataDictionary[eventGacha.EventId] = new EventData() { EventId = eventGacha.EventId, EventGachaList = new List<EventGacha>() };
						}
						_eventDataDictionary[eventGacha.EventId].EventGachaList.Add(eventGacha);
						if (!_allEventItemId.ContainsKey(eventGacha.ItemType))
						{
							_allEventItemId[eventGacha.ItemType] = new HashSet<int>();
						}
						_allEventItemId[eventGacha.ItemType].Add(eventGacha.ItemId);
					}
				}
				return _eventDataDictionary;
			}
		}

		public EventData GetEventData(int eventId)
		{
			return EventDataDictionary.ContainsKey(eventId) ? EventDataDictionary[eventId] : null;
		}

		/// <summary>
		/// True for an item ("Trader", "Decoration", "PlayerCustom") of any event's gacha.
		/// </summary>
		public bool IsEventItem(string itemType, int itemId)
		{
			return EventDataDictionary != null && _allEventItemId.ContainsKey(itemType) && _allEventItemId[itemType].Contains(itemId);
		}

		public string GetDupEventGachaKey(int eventId)
		{
			return "dup_event_gacha_" + eventId;
		}

		#endregion
	}
}
