/*
 * Data row keyed by StoreProductId that holds separate next ids and type codes for the bought and
 * not-bought outcomes.
 */
namespace IXNETEC.Business
{
    public class StartBundleSeq
    {
        public int StoreProductId { get; set; }
        public int NextBuyId { get; set; }
        public int NextNotBuyId { get; set; }
        public int BoughtType { get; set; }
        public int NotBoughtType { get; set; }
    }
}
