/*
 * Converts UserStoreProductBundle objects to and from DB.UserStoreProductBundle rows and wraps the
 * three table calls used for them: load all, insert and save. Map and ToRow copy the same five
 * fields (the id, StoreProductId, RemainTime, Purchased and LastUpdateTime) unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserStoreProductBundleDao
    {
        private static UserStoreProductBundle Map(DB.UserStoreProductBundle r)
        {
            return new UserStoreProductBundle
            {
                UserStoreProductBundleId = r.UserStoreProductBundleId,
                StoreProductId = r.StoreProductId,
                RemainTime = r.RemainTime,
                Purchased = r.Purchased,
                LastUpdateTime = r.LastUpdateTime
            };
        }

        private static DB.UserStoreProductBundle ToRow(UserStoreProductBundle x)
        {
            return new DB.UserStoreProductBundle
            {
                UserStoreProductBundleId = x.UserStoreProductBundleId,
                StoreProductId = x.StoreProductId,
                RemainTime = x.RemainTime,
                Purchased = x.Purchased,
                LastUpdateTime = x.LastUpdateTime
            };
        }

        public static IEnumerable<UserStoreProductBundle> GetAll()
        {
            // The rows are read when GetAll is called; Map runs again on every pass over the
            // result, giving new objects each time.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserStoreProductBundle>().ToList().Select(Map);
        }

        public static void Create(UserStoreProductBundle x)
        {
            DB.UserStoreProductBundle row = ToRow(x);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(row);
            // Copies the key found on the inserted row back to x, so later Saves on x reach that
            // row.
            x.UserStoreProductBundleId = row.UserStoreProductBundleId;
        }

        public static void Save(this UserStoreProductBundle x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
