/*
 * Reads all DB.FacebookInvite rows and maps each one to a Business FacebookInvite that carries
 * only its InviteAmount.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class FacebookInviteDao
    {
        private static FacebookInvite Map(DB.FacebookInvite r)
        {
            return new FacebookInvite
            {
                InviteAmount = r.InviteAmount
            };
        }

        public static IEnumerable<FacebookInvite> GetAll()
        {
            // Enumerating the result twice runs Map twice and yields different instances.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.FacebookInvite>().ToList().Select(Map);
        }
    }
}
