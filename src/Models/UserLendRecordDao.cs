/*
 * Converts UserLendRecord objects to and from DB.UserLendRecord rows and reads, inserts and saves
 * them through the shared static connection. Map and ToRow copy the same seventeen fields. The
 * only identifier among them is LenderId, and Create writes nothing back to the object after
 * inserting.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserLendRecordDao
    {
        /// <summary>
        /// Copies each column as stored. Amounts, rates and times such as NextCollectTime and
        /// LastUpdate reach the object unconverted, so any unit is whatever the row holds.
        /// </summary>
        private static UserLendRecord Map(DB.UserLendRecord r)
        {
            return new UserLendRecord
            {
                LenderClassType = r.LenderClassType,
                CoolDown = r.CoolDown,
                CollectAmount = r.CollectAmount,
                CollectedAmount = r.CollectedAmount,
                NextCollectTime = r.NextCollectTime,
                LenderId = r.LenderId,
                TargetInterest = r.TargetInterest,
                LastUpdate = r.LastUpdate,
                LendAmount = r.LendAmount,
                LendCurrency = r.LendCurrency,
                PeriodCount = r.PeriodCount,
                InterestReturnPeriod = r.InterestReturnPeriod,
                DefaultRate = r.DefaultRate,
                ResultFail = r.ResultFail,
                ReturnPeriodReduceRate = r.ReturnPeriodReduceRate,
                ExtraInterestRate = r.ExtraInterestRate,
                State = r.State
            };
        }

        /// <summary>
        /// Mirror of Map. Adding a field to one method and not the other loses it in one direction.
        /// A null x throws NullReferenceException.
        /// </summary>
        private static DB.UserLendRecord ToRow(UserLendRecord x)
        {
            return new DB.UserLendRecord
            {
                LenderClassType = x.LenderClassType,
                CoolDown = x.CoolDown,
                CollectAmount = x.CollectAmount,
                CollectedAmount = x.CollectedAmount,
                NextCollectTime = x.NextCollectTime,
                LenderId = x.LenderId,
                TargetInterest = x.TargetInterest,
                LastUpdate = x.LastUpdate,
                LendAmount = x.LendAmount,
                LendCurrency = x.LendCurrency,
                PeriodCount = x.PeriodCount,
                InterestReturnPeriod = x.InterestReturnPeriod,
                DefaultRate = x.DefaultRate,
                ResultFail = x.ResultFail,
                ReturnPeriodReduceRate = x.ReturnPeriodReduceRate,
                ExtraInterestRate = x.ExtraInterestRate,
                State = x.State
            };
        }

        /// <summary>
        /// ToList loads the full table before mapping. The returned sequence is deferred, so each
        /// enumeration builds new UserLendRecord objects from that list.
        /// </summary>
        public static IEnumerable<UserLendRecord> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserLendRecord>().ToList().Select(Map);
        }

        /// <summary>
        /// x is not touched by the insert, so its fields, LenderId included, stay as the caller set
        /// them.
        /// </summary>
        public static void Create(UserLendRecord x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(ToRow(x));
        }

        /// <summary>
        /// Saves a new row built from x, leaving x as it was.
        /// </summary>
        public static void Save(this UserLendRecord x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
