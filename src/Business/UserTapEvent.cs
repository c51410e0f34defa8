/*
 * Holds the progress of one tap event: Amount counted toward RequireAmount, an action-type string
 * with its remaining time, and a NeedReset flag. Only Amount, ActionType and ActionRemainTime
 * notify, and each does so only on a change.
 */
using System.ComponentModel;

namespace IXNETEC.Business
{
    public class UserTapEvent : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public int UserTapEventId { get; set; }
        public int Sequence { get; set; }
        /// <summary>
        /// Plain value; nothing here compares Amount against it or caps Amount at it.
        /// </summary>
        public long RequireAmount { get; set; }

        private long _Amount;

        public long Amount
        {
            get { return _Amount; }
            set { if (_Amount == value) return; _Amount = value; this.RaisePropertyChanged("Amount", PropertyChanged); }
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

        /// <summary>
        /// Plain flag; setting it notifies no one.
        /// </summary>
        public bool NeedReset { get; set; }

        public int WorldMapId { get; set; }
        public float LastUpdateTime { get; set; }
    }
}
