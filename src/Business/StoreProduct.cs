/*
 * Data row for a store product: its kind, price, purchase route and bundle settings, plus Name and
 * Description key strings derived from StoreProductId.
 */
namespace IXNETEC.Business
{
    public class StoreProduct
    {
        /// <summary>
        /// Caches for the lazily built Name and Description strings; both stay null until their
        /// first read.
        /// </summary>
        private string _name;
        private string _description;

        public int StoreProductId { get; set; }

        public string Name {
            get {
                // Built once from StoreProductId, so id 12 gives "StoreProduct12". A later change
                // to StoreProductId does not alter the cached text.
                if (_name == null)
                {
                    _name = string.Format("StoreProduct{0}", StoreProductId);
                }
                return _name;
            }
        }

        public string ProductType { get; set; }

        public int Duration { get; set; }

        public long Amount { get; set; }

        public string Bonus { get; set; }

        public string Description
        {
            get
            {
                // Same caching as Name, so id 12 gives "StoreDescription12".
                if (_description == null)
                {
                    _description = string.Format("StoreDescription{0}", StoreProductId);
                }
                return _description;
            }
        }

        public string Sku { get; set; }

        public string PurchaseType { get; set; }

        public float PurchaseCost { get; set; }

        public string Icon { get; set; }

        public int BundleDuration { get; set; }

        public string BundleValue { get; set; }
        public int Sequence { get; set; }
        public bool IsEnabled { get; set; }
        public int PurchaseCooldown { get; set; }
        public int Tab { get; set; }
        public bool RemoveAds { get; set; }
        public float BonusPercentage { get; set; }
        public string BonusSku { get; set; }

        public bool IsNonConsumable()
        {
            // Business.ProductType is spelled out because the string property ProductType hides
            // the class name here. A null ProductType, or any other kind such as ConsumableBundle,
            // returns false.
            return ProductType == Business.ProductType.Bundle ||
                ProductType == Business.ProductType.StarterBundle ||
                ProductType == Business.ProductType.EventBundle;
        }
    }
}
