namespace IXNETEC.Business
{
    /// <summary>
    /// The store product an event offers as its final bundle of Type (a StartBundleSeq bought or
    /// not-bought type).
    /// </summary>
    public class EventStoreProduct
    {
        public int EventId { get; set; }

        public int Type { get; set; }

        public int StoreProductId { get; set; }
    }
}
