/*
 * Tracks ownership of one custom item with the Owned number: 1 means claimable and 2 means owned.
 * SetCanClaim and SetOwned move between these states.
 */
using System.ComponentModel;

namespace IXNETEC.Business
{
    public class UserPlayerCustom : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public int PlayerCustomId { get; set; }

        public int Owned { get; set; }

        public bool Wear { get; set; }

        public PlayerCustom PlayerCustom { get; set; }

        public bool IsOwned()
        {
            return Owned == 2;
        }

        public bool CanClaim()
        {
            return Owned == 1;
        }

        public void SetCanClaim()
        {
            // Only moves 0 to 1, so an item that is already claimable or owned is never pushed
            // back to claimable.
            if (Owned == 0)
            {
                Owned = 1;
            }
        }

        public void SetOwned()
        {
            Owned = 2;
        }
    }
}
