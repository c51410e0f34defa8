/*
 * Settings row for a world map holding CoinGetchaCount and the long TraderGetchaCoin value.
 */
namespace IXNETEC.Business
{
    public class TraderGetchaConfig
    {
        public int TraderGetchaConfigId { get; set; }

        public int CoinGetchaCount { get; set; }

        public long TraderGetchaCoin { get; set; }

        public int WorldMapId { get; set; }
    }
}
