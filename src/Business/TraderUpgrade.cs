/*
 * Data row for one trader level within a rank and world map, giving earned coin, accuracy, and the
 * upgrade currency type and cost.
 */
namespace IXNETEC.Business
{
    public class TraderUpgrade
    {
        public int TraderUpgradeId { get; set; }

        public int TraderRank { get; set; }

        public int Level { get; set; }

        public int EarnCoin { get; set; }

        public float Accuracy { get; set; }

        public string UpgradeCurrencyType { get; set; }

        public long UpgradeCurrencyCost { get; set; }

        public int WorldMapId { get; set; }
    }
}
