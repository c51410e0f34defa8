/*
 * Loads the lender data tables into dictionaries on first access and keeps them in fields.
 * InitAddAllLend makes the player's per-class lend records and per-lender rows and attaches to
 * them the unlock data and lender chances that UnlockLenderClass and LendRecordGenLender read. A
 * loan moves from unlock and offer (WaitForAccept) to either accept (Collecting) or reject
 * (WaitForNextLender). A reject lowers lend popularity, and the popularity picks the wait before
 * the next lender. A PlayerPrefs flag records whether the player has accepted or rejected an offer
 * yet.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Models;
using IXNETEC.Business;
using UnityEngine;
using IXNETEC.Services;

namespace IXNETEC.Services
{
    public partial class UserService
    {
        /// <summary>
        /// Built on the first read; a repeated LenderId keeps the last row read.
        /// </summary>
        [Preload]
        public Dictionary<int, Lender> LenderDictionary
        {
            get
            {
                if (_lenderDictionary == null)
                {
                    _lenderDictionary = new Dictionary<int, Lender>();
                    IEnumerable<Lender> lenderList = LenderDao.GetAll();
                    foreach (Lender l in lenderList)
                    {
                        _lenderDictionary[l.LenderId] = l;
                    }
                }
                return _lenderDictionary;
            }
        }

        [Preload]
        public Dictionary<int, LenderClassTypeUnlock> LenderClassDictionary
        {
            get
            {
                if (_lenderClassDictionary == null)
                {
                    _lenderClassDictionary = new Dictionary<int, LenderClassTypeUnlock>();
                    IEnumerable<LenderClassTypeUnlock> lctList = LenderClassTypeUnlockDao.GetAll();
                    foreach (LenderClassTypeUnlock l in lctList)
                    {
                        _lenderClassDictionary[l.LenderClassType] = l;
                    }
                }
                return _lenderClassDictionary;
            }
        }

        /// <summary>
        /// Groups DefaultPeriodCount rows into one container per TotalPaymentCount.
        /// </summary>
        [Preload]
        public Dictionary<int, DefaultPeriodContainer> DefaultPeriodDictionary
        {
            get
            {
                if (_defaultPeriodDictionary == null)
                {
                    _defaultPeriodDictionary = new Dictionary<int, DefaultPeriodContainer>();
                    IEnumerable<DefaultPeriodCount> defaultPeriodCountList = DefaultPeriodCountDao.GetAll();
                    foreach (DefaultPeriodCount d in defaultPeriodCountList)
                    {
                        if (!_defaultPeriodDictionary.ContainsKey(d.TotalPaymentCount))
                        {
                            _defaultPeriodDictionary[d.TotalPaymentCount] = new DefaultPeriodContainer();
                        }
                        _defaultPeriodDictionary[d.TotalPaymentCount].AddDefaultPeriodCount(d);
                    }
                }
                return _defaultPeriodDictionary;
            }
        }

        [Preload]
        public List<HistoricalDefaultConfig> HistoricalDefaultConfigList
        {
            get
            {
                if (_historicalDefaultConfigList == null)
                {
                    // Sorted by ascending HistoricalDefaultRate; OrderBy keeps the load order of
                    // rows with equal rates.
                    _historicalDefaultConfigList = HistoricalDefaultConfigDao.GetAll().OrderBy(x => x.HistoricalDefaultRate).ToList();
                }
                return _historicalDefaultConfigList;
            }
        }

        /// <summary>
        /// Groups rows into one container per lender class type.
        /// </summary>
        [Preload]
        public Dictionary<int, InterestDefaultConfigContainer> InterestDefaultDictionary
        {
            get
            {
                if (_interestDefaultDictionary == null)
                {
                    _interestDefaultDictionary = new Dictionary<int, InterestDefaultConfigContainer>();
                    IEnumerable<InterestDefaultConfig> interestDefaultConfigList = InterestDefaultConfigDao.GetAll();
                    foreach (InterestDefaultConfig d in interestDefaultConfigList)
                    {
                        if (!_interestDefaultDictionary.ContainsKey(d.LenderClassType))
                        {
                            _interestDefaultDictionary[d.LenderClassType] = new InterestDefaultConfigContainer();
                        }
                        _interestDefaultDictionary[d.LenderClassType].AddInterestDefaultConfig(d);
                    }
                }
                return _interestDefaultDictionary;
            }
        }

        /// <summary>
        /// Groups rows per lender class; GetLenderConfig then picks one by lend period.
        /// </summary>
        [Preload]
        public Dictionary<int, LenderConfigContainer> LenderConfigDictionary
        {
            get
            {
                if (_lenderConfigDictionary == null)
                {
                    _lenderConfigDictionary = new Dictionary<int, LenderConfigContainer>();
                    IEnumerable<LenderConfig> lenderConfigList = LenderConfigDao.GetAll();
                    foreach (LenderConfig d in lenderConfigList)
                    {
                        if (!_lenderConfigDictionary.ContainsKey(d.LenderClassType))
                        {
                            _lenderConfigDictionary[d.LenderClassType] = new LenderConfigContainer();
                        }
                        _lenderConfigDictionary[d.LenderClassType].AddLenderConfig(d);
                    }
                }
                return _lenderConfigDictionary;
            }
        }

        /// <summary>
        /// Null when the class has no config rows at all.
        /// </summary>
        private LenderConfig GetLenderConfig(int lenderClassType, string lendPeriod)
        {
            if (LenderConfigDictionary.ContainsKey(lenderClassType))
            {
                return LenderConfigDictionary[lenderClassType].GetLenderConfig(lendPeriod);
            }
            else
            {
                return null;
            }
        }
        
        /// <summary>
        /// A negative cached value counts as not yet computed; reading LenderRefreshDictionary
        /// fills it as a side effect of its first load.
        /// </summary>
        private int MaxLendPopularity
        {
            get
            {
                if (_maxLendPopularity < 0)
                {
                    Dictionary<int, LenderRefresh> temp = LenderRefreshDictionary;
                }
                return _maxLendPopularity;
            }
        }

        [Preload]
        public Dictionary<int, LenderRefresh> LenderRefreshDictionary
        {
            get
            {
                if (_lenderRefreshDictionary == null)
                {
                    _lenderRefreshDictionary = new Dictionary<int, LenderRefresh>();
                    IEnumerable<LenderRefresh> lenderRefreshList = LenderRefreshDao.GetAll();
                    foreach (LenderRefresh d in lenderRefreshList)
                    {
                        // Keyed by popularity; a repeated popularity keeps the last row, and the
                        // highest popularity seen is recorded along the way.
                        _lenderRefreshDictionary[d.Popularity] = d;

                        if(_maxLendPopularity < d.Popularity)
                            _maxLendPopularity = d.Popularity;
                    }
                }
                return _lenderRefreshDictionary;
            }
        }

        /// <summary>
        /// The player's per-lender rows, keyed by LenderId.
        /// </summary>
        [Preload]
        public Dictionary<int, UserLender> UserLenderDictionary
        {
            get
            {
                if (_userLenderDictionary == null)
                {
                    _userLenderDictionary = new Dictionary<int, UserLender>();
                    IEnumerable<UserLender> userLenderList = UserLenderDao.GetAll();
                    foreach (UserLender d in userLenderList)
                    {
                        _userLenderDictionary[d.LenderId] = d;
                    }
                }
                return _userLenderDictionary;
            }
        }

        /// <summary>
        /// The player's loan state, one record per lender class type.
        /// </summary>
        [Preload]
        private Dictionary<int, UserLendRecord> UserLendRecordDictionary
        {
            get
            {
                if (_userLendRecordDictionary == null)
                {
                    _userLendRecordDictionary = new Dictionary<int, UserLendRecord>();
                    IEnumerable<UserLendRecord> userLendRecords = UserLendRecordDao.GetAll();
                    foreach (UserLendRecord d in userLendRecords)
                    {
                        _userLendRecordDictionary[d.LenderClassType] = d;
                    }
                }
                return _userLendRecordDictionary;
            }
        }

        public UserLender GetUserLender(int lenderId)
        {
            if (UserLenderDictionary.ContainsKey(lenderId))
            { 
                return UserLenderDictionary[lenderId];
            }
            return null;
        }

        public UserLendRecord GetUserLendRecord(int lenderClass)
        {
            if (UserLendRecordDictionary.ContainsKey(lenderClass))
            {
                return UserLendRecordDictionary[lenderClass];
            }
            return null;
        }

        /// <summary>
        /// A missing key and a value of 0 both count as "first"; Save writes the change to disk at
        /// once.
        /// </summary>
        private void ResetFirstDefaultRate()
        {
            PlayerPrefs.SetInt(FirstDefaultRate, 0);
            PlayerPrefs.Save();
        }

        private bool IsFirstDefaultRate()
        {
            return !PlayerPrefs.HasKey(FirstDefaultRate) || PlayerPrefs.GetInt(FirstDefaultRate) == 0;
        }

        private void FinishFirstDefaultRate()
        {
            PlayerPrefs.SetInt(FirstDefaultRate, 1);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Must run before lending begins. Each lender class gets a record, starting locked and
        /// zeroed when missing. Each lender gets a row, and each lender's DisplayChance is added to
        /// its class record, which is where GetRandomLender draws from.
        /// </summary>
        public void InitAddAllLend()
        {
            int unlockVeteranIfZero = 0;
            foreach (KeyValuePair<int, LenderClassTypeUnlock> kv in LenderClassDictionary)
            {
                UserLendRecord currentUlr = GetUserLendRecord(kv.Key);
                if (currentUlr == null) //For Upgrading
                {
                    currentUlr = new UserLendRecord();
                    currentUlr.LenderClassType = kv.Key;
                    currentUlr.State = UserLendRecord.LendRecordState.Lock;
                    currentUlr.CoolDown = 0;
                    currentUlr.CollectAmount = 0;
                    currentUlr.CollectedAmount = 0;
                    currentUlr.NextCollectTime = 0;
                    currentUlr.LenderId = 0;
                    currentUlr.TargetInterest = 0;
                    currentUlr.ExtraInterestRate = 0;
                    currentUlr.ResultFail = false;
                    UserLendRecordDao.Create(currentUlr);
                    UserLendRecordDictionary[currentUlr.LenderClassType] = currentUlr;
                }
                currentUlr.LenderClassTypeUnlock = kv.Value;
                // A locked class that costs nothing is noted; if several match, only the last one
                // iterated is kept.
                if (currentUlr.LenderClassTypeUnlock.RequirementAmount == 0 && currentUlr.IsLocked)
                {
                    unlockVeteranIfZero = currentUlr.LenderClassType;
                }
            }

            foreach (KeyValuePair<int, Lender> kv in LenderDictionary)
            {
                UserLender currentUl = this.GetUserLender(kv.Key);
                if (currentUl == null)
                {
                    currentUl = new UserLender();
                    currentUl.LenderId = kv.Key;
                    currentUl.SuccessReturnCount = 0;
                    currentUl.FailReturnCount = 0;
                    UserLenderDao.Create(currentUl);
                    UserLenderDictionary[currentUl.LenderId] = currentUl;
                }
                currentUl.Lender = kv.Value;
                UserLendRecord ulr = GetUserLendRecord(currentUl.Lender.LenderClassType);
                ulr.AddLenderChance(currentUl.LenderId, currentUl.Lender.DisplayChance);
            }

            // Class type 0 is never unlocked here. The unlock still goes through the currency
            // check with an amount of 0.
            if (unlockVeteranIfZero > 0)
            {
                UnlockLenderClass(unlockVeteranIfZero);
            }
        }

        /// <summary>
        /// Cached on the first call; classes added to the dictionary later are not picked up.
        /// </summary>
        public List<int> GetAllLenderClass()
        {
            if (_allLenderClass == null)
            {
                _allLenderClass = new List<int>(LenderClassDictionary.Keys);
            }
            return _allLenderClass;
        }

        /// <summary>
        /// Returns false when the record is missing, already unlocked or not affordable. Otherwise
        /// it pays the cost and makes the class's first offer.
        /// </summary>
        public bool UnlockLenderClass(int lenderClassType)
        {
            UserLendRecord currentUlr = GetUserLendRecord(lenderClassType);
            if (currentUlr != null && currentUlr.IsLocked && CanSpendCurrency(currentUlr.LenderClassTypeUnlock.RequirementType, currentUlr.LenderClassTypeUnlock.RequirementAmount))
            {
                SpendCurrency(currentUlr.LenderClassTypeUnlock.RequirementType, currentUlr.LenderClassTypeUnlock.RequirementAmount);
                LendRecordGenLender(currentUlr);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Draws a lender from the record's chances and builds an offer in WaitForAccept. Until the
        /// EnglandLendDialog tutorial is done, the offer is fixed at one period of 1000 coins;
        /// after that it comes from the lender's LenderConfig.
        /// </summary>
        private void LendRecordGenLender(UserLendRecord ulr)
        {
            if (ulr != null)
            {
                int chosenLenderId = ulr.GetRandomLender();
                ulr.LenderId = chosenLenderId;

                if (!IsTutorialFinished("EnglandLendDialog"))
                {
                    ulr.PeriodCount = 1;
                    ulr.InterestReturnPeriod = 20;
                    ulr.ReturnPeriodReduceRate = 0;
                    ulr.LendCurrency = "Coin";
                    ulr.LendAmount = 1000;
                    ulr.CollectAmount = 0;
                    ulr.CollectedAmount = 0;


                    ulr.State = UserLendRecord.LendRecordState.WaitForAccept;
                    UserLendRecordDao.Save(ulr);
                }
                else
                {
                    Lender curLender = GetLender(chosenLenderId);
                    LenderConfig lc = GetLenderConfig(curLender.LenderClassType, curLender.LendPeriod);
                    ulr.PeriodCount = UnityEngine.Random.Range(lc.MinPeriodCount, lc.MaxPeriodCount);
                    ulr.InterestReturnPeriod = lc.InterestReturnPeriod;

                    //Get Period
                    UserSkill us = GetUserSkill(128, 5);
                    // A missing skill or a level of 0 means no reduction; otherwise the skill's
                    // current upgrade amount is used.
                    if (us == null || us.Level == 0)
                        ulr.ReturnPeriodReduceRate = 0;
                    else
                        ulr.ReturnPeriodReduceRate = us.CurrentSkillUpgrade.Amount;
                    //Get Amount
                    ulr.LendCurrency = lc.Currency;
                    // The loan is a random portion of the player's current balance in the lend
                    // currency.
                    float rate = UnityEngine.Random.Range(lc.MinLendPortion, lc.MaxLendPortion);
                    long adjustedCurrency = 0;
                    // An unknown currency leaves the base at 0, so the minimum amount applies
                    // below.
                    switch (lc.Currency)
                    {
                        case "Coin":
                            adjustedCurrency = GetCurrentCoin();
                            break;
                        case "Gem":
                            adjustedCurrency = UserData.UserGem;
                            break;
                        case "Learning":
                            adjustedCurrency = GetCurrentLearning();
                            break;
                        case "Token":
                            adjustedCurrency = UserData.UserToken;
                            break;
                    }
                    adjustedCurrency = (long)(adjustedCurrency * rate);
                    // Only one bound applies. A balance of 50000 and a rate of 0.1 give 5000; with
                    // a cap of 3000 the loan is 3000, and with a minimum of 8000 and no cap hit it
                    // is 8000.
                    if (adjustedCurrency > lc.InvestmentCap)
                        adjustedCurrency = lc.InvestmentCap;
                    else if (lc.MinLendAmount > adjustedCurrency)
                        adjustedCurrency = lc.MinLendAmount;
                    ulr.LendAmount = adjustedCurrency;
                    ulr.CollectAmount = 0;
                    ulr.CollectedAmount = 0;
                    ulr.State = UserLendRecord.LendRecordState.WaitForAccept;

                    UserLendRecordDao.Save(ulr);
                }
            }
        }

        /// <summary>
        /// Marks the first decision as done even when the player cannot pay. In that case nothing
        /// else changes and the record stays in WaitForAccept.
        /// </summary>
        public void AcceptLendRecord(UserLendRecord ulr)
        {
            if (IsFirstDefaultRate())
            {
                FinishFirstDefaultRate();
            }
            if (CanSpendCurrency(ulr.LendCurrency, ulr.LendAmount))
            { 
                SpendCurrency(ulr.LendCurrency, ulr.LendAmount);
                if (ulr.LendCurrency == "Coin")
                {
                    // Only coin loans count toward the running lent total.
                    UserData.TotalLended = UserData.TotalLended + ulr.LendAmount;
                    UserDataDao.Save(UserData);
                }
                // The cooldown spans the whole loan, and the next collection time is set from it
                // before collecting starts.
                ulr.CoolDown = ulr.TotalPeriod;

                ulr.UpdateNextCollectionTime(true);

                ulr.CollectAmount = 0;
                ulr.CollectedAmount = 0;

                
                ulr.State = UserLendRecord.LendRecordState.Collecting;
                ulr.ResultFail = false;
                UserLendRecordDao.Save(ulr);
            }
        }

        /// <summary>
        /// Lowers popularity by 1, never below 0, then starts the wait for the next lender at the
        /// new popularity.
        /// </summary>
        public void RejectLendRecord(UserLendRecord ulr)
        {
            if (IsFirstDefaultRate())
            {
                FinishFirstDefaultRate();
            }
            if (ulr != null)
            {
                if (UserData.LendPopularity > 0)
                {
                    UserData.LendPopularity = UserData.LendPopularity - 1;
                    UserDataDao.Save(UserData);
                }
                LendRecordChangeToWaiting(ulr);
            }
        }

        private void LendRecordChangeToWaiting(UserLendRecord ulr)
        {
            // The wait comes from the refresh row for the current popularity, or 30 when no row
            // exists. LastUpdate marks when it began.
            if (LenderRefreshDictionary.ContainsKey(UserData.LendPopularity))
            {
                LenderRefresh lr = LenderRefreshDictionary[UserData.LendPopularity];
                ulr.CoolDown = lr.RefreshTime;
            }
            else
            {
                ulr.CoolDown = 30;
            }
            ulr.LastUpdate = CurrentGameTime;
            ulr.State = UserLendRecord.LendRecordState.WaitForNextLender;
            UserLendRecordDao.Save(ulr);
        }

        /// <summary>
        /// Null when the id has no player row.
        /// </summary>
        private Lender GetLender(int lenderId)
        {
            UserLender ul = this.GetUserLender(lenderId);
            return ul == null ? null : ul.Lender;
        }

        /// <summary>
        /// Returns three lenders from a list of all lender ids that is shuffled once and then
        /// walked through. The list is shuffled again when walking has not started or the next
        /// three would reach its end.
        /// </summary>
        public void GetLenderForLoanMenuButton(out Lender lender1, out Lender lender2, out Lender lender3)
        {
            if (_randomLenderIdList == null)
                _randomLenderIdList = new List<int>(UserLenderDictionary.Keys);

            if (_startRandomLenderIndex < 0 || (_startRandomLenderIndex + 3) >= _randomLenderIdList.Count)
            {
                // Fisher–Yates shuffle: each slot swaps with a random slot at or after it, since
                // the integer Random.Range excludes its upper bound.
                for (int i = 0; i < _randomLenderIdList.Count; ++i)
                {
                    int temp = _randomLenderIdList[i];
                    int randomIndex = UnityEngine.Random.Range(i, _randomLenderIdList.Count);
                    _randomLenderIdList[i] = _randomLenderIdList[randomIndex];
                    _randomLenderIdList[randomIndex] = temp;
                }
                _startRandomLenderIndex = 0;
            }

            // With 9 ids, the first two calls use positions 0–2 and 3–5. On the third call 6+3 is
            // not below 9, so the list is shuffled again and 0–2 are used.
            lender1 = GetLender(_randomLenderIdList[_startRandomLenderIndex++]);
            lender2 = GetLender(_randomLenderIdList[_startRandomLenderIndex++]);
            lender3 = GetLender(_randomLenderIdList[_startRandomLenderIndex++]);
        }

        /// <summary>
        /// Pays out the pending amount, adds it to the collected total and clears it. Nothing
        /// happens when nothing is pending. Coin payouts also go into the player's lend-collected
        /// total.
        /// </summary>
        public void CollectLendRecordInterest(UserLendRecord ulr)
        {
            if (ulr.CollectAmount > 0)
            {
                EarnCurrency(ulr.LendCurrency, ulr.CollectAmount);

                ulr.CollectedAmount += ulr.CollectAmount;
                if (ulr.LendCurrency == "Coin")
                {
                    UserData.TotalLendCollected = UserData.TotalLendCollected + ulr.CollectAmount;
                    UserDataDao.Save(UserData);
                }
                ulr.CollectAmount = 0;

                UserLendRecordDao.Save(ulr);
            }
        }

        /// <summary>
        /// A record that has failed stays failed without a new draw. Otherwise the float
        /// Random.Range draws from 0 to 1, and the loan succeeds when the draw exceeds DefaultRate;
        /// a rate of 0.2 succeeds about 80% of the time. A failure is saved.
        /// </summary>
        public bool DefineLendResult(UserLendRecord ulr)
        {
            if (ulr.ResultFail)
            {
                return false;
            }

            float randomResult = UnityEngine.Random.Range(0.0f, 1.0f);

            if (randomResult > ulr.DefaultRate)
            {
                return true;
            }
            else
            {
                ulr.ResultFail = true;
                UserLendRecordDao.Save(ulr);
                return false;
            }
        }

    }
}
