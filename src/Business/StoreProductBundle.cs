/*
 * Data row for one item inside a bundle product: the owning StoreProductId, a currency type and
 * amount, and trader and decoration ids.
 */
namespace IXNETEC.Business
{
    public class StoreProductBundle
    {
        public int StoreProductBundleId { get; set; }

        public int StoreProductId { get; set; }

        public string CurrencyType { get; set; }

        public long Amount { get; set; }

        public int TraderId { get; set; }

        public int DecorationId { get; set; }
    }
}
