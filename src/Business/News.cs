/*
 * A plain news row; NewsTypeId lists NewsType values.
 */
namespace IXNETEC.Business
{
    public class News
    {
        public int NewsId { get; set; }

        public string NewsType { get; set; }

        public int InvestmentId { get; set; }

        public int PriceChangeFactor { get; set; }
    }
}
