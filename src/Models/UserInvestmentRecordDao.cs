/*
 * Maps UserInvestmentRecord objects to DB.UserInvestmentRecord rows and back, copying three fields
 * each way. Records are read, inserted and saved through the shared connection. Create copies the
 * row's id back onto the object after inserting.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserInvestmentRecordDao
    {
        private static UserInvestmentRecord Map(DB.UserInvestmentRecord r)
        {
            return new UserInvestmentRecord
            {
                UserInvestmentRecordId = r.UserInvestmentRecordId,
                InvestmentType = r.InvestmentType,
                SellCount = r.SellCount
            };
        }

        private static DB.UserInvestmentRecord ToRow(UserInvestmentRecord x)
        {
            return new DB.UserInvestmentRecord
            {
                UserInvestmentRecordId = x.UserInvestmentRecordId,
                InvestmentType = x.InvestmentType,
                SellCount = x.SellCount
            };
        }

        /// <summary>
        /// Reads every row into a list before mapping, and each enumeration of the result yields
        /// new objects.
        /// </summary>
        public static IEnumerable<UserInvestmentRecord> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserInvestmentRecord>().ToList().Select(Map);
        }

        public static void Create(UserInvestmentRecord x)
        {
            DB.UserInvestmentRecord row = ToRow(x);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(row);
            // Reading the id after Insert passes any key the insert set on row back to x, so later
            // Save calls carry it.
            x.UserInvestmentRecordId = row.UserInvestmentRecordId;
        }

        /// <summary>
        /// Saves a new row built from x, leaving x unchanged.
        /// </summary>
        public static void Save(this UserInvestmentRecord x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
