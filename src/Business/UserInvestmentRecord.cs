/*
 * Minimal record of a user investment entry: an id, an investment type string and a sell count. It
 * implements INotifyPropertyChanged, but its auto-properties raise no events.
 */
using System.ComponentModel;

namespace IXNETEC.Business
{
    public class UserInvestmentRecord : INotifyPropertyChanged
    {
        // Constructors
        public UserInvestmentRecord()
        {
        }

        // Events
        public event PropertyChangedEventHandler PropertyChanged;


        // Properties
        public int UserInvestmentRecordId { get; set; }
        public string InvestmentType { get; set; }
        public int SellCount { get; set; }
    }
}
