/*
 * Records one news item published to the user: its publish time in game time, the trader,
 * investment, decoration and index figures tied to it, and the News definition. All its properties
 * are auto-implemented, so PropertyChanged is declared but no assignment raises it.
 */
using System.ComponentModel;

namespace IXNETEC.Business
{
    public class UserNewsRecord : INotifyPropertyChanged
    {
        // Constructors
        public UserNewsRecord()
        {
        }

        // Events
        public event PropertyChangedEventHandler PropertyChanged;


        // Properties
        public int UserNewsRecordId { get; set; }
        public int NewsId { get; set; }
        public float PublishGameTime { get; set; }
        public int TraderId { get; set; }
        public int InvestmentId { get; set; }
        public long InvestmentAmount { get; set; }
        public int DecorationId { get; set; }
        public long CurrentIndexPrice { get; set; }
        public long IndexPrice { get; set; }
        public int IndexPredictPoint { get; set; }
        public News News { get; set; }
    }
}
