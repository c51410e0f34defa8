/*
 * Provides the lending chart pattern definitions as Business LendChartPattern objects. It loads
 * the whole DB.LendChartPattern table and copies each row's pattern, price and chance fields one
 * to one.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class LendChartPatternDao
    {
        /// <summary>
        /// The field set matches the IndexChartPattern mapping, but the source and target types
        /// differ, so each mapping must be kept in step with its own table.
        /// </summary>
        private static LendChartPattern Map(DB.LendChartPattern r)
        {
            return new LendChartPattern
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

        public static IEnumerable<LendChartPattern> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.LendChartPattern>().ToList().Select(Map);
        }
    }
}
