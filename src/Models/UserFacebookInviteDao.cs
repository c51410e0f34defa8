/*
 * Reads and writes the invite record, which holds an invite amount and a state. GetAll loads rows,
 * Create inserts one, and Save writes one, each going through a row built by ToRow.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserFacebookInviteDao
    {
        private static UserFacebookInvite Map(DB.UserFacebookInvite r)
        {
            return new UserFacebookInvite
            {
                InviteAmount = r.InviteAmount,
                State = r.State
            };
        }

        private static DB.UserFacebookInvite ToRow(UserFacebookInvite x)
        {
            // Only InviteAmount and State cross between the two types; no id field is copied in
            // either direction.
            return new DB.UserFacebookInvite
            {
                InviteAmount = x.InviteAmount,
                State = x.State
            };
        }

        public static IEnumerable<UserFacebookInvite> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserFacebookInvite>().ToList().Select(Map);
        }

        public static void Create(UserFacebookInvite x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(ToRow(x));
        }

        public static void Save(this UserFacebookInvite x)
        {
            // x is not changed; Save works on the new row alone.
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
