/*
 * String constants for the way a store product is paid for, held in StoreProduct.PurchaseType.
 */
namespace IXNETEC.Business
{
    public class PurchaseType
    {
        public const string IAP = "IAP";
        public const string Gem = "Gem";
        public const string FacebookShare = "FacebookShare";
        public const string TapjoyOfferwall = "TapjoyOfferwall";
    }
}
