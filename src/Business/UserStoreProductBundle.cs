/*
 * Tracks one store bundle for the user: a remaining-time counter and a purchased flag, both of
 * which notify listeners only on an actual change, plus the linked StoreProduct.
 */
using System.ComponentModel;

namespace IXNETEC.Business
{
    public class UserStoreProductBundle : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public int UserStoreProductBundleId { get; set; }

        /// <summary>
        /// Set separately from StoreProduct; nothing here keeps the id and the object in step.
        /// </summary>
        public int StoreProductId { get; set; }

        private int _RemainTime;

        public int RemainTime
        {
            get { return _RemainTime; }
            set { if (_RemainTime == value) return; _RemainTime = value; this.RaisePropertyChanged("RemainTime", PropertyChanged); }
        }

        private bool _Purchased;

        public bool Purchased
        {
            get { return _Purchased; }
            set { if (_Purchased == value) return; _Purchased = value; this.RaisePropertyChanged("Purchased", PropertyChanged); }
        }

        public float LastUpdateTime { get; set; }

        public StoreProduct StoreProduct { get; set; }
    }
}
