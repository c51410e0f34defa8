/*
 * Per-user decoration ownership. Owned notifies through PropertyChanged when it changes, while the
 * id, last-update time and linked Decoration are plain properties.
 */
using System.ComponentModel;

namespace IXNETEC.Business
{
    public class UserDecoration : INotifyPropertyChanged
    {
        private bool _Owned;
        public event PropertyChangedEventHandler PropertyChanged;

        public int DecorationId { get; set; }

        public bool Owned
        {
            get
            {
                return _Owned;
            }
            set
            {
                // Setting Owned to its current value returns early, so no duplicate notification
                // is sent.
                if (_Owned == value) { return; }
                _Owned = value;
                this.RaisePropertyChanged("Owned", PropertyChanged);
            }
        }

        public float LastUpdateTime { get; set; }

        public Decoration Decoration { get; set; }
    }
}
