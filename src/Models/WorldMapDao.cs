/*
 * Loads world map definitions from DB.WorldMap rows into WorldMap objects. It only reads, with no
 * ToRow, Create or Save, so this class never writes back changes made to the returned objects.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class WorldMapDao
    {
        /// <summary>
        /// Copies seventeen fields, among them the unlock rules, the investment caps and
        /// InitialTraderId, with no change or defaults.
        /// </summary>
        private static WorldMap Map(DB.WorldMap r)
        {
            return new WorldMap
            {
                WorldMapId = r.WorldMapId,
                Sequence = r.Sequence,
                Location = r.Location,
                UnlockByWorldMapIdCurrency = r.UnlockByWorldMapIdCurrency,
                UnlockCurrency = r.UnlockCurrency,
                UnlockRequirement = r.UnlockRequirement,
                UnlockAmount = r.UnlockAmount,
                GainKeyTarget = r.GainKeyTarget,
                IconName = r.IconName,
                Difficulty = r.Difficulty,
                MinGemInvestmentCap = r.MinGemInvestmentCap,
                MaxGemInvestmentCap = r.MaxGemInvestmentCap,
                MinTraderInvestmentCap = r.MinTraderInvestmentCap,
                MaxTraderInvestmentCap = r.MaxTraderInvestmentCap,
                InitialTraderId = r.InitialTraderId,
                Default = r.Default,
                IsHidden = r.IsHidden
            };
        }

        public static IEnumerable<WorldMap> GetAll()
        {
            // Not ordered: rows come in whatever order the table yields them, and Sequence is
            // copied, not used for sorting.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.WorldMap>().ToList().Select(Map);
        }
    }
}
