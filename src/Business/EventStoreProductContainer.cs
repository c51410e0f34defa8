using System.Collections.Generic;

namespace IXNETEC.Business
{
    /// <summary>
    /// The store products of one event, by type. A later product of the same type replaces the
    /// earlier one.
    /// </summary>
    public class EventStoreProductContainer
    {
        private readonly Dictionary<int, int> _storeProductIdByType = new Dictionary<int, int>();

        public EventStoreProductContainer(int eventId)
        {
            EventId = eventId;
        }

        public int EventId { get; private set; }

        public void AddEventStoreProduct(EventStoreProduct eventStoreProduct)
        {
            _storeProductIdByType[eventStoreProduct.Type] = eventStoreProduct.StoreProductId;
        }

        /// <summary>
        /// 0 when the event has no product of that type.
        /// </summary>
        public int GetStoreProductIdByType(int type)
        {
            int storeProductId;
            _storeProductIdByType.TryGetValue(type, out storeProductId);
            return storeProductId;
        }
    }
}
