/*
 * Holds one player's position in an investment: lot count, buy price, the latest price with four
 * chart prices, refresh and pattern countdowns, unlock state and linked news. The guarded setters
 * notify only on a change, while CurrentPrice notifies on every assignment. TotalSellPrice
 * combines CurrentPrice, LotCount and the lot size from the linked PlayerInvestment, so that
 * reference must be set before the value is read.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace IXNETEC.Business
{
    public class UserPlayerInvestment : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public int UserPlayerInvestmentId { get; set; }

        public int InvestmentId { get; set; }

        private int _LotCount;

        public int LotCount
        {
            get { return _LotCount; }
            set
            {
                if (_LotCount == value) return;
                _LotCount = value;

                this.RaisePropertyChanged("LotCount", PropertyChanged);
            }
        }

        private float _BuyPrice;

        public float BuyPrice
        {
            get { return _BuyPrice; }
            set
            {
                // The float comparison is exact, so a recomputed price that differs only in its
                // last bit counts as a change and notifies.
                if (_BuyPrice == value) return;
                _BuyPrice = value;
                this.RaisePropertyChanged("BuyPrice", PropertyChanged);
            }
        }

        //chart line
        public float ChartPrice1 { get; set; }
        /// <summary>
        /// Plain values, so changing them alone notifies no one.
        /// </summary>
        public float ChartPrice2 { get; set; }
        public float ChartPrice3 { get; set; }
        public float ChartPrice4 { get; set; }

        private float _CurrentPrice;

        public float CurrentPrice
        {
            get { return _CurrentPrice; }
            set
            {
                // Unguarded, so setting the same price again still notifies.
                _CurrentPrice = value;
                this.RaisePropertyChanged("CurrentPrice", PropertyChanged);
            }
        }

        private int _RemainRefreshTime;

        public int RemainRefreshTime
        {
            get { return _RemainRefreshTime; }
            set
            {
                if (_RemainRefreshTime == value) return;
                _RemainRefreshTime = value;

                this.RaisePropertyChanged("RemainRefreshTime", PropertyChanged);
            }
        }

        private int _CurrentPattern;

        public int CurrentPattern
        {
            get { return _CurrentPattern; }
            set { if (_CurrentPattern == value) return; _CurrentPattern = value; this.RaisePropertyChanged("CurrentPattern", PropertyChanged); }
        }

        private int _RemainPatternCount;

        public int RemainPatternCount
        {
            get { return _RemainPatternCount; }
            set { if (_RemainPatternCount == value) return; _RemainPatternCount = value; this.RaisePropertyChanged("RemainPatternCount", PropertyChanged); }
        }

        private bool _Unlocked;

        public bool Unlocked
        {
            get { return _Unlocked; }
            set { if (_Unlocked == value) return; _Unlocked = value; this.RaisePropertyChanged("Unlocked", PropertyChanged); }
        }

        private int _NewsId;

        public int NewsId
        {
            get { return _NewsId; }
            set { if (_NewsId == value) return; _NewsId = value; this.RaisePropertyChanged("NewsId", PropertyChanged); }
        }

        /// <summary>
        /// Public field created with the instance; adding entries to it raises no notification.
        /// </summary>
        public Dictionary<int, int> StepLogCount = new Dictionary<int, int>();

        public long TotalSellPrice
        {
            get {
                // Multiplies as floating point and casts to long, which truncates toward zero. For
                // example, price 12.34 with 3 lots and Lot 10 gives 370.2 and returns 370. Throws
                // NullReferenceException when PlayerInvestment is null.
                return (long) (CurrentPrice * LotCount * this.PlayerInvestment.Lot);
            }
        }

        public float LastUpdateTime { get; set; }

        public PlayerInvestment PlayerInvestment { get; set; }
        public PlayerInvestmentPattern PlayerInvestmentPattern { get; set; }
        public News News { get; set; }
    }
}
