/*
 * Converts UserTrader objects to and from DB.UserTrader rows and wraps load-all, insert and save
 * on that table. Map and ToRow copy the same twelve fields, including the remaining-time counters
 * and both last-update times, with no scaling or defaults. Any field added must go into both to
 * survive a load and save.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserTraderDao
    {
        private static UserTrader Map(DB.UserTrader r)
        {
            return new UserTrader
            {
                UserTraderId = r.UserTraderId,
                TraderId = r.TraderId,
                Level = r.Level,
                CurrentWorldMapId = r.CurrentWorldMapId,
                EarnCoinRemainTime = r.EarnCoinRemainTime,
                EarnLearningRemainTime = r.EarnLearningRemainTime,
                ActionType = r.ActionType,
                ActionRemainTime = r.ActionRemainTime,
                IsOwned = r.IsOwned,
                IsNew = r.IsNew,
                LastUpdateTime = r.LastUpdateTime,
                LastUpdateFrenzyTime = r.LastUpdateFrenzyTime
            };
        }

        private static DB.UserTrader ToRow(UserTrader x)
        {
            return new DB.UserTrader
            {
                UserTraderId = x.UserTraderId,
                TraderId = x.TraderId,
                Level = x.Level,
                CurrentWorldMapId = x.CurrentWorldMapId,
                EarnCoinRemainTime = x.EarnCoinRemainTime,
                EarnLearningRemainTime = x.EarnLearningRemainTime,
                ActionType = x.ActionType,
                ActionRemainTime = x.ActionRemainTime,
                IsOwned = x.IsOwned,
                IsNew = x.IsNew,
                LastUpdateTime = x.LastUpdateTime,
                LastUpdateFrenzyTime = x.LastUpdateFrenzyTime
            };
        }

        public static IEnumerable<UserTrader> GetAll()
        {
            // Reads the table once per call; each pass over the returned sequence maps the rows
            // again into new UserTrader objects.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserTrader>().ToList().Select(Map);
        }

        public static void Create(UserTrader x)
        {
            DB.UserTrader row = ToRow(x);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(row);
            // The key assigned on insert is on the row, so it is copied back for later Saves on x.
            x.UserTraderId = row.UserTraderId;
        }

        public static void Save(this UserTrader x)
        {
            // Writes a new row built from x's current values; x is not tied to any row object
            // between calls.
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
