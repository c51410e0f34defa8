/*
 * Holds the state of one lending offer: amount, rates and period settings, a State that raises an
 * event when it changes, and how much has been collected. Period length, per-period interest,
 * total interest, total expected return and the unpaid remainder are worked out from the stored
 * fields each time they are read. AddLenderChance builds a weighted list of lender ids, and
 * GetRandomLender picks one at random in proportion to its chance. The requirement properties read
 * through the LenderClassTypeUnlock field, so that field must be set before they are read.
 */
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;

namespace IXNETEC.Business
{
    public class UserLendRecord : INotifyPropertyChanged
    {
        public UserLendRecord()
        {
        }

        public enum LendRecordState
        {
            Lock,
            WaitForAccept,
            WaitForNextLender,
            Collecting,
            Result
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public int LenderClassType { get; set; }
        public float CoolDown { get; set; }

        public long CollectAmount { get; set; }
        public long CollectedAmount { get; set; }
        public float NextCollectTime { get; set; }

        private LendRecordState _state;

        public int LenderId { get; set; }
        public int TargetInterest { get; set; }
        public float LastUpdate { get; set; }

        public long LendAmount { get; set; }
        public string LendCurrency { get; set; }
        public int PeriodCount { get; set; }
        public int InterestReturnPeriod { get; set; }
        public float DefaultRate { get; set; }
        public bool ResultFail { get; set; }
        public float ReturnPeriodReduceRate { get; set; }
        public int ExtraInterestRate { get; set; }

        /// <summary>
        /// With assign true, the next collection time is set to one reduced period; otherwise one
        /// reduced period is added to it. A period of 100 with a reduce rate of 0.2 gives 80, then
        /// 160 after a call with assign false.
        /// </summary>
        public void UpdateNextCollectionTime(bool assign = true)
        {
            if (assign)
            {
                NextCollectTime = InterestReturnPeriod* (1 - ReturnPeriodReduceRate);
            }
            else
            {
                NextCollectTime += InterestReturnPeriod* (1 - ReturnPeriodReduceRate);
            }
        }

        public LendRecordState State
        {
            get { return _state; }
            set
            {
                if (_state == value)
                    return;
                _state = value;
                this.RaisePropertyChanged("State", PropertyChanged);
            }
        }

        public int RealInterestReturnPeriod
        {
            // The result is truncated to int: a period of 45 with a rate of 0.1 gives 40.5,
            // returned as 40. TotalPeriod uses this truncated value, while
            // UpdateNextCollectionTime uses the untruncated float.
            get { return (int)(InterestReturnPeriod * (1 - ReturnPeriodReduceRate)); }
        }

        public int TotalPeriod
        {
            get { return PeriodCount * RealInterestReturnPeriod; }
        }

        public bool IsLocked { get { return State == LendRecordState.Lock; } }

        private List<LenderDisplayPair> _lenderDisplayPairList;
        private List<LenderDisplayPair> LenderDisplayPairList
        {
            get
            {
                if (_lenderDisplayPairList == null) _lenderDisplayPairList = new List<LenderDisplayPair>();
                return _lenderDisplayPairList;
            }
        }

        private class LenderDisplayPair
        {
            public int LenderId;
            public float DisplayChance;
        }

        /// <summary>
        /// Running sum of every chance added so far, used as the top of the random range. It is
        /// never reset, and entries are never removed from the list.
        /// </summary>
        private float _maxChance;

        public void AddLenderChance(int lenderId, float chance)
        {
            LenderDisplayPair pair = new LenderDisplayPair() { LenderId = lenderId, DisplayChance = chance };
            _maxChance += chance;
            LenderDisplayPairList.Add(pair);
        }

        public int GetRandomLender()
        {
            // Each chance is subtracted in turn until the draw falls within an entry. With chances
            // 2 and 3 the sum is 5; a draw of 3.5 passes the first entry, leaving 1.5, and lands
            // on the second. An empty list returns 0.
            float randomValue = Random.Range(0, _maxChance);

            for (int i = 0; i < LenderDisplayPairList.Count; i++)
            {
                if (LenderDisplayPairList[i].DisplayChance >= randomValue)
                    return LenderDisplayPairList[i].LenderId;
                randomValue -= LenderDisplayPairList[i].DisplayChance;
            }

            return 0;
        }

        public LenderClassTypeUnlock LenderClassTypeUnlock;

        public string RequirementCurrency
        {
            get { return LenderClassTypeUnlock.RequirementType; }
        }

        public long RequirementAmount
        {
            get { return LenderClassTypeUnlock.RequirementAmount; }
        }

        public long Interest
        {
            get
            {
                // Uses integer arithmetic with truncation. A target of 10 plus 2 extra on 1000
                // over 4 periods gives 12*1000/400 = 30 per period. A PeriodCount of 0 throws
                // DivideByZeroException.
                return (TargetInterest + ExtraInterestRate) * LendAmount / (100 * PeriodCount);
            }
        }

        public long TotalInterest
        {
            // Interest is truncated before it is multiplied, so this can be a little below the
            // exact total: 12*1001/400 gives 30, and 4*30 = 120 instead of 120.12.
            get { return Interest * PeriodCount; }
        }

        public long TotalReturn
        {
            get { return LendAmount + TotalInterest; }
        }

        /// <summary>
        /// The part of the expected return still unpaid: a TotalReturn of 1120 with 600 collected
        /// leaves 520.
        /// </summary>
        public long Defaulted { get { return TotalReturn - CollectedAmount; } }
    }
}
