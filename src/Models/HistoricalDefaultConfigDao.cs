/*
 * Loads every DB.HistoricalDefaultConfig row and maps it to a Business HistoricalDefaultConfig,
 * copying HistoricalDefaultRate and DefaultRate unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class HistoricalDefaultConfigDao
    {
        private static HistoricalDefaultConfig Map(DB.HistoricalDefaultConfig r)
        {
            return new HistoricalDefaultConfig
            {
                HistoricalDefaultRate = r.HistoricalDefaultRate,
                DefaultRate = r.DefaultRate
            };
        }

        public static IEnumerable<HistoricalDefaultConfig> GetAll()
        {
            // The table is read in full when GetAll is called, and each enumeration of the result
            // then builds new objects.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.HistoricalDefaultConfig>().ToList().Select(Map);
        }
    }
}
