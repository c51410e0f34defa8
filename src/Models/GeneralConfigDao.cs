/*
 * Produces the general tuning values as Business GeneralConfig objects. GetAll loads the
 * DB.GeneralConfig table through the static Connection and passes each row to Map, which copies
 * every field unchanged. Callers receive all rows. Nothing here picks a single row or caches the
 * result, so each call queries the table again.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class GeneralConfigDao
    {
        /// <summary>
        /// No value is scaled, converted or validated. Each Min/Max pair (GemTapCount,
        /// LearningTapCount, TokenTapCount, EventGachaUnique, DefaultRate) therefore arrives
        /// exactly as stored, even if the two values are reversed.
        /// </summary>
        private static GeneralConfig Map(DB.GeneralConfig r)
        {
            // When a column is added to DB.GeneralConfig, add its assignment here as well. A
            // property left out of this initializer keeps whatever the Business type's constructor
            // or initializer gives it, and the compiler gives no warning.
            return new GeneralConfig
            {
                ActualBuffer = r.ActualBuffer,
                AdsGemCooldownTime = r.AdsGemCooldownTime,
                BaseTraderGemTradeChance = r.BaseTraderGemTradeChance,
                CoinGetchaDuplicateLearning = r.CoinGetchaDuplicateLearning,
                DecorationTraderCooldownTime = r.DecorationTraderCooldownTime,
                DecorationTraderMaxCoinMultiplier = r.DecorationTraderMaxCoinMultiplier,
                DecorationTraderPeriod = r.DecorationTraderPeriod,
                DistinctTraderCount = r.DistinctTraderCount,
                EventGachaUniqueMin = r.EventGachaUniqueMin,
                EventGachaUniqueMax = r.EventGachaUniqueMax,
                EventStartGachaRequirement = r.EventStartGachaRequirement,
                FirstStarterBundle = r.FirstStarterBundle,
                FiveStarGemGachaDuplicateToken = r.FiveStarGemGachaDuplicateToken,
                FourStarGemGachaDuplicateToken = r.FourStarGemGachaDuplicateToken,
                GemGetchaDuplicateLearning = r.GemGetchaDuplicateLearning,
                GemTapCountMin = r.GemTapCountMin,
                GemTapCountMax = r.GemTapCountMax,
                IndexChartRefreshInterval = r.IndexChartRefreshInterval,
                IndexTradingRefreshLearningCostPerMinute = r.IndexTradingRefreshLearningCostPerMinute,
                IndexTradingSuccessCount = r.IndexTradingSuccessCount,
                IndexTradingSuccessTokenReward = r.IndexTradingSuccessTokenReward,
                LearningTapCountMin = r.LearningTapCountMin,
                LearningTapCountMax = r.LearningTapCountMax,
                LendChartRefreshInterval = r.LendChartRefreshInterval,
                LendSuccessCount = r.LendSuccessCount,
                LendSuccessTokenReward = r.LendSuccessTokenReward,
                MailCoinCap = r.MailCoinCap,
                MailCoinMinValue = r.MailCoinMinValue,
                MailCooldownTime = r.MailCooldownTime,
                MinDefaultRate = r.MinDefaultRate,
                MaxDefaultRate = r.MaxDefaultRate,
                MaxTradeChance = r.MaxTradeChance,
                MaxTraderSpot = r.MaxTraderSpot,
                NewsCooldownTime = r.NewsCooldownTime,
                OfflineVaultCapPercentage = r.OfflineVaultCapPercentage,
                PlayerDisablePeriod = r.PlayerDisablePeriod,
                QuestRefreshTime = r.QuestRefreshTime,
                RecommendTraderCooldownTime = r.RecommendTraderCooldownTime,
                RecommendTraderPeriod = r.RecommendTraderPeriod,
                TapEventDuration = r.TapEventDuration,
                TapEventLearningMultiplier = r.TapEventLearningMultiplier,
                TokenGachaDuplicateGem = r.TokenGachaDuplicateGem,
                TokenTapCountMin = r.TokenTapCountMin,
                TokenTapCountMax = r.TokenTapCountMax
            };
        }

        public static IEnumerable<GeneralConfig> GetAll()
        {
            // ToList pulls every row into memory before any mapping happens. Select then maps
            // lazily, so each pass over the returned sequence creates new GeneralConfig objects,
            // and edits made to one pass's objects are not seen by the next.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.GeneralConfig>().ToList().Select(Map);
        }
    }
}
