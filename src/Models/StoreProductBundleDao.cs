/*
 * Reads all store product bundle rows into StoreProductBundle objects. Each row carries a
 * StoreProductId, so callers can group bundles per product.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class StoreProductBundleDao
    {
        private static StoreProductBundle Map(DB.StoreProductBundle r)
        {
            return new StoreProductBundle
            {
                StoreProductBundleId = r.StoreProductBundleId,
                StoreProductId = r.StoreProductId,
                CurrencyType = r.CurrencyType,
                Amount = r.Amount,
                TraderId = r.TraderId,
                DecorationId = r.DecorationId
            };
        }

        public static IEnumerable<StoreProductBundle> GetAll()
        {
            // Reads the table in full on every call with no caching, so repeated calls query it
            // again.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.StoreProductBundle>().ToList().Select(Map);
        }
    }
}
