/*
 * Tracks one decoration the user owns, the world map it belongs to and its Decoration definition,
 * and raises events when some of its values change. DecorationId, Show and EarnCurrencyRemainTime
 * raise PropertyChanged only when the new value differs from the old one. The four Trigger
 * properties raise it on every assignment, so writing the same number again still produces an
 * event. The other properties store values and raise no events.
 */
using System.ComponentModel;

namespace IXNETEC.Business
{
    public class UserDecorationType : INotifyPropertyChanged
    {
        public UserDecorationType()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public int UserDecorationTypeId { get; set; }

        private int _DecorationId;
        public int DecorationId
        {
            get { return _DecorationId; }
            set
            {
                // The early return stops repeated assignments of the same id from raising events.
                // Show and EarnCurrencyRemainTime use the same guard.
                if (_DecorationId == value)
                    return;
                _DecorationId = value;
                this.RaisePropertyChanged("DecorationId", PropertyChanged);
            }
        }

        public string DecorationType { get; set; }

        private bool _Show;
        public bool Show
        {
            get { return _Show; }
            set
            {
                if (_Show == value)
                    return;
                _Show = value;
                this.RaisePropertyChanged("Show", PropertyChanged);
            }
        }

        private int _EarnCurrencyRemainTime;
        public int EarnCurrencyRemainTime
        {
            get { return _EarnCurrencyRemainTime; }
            set
            {
                if (_EarnCurrencyRemainTime == value)
                    return;
                _EarnCurrencyRemainTime = value;
                this.RaisePropertyChanged("EarnCurrencyRemainTime", PropertyChanged);
            }
        }

        public int WorldMapId { get; set; }
        public float LastUpdateTime { get; set; }

        private int _TriggerEarnCoin;
        public int TriggerEarnCoin
        {
            get { return _TriggerEarnCoin; }
            set
            {
                // This setter has no equality check, so every assignment raises TriggerEarnCoin,
                // even with an unchanged value. The other three Trigger setters behave the same
                // way.
                _TriggerEarnCoin = value;
                this.RaisePropertyChanged("TriggerEarnCoin", PropertyChanged);
            }
        }

        private int _TriggerEarnLearning;
        public int TriggerEarnLearning
        {
            get { return _TriggerEarnLearning; }
            set
            {
                _TriggerEarnLearning = value;
                this.RaisePropertyChanged("TriggerEarnLearning", PropertyChanged);
            }
        }

        private int _TriggerPopGem;
        public int TriggerPopGem
        {
            get { return _TriggerPopGem; }
            set
            {
                _TriggerPopGem = value;
                this.RaisePropertyChanged("TriggerPopGem", PropertyChanged);
            }
        }

        private int _TriggerPopToken;
        public int TriggerPopToken
        {
            get { return _TriggerPopToken; }
            set
            {
                _TriggerPopToken = value;
                this.RaisePropertyChanged("TriggerPopToken", PropertyChanged);
            }
        }

        public Decoration Decoration { get; set; }

        /// <summary>
        /// Plain auto-property with no event, unlike the guarded properties above.
        /// </summary>
        public bool CanRemove { get; set; }
    }
}
