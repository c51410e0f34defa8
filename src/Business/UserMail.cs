/*
 * Per-user copy of one mail, holding its ids and its Mail definition. ActionType, ActionRemainTime
 * and AdsWatched raise PropertyChanged only when the new value differs from the old one. The ids
 * and LastUpdateTime simply store values. _AdsWatched is a public field, and assigning it directly
 * skips the event that the AdsWatched property raises.
 */
using System.ComponentModel;

namespace IXNETEC.Business
{
    public class UserMail : INotifyPropertyChanged
    {
        public UserMail()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserMailId { get; set; }

        public int MailId { get; set; }

        private string _ActionType;

        public string ActionType
        {
            get { return _ActionType; }
            set
            {
                // String == compares contents, so assigning an equal string from a different
                // instance raises no event.
                if (_ActionType == value)
                    return;
                _ActionType = value;
                this.RaisePropertyChanged("ActionType", PropertyChanged);
            }
        }

        private int _ActionRemainTime;

        public int ActionRemainTime
        {
            get { return _ActionRemainTime; }
            set
            {
                if (_ActionRemainTime == value)
                    return;
                _ActionRemainTime = value;
                this.RaisePropertyChanged("ActionRemainTime", PropertyChanged);
            }
        }
        public float LastUpdateTime { get; set; }

        public bool _AdsWatched;
        public bool AdsWatched
        {
            get { return _AdsWatched; }
            set
            {
                if (_AdsWatched == value)
                    return;
                _AdsWatched = value;
                this.RaisePropertyChanged("AdsWatched", PropertyChanged);
            }
        }

        public Mail Mail { get; set; }
    }
}
