/*
 * Loads every trader getcha config row, with its coin count, coin value and WorldMapId, into a
 * TraderGetchaConfig. Nothing is written.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class TraderGetchaConfigDao
    {
        private static TraderGetchaConfig Map(DB.TraderGetchaConfig r)
        {
            return new TraderGetchaConfig
            {
                TraderGetchaConfigId = r.TraderGetchaConfigId,
                CoinGetchaCount = r.CoinGetchaCount,
                TraderGetchaCoin = r.TraderGetchaCoin,
                WorldMapId = r.WorldMapId
            };
        }

        public static IEnumerable<TraderGetchaConfig> GetAll()
        {
            // Rows for all world maps come back together; filtering by WorldMapId is left to
            // callers.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.TraderGetchaConfig>().ToList().Select(Map);
        }
    }
}
