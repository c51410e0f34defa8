/*
 * Static data row for a trader: type, grade, rank, level cap, base accuracy, coin and learning
 * periods, trade reward and fail settings, and movement and recommendation values. Name,
 * Description and RecommendDialog are not stored. Each is built from TraderId on its first read
 * and then cached, so all three depend on TraderId being set before they are read.
 */
namespace IXNETEC.Business
{
    public class Trader
    {
        /// <summary>
        /// Caches for the derived key strings; each stays null until its property is first read.
        /// </summary>
        private string _nameKey;
        private string _descKey;
        private string _recommendDialogKey;

        public int TraderId { get; set; }

        public string Name
        {
            get
            {
                // TraderId 7 gives "TraderName7". Once built, the cached text is kept even if
                // TraderId changes later.
                if (_nameKey == null)
                {
                    _nameKey = string.Format("TraderName{0}", TraderId);
                }
                return _nameKey;
            }
        }

        public string Description
        {
            get
            {
                // Same caching as Name, so TraderId 7 gives "TraderDescription7".
                if (_descKey == null)
                {
                    _descKey = string.Format("TraderDescription{0}", TraderId);
                }
                return _descKey;
            }
        }

        public string TraderType { get; set; }

        public string TraderGrade { get; set; }

        public int TraderRank { get; set; }

        public string Platform { get; set; }

        public string Body { get; set; }

        public int MaxLevel { get; set; }

        public float BaseAccuracy { get; set; }

        public int BaseEarnCoin { get; set; }

        public int EarnCoinPeriod { get; set; }

        public int EarnLearningPeriod { get; set; }

        public int FrenzyCoinPerSecond { get; set; }
        public float GetchaChance { get; set; }

        // trade
        public float TradeSuccessRewardChance { get; set; }

        public string TradeSuccessRewardCurrencyType { get; set; }

        public int TradeSuccessRewardCurrencyAmount { get; set; }

        public float TradeSuccessLearningMultiplier { get; set; }

        public float TradeFailLearningMultiplier { get; set; }

        public int TradeFailDisablePeriod { get; set; }

        public float MovementSpeed { get; set; }

        public bool Teleport { get; set; }

        public int RecommendGem { get; set; }

        public string RecommendDialog
        {
            get
            {
                if (_recommendDialogKey == null)
                {
                    // The key is spelled "Dialogue" although the property is RecommendDialog, so
                    // TraderId 7 gives "RecommendDialogue7".
                    _recommendDialogKey = string.Format("RecommendDialogue{0}", TraderId);
                }
                return _recommendDialogKey;
            }
        }

        public int UnlockWorldMapId { get; set; }
    }
}
