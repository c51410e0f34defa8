/*
 * Converts UserPolice objects to and from DB.UserPolice rows, and reads, inserts and saves them
 * through the shared static connection. Map and ToRow copy the same sixteen fields, including the
 * two text fields PoliceIntroText and TraderAccuseText. Create writes nothing back to the object
 * after inserting.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserPoliceDao
    {
        /// <summary>
        /// Copies each column as stored. Counts, Accuracy, AccusePeriod and BribeCoin are not
        /// checked or converted, and the text fields are taken as the row holds them.
        /// </summary>
        private static UserPolice Map(DB.UserPolice r)
        {
            return new UserPolice
            {
                UserPoliceId = r.UserPoliceId,
                EarnCount = r.EarnCount,
                RejectCount = r.RejectCount,
                RequireActiveCount = r.RequireActiveCount,
                RequireLeaveCount = r.RequireLeaveCount,
                TraderInvestmentId = r.TraderInvestmentId,
                TraderId = r.TraderId,
                PoliceIntroText = r.PoliceIntroText,
                TraderAccuseText = r.TraderAccuseText,
                Accuracy = r.Accuracy,
                AccusePeriod = r.AccusePeriod,
                BribeCoin = r.BribeCoin,
                ActionType = r.ActionType,
                ActionRemainTime = r.ActionRemainTime,
                AdsWatched = r.AdsWatched,
                LastUpdateTime = r.LastUpdateTime
            };
        }

        /// <summary>
        /// Mirror of Map. Adding a field to one method and not the other drops it in one direction.
        /// A null x throws NullReferenceException.
        /// </summary>
        private static DB.UserPolice ToRow(UserPolice x)
        {
            return new DB.UserPolice
            {
                UserPoliceId = x.UserPoliceId,
                EarnCount = x.EarnCount,
                RejectCount = x.RejectCount,
                RequireActiveCount = x.RequireActiveCount,
                RequireLeaveCount = x.RequireLeaveCount,
                TraderInvestmentId = x.TraderInvestmentId,
                TraderId = x.TraderId,
                PoliceIntroText = x.PoliceIntroText,
                TraderAccuseText = x.TraderAccuseText,
                Accuracy = x.Accuracy,
                AccusePeriod = x.AccusePeriod,
                BribeCoin = x.BribeCoin,
                ActionType = x.ActionType,
                ActionRemainTime = x.ActionRemainTime,
                AdsWatched = x.AdsWatched,
                LastUpdateTime = x.LastUpdateTime
            };
        }

        /// <summary>
        /// Loads the full table with ToList before mapping; each enumeration of the result runs Map
        /// again and yields new objects.
        /// </summary>
        public static IEnumerable<UserPolice> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserPolice>().ToList().Select(Map);
        }

        /// <summary>
        /// UserPoliceId is not read back from the row, so x keeps whatever id it held before the
        /// insert.
        /// </summary>
        public static void Create(UserPolice x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(ToRow(x));
        }

        /// <summary>
        /// Saves a newly built row and leaves x unchanged.
        /// </summary>
        public static void Save(this UserPolice x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
