/*
 * Moves UserTask objects to and from DB.UserTask rows and, unlike the other DAOs here, can also
 * delete. GetAll loads every row, Create inserts and copies the key back, Save writes current
 * values, and Remove deletes by id. Map and ToRow copy the same eleven fields unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserTaskDao
    {
        private static UserTask Map(DB.UserTask r)
        {
            return new UserTask
            {
                UserTaskId = r.UserTaskId,
                TaskId = r.TaskId,
                QuestType = r.QuestType,
                QuestId = r.QuestId,
                TaskState = r.TaskState,
                TotalAmount = r.TotalAmount,
                TypeId1 = r.TypeId1,
                TypeId2 = r.TypeId2,
                TaskAmount = r.TaskAmount,
                TargetAmount = r.TargetAmount,
                RefTaskGroupId = r.RefTaskGroupId
            };
        }

        private static DB.UserTask ToRow(UserTask x)
        {
            return new DB.UserTask
            {
                UserTaskId = x.UserTaskId,
                TaskId = x.TaskId,
                QuestType = x.QuestType,
                QuestId = x.QuestId,
                TaskState = x.TaskState,
                TotalAmount = x.TotalAmount,
                TypeId1 = x.TypeId1,
                TypeId2 = x.TypeId2,
                TaskAmount = x.TaskAmount,
                TargetAmount = x.TargetAmount,
                RefTaskGroupId = x.RefTaskGroupId
            };
        }

        public static IEnumerable<UserTask> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserTask>().ToList().Select(Map);
        }

        public static void Create(UserTask x)
        {
            DB.UserTask row = ToRow(x);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(row);
            // Without this copy, Remove and Save on x would use whatever UserTaskId it held before
            // the insert.
            x.UserTaskId = row.UserTaskId;
        }

        public static void Save(this UserTask x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }

        /// <summary>
        /// Only x.UserTaskId is used: the row is deleted by key, so x must have been created or
        /// loaded first, and its other fields play no part.
        /// </summary>
        public static void Remove(UserTask x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Delete<DB.UserTask>(x.UserTaskId);
        }
    }
}
