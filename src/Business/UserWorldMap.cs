/*
 * Holds a user's balances and flags for one world. Only OfflineCoin raises PropertyChanged, and
 * only when its value changes; UserCoin, UserLearning and the flags change without notifying.
 */
using System.ComponentModel;

namespace IXNETEC.Business
{
    public class UserWorldMap : INotifyPropertyChanged
    {

        private long _offlineCoin;

        public event PropertyChangedEventHandler PropertyChanged;


        public int WorldMapId { get; set; }
        public long UserCoin { get; set; }
        public long UserLearning { get; set; }
        public bool IsOwned { get; set; }
        public bool IsNew { get; set; }
        public bool IsKeyEarned { get; set; }
        public int TapSeqId { get; set; }
        public long OfflineCoin { get { return _offlineCoin; } set { if (_offlineCoin == value) return; _offlineCoin = value; PropertyChangedExtensions.RaisePropertyChanged(this, "OfflineCoin", PropertyChanged); } }
        public long PlayerMaxCoin { get; set; }

        /*
         * Relationship
         */
        public WorldMap WorldMap { get; set; }
        
        public UserWorldMap()
        {
        }       
    }
}
