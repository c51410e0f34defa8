/*
 * Loads every quest definition from DB.Quest and maps it to a Business Quest. It copies the
 * QuestType, TaskGroupId, PrerequisiteQuestId, Location, CoinUnlock and the reward fields.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class QuestDao
    {
        private static Quest Map(DB.Quest r)
        {
            // PrerequisiteQuestId is passed through as stored. Map builds no quest chain and
            // checks no reference.
            return new Quest
            {
                QuestId = r.QuestId,
                QuestType = r.QuestType,
                TaskGroupId = r.TaskGroupId,
                PrerequisiteQuestId = r.PrerequisiteQuestId,
                Location = r.Location,
                CoinUnlock = r.CoinUnlock,
                RewardType = r.RewardType,
                RewardAmount = r.RewardAmount,
                RewardAmount2 = r.RewardAmount2
            };
        }

        public static IEnumerable<Quest> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.Quest>().ToList().Select(Map);
        }
    }
}
