/*
 * Per-user active buff state. BuffType, RemainTime and Amount notify through PropertyChanged when
 * their value changes, while the id, world map and last-update times are plain properties.
 */
using System.ComponentModel;

namespace IXNETEC.Business
{
    public class UserBuff : INotifyPropertyChanged
    {
        /// <summary>
        /// Same text as BuffType.CoinHold and BuffType.MajorTrade, so either set of constants can
        /// be compared against the BuffType property.
        /// </summary>
        public const string CoinHold = "CoinHold";
        public const string MajorTrade = "MajorTrade";

        private string _BuffType;
        private int _RemainTime;
        private float _Amount;

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserBuffId { get; set; }


        public string BuffType
        {
            get
            {
                return _BuffType;
            }
            set
            {
                // String == compares text, so assigning an equal string skips the notification.
                if (_BuffType == value) { return; }
                _BuffType = value;
                this.RaisePropertyChanged("BuffType", PropertyChanged);
            }
        }

        public int RemainTime
        {
            get
            {
                return _RemainTime;
            }
            set
            {
                if (_RemainTime == value) { return; }
                // RemainTime is stored as a whole int, so each distinct value assigned to it
                // raises its own event.
                _RemainTime = value;
                this.RaisePropertyChanged("RemainTime", PropertyChanged);
            }
        }

        public float Amount
        {
            get
            {
                return _Amount;
            }
            set
            {
                // Float equality is exact, so any change at all is reported, even 0.5 to
                // 0.5000001.
                if (_Amount == value) { return; }
                _Amount = value;
                this.RaisePropertyChanged("Amount", PropertyChanged);
            }
        }

        public int WorldMapId { get; set; }

        /// <summary>
        /// LastUpdateTime and LastCoinHoldTime are plain floats and raise no change event.
        /// </summary>
        public float LastUpdateTime { get; set; }
        public float LastCoinHoldTime { get; set; }
    }
}
