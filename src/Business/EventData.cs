using System.Collections.Generic;
using System.Linq;

namespace IXNETEC.Business
{
    /// <summary>
    /// The gacha items of one event. CanGachaList and its total chance are assigned once by
    /// UserService.MakeEventGachaList; GetRandomEventGacha draws from them by Chance.
    /// </summary>
    public class EventData
    {
        private float _totalChance;

        public int EventId { get; set; }

        public List<EventGacha> EventGachaList { get; set; }

        public List<EventGacha> CanGachaList { get; private set; }

        public bool InitedRandomList { get; private set; }

        /// <summary>
        /// The item marked "Bonus", or null.
        /// </summary>
        public EventGacha BonusItem
        {
            get { return EventGachaList.FirstOrDefault(x => x.ItemRareType == "Bonus"); }
        }

        public void AssignCanGachaListAndTotalChance(List<EventGacha> canGachaList, float totalChance)
        {
            CanGachaList = canGachaList;
            _totalChance = totalChance;
            InitedRandomList = true;
        }

        /// <summary>
        /// Null when CanGachaList is empty.
        /// </summary>
        public EventGacha GetRandomEventGacha()
        {
            float point = UnityEngine.Random.Range(0f, _totalChance);
            foreach (EventGacha eventGacha in CanGachaList)
            {
                if (point <= eventGacha.Chance)
                {
                    return eventGacha;
                }
                point -= eventGacha.Chance;
            }
            return CanGachaList.LastOrDefault();
        }
    }
}
