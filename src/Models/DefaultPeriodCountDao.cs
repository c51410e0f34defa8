/*
 * Loads all DB.DefaultPeriodCount rows through the static Connection and maps each one to a
 * Business DefaultPeriodCount, copying its TotalPaymentCount and PaymentCount unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class DefaultPeriodCountDao
    {
        private static DefaultPeriodCount Map(DB.DefaultPeriodCount r)
        {
            return new DefaultPeriodCount
            {
                TotalPaymentCount = r.TotalPaymentCount,
                PaymentCount = r.PaymentCount
            };
        }

        public static IEnumerable<DefaultPeriodCount> GetAll()
        {
            // An empty table yields an empty sequence, not null.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.DefaultPeriodCount>().ToList().Select(Map);
        }
    }
}
