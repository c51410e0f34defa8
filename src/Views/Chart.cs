using UnityEngine;

namespace IXNETEC.Views
{
    /// <summary>
    /// Price chart of an investment: the price range, step and the last five prices. Nothing is
    /// drawn here; the chart keeps the data it was given.
    /// </summary>
    public class Chart : MonoBehaviour
    {
        public struct ChartData
        {
            public float max;
            public float min;
            public float unit;
            public float point1;
            public float point2;
            public float point3;
            public float point4;
            /// <summary>The live price; points 1 to 4 are the history before it.</summary>
            public float point5;
        }

        public ChartData Data { get; private set; }

        public void SetChartData(ChartData data)
        {
            this.Data = data;
        }
    }
}
