/*
 * Loads every DB.InterestDefaultConfig row as a Business InterestDefaultConfig. Each one carries a
 * LenderClassType and LendPeriod with their InterestRate and default-rate range.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class InterestDefaultConfigDao
    {
        private static InterestDefaultConfig Map(DB.InterestDefaultConfig r)
        {
            // MinDefaultRate and MaxDefaultRate are copied as stored, with no ordering or bounds
            // checks.
            return new InterestDefaultConfig
            {
                LenderClassType = r.LenderClassType,
                LendPeriod = r.LendPeriod,
                InterestRate = r.InterestRate,
                MinDefaultRate = r.MinDefaultRate,
                MaxDefaultRate = r.MaxDefaultRate
            };
        }

        public static IEnumerable<InterestDefaultConfig> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.InterestDefaultConfig>().ToList().Select(Map);
        }
    }
}
