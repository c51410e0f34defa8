/*
 * Turns the whole DB.EventGacha table into Business EventGacha entries. GetAll fetches every row,
 * then Map copies the event, item, rarity and Chance values as stored.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class EventGachaDao
    {
        private static EventGacha Map(DB.EventGacha r)
        {
            return new EventGacha
            {
                EventId = r.EventId,
                ItemId = r.ItemId,
                ItemType = r.ItemType,
                ItemRareType = r.ItemRareType,
                Chance = r.Chance
            };
        }

        public static IEnumerable<EventGacha> GetAll()
        {
            // Rows are read into a list eagerly, while mapping is deferred until the result is
            // enumerated.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.EventGacha>().ToList().Select(Map);
        }
    }
}
