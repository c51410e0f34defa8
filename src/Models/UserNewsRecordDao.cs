/*
 * Moves UserNewsRecord objects between the business layer and DB.UserNewsRecord rows through the
 * shared static connection. Map and ToRow copy the same ten fields. Create inserts a converted row
 * and copies its key back onto the object, while Save writes a converted row without touching the
 * object.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class UserNewsRecordDao
    {
        /// <summary>
        /// One-to-one copy, so the price fields and IndexPredictPoint arrive exactly as stored,
        /// with no rounding or checks.
        /// </summary>
        private static UserNewsRecord Map(DB.UserNewsRecord r)
        {
            return new UserNewsRecord
            {
                UserNewsRecordId = r.UserNewsRecordId,
                NewsId = r.NewsId,
                PublishGameTime = r.PublishGameTime,
                TraderId = r.TraderId,
                InvestmentId = r.InvestmentId,
                InvestmentAmount = r.InvestmentAmount,
                DecorationId = r.DecorationId,
                CurrentIndexPrice = r.CurrentIndexPrice,
                IndexPrice = r.IndexPrice,
                IndexPredictPoint = r.IndexPredictPoint
            };
        }

        /// <summary>
        /// Mirror of Map; a null x throws NullReferenceException on the first property read.
        /// </summary>
        private static DB.UserNewsRecord ToRow(UserNewsRecord x)
        {
            return new DB.UserNewsRecord
            {
                UserNewsRecordId = x.UserNewsRecordId,
                NewsId = x.NewsId,
                PublishGameTime = x.PublishGameTime,
                TraderId = x.TraderId,
                InvestmentId = x.InvestmentId,
                InvestmentAmount = x.InvestmentAmount,
                DecorationId = x.DecorationId,
                CurrentIndexPrice = x.CurrentIndexPrice,
                IndexPrice = x.IndexPrice,
                IndexPredictPoint = x.IndexPredictPoint
            };
        }

        /// <summary>
        /// Loads the full table before mapping. Enumerating the result twice gives two separate
        /// sets of objects built from the same list.
        /// </summary>
        public static IEnumerable<UserNewsRecord> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserNewsRecord>().ToList().Select(Map);
        }

        /// <summary>
        /// The row is held in a local so its id can be read after the insert.
        /// </summary>
        public static void Create(UserNewsRecord x)
        {
            DB.UserNewsRecord row = ToRow(x);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(row);
            // Copies any key the insert set on row back to x, so x and its row share
            // UserNewsRecordId afterwards.
            x.UserNewsRecordId = row.UserNewsRecordId;
        }

        /// <summary>
        /// Extension method that passes a new row to the library's Save and writes nothing back to
        /// x.
        /// </summary>
        public static void Save(this UserNewsRecord x)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
