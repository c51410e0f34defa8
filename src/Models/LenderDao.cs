/*
 * Reads every lender entry from DB.Lender and maps it to a Business Lender holding its id, name,
 * LenderClassType, LendPeriod and DisplayChance.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class LenderDao
    {
        private static Lender Map(DB.Lender r)
        {
            return new Lender
            {
                LenderId = r.LenderId,
                LenderName = r.LenderName,
                LenderClassType = r.LenderClassType,
                LendPeriod = r.LendPeriod,
                DisplayChance = r.DisplayChance
            };
        }

        public static IEnumerable<Lender> GetAll()
        {
            // Each call queries the table again, because nothing is cached here.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.Lender>().ToList().Select(Map);
        }
    }
}
