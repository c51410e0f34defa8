/*
 * Loads every trader definition row into a Trader object. Stats, earn rates, reward and learning
 * multipliers, movement values and the unlock map id are copied one to one, and nothing is written
 * back.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class TraderDao
    {
        private static Trader Map(DB.Trader r)
        {
            // Maps twenty-three columns. A property added to Trader but not here stays at its
            // default on every loaded trader, and no error reports it.
            return new Trader
            {
                TraderId = r.TraderId,
                TraderType = r.TraderType,
                TraderGrade = r.TraderGrade,
                TraderRank = r.TraderRank,
                Platform = r.Platform,
                Body = r.Body,
                MaxLevel = r.MaxLevel,
                BaseAccuracy = r.BaseAccuracy,
                BaseEarnCoin = r.BaseEarnCoin,
                EarnCoinPeriod = r.EarnCoinPeriod,
                EarnLearningPeriod = r.EarnLearningPeriod,
                FrenzyCoinPerSecond = r.FrenzyCoinPerSecond,
                GetchaChance = r.GetchaChance,
                TradeSuccessRewardChance = r.TradeSuccessRewardChance,
                TradeSuccessRewardCurrencyType = r.TradeSuccessRewardCurrencyType,
                TradeSuccessRewardCurrencyAmount = r.TradeSuccessRewardCurrencyAmount,
                TradeSuccessLearningMultiplier = r.TradeSuccessLearningMultiplier,
                TradeFailLearningMultiplier = r.TradeFailLearningMultiplier,
                TradeFailDisablePeriod = r.TradeFailDisablePeriod,
                MovementSpeed = r.MovementSpeed,
                Teleport = r.Teleport,
                RecommendGem = r.RecommendGem,
                UnlockWorldMapId = r.UnlockWorldMapId
            };
        }

        public static IEnumerable<Trader> GetAll()
        {
            // ToList materializes the whole table before mapping, so the query has finished before
            // the caller enumerates anything.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.Trader>().ToList().Select(Map);
        }
    }
}
