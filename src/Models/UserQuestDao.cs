/*
 * Maps UserQuest objects to DB.UserQuest rows and back, copying QuestId, QuestType and QuestState.
 * Quests are read, inserted and saved through the shared connection. Create copies no key back
 * onto the object.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserQuestDao
    {
        private static UserQuest Map(DB.UserQuest r)
        {
            return new UserQuest
            {
                QuestId = r.QuestId,
                QuestType = r.QuestType,
                QuestState = r.QuestState
            };
        }

        private static DB.UserQuest ToRow(UserQuest x)
        {
            return new DB.UserQuest
            {
                QuestId = x.QuestId,
                QuestType = x.QuestType,
                QuestState = x.QuestState
            };
        }

        /// <summary>
        /// Reads every row once, then maps lazily into new objects on each enumeration.
        /// </summary>
        public static IEnumerable<UserQuest> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserQuest>().ToList().Select(Map);
        }

        /// <summary>
        /// QuestId comes from x as the caller set it; x is not updated after the insert.
        /// </summary>
        public static void Create(UserQuest x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(ToRow(x));
        }

        /// <summary>
        /// Saves a freshly built row; x is not modified.
        /// </summary>
        public static void Save(this UserQuest x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
