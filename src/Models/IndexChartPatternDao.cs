/*
 * Provides all index chart pattern definitions as Business IndexChartPattern objects. GetAll reads
 * the whole DB.IndexChartPattern table, and Map copies the pattern identity, price and chance
 * fields row by row.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class IndexChartPatternDao
    {
        /// <summary>
        /// PriceFlatChance, PriceRiseChance, ChangePriceUnit and MaxUnitChange are copied as
        /// stored. Map neither normalises the chances nor checks them against each other.
        /// </summary>
        private static IndexChartPattern Map(DB.IndexChartPattern r)
        {
            return new IndexChartPattern
            {
                PatternId = r.PatternId,
                PatternType = r.PatternType,
                IndexPrice = r.IndexPrice,
                PatternCount = r.PatternCount,
                PriceFlatChance = r.PriceFlatChance,
                PriceRiseChance = r.PriceRiseChance,
                ChangePriceUnit = r.ChangePriceUnit,
                MaxUnitChange = r.MaxUnitChange
            };
        }

        public static IEnumerable<IndexChartPattern> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.IndexChartPattern>().ToList().Select(Map);
        }
    }
}
