/*
 * Holds the state of one recommended-trader slot: the trader and its id, an action-type string
 * with its remaining time, and a Paused flag. Reset returns the slot to a cooldown with no trader.
 */
using System.ComponentModel;

namespace IXNETEC.Business
{
    public class UserRecommendTrader : INotifyPropertyChanged
    {
        public const string ActionTypeComeTransition = "ComeTransition";
        public const string ActionTypeLeaveTransition = "LeaveTransition";

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserRecommendTraderId { get; set; }

        private int _TraderId;

        public int TraderId
        {
            get { return _TraderId; }
            set { if (_TraderId == value) return; _TraderId = value; this.RaisePropertyChanged("TraderId", PropertyChanged); }
        }

        private string _ActionType;

        public string ActionType
        {
            get { return _ActionType; }
            set { if (_ActionType == value) return; _ActionType = value; this.RaisePropertyChanged("ActionType", PropertyChanged); }
        }

        private int _ActionRemainTime;

        public int ActionRemainTime
        {
            get { return _ActionRemainTime; }
            set { if (_ActionRemainTime == value) return; _ActionRemainTime = value; this.RaisePropertyChanged("ActionRemainTime", PropertyChanged); }
        }

        public float LastUpdateTime { get; set; }

        private Trader _Trader;

        public Trader Trader
        {
            get { return _Trader; }
            set { if (_Trader == value) return; _Trader = value; this.RaisePropertyChanged("Trader", PropertyChanged); }
        }

        /// <summary>
        /// Plain flag; setting it notifies no one.
        /// </summary>
        public bool Paused { get; set; }

        public void Reset(int defaultCoolDownTime = 300)
        {
            // Each assignment goes through a guarded setter, so only the values that actually
            // change notify. ActionType becomes "Cooldown", a literal that is not among this
            // class's constants. For example, Reset() sets the timer to 300 and Reset(60) sets it
            // to 60.
            Trader = null;
            TraderId = 0;
            ActionRemainTime = defaultCoolDownTime;
            ActionType = "Cooldown";
        }
    }
}
