/*
 * Loads the trader config rows into TraderConfig objects holding counts, recommend times,
 * cooldowns and frenzy chances. The class only reads.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class TraderConfigDao
    {
        private static TraderConfig Map(DB.TraderConfig r)
        {
            // No value is scaled or checked, so chance and time columns reach callers in the units
            // the table stores.
            return new TraderConfig
            {
                TraderConfigId = r.TraderConfigId,
                ActiveTraderCount = r.ActiveTraderCount,
                NextBuyRecommendTime = r.NextBuyRecommendTime,
                NextSellRecommendTime = r.NextSellRecommendTime,
                TraderSleepCooldownTime = r.TraderSleepCooldownTime,
                PremiumFrenzyChance = r.PremiumFrenzyChance,
                NormalFrenzyChance = r.NormalFrenzyChance,
                InvestorTapEventAdd = r.InvestorTapEventAdd,
                MarginalTradeCoolDownTime = r.MarginalTradeCoolDownTime
            };
        }

        public static IEnumerable<TraderConfig> GetAll()
        {
            // Returns every row. If the table holds one config, callers pick it from the sequence
            // themselves.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.TraderConfig>().ToList().Select(Map);
        }
    }
}
