/*
 * Reads and writes user decoration records, each a DecorationId with an Owned flag and a last
 * update time. GetAll loads them, Create inserts one, and Save writes one back through a new row.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserDecorationDao
    {
        private static UserDecoration Map(DB.UserDecoration r)
        {
            return new UserDecoration
            {
                DecorationId = r.DecorationId,
                Owned = r.Owned,
                LastUpdateTime = r.LastUpdateTime
            };
        }

        private static DB.UserDecoration ToRow(UserDecoration x)
        {
            return new DB.UserDecoration
            {
                DecorationId = x.DecorationId,
                Owned = x.Owned,
                LastUpdateTime = x.LastUpdateTime
            };
        }

        public static IEnumerable<UserDecoration> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserDecoration>().ToList().Select(Map);
        }

        public static void Create(UserDecoration x)
        {
            // Unlike the Create methods that read an id back, this keeps no reference to the
            // inserted row. The DecorationId the caller set is inserted as given and x is left
            // unchanged.
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(ToRow(x));
        }

        public static void Save(this UserDecoration x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
