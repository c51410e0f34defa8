/*
 * Reads and writes user decoration trader state: an action type with its remaining time, a
 * discount and an update time for a DecorationId. GetAll loads records, Create inserts one, and
 * Save writes one through a new row. Map and ToRow differ in one field, Paused.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserDecorationTraderDao
    {
        private static UserDecorationTrader Map(DB.UserDecorationTrader r)
        {
            return new UserDecorationTrader
            {
                UserDecorationTraderId = r.UserDecorationTraderId,
                DecorationId = r.DecorationId,
                ActionType = r.ActionType,
                ActionRemainTime = r.ActionRemainTime,
                Discount = r.Discount,
                LastUpdateTime = r.LastUpdateTime
                // Paused is not read back: it holds only while its panel is open, and none is at load.
            };
        }

        private static DB.UserDecorationTrader ToRow(UserDecorationTrader x)
        {
            // Unlike Map, this writes Paused, so a saved value reaches the table, but a record
            // loaded by GetAll carries the business type's default for it.
            return new DB.UserDecorationTrader
            {
                UserDecorationTraderId = x.UserDecorationTraderId,
                DecorationId = x.DecorationId,
                ActionType = x.ActionType,
                ActionRemainTime = x.ActionRemainTime,
                Discount = x.Discount,
                LastUpdateTime = x.LastUpdateTime,
                Paused = x.Paused
            };
        }

        public static IEnumerable<UserDecorationTrader> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserDecorationTrader>().ToList().Select(Map);
        }

        public static void Create(UserDecorationTrader x)
        {
            // The inserted row is not kept, so no id from the insert is copied back to x, and
            // UserDecorationTraderId stays as the caller set it.
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(ToRow(x));
        }

        public static void Save(this UserDecorationTrader x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
