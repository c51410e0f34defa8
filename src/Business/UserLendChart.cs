/*
 * Models a lend chart for one world map as a current series and a next series of int points, with
 * array sizes derived from CurrentPointIndex. The numbered properties, the array getters and the
 * index-based get and set methods all read and write the same two arrays. The methods treat the
 * two arrays as one sequence. Writing a point raises no event. UpdateLendChartTrigger raises an
 * event on every assignment, even of the same value, while the refresh-time and pattern properties
 * raise one only when their value changes.
 */
using System.ComponentModel;

namespace IXNETEC.Business
{
    public class UserLendChart : INotifyPropertyChanged
    {
        public const int CurrentPointIndex = 9;

        /// <summary>
        /// With CurrentPointIndex at 9 this is 9*2+2 = 20. That equals twice ChartSetCount, so the
        /// index-based methods cover both arrays exactly.
        /// </summary>
        public const int TotalPoint = CurrentPointIndex * 2 + 2;
        /// <summary>
        /// This is 10 per series, so CurrentPointIndex is the last slot of each array.
        /// </summary>
        public const int ChartSetCount = CurrentPointIndex + 1;

        public UserLendChart()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public int UserLendChartId { get; set; }
        public int WorldMapId { get; set; }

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

        /// <summary>
        /// Both arrays are sized from ChartSetCount. The numbered properties are hard-coded to
        /// indices 0 to 9 and assume ten slots.
        /// </summary>
        private int[] _chartIndexPoints = new int[ChartSetCount];
        public int ChartIndex1 { get { return _chartIndexPoints[0]; } set { _chartIndexPoints[0] = value; } }
        public int ChartIndex2 { get { return _chartIndexPoints[1]; } set { _chartIndexPoints[1] = value; } }
        public int ChartIndex3 { get { return _chartIndexPoints[2]; } set { _chartIndexPoints[2] = value; } }
        public int ChartIndex4 { get { return _chartIndexPoints[3]; } set { _chartIndexPoints[3] = value; } }
        public int ChartIndex5 { get { return _chartIndexPoints[4]; } set { _chartIndexPoints[4] = value; } }
        public int ChartIndex6 { get { return _chartIndexPoints[5]; } set { _chartIndexPoints[5] = value; } }
        public int ChartIndex7 { get { return _chartIndexPoints[6]; } set { _chartIndexPoints[6] = value; } }
        public int ChartIndex8 { get { return _chartIndexPoints[7]; } set { _chartIndexPoints[7] = value; } }
        public int ChartIndex9 { get { return _chartIndexPoints[8]; } set { _chartIndexPoints[8] = value; } }
        public int ChartIndexCurrent { get { return _chartIndexPoints[CurrentPointIndex]; } set { _chartIndexPoints[CurrentPointIndex] = value; } }

        private int[] _nextChartIndexPoints = new int[ChartSetCount];
        public int NextChartIndex1 { get { return _nextChartIndexPoints[0]; } set { _nextChartIndexPoints[0] = value; } }
        public int NextChartIndex2 { get { return _nextChartIndexPoints[1]; } set { _nextChartIndexPoints[1] = value; } }
        public int NextChartIndex3 { get { return _nextChartIndexPoints[2]; } set { _nextChartIndexPoints[2] = value; } }
        public int NextChartIndex4 { get { return _nextChartIndexPoints[3]; } set { _nextChartIndexPoints[3] = value; } }
        public int NextChartIndex5 { get { return _nextChartIndexPoints[4]; } set { _nextChartIndexPoints[4] = value; } }
        public int NextChartIndex6 { get { return _nextChartIndexPoints[5]; } set { _nextChartIndexPoints[5] = value; } }
        public int NextChartIndex7 { get { return _nextChartIndexPoints[6]; } set { _nextChartIndexPoints[6] = value; } }
        public int NextChartIndex8 { get { return _nextChartIndexPoints[7]; } set { _nextChartIndexPoints[7] = value; } }
        public int NextChartIndex9 { get { return _nextChartIndexPoints[8]; } set { _nextChartIndexPoints[8] = value; } }
        public int NextChartIndex10 { get { return _nextChartIndexPoints[9]; } set { _nextChartIndexPoints[9] = value; } }

        /// <summary>
        /// Returns the stored array itself, not a copy, so a caller writing into it changes the
        /// chart's points directly and raises no event.
        /// </summary>
        public int[] ChartIndexPoints { get { return _chartIndexPoints; } }
        public int[] NextChartIndexPoints { get { return _nextChartIndexPoints; } }

        public float LastUpdateTime { get; set; }

        private bool _updateLendChartTrigger;
        public bool UpdateLendChartTrigger
        {
            get { return _updateLendChartTrigger; }
            set {
                // This setter has no equality check, so assigning the same bool again still raises
                // UpdateLendChartTrigger.
                _updateLendChartTrigger = value;
                this.RaisePropertyChanged("UpdateLendChartTrigger", PropertyChanged);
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
        /// Indices below ChartSetCount read the current series and the rest read the next one, so
        /// index 12 reads NextChartIndexPoints[2]. Any index outside 0 to TotalPoint-1 returns -1.
        /// </summary>
        public int GetIndexPointValue(int index)
        {
            if (index < 0 || index >= TotalPoint) return -1;
            if (index < ChartSetCount) return ChartIndexPoints[index];
            return NextChartIndexPoints[index - ChartSetCount];
        }

        /// <summary>
        /// Uses the same mapping as GetIndexPointValue, and an index out of range is ignored
        /// without any error.
        /// </summary>
        public void SetIndexPointValue(int index, int value)
        {
            if (index < 0 || index >= TotalPoint) return;
            if (index < ChartSetCount) ChartIndexPoints[index] = value;
            else NextChartIndexPoints[index - ChartSetCount] = value;
        }
    }
}
