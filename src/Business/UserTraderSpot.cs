/*
 * Places a user trader at a numbered spot in a world and raises PropertyChanged for the trader id,
 * visibility and buff trigger.
 */
using System.ComponentModel;

namespace IXNETEC.Business
{
    public class UserTraderSpot : INotifyPropertyChanged
    {
        private int _UserTraderId;
        private bool _Show;
		/// <summary>
		/// This backing field is public, so writing it directly bypasses the TriggerBuff property
		/// and raises no event.
		/// </summary>
		public bool _TriggerBuff;
        public event PropertyChangedEventHandler PropertyChanged;

        public int UserTraderSpotId { get; set; }
        public int UserTraderId { get { return _UserTraderId; } set { if (_UserTraderId == value) return; _UserTraderId = value; PropertyChangedExtensions.RaisePropertyChanged(this, "UserTraderId", PropertyChanged); } }
        public int Spot { get; set; }
        public bool Show { get { return _Show; } set { if (_Show == value) return; _Show = value; PropertyChangedExtensions.RaisePropertyChanged(this, "Show", PropertyChanged); } }
        public int WorldMapId { get; set; }

        /*
         * Relationship
         */
        public UserTrader UserTrader { get; set; }
		/// <summary>
		/// Unlike UserTraderId and Show, this setter has no equality guard, so every assignment
		/// notifies, even a repeated true.
		/// </summary>
		public bool TriggerBuff { get { return _TriggerBuff; } set { _TriggerBuff = value; PropertyChangedExtensions.RaisePropertyChanged(this, "TriggerBuff", PropertyChanged); } }

        public UserTraderSpot()
        {
        }
    }
}
