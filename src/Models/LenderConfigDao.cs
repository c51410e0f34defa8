/*
 * Turns the stored lender settings into Business LenderConfig objects. GetAll reads all
 * DB.LenderConfig rows, and Map copies the class type, LendPeriod, Currency, InvestmentCap,
 * MinLendAmount, period count range, lend portion range and InterestReturnPeriod.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class LenderConfigDao
    {
        private static LenderConfig Map(DB.LenderConfig r)
        {
            // The period count and lend portion Min/Max pairs are not checked against each other
            // here.
            return new LenderConfig
            {
                LenderClassType = r.LenderClassType,
                LendPeriod = r.LendPeriod,
                Currency = r.Currency,
                InvestmentCap = r.InvestmentCap,
                MinLendAmount = r.MinLendAmount,
                MinPeriodCount = r.MinPeriodCount,
                MaxPeriodCount = r.MaxPeriodCount,
                MinLendPortion = r.MinLendPortion,
                MaxLendPortion = r.MaxLendPortion,
                InterestReturnPeriod = r.InterestReturnPeriod
            };
        }

        public static IEnumerable<LenderConfig> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.LenderConfig>().ToList().Select(Map);
        }
    }
}
