/*
 * Loads every trader upgrade row, each for a trader rank, level and world map, into TraderUpgrade
 * objects. The class only reads.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class TraderUpgradeDao
    {
        private static TraderUpgrade Map(DB.TraderUpgrade r)
        {
            // EarnCoin, Accuracy and the upgrade currency type and cost are copied as stored; no
            // value is computed from Level.
            return new TraderUpgrade
            {
                TraderUpgradeId = r.TraderUpgradeId,
                TraderRank = r.TraderRank,
                Level = r.Level,
                EarnCoin = r.EarnCoin,
                Accuracy = r.Accuracy,
                UpgradeCurrencyType = r.UpgradeCurrencyType,
                UpgradeCurrencyCost = r.UpgradeCurrencyCost,
                WorldMapId = r.WorldMapId
            };
        }

        public static IEnumerable<TraderUpgrade> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.TraderUpgrade>().ToList().Select(Map);
        }
    }
}
