/*
 * String constants for kinds of store product, matched against the StoreProduct.ProductType
 * string.
 */
namespace IXNETEC.Business
{
    public class ProductType
    {
        public const string Coin = "Coin";
        public const string Gem = "Gem";
        public const string Learning = "Learning";
        public const string CoinHold = "CoinHold";
        public const string RefreshSkill = "RefreshSkill";
        /// <summary>
        /// Bundle, StarterBundle and EventBundle are the kinds StoreProduct.IsNonConsumable reports
        /// as non-consumable. ConsumableBundle and PackageBundle are not among them.
        /// </summary>
        public const string Bundle = "Bundle";
        public const string FacebookShare = "FacebookShare";
        public const string Overpowered = "Overpowered";
        public const string TapjoyOfferwall = "TapjoyOfferwall";
        public const string ConsumableBundle = "ConsumableBundle";
        public const string Key = "Key";
        public const string PackageBundle = "PackageBundle";
        public const string StarterBundle = "StarterBundle";
        public const string EventBundle = "EventBundle";
    }
}
