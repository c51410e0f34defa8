/*
 * Data row with a currency type, trader rank and chance. IsRank5 tests whether TraderRank equals
 * the constant 5.
 */
namespace IXNETEC.Business
{
    public class TraderGetcha
    {
        public const int Rank5 = 5;

        public int TraderGetchaId { get; set; }

        public string CurrencyType { get; set; }

        public int TraderRank { get; set; }

        public float Chance { get; set; }

        public bool IsRank5()
        {
            return TraderRank == Rank5;
        }
    }
}
