/*
 * Per-user achievement progress. The Rating and Amount setters report changes through
 * PropertyChanged, while the id, type and linked Achievement are plain properties.
 */
using System.ComponentModel;

namespace IXNETEC.Business
{
    public class UserAchievement : INotifyPropertyChanged
    {
        private int _Rating;
        private long _Amount;

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserAchievementId { get; set; }

        public string AchievementType { get; set; }

        public int Rating
        {
            get
            {
                return _Rating;
            }
            set
            {
                // Assigning the current value returns before RaisePropertyChanged, so listeners
                // hear only real changes; Amount works the same way.
                if (_Rating == value) { return; }
                _Rating = value;
                this.RaisePropertyChanged("Rating", PropertyChanged);
            }
        }

        public long Amount
        {
            get
            {
                return _Amount;
            }
            set
            {
                if (_Amount == value) { return; }
                _Amount = value;
                this.RaisePropertyChanged("Amount", PropertyChanged);
            }
        }

        /// <summary>
        /// Plain property, so replacing the linked Achievement raises no change event.
        /// </summary>
        public Achievement Achievement { get; set; }
        
    }
}
