/*
 * Turns the stored recommendation settings into Business IndexRecommendationConfig objects, one
 * per DB.IndexRecommendationConfig row. GetAll reads the complete table, and Map copies every
 * value, including IndexCompanyId, the target price settings, AppearChance, and the three bonus
 * amounts with their BonusCurrencyType.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class IndexRecommendationConfigDao
    {
        private static IndexRecommendationConfig Map(DB.IndexRecommendationConfig r)
        {
            // IndexCompanyId is copied as a plain value. Map does not look up or check a matching
            // IndexCompany.
            return new IndexRecommendationConfig
            {
                IndexRecommendationConfigId = r.IndexRecommendationConfigId,
                IndexCompanyId = r.IndexCompanyId,
                IndexTradingPrice = r.IndexTradingPrice,
                TargetIndexPrice = r.TargetIndexPrice,
                TargetPriceRefreshCount = r.TargetPriceRefreshCount,
                AppearChance = r.AppearChance,
                WinBonus = r.WinBonus,
                HighBonus = r.HighBonus,
                LowBonus = r.LowBonus,
                BonusCurrencyType = r.BonusCurrencyType
            };
        }

        public static IEnumerable<IndexRecommendationConfig> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.IndexRecommendationConfig>().ToList().Select(Map);
        }
    }
}
