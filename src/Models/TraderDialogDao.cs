/*
 * Loads all trader dialog rows into TraderDialog objects. Each is tied to a trader by TraderId and
 * tagged with a dialog type; the class only reads.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class TraderDialogDao
    {
        private static TraderDialog Map(DB.TraderDialog r)
        {
            // Dialog text is copied as stored, with no lookup.
            return new TraderDialog
            {
                TraderDialogId = r.TraderDialogId,
                TraderId = r.TraderId,
                TraderDialogType = r.TraderDialogType,
                Dialog = r.Dialog
            };
        }

        public static IEnumerable<TraderDialog> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.TraderDialog>().ToList().Select(Map);
        }
    }
}
