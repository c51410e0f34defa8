/*
 * Holds the state of one police visit: counters, the trader it targets, texts, accuracy, accuse
 * period and bribe amount, plus an action-type string with its remaining time. Only TraderId,
 * ActionType, ActionRemainTime, AdsWatched and Trader notify listeners, and each does so only on
 * an actual change. The remaining members are plain auto-properties.
 */
using System.ComponentModel;

namespace IXNETEC.Business
{
    public class UserPolice : INotifyPropertyChanged
    {
        /// <summary>
        /// String constants for ActionType. Nothing in this class assigns ActionType, so these
        /// states are set from outside it.
        /// </summary>
        public const string ActionTypeStandby = "Standby";
        public const string ActionTypeStandbyComeTransition = "StandbyComeTransition";
        public const string ActionTypeStandbyLeaveTransition = "StandbyLeaveTransition";
        public const string ActionTypeComeTransition = "ComeTransition";
        public const string ActionTypeLeaveTransition = "LeaveTransition";
        public const string ActionTypeCooldown = "Cooldown";

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserPoliceId { get; set; }
        public int EarnCount { get; set; }

        public int RejectCount { get; set; }

        public int RequireActiveCount { get; set; }

        public int RequireLeaveCount { get; set; }

        /// <summary>
        /// Set separately from TraderId and Trader; nothing here keeps the three consistent.
        /// </summary>
        public int TraderInvestmentId { get; set; }

        private int _TraderId;

        public int TraderId
        {
            get { return _TraderId; }
            set { if (_TraderId == value) return; _TraderId = value; this.RaisePropertyChanged("TraderId", PropertyChanged); }
        }

        public string PoliceIntroText { get; set; }

        public string TraderAccuseText { get; set; }

        /// <summary>
        /// Plain float with no range check here.
        /// </summary>
        public float Accuracy { get; set; }

        public int AccusePeriod { get; set; }

        public long BribeCoin { get; set; }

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

        private bool _AdsWatched;

        public bool AdsWatched
        {
            get { return _AdsWatched; }
            set
            {
                if (_AdsWatched == value) return;
                _AdsWatched = value;
                this.RaisePropertyChanged("AdsWatched", PropertyChanged);
            }
        }

        public float LastUpdateTime { get; set; }

        private Trader _Trader;

        public Trader Trader
        {
            get { return _Trader; }
            // Compared with ==, so assigning the same Trader reference again raises nothing.
            set { if (_Trader == value) return; _Trader = value; this.RaisePropertyChanged("Trader", PropertyChanged); }
        }
    }
}
