/*
 * Converts UserRecommendTrader objects to and from DB.UserRecommendTrader rows, and reads, inserts
 * and saves them through the shared static connection. ToRow copies six fields, but Map copies
 * only five and leaves Paused out. A save followed by a load therefore does not restore Paused.
 * Create writes nothing back to the object.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserRecommendTraderDao
    {
        /// <summary>
        /// Copies the stored id, trader, action and time fields one to one.
        /// </summary>
        private static UserRecommendTrader Map(DB.UserRecommendTrader r)
        {
            return new UserRecommendTrader
            {
                UserRecommendTraderId = r.UserRecommendTraderId,
                TraderId = r.TraderId,
                ActionType = r.ActionType,
                ActionRemainTime = r.ActionRemainTime,
                LastUpdateTime = r.LastUpdateTime
                // Paused is not read back: it holds only while its panel is open, and none is at load.
            };
        }

        /// <summary>
        /// Writes Paused along with the five fields Map reads. After a reload, an object's Paused
        /// holds whatever value a new UserRecommendTrader starts with, not the stored one.
        /// </summary>
        private static DB.UserRecommendTrader ToRow(UserRecommendTrader x)
        {
            return new DB.UserRecommendTrader
            {
                UserRecommendTraderId = x.UserRecommendTraderId,
                TraderId = x.TraderId,
                ActionType = x.ActionType,
                ActionRemainTime = x.ActionRemainTime,
                LastUpdateTime = x.LastUpdateTime,
                Paused = x.Paused
            };
        }

        /// <summary>
        /// ToList loads the whole table; each enumeration of the result builds new objects, all
        /// with Paused unread.
        /// </summary>
        public static IEnumerable<UserRecommendTrader> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserRecommendTrader>().ToList().Select(Map);
        }

        /// <summary>
        /// UserRecommendTraderId is not read back from the row, so x keeps the id it had before the
        /// insert.
        /// </summary>
        public static void Create(UserRecommendTrader x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(ToRow(x));
        }

        /// <summary>
        /// Saves a new row that includes the current Paused value; x is left unchanged.
        /// </summary>
        public static void Save(this UserRecommendTrader x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
