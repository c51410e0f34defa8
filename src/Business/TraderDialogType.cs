/*
 * Dialog type constants plus a helper that builds a dialog key from a type and a trader id.
 */
namespace IXNETEC.Business
{
    public class TraderDialogType
    {
        public const string Buy = "Buy";

        public const string SellProfit = "SellProfit";

        public const string SellLoss = "SellLoss";

        /// <summary>
        /// The type comes before the id, so (4, "Buy") gives "TraderBuy4". A null type formats as
        /// empty, giving "Trader4".
        /// </summary>
        public static string GetDialogKey(int traderId, string type)
        {
            return string.Format("Trader{0}{1}", type, traderId);
        }
    }
}
