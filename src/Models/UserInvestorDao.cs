/*
 * Copies UserInvestor objects to and from DB.UserInvestor rows, the same fifteen fields in both
 * directions, and reads, inserts and saves them through the shared static connection. GetAll maps
 * each stored row, while Create and Save first build a fresh row from the object. No key is copied
 * back after an insert.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserInvestorDao
    {
        /// <summary>
        /// Straight field copy with no conversion, so LocationPath and the time and amount fields
        /// reach the object exactly as stored.
        /// </summary>
        private static UserInvestor Map(DB.UserInvestor r)
        {
            return new UserInvestor
            {
                InvestorId = r.InvestorId,
                Unlocked = r.Unlocked,
                TapSeqId = r.TapSeqId,
                Amount = r.Amount,
                RequireAmount = r.RequireAmount,
                ActionType = r.ActionType,
                ActionRemainTime = r.ActionRemainTime,
                NeedReset = r.NeedReset,
                TargetWorldMapId = r.TargetWorldMapId,
                OrgCoolDownTime = r.OrgCoolDownTime,
                LocationPath = r.LocationPath,
                LastUpdateTime = r.LastUpdateTime,
                TotalInvestTime = r.TotalInvestTime,
                InvestRemainTime = r.InvestRemainTime,
                UsedSkill = r.UsedSkill
            };
        }

        /// <summary>
        /// Mirror of Map. A field added to UserInvestor is lost on every write unless it is also
        /// copied here. A null x throws NullReferenceException.
        /// </summary>
        private static DB.UserInvestor ToRow(UserInvestor x)
        {
            return new DB.UserInvestor
            {
                InvestorId = x.InvestorId,
                Unlocked = x.Unlocked,
                TapSeqId = x.TapSeqId,
                Amount = x.Amount,
                RequireAmount = x.RequireAmount,
                ActionType = x.ActionType,
                ActionRemainTime = x.ActionRemainTime,
                NeedReset = x.NeedReset,
                TargetWorldMapId = x.TargetWorldMapId,
                OrgCoolDownTime = x.OrgCoolDownTime,
                LocationPath = x.LocationPath,
                LastUpdateTime = x.LastUpdateTime,
                TotalInvestTime = x.TotalInvestTime,
                InvestRemainTime = x.InvestRemainTime,
                UsedSkill = x.UsedSkill
            };
        }

        /// <summary>
        /// ToList loads the whole table once; the deferred Select maps again, into new objects, on
        /// each enumeration.
        /// </summary>
        public static IEnumerable<UserInvestor> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserInvestor>().ToList().Select(Map);
        }

        /// <summary>
        /// x is not updated after the insert, so its InvestorId stays whatever the caller set.
        /// </summary>
        public static void Create(UserInvestor x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(ToRow(x));
        }

        /// <summary>
        /// Hands a freshly built row to the library's Save; x is not modified.
        /// </summary>
        public static void Save(this UserInvestor x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
