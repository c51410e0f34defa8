/*
 * Converts UserTraderInvestment objects to and from DB.UserTraderInvestment rows and wraps
 * load-all, insert and save. Unlike the other mappings here, the two directions are not symmetric:
 * ToRow writes Paused, while Map leaves it as a newly constructed UserTraderInvestment has it.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserTraderInvestmentDao
    {
        /// <summary>
        /// So a row saved with Paused true loads with Paused at the new object's value, and the
        /// next Save writes that value over the stored true.
        /// </summary>
        private static UserTraderInvestment Map(DB.UserTraderInvestment r)
        {
            return new UserTraderInvestment
            {
                UserTraderInvestmentId = r.UserTraderInvestmentId,
                TraderInvestmentId = r.TraderInvestmentId,
                Spot = r.Spot,
                LotCount = r.LotCount,
                TraderInvestmentConfigId = r.TraderInvestmentConfigId,
                BuyPrice = r.BuyPrice,
                TargetPrice = r.TargetPrice,
                TargetPercentage = r.TargetPercentage,
                WorldMapId = r.WorldMapId,
                ActionType = r.ActionType,
                RemainTime = r.RemainTime,
                InvestmentType = r.InvestmentType,
                Debit = r.Debit,
                LastUpdateTime = r.LastUpdateTime,
                SellPrice = r.SellPrice,
                SellPercentage = r.SellPercentage
                // Paused is not read back: it holds only while its panel is open, and none is at load.
            };
        }

        /// <summary>
        /// Copies all sixteen fields that Map reads, plus Paused. BuyPrice, TargetPrice, SellPrice
        /// and their percentages pass through as stored values; none is recomputed from the others.
        /// </summary>
        private static DB.UserTraderInvestment ToRow(UserTraderInvestment x)
        {
            return new DB.UserTraderInvestment
            {
                UserTraderInvestmentId = x.UserTraderInvestmentId,
                TraderInvestmentId = x.TraderInvestmentId,
                Spot = x.Spot,
                LotCount = x.LotCount,
                TraderInvestmentConfigId = x.TraderInvestmentConfigId,
                BuyPrice = x.BuyPrice,
                TargetPrice = x.TargetPrice,
                TargetPercentage = x.TargetPercentage,
                WorldMapId = x.WorldMapId,
                ActionType = x.ActionType,
                RemainTime = x.RemainTime,
                InvestmentType = x.InvestmentType,
                Debit = x.Debit,
                LastUpdateTime = x.LastUpdateTime,
                SellPrice = x.SellPrice,
                SellPercentage = x.SellPercentage,
                Paused = x.Paused
            };
        }

        public static IEnumerable<UserTraderInvestment> GetAll()
        {
            // Reads the table at call time and maps lazily, so each pass yields new objects, none
            // with Paused taken from the database.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserTraderInvestment>().ToList().Select(Map);
        }

        public static void Create(UserTraderInvestment x)
        {
            DB.UserTraderInvestment row = ToRow(x);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(row);
            // Copies back the key found on the inserted row, so later Saves on x reach it.
            x.UserTraderInvestmentId = row.UserTraderInvestmentId;
        }

        public static void Save(this UserTraderInvestment x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
