/*
 * Converts UserMail objects to and from DB.UserMail rows, copying six fields each way. Mail is
 * read, inserted and saved through the shared static connection. Create writes nothing back to the
 * object after the insert.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserMailDao
    {
        private static UserMail Map(DB.UserMail r)
        {
            return new UserMail
            {
                UserMailId = r.UserMailId,
                MailId = r.MailId,
                ActionType = r.ActionType,
                ActionRemainTime = r.ActionRemainTime,
                LastUpdateTime = r.LastUpdateTime,
                AdsWatched = r.AdsWatched
            };
        }

        private static DB.UserMail ToRow(UserMail x)
        {
            return new DB.UserMail
            {
                UserMailId = x.UserMailId,
                MailId = x.MailId,
                ActionType = x.ActionType,
                ActionRemainTime = x.ActionRemainTime,
                LastUpdateTime = x.LastUpdateTime,
                AdsWatched = x.AdsWatched
            };
        }

        /// <summary>
        /// ToList reads every row once. The Select is deferred, so each enumeration runs Map again
        /// and returns new objects.
        /// </summary>
        public static IEnumerable<UserMail> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserMail>().ToList().Select(Map);
        }

        /// <summary>
        /// UserMailId is not read back from the row, so x keeps the value it had before the insert.
        /// </summary>
        public static void Create(UserMail x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(ToRow(x));
        }

        /// <summary>
        /// Saves a newly built row; x is not modified.
        /// </summary>
        public static void Save(this UserMail x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
