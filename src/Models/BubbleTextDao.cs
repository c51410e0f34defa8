/*
 * Loads all bubble text rows from the static database connection and maps each into a business
 * BubbleText.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    public static class BubbleTextDao
    {
        /// <summary>
        /// A plain field-by-field copy of one row.
        /// </summary>
        private static BubbleText Map(DB.BubbleText bubbleText)
        {
            return new BubbleText
            {
                BubbleTextId = bubbleText.BubbleTextId,
                BubbleTextKey = bubbleText.BubbleTextKey,
                BubbleTextType = bubbleText.BubbleTextType,
                BubbleCharacterType = bubbleText.BubbleCharacterType,
                TraderId = bubbleText.TraderId,
                Text = bubbleText.Text
            };
        }

        /// <summary>
        /// Rows are read eagerly by ToList, while mapping is deferred until enumeration.
        /// </summary>
        public static IEnumerable<BubbleText> GetAll()
        {
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.BubbleText>()
                .ToList()
                .Select(Map);
        }
    }
}
