/*
 * Tracks the remaining cooldown of one store product for the user. RemainCooldownTime notifies
 * only when it changes, while LastUpdateTime and the linked StoreProduct are plain properties.
 */
using System.ComponentModel;

namespace IXNETEC.Business
{
    public class UserStoreProduct : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public int UserStoreProductId { get; set; }

        /// <summary>
        /// Set separately from StoreProduct; nothing here keeps the two in step.
        /// </summary>
        public int StoreProductId { get; set; }

        private int _RemainCooldownTime;

        public int RemainCooldownTime
        {
            get { return _RemainCooldownTime; }
            set { if (_RemainCooldownTime == value) return; _RemainCooldownTime = value; this.RaisePropertyChanged("RemainCooldownTime", PropertyChanged); }
        }

        public float LastUpdateTime { get; set; }

        public StoreProduct StoreProduct { get; set; }
    }
}
