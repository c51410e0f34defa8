/*
 * Maps UserLender objects to DB.UserLender rows and back, three fields each way. They are read,
 * inserted and saved through the shared connection. Create copies no key back onto the object.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserLenderDao
    {
        private static UserLender Map(DB.UserLender r)
        {
            return new UserLender
            {
                LenderId = r.LenderId,
                SuccessReturnCount = r.SuccessReturnCount,
                FailReturnCount = r.FailReturnCount
            };
        }

        private static DB.UserLender ToRow(UserLender x)
        {
            return new DB.UserLender
            {
                LenderId = x.LenderId,
                SuccessReturnCount = x.SuccessReturnCount,
                FailReturnCount = x.FailReturnCount
            };
        }

        /// <summary>
        /// Reads the whole table once, then maps lazily; each enumeration creates new objects.
        /// </summary>
        public static IEnumerable<UserLender> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserLender>().ToList().Select(Map);
        }

        /// <summary>
        /// LenderId is taken from x as set by the caller; nothing is written back to x after the
        /// insert.
        /// </summary>
        public static void Create(UserLender x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(ToRow(x));
        }

        /// <summary>
        /// Saves a freshly built row and leaves x unchanged.
        /// </summary>
        public static void Save(this UserLender x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
