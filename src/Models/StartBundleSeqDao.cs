/*
 * Loads every start bundle sequence row into a StartBundleSeq object. The class only reads.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class StartBundleSeqDao
    {
        private static StartBundleSeq Map(DB.StartBundleSeq r)
        {
            // Copies the product id, both next ids and both type values unchanged. No link between
            // the ids is checked here.
            return new StartBundleSeq
            {
                StoreProductId = r.StoreProductId,
                NextBuyId = r.NextBuyId,
                NextNotBuyId = r.NextNotBuyId,
                BoughtType = r.BoughtType,
                NotBoughtType = r.NotBoughtType
            };
        }

        public static IEnumerable<StartBundleSeq> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.StartBundleSeq>().ToList().Select(Map);
        }
    }
}
