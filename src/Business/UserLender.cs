/*
 * Keeps a per-user tally for one lender, success and fail return counts whose sum TotalReturnCount
 * is worked out on each read, alongside the Lender definition.
 */
namespace IXNETEC.Business
{
    public class UserLender
    {
        public UserLender()
        {
        }

        public int LenderId { get; set; }

        public int SuccessReturnCount { get; set; }
        public int FailReturnCount { get; set; }
        public int TotalReturnCount
        {
            get { return SuccessReturnCount + FailReturnCount;  }
        }

        public Lender Lender;
    }
}
