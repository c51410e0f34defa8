/*
 * Maps a popularity value to a float refresh time.
 */
namespace IXNETEC.Business
{
    public class LenderRefresh
    {
        public int Popularity { get; set; }

        public float RefreshTime { get; set; }
    }
}
