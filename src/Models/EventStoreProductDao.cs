/*
 * Exposes every stored event and store product pairing as a Business EventStoreProduct. It loads
 * the full table through the static Connection and copies EventId, Type and StoreProductId for
 * each row.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class EventStoreProductDao
    {
        private static EventStoreProduct Map(DB.EventStoreProduct r)
        {
            return new EventStoreProduct
            {
                EventId = r.EventId,
                Type = r.Type,
                StoreProductId = r.StoreProductId
            };
        }

        public static IEnumerable<EventStoreProduct> GetAll()
        {
            // Each call queries the table again, because nothing is cached here.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.EventStoreProduct>().ToList().Select(Map);
        }
    }
}
