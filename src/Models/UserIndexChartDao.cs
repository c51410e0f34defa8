/*
 * Moves UserIndexChart objects between the business layer and DB.UserIndexChart table rows through
 * the shared static connection of the data library. Map and ToRow mirror each other over the same
 * 27 fields. GetAll reads every row and maps each one. Create and Save first turn the object into
 * a fresh row before handing it to the library. Create also copies the row's key back onto the
 * object after inserting, and Save does not.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserIndexChartDao
    {
        /// <summary>
        /// Builds a new business object by copying each column one to one, including the nine
        /// ChartIndex values, ChartIndexCurrent and the ten NextChartIndex values; nothing is
        /// computed or checked. A column added to DB.UserIndexChart reaches callers only if it is
        /// copied here and in ToRow, otherwise it silently drops in one direction.
        /// </summary>
        private static UserIndexChart Map(DB.UserIndexChart r)
        {
            return new UserIndexChart
            {
                UserIndexChartId = r.UserIndexChartId,
                WorldMapId = r.WorldMapId,
                ChartIndex1 = r.ChartIndex1,
                ChartIndex2 = r.ChartIndex2,
                ChartIndex3 = r.ChartIndex3,
                ChartIndex4 = r.ChartIndex4,
                ChartIndex5 = r.ChartIndex5,
                ChartIndex6 = r.ChartIndex6,
                ChartIndex7 = r.ChartIndex7,
                ChartIndex8 = r.ChartIndex8,
                ChartIndex9 = r.ChartIndex9,
                ChartIndexCurrent = r.ChartIndexCurrent,
                NextChartIndex1 = r.NextChartIndex1,
                NextChartIndex2 = r.NextChartIndex2,
                NextChartIndex3 = r.NextChartIndex3,
                NextChartIndex4 = r.NextChartIndex4,
                NextChartIndex5 = r.NextChartIndex5,
                NextChartIndex6 = r.NextChartIndex6,
                NextChartIndex7 = r.NextChartIndex7,
                NextChartIndex8 = r.NextChartIndex8,
                NextChartIndex9 = r.NextChartIndex9,
                NextChartIndex10 = r.NextChartIndex10,
                LastUpdateTime = r.LastUpdateTime,
                RemainRefreshTime = r.RemainRefreshTime,
                CurrentPattern = r.CurrentPattern,
                RemainPatternCount = r.RemainPatternCount,
                CheckUniqueId = r.CheckUniqueId
            };
        }

        /// <summary>
        /// Inverse of Map: a new row is built on every call rather than reused. A null x throws
        /// NullReferenceException on the first property read.
        /// </summary>
        private static DB.UserIndexChart ToRow(UserIndexChart x)
        {
            return new DB.UserIndexChart
            {
                UserIndexChartId = x.UserIndexChartId,
                WorldMapId = x.WorldMapId,
                ChartIndex1 = x.ChartIndex1,
                ChartIndex2 = x.ChartIndex2,
                ChartIndex3 = x.ChartIndex3,
                ChartIndex4 = x.ChartIndex4,
                ChartIndex5 = x.ChartIndex5,
                ChartIndex6 = x.ChartIndex6,
                ChartIndex7 = x.ChartIndex7,
                ChartIndex8 = x.ChartIndex8,
                ChartIndex9 = x.ChartIndex9,
                ChartIndexCurrent = x.ChartIndexCurrent,
                NextChartIndex1 = x.NextChartIndex1,
                NextChartIndex2 = x.NextChartIndex2,
                NextChartIndex3 = x.NextChartIndex3,
                NextChartIndex4 = x.NextChartIndex4,
                NextChartIndex5 = x.NextChartIndex5,
                NextChartIndex6 = x.NextChartIndex6,
                NextChartIndex7 = x.NextChartIndex7,
                NextChartIndex8 = x.NextChartIndex8,
                NextChartIndex9 = x.NextChartIndex9,
                NextChartIndex10 = x.NextChartIndex10,
                LastUpdateTime = x.LastUpdateTime,
                RemainRefreshTime = x.RemainRefreshTime,
                CurrentPattern = x.CurrentPattern,
                RemainPatternCount = x.RemainPatternCount,
                CheckUniqueId = x.CheckUniqueId
            };
        }

        /// <summary>
        /// ToList reads the whole table once, here. The Select after it is deferred, so each
        /// enumeration of the result runs Map again and yields new UserIndexChart objects. An empty
        /// table gives an empty sequence.
        /// </summary>
        public static IEnumerable<UserIndexChart> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserIndexChart>().ToList().Select(Map);
        }

        /// <summary>
        /// Inserts a new row built from x; the row is kept in a local so its key can be read after
        /// the insert.
        /// </summary>
        public static void Create(UserIndexChart x)
        {
            DB.UserIndexChart row = ToRow(x);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(row);
            // Reading the id from row after Insert passes any key the insert set on that row on to
            // the caller's object; without this line x keeps the id it came in with.
            x.UserIndexChartId = row.UserIndexChartId;
        }

        /// <summary>
        /// Extension method, called as chart.Save(). It passes a freshly built row to the library's
        /// Save and writes nothing back to x.
        /// </summary>
        public static void Save(this UserIndexChart x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
