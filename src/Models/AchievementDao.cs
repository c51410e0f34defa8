/*
 * Loads every achievement row from the static database connection and converts each into the
 * business-layer Achievement object.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class AchievementDao
    {
        /// <summary>
        /// Copies each column field for field; a new column must be added here or it stays at its
        /// default value.
        /// </summary>
        private static Achievement Map(DB.Achievement achievement)
        {
            return new Achievement
            {
                AchievementId = achievement.AchievementId,
                SocialAchievementId = achievement.SocialAchievementId,
                Title = achievement.Title,
                Rating = achievement.Rating,
                AchievementType = achievement.AchievementType,
                Icon = achievement.Icon,
                BackgroundIcon = achievement.BackgroundIcon,
                Amount = achievement.Amount,
                RewardType = achievement.RewardType,
                RewardAmount = achievement.RewardAmount,
                NewPlayerOnly = achievement.NewPlayerOnly,
                AchievementTitleId = achievement.AchievementTitleId
            };
        }
    
        /// <summary>
        /// ToList reads all rows at once, while Select is deferred, so mapping runs again each time
        /// the result is enumerated.
        /// </summary>
        public static IEnumerable<Achievement> GetAll()
        {
            // Convert all rows to Achievement view data object
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.Achievement>()
                .ToList()
                .Select(Map);
        }
    }
}
