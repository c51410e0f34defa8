/*
 * Provides every mail definition as a Business Mail. It reads the full DB.Mail table and copies
 * each row's MailId, MailType, Amount, Duration, Chance, Unique and WatchAds values.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class MailDao
    {
        private static Mail Map(DB.Mail r)
        {
            return new Mail
            {
                MailId = r.MailId,
                MailType = r.MailType,
                Amount = r.Amount,
                Duration = r.Duration,
                Chance = r.Chance,
                Unique = r.Unique,
                WatchAds = r.WatchAds
            };
        }

        public static IEnumerable<Mail> GetAll()
        {
            // Rows are loaded here, and Map runs only as the result is enumerated.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.Mail>().ToList().Select(Map);
        }
    }
}
