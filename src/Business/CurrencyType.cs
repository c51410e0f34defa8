namespace IXNETEC.Business
{
    public class CurrencyType
    {
        public const string COIN = "Coin";

        /// <summary>
        /// The translation key of a currency's name: "Gem" gives "UI_Currency_Gem".
        /// </summary>
        public static string GetKey(string currency)
        {
            return "UI_Currency_" + currency;
        }
    }
}
