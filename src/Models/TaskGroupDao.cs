/*
 * Loads every task group row into TaskGroup objects. Rows that share a GroupId can be gathered by
 * callers, as this class does no grouping.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class TaskGroupDao
    {
        private static TaskGroup Map(DB.TaskGroup r)
        {
            // Type, TypeId1 and TypeId2 are copied without interpretation.
            return new TaskGroup
            {
                TaskGroupId = r.TaskGroupId,
                GroupId = r.GroupId,
                TaskId = r.TaskId,
                Type = r.Type,
                TypeId1 = r.TypeId1,
                TypeId2 = r.TypeId2,
                TaskAmount = r.TaskAmount
            };
        }

        public static IEnumerable<TaskGroup> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.TaskGroup>().ToList().Select(Map);
        }
    }
}
