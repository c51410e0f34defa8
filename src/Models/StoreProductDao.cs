/*
 * Loads the whole store product table, enabled or not, into StoreProduct objects. IsEnabled is
 * copied but never used as a filter, so callers check it themselves.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class StoreProductDao
    {
        private static StoreProduct Map(DB.StoreProduct r)
        {
            // Copies all eighteen columns as they are, Sku and BonusSku included, with no derived
            // values.
            return new StoreProduct
            {
                StoreProductId = r.StoreProductId,
                ProductType = r.ProductType,
                Duration = r.Duration,
                Amount = r.Amount,
                Bonus = r.Bonus,
                Sku = r.Sku,
                PurchaseType = r.PurchaseType,
                PurchaseCost = r.PurchaseCost,
                Icon = r.Icon,
                BundleDuration = r.BundleDuration,
                BundleValue = r.BundleValue,
                Sequence = r.Sequence,
                IsEnabled = r.IsEnabled,
                PurchaseCooldown = r.PurchaseCooldown,
                Tab = r.Tab,
                RemoveAds = r.RemoveAds,
                BonusPercentage = r.BonusPercentage,
                BonusSku = r.BonusSku
            };
        }

        public static IEnumerable<StoreProduct> GetAll()
        {
            // Rows come back in whatever order the table yields. Sequence is copied but not sorted
            // on here.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.StoreProduct>().ToList().Select(Map);
        }
    }
}
