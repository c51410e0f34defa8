/*
 * Supplies the starting-state values as Business InitialConfig objects. It loads all
 * DB.InitialConfig rows through the static Connection and copies each field, such as the initial
 * coin, gem and learning amounts and the WorldMapId.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class InitialConfigDao
    {
        private static InitialConfig Map(DB.InitialConfig r)
        {
            return new InitialConfig
            {
                FirstGetchaTraderId = r.FirstGetchaTraderId,
                InitialCoin = r.InitialCoin,
                InitialGem = r.InitialGem,
                InitialLearning = r.InitialLearning,
                InitialTapEventRequireAmount = r.InitialTapEventRequireAmount,
                InitialTraderInvestmentProfitCount = r.InitialTraderInvestmentProfitCount,
                WorldMapId = r.WorldMapId
            };
        }

        public static IEnumerable<InitialConfig> GetAll()
        {
            // Every row is returned, and choosing which one applies is left to the caller.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.InitialConfig>().ToList().Select(Map);
        }
    }
}
