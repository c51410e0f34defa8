/*
 * Models an index chart for one world map as two ten-point series of long values: a current
 * series, whose slot at CurrentPointIndex holds the present value, and a next series. The numbered
 * properties, the two array getters and the index-based get and set methods all read and write the
 * same two arrays. The methods treat the two arrays as one 20-slot sequence. Writing a point
 * raises no event. The refresh-time and pattern properties raise events when their value changes,
 * and the two TriggerRefresh properties exist only to raise events when assigned.
 */
using System.ComponentModel;

namespace IXNETEC.Business
{
    public class UserIndexChart : INotifyPropertyChanged
    {
        /// <summary>
        /// Index 9 is the last slot of the ten-element current array, so ChartIndexCurrent is the
        /// slot after ChartIndex9.
        /// </summary>
        public const int CurrentPointIndex = 9;
        public UserIndexChart()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public int UserIndexChartId { get; set; }
        public int WorldMapId { get; set; }

        /// <summary>
        /// The array is fixed at ten entries, and the numbered properties are hard-coded to indices
        /// 0 to 9.
        /// </summary>
        private long[] _chartIndexPoints = new long[10];

        /// <summary>
        /// These setters write straight into the array without raising PropertyChanged, so bound
        /// listeners are not told about point updates made through them.
        /// </summary>
        public long ChartIndex1 { get { return _chartIndexPoints[0]; } set { _chartIndexPoints[0] = value; } }
        public long ChartIndex2 { get { return _chartIndexPoints[1]; } set { _chartIndexPoints[1] = value; } }
        public long ChartIndex3 { get { return _chartIndexPoints[2]; } set { _chartIndexPoints[2] = value; } }
        public long ChartIndex4 { get { return _chartIndexPoints[3]; } set { _chartIndexPoints[3] = value; } }
        public long ChartIndex5 { get { return _chartIndexPoints[4]; } set { _chartIndexPoints[4] = value; } }
        public long ChartIndex6 { get { return _chartIndexPoints[5]; } set { _chartIndexPoints[5] = value; } }
        public long ChartIndex7 { get { return _chartIndexPoints[6]; } set { _chartIndexPoints[6] = value; } }
        public long ChartIndex8 { get { return _chartIndexPoints[7]; } set { _chartIndexPoints[7] = value; } }
        public long ChartIndex9 { get { return _chartIndexPoints[8]; } set { _chartIndexPoints[8] = value; } }
        public long ChartIndexCurrent { get { return _chartIndexPoints[CurrentPointIndex]; } set { _chartIndexPoints[CurrentPointIndex] = value; } }

        private long[] _nextChartIndexPoints = new long[10];
        public long NextChartIndex1 { get { return _nextChartIndexPoints[0]; } set { _nextChartIndexPoints[0] = value; } }
        public long NextChartIndex2 { get { return _nextChartIndexPoints[1]; } set { _nextChartIndexPoints[1] = value; } }
        public long NextChartIndex3 { get { return _nextChartIndexPoints[2]; } set { _nextChartIndexPoints[2] = value; } }
        public long NextChartIndex4 { get { return _nextChartIndexPoints[3]; } set { _nextChartIndexPoints[3] = value; } }
        public long NextChartIndex5 { get { return _nextChartIndexPoints[4]; } set { _nextChartIndexPoints[4] = value; } }
        public long NextChartIndex6 { get { return _nextChartIndexPoints[5]; } set { _nextChartIndexPoints[5] = value; } }
        public long NextChartIndex7 { get { return _nextChartIndexPoints[6]; } set { _nextChartIndexPoints[6] = value; } }
        public long NextChartIndex8 { get { return _nextChartIndexPoints[7]; } set { _nextChartIndexPoints[7] = value; } }
        public long NextChartIndex9 { get { return _nextChartIndexPoints[8]; } set { _nextChartIndexPoints[8] = value; } }
        public long NextChartIndex10 { get { return _nextChartIndexPoints[9]; } set { _nextChartIndexPoints[9] = value; } }

        /// <summary>
        /// Returns the stored array itself, not a copy, so a caller writing into it changes the
        /// chart's points directly and raises no event.
        /// </summary>
        public long[] ChartIndexPoints { get { return _chartIndexPoints; } }
        public long[] NextChartIndexPoints { get { return _nextChartIndexPoints; } }

        public float LastUpdateTime { get; set; }

        private int _RemainRefreshTime;
        public int RemainRefreshTime
        {
            get { return _RemainRefreshTime; }
            set
            {
                if (_RemainRefreshTime == value)
                    return;
                _RemainRefreshTime = value;
                this.RaisePropertyChanged("RemainRefreshTime", PropertyChanged);
            }
        }

        private int _CurrentPattern;
        public int CurrentPattern
        {
            get { return _CurrentPattern; }
            set
            {
                if (_CurrentPattern == value)
                    return;
                _CurrentPattern = value;
                this.RaisePropertyChanged("CurrentPattern", PropertyChanged);
            }
        }

        private int _RemainPatternCount;
        public int RemainPatternCount
        {
            get { return _RemainPatternCount; }
            set
            {
                if (_RemainPatternCount == value)
                    return;
                _RemainPatternCount = value;
                this.RaisePropertyChanged("RemainPatternCount", PropertyChanged);
            }
        }

        /// <summary>
        /// Indices 0 to 9 read the current series and 10 to 19 read the next one, so index 13 reads
        /// NextChartIndexPoints[3]. Any index outside 0 to 19 returns -1, which cannot be told
        /// apart from a stored value of -1.
        /// </summary>
        public long GetIndexPointValue(int index)
        {
            if (index < 0 || index >= 20) return -1;
            if (index < 10) return ChartIndexPoints[index];
            return NextChartIndexPoints[index - 10];
        }

        /// <summary>
        /// Uses the same mapping as GetIndexPointValue, and an index outside 0 to 19 is ignored
        /// without any error.
        /// </summary>
        public void SetIndexPointValue(int index, long value)
        {
            if (index < 0 || index >= 20) return;
            if (index < 10) ChartIndexPoints[index] = value;
            else NextChartIndexPoints[index - 10] = value;
        }

        /// <summary>
        /// The getter always returns true and the setter ignores the value it is given. Assigning
        /// any bool therefore only raises TriggerRefreshOffer, and works as a refresh signal.
        /// </summary>
        public bool TriggerRefreshOffer
        {
            get { return true; }
            set { this.RaisePropertyChanged("TriggerRefreshOffer", PropertyChanged); }
        }

        /// <summary>
        /// Works the same way as TriggerRefreshOffer: any assignment raises
        /// TriggerRefreshOfferRemainTime and the value is ignored.
        /// </summary>
        public bool TriggerRefreshOfferRemainTime
        {
            get { return true; }
            set { this.RaisePropertyChanged("TriggerRefreshOfferRemainTime", PropertyChanged); }
        }

        public int CheckUniqueId { get; set; }
    }
}
