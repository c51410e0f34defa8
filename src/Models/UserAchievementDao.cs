/*
 * Reads, inserts and saves user achievement progress. GetAll maps stored rows to business objects,
 * and Create inserts a new row and copies its id back. Save writes an existing object through a
 * freshly built row.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserAchievementDao
    {
        private static UserAchievement Map(DB.UserAchievement r)
        {
            return new UserAchievement
            {
                UserAchievementId = r.UserAchievementId,
                AchievementType = r.AchievementType,
                Rating = r.Rating,
                Amount = r.Amount
            };
        }

        /// <summary>
        /// Mirror of Map. Both must list the same fields, or a value set in game is lost on the
        /// next save and reload.
        /// </summary>
        private static DB.UserAchievement ToRow(UserAchievement x)
        {
            return new DB.UserAchievement
            {
                UserAchievementId = x.UserAchievementId,
                AchievementType = x.AchievementType,
                Rating = x.Rating,
                Amount = x.Amount
            };
        }

        public static IEnumerable<UserAchievement> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserAchievement>().ToList().Select(Map);
        }

        public static void Create(UserAchievement x)
        {
            DB.UserAchievement row = ToRow(x);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(row);
            // Copies the id from the inserted row, so the caller's object carries whatever key
            // Insert leaves in that row. Without this line the object keeps the id it had before.
            x.UserAchievementId = row.UserAchievementId;
        }

        public static void Save(this UserAchievement x)
        {
            // Save receives a new row rather than x, so x itself is not changed by the call.
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
