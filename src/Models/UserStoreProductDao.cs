/*
 * Maps UserStoreProduct objects to DB.UserStoreProduct rows and back, copying the id,
 * StoreProductId, RemainCooldownTime and LastUpdateTime one to one, and exposes load-all, insert
 * and save on that table.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserStoreProductDao
    {
        private static UserStoreProduct Map(DB.UserStoreProduct r)
        {
            return new UserStoreProduct
            {
                UserStoreProductId = r.UserStoreProductId,
                StoreProductId = r.StoreProductId,
                RemainCooldownTime = r.RemainCooldownTime,
                LastUpdateTime = r.LastUpdateTime
            };
        }

        private static DB.UserStoreProduct ToRow(UserStoreProduct x)
        {
            return new DB.UserStoreProduct
            {
                UserStoreProductId = x.UserStoreProductId,
                StoreProductId = x.StoreProductId,
                RemainCooldownTime = x.RemainCooldownTime,
                LastUpdateTime = x.LastUpdateTime
            };
        }

        public static IEnumerable<UserStoreProduct> GetAll()
        {
            // ToList fixes the rows at call time; the Select is lazy, so iterating twice builds
            // two separate sets of objects.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserStoreProduct>().ToList().Select(Map);
        }

        public static void Create(UserStoreProduct x)
        {
            DB.UserStoreProduct row = ToRow(x);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(row);
            // x learns its key only here, from the row handed to Insert; skipping this leaves Save
            // working with the old id.
            x.UserStoreProductId = row.UserStoreProductId;
        }

        public static void Save(this UserStoreProduct x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
