/*
 * Holds one trader investment position: spot, lot count, buy, target and sell prices, timing and
 * type, with ActionType and RemainTime observable through PropertyChanged. For the US world, the
 * total prices scale the unit price by LotCount and TraderInvestment.Lot. For every other world,
 * the stored price is used as the total and only truncated to a long. Reset returns the position
 * to an empty, normal-type state.
 */
using System.ComponentModel;

namespace IXNETEC.Business
{
    public class UserTraderInvestment : INotifyPropertyChanged
    {
        
        private string _ActionType;
		private int _RemainTime;
        
        public event PropertyChangedEventHandler PropertyChanged;

        public int UserTraderInvestmentId { get; set; }
        public int TraderInvestmentId { get; set; }
        public int Spot { get; set; }
        public int LotCount { get; set; }
        public int TraderInvestmentConfigId { get; set; }
        public float BuyPrice { get; set; }
		public float TargetPrice { get; set; }
		public float TargetPercentage { get; set; }
		public int WorldMapId { get; set; }

        public long TotalBuyPrice {
			get
			{
				// Example for US: BuyPrice 12.5, LotCount 2 and Lot 100 give 2500, and
				// TraderInvestment must be set. Elsewhere 12.5 becomes 12, because the cast
				// truncates.
				if (WorldMapId == WorldMap.US)
					return (long) (BuyPrice * LotCount * TraderInvestment.Lot);

				
				return (long) BuyPrice;
			}
		}
        public long TotalTargetPrice {
			get
			{
				if (WorldMapId == WorldMap.US)
					return (long) (TargetPrice * LotCount * TraderInvestment.Lot);

				return (long) TargetPrice;
			}
		}

		public long TotalSellPrice {
			get{
				if (WorldMapId == WorldMap.US)
					return (long)(SellPrice * LotCount * TraderInvestment.Lot);
				return (long)SellPrice;
			}
		}

        public string ActionType { get { return _ActionType; } set { if (_ActionType == value) return; _ActionType = value; PropertyChangedExtensions.RaisePropertyChanged(this, "ActionType", PropertyChanged); } }
        public int RemainTime { get { return _RemainTime; } set { if (_RemainTime == value) return; _RemainTime = value; PropertyChangedExtensions.RaisePropertyChanged(this, "RemainTime", PropertyChanged); } }
        public int InvestmentType { get; set; }

		public float Debit { get; set; }
        public float LastUpdateTime { get; set; }
        public TraderInvestment TraderInvestment { get; set; }
        public TraderInvestmentConfig TraderInvestmentConfig { get; set; }

        public float SellPrice { get; set; }
        public float SellPercentage { get; set; }
		public bool Paused { get; set;}
        public UserTraderInvestment()
        {
        }
        
        /// <summary>
        /// Clears the id, action, timer and type only; prices, lot count and spot keep their
        /// values. ActionType and RemainTime go through their properties, so listeners are notified
        /// when these change.
        /// </summary>
        public void Reset()
        {
            TraderInvestmentId = 0;
            ActionType = "None";
            RemainTime = 0;
            InvestmentType = TraderInvestmentType.Normal;
        }

    }




	public class TraderInvestmentType
    {
        public const int Normal   = 0;
		public const int Marginal = 1;
		public const int IndexForcast = 2;
    }
}
