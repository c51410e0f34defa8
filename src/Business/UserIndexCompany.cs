/*
 * Holds the user's state for one index company offer: whether it is unlocked, a State string, the
 * current recommendation, the owned lots, a result price, and ten recorded prices. The recorded
 * prices are reached only through the bounds-checked get and set methods. CanBuyOffer and IsWin
 * are worked out from the current recommendation each time they are read. IsWin compares
 * OwnedLotType with the constants in IndexCompanyOwnedLotType, and UserIndexCompanyState lists the
 * state strings.
 */
using System.ComponentModel;


namespace IXNETEC.Business
{
    public class UserIndexCompany : INotifyPropertyChanged
    {
        public UserIndexCompany()
        {
        }

        private long[] RecordedIndexPrices = new long[10];

        public event PropertyChangedEventHandler PropertyChanged;
        public int IndexCompanyId { get; set; }
        public bool IsUnlocked { get; set; }
        public string State { get; set; }

        public int CurrentIndexRecommendationId { get; set; }
        public int OwnedLots { get; set; }
        public int RemainRefreshCount { get; set; }
        public bool IsClaimed { get; set; }
        public string OwnedLotType { get; set; }
        public long ResultIndexPrice { get; set; }
        public int CooldownRemainTime { get; set; }
        public long BuyPrice { get; set; }

        public IndexCompany IndexCompany { get; set; }
        public IndexRecommendationConfig CurrentIndexRecommendation { get; set; }
        public bool CanBuyOffer
        {
            get
            {
                // True only when a recommendation exists and its TargetPriceRefreshCount equals
                // RemainRefreshCount. With a target of 3, a RemainRefreshCount of 3 allows buying
                // and 2 does not.
                return CurrentIndexRecommendation != null &&
                CurrentIndexRecommendation.TargetPriceRefreshCount == RemainRefreshCount;
            }
        }

        public bool IsWin
        {
            get
            {
                if (CurrentIndexRecommendation == null || IndexCompany == null)
                    return false;

                // A ResultIndexPrice of zero makes IsWin false for both lot types.
                if (ResultIndexPrice == 0)
                    return false;

                // High wins at or above the target, Low only strictly below it. With a target of
                // 100, a result of 100 wins for High and loses for Low. Any other OwnedLotType
                // string loses.
                if (OwnedLotType == IndexCompanyOwnedLotType.High)
                {
                    return ResultIndexPrice >= CurrentIndexRecommendation.TargetIndexPrice;
                }
                else if (OwnedLotType == IndexCompanyOwnedLotType.Low)
                {
                    return ResultIndexPrice < CurrentIndexRecommendation.TargetIndexPrice;
                }

                return false;
            }
        }

        public long GetRecordedIndexPrice(int index)
        {
            // Indices outside 0 to 9 read as 0, and writes to them are dropped by
            // SetRecordedIndexPrice.
            if (index >= RecordedIndexPrices.Length || index < 0)
                return 0;
            return RecordedIndexPrices[index];
        }

        public void SetRecordedIndexPrice(int index, long value)
        {
            if (index >= RecordedIndexPrices.Length || index < 0)
                return;
            RecordedIndexPrices[index] = value;
        }
    }

    public class UserIndexCompanyState
    {
        public const string Idle = "Idle";
        public const string Bought = "Bought";
        public const string CanClaim = "CanClaim";
        public const string Cooldown = "Cooldown";

        public UserIndexCompanyState() { }
    }

    public class IndexCompanyOwnedLotType
    {
        public const string High = "High";
        public const string Low = "Low";

        public IndexCompanyOwnedLotType()
        {
        }
    }
}
