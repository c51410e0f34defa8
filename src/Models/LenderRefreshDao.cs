/*
 * Loads all DB.LenderRefresh rows and maps each one to a Business LenderRefresh that pairs a
 * Popularity value with its RefreshTime, both copied unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class LenderRefreshDao
    {
        private static LenderRefresh Map(DB.LenderRefresh r)
        {
            return new LenderRefresh
            {
                Popularity = r.Popularity,
                RefreshTime = r.RefreshTime
            };
        }

        public static IEnumerable<LenderRefresh> GetAll()
        {
            // An empty table gives an empty result.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.LenderRefresh>().ToList().Select(Map);
        }
    }
}
