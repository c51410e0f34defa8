/*
 * Loads the investment config rows into TraderInvestmentConfig objects. Each row pairs an
 * investment type, currency type, trader rank and world map with buy and sell accuracy, price unit
 * multipliers, portion ranges and a recover gem value. The class only reads.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class TraderInvestmentConfigDao
    {
        private static TraderInvestmentConfig Map(DB.TraderInvestmentConfig r)
        {
            // The plain and marginal min and max portion pairs are copied unchecked, so callers
            // get them exactly as stored.
            return new TraderInvestmentConfig
            {
                TraderInvestmentConfigId = r.TraderInvestmentConfigId,
                InvestmentType = r.InvestmentType,
                CurrencyType = r.CurrencyType,
                TraderRank = r.TraderRank,
                BuyAccuracy = r.BuyAccuracy,
                BuyChangePriceUnitMultiplier = r.BuyChangePriceUnitMultiplier,
                SellAccuracy = r.SellAccuracy,
                SellChangePriceUnitMultiplier = r.SellChangePriceUnitMultiplier,
                InvestmentDuration = r.InvestmentDuration,
                MinPortion = r.MinPortion,
                MaxPortion = r.MaxPortion,
                MinMarginalPortion = r.MinMarginalPortion,
                MaxMarginalPortion = r.MaxMarginalPortion,
                RecoverGem = r.RecoverGem,
                WorldMapId = r.WorldMapId,
                CoinPortionBuyMultiplier = r.CoinPortionBuyMultiplier,
                CoinPortionSellMultiplier = r.CoinPortionSellMultiplier
            };
        }

        public static IEnumerable<TraderInvestmentConfig> GetAll()
        {
            // Rows for every rank and map come back at once; lookup by those fields is up to
            // callers.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.TraderInvestmentConfig>().ToList().Select(Map);
        }
    }
}
