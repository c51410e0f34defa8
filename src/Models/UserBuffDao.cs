/*
 * Reads and writes the user's buffs, each with a remaining time, an amount, a world map and update
 * timestamps. GetAll loads them, and Create inserts a new one and copies back its UserBuffId. Save
 * writes a buff by building a new row from it.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserBuffDao
    {
        private static UserBuff Map(DB.UserBuff r)
        {
            return new UserBuff
            {
                UserBuffId = r.UserBuffId,
                BuffType = r.BuffType,
                RemainTime = r.RemainTime,
                Amount = r.Amount,
                WorldMapId = r.WorldMapId,
                LastUpdateTime = r.LastUpdateTime,
                LastCoinHoldTime = r.LastCoinHoldTime
            };
        }

        private static DB.UserBuff ToRow(UserBuff x)
        {
            // Field-for-field inverse of Map. RemainTime and both timestamps go out exactly as the
            // caller left them, with no time arithmetic here.
            return new DB.UserBuff
            {
                UserBuffId = x.UserBuffId,
                BuffType = x.BuffType,
                RemainTime = x.RemainTime,
                Amount = x.Amount,
                WorldMapId = x.WorldMapId,
                LastUpdateTime = x.LastUpdateTime,
                LastCoinHoldTime = x.LastCoinHoldTime
            };
        }

        public static IEnumerable<UserBuff> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserBuff>().ToList().Select(Map);
        }

        public static void Create(UserBuff x)
        {
            DB.UserBuff row = ToRow(x);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(row);
            // The row handed to Insert is the one read back, so the id Insert leaves in that row
            // is the one copied into x.
            x.UserBuffId = row.UserBuffId;
        }

        public static void Save(this UserBuff x)
        {
            // As an extension method, this lets callers write buff.Save(). The buff itself is not
            // modified.
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
