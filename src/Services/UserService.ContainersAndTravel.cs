/*
 * Part of the partial UserService. Its nested containers index configuration rows, creating their
 * collections lazily: default periods by payment count, interest configs grouped by lend period,
 * lender configs by period plus a running maximum cap, and chart patterns by index price.
 * SkillData accumulates skill amounts per rank, and TranslationData returns a random variant in
 * the chosen language. TravelToNewMap saves the new map id, then re-runs the service's
 * initialisers in a fixed order inside a transaction. It opens that transaction only when none is
 * already open. The per-map query helpers treat a worldMapId of 0 as the current map.
 */
using System.Linq;
using UnityEngine;
using Melsatra;

namespace IXNETEC.Services
{
    public partial class UserService
    {
        /// <summary>
        /// Holds at most one DefaultPeriodCount per PaymentCount.
        /// </summary>
        public class DefaultPeriodContainer
        {
            private System.Collections.Generic.Dictionary<int, IXNETEC.Business.DefaultPeriodCount> _defaultPeriodCountDictionary;

            public DefaultPeriodContainer()
            {
                
            }

            /// <summary>
            /// The dictionary is created on first access, which is why the constructor is empty.
            /// Members go through this property, never the raw field.
            /// </summary>
            private System.Collections.Generic.Dictionary<int, IXNETEC.Business.DefaultPeriodCount> DefaultPeriodCountDictionary
            {
                get
                {
                    if (_defaultPeriodCountDictionary == null)
                    {
                        _defaultPeriodCountDictionary = new System.Collections.Generic.Dictionary<int, IXNETEC.Business.DefaultPeriodCount>();
                    }

                    return _defaultPeriodCountDictionary;
                }
            }

            public void AddDefaultPeriodCount(IXNETEC.Business.DefaultPeriodCount dpc)
            {
                // Indexer assignment makes a later entry with the same PaymentCount replace the
                // earlier one instead of throwing.
                DefaultPeriodCountDictionary[dpc.PaymentCount] = dpc;
            }
        }

        /// <summary>
        /// Keeps several InterestDefaultConfig rows per LendPeriod, in the order they were added.
        /// </summary>
        public class InterestDefaultConfigContainer
        {
            private System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<IXNETEC.Business.InterestDefaultConfig>> _interestDefaultConfigDictionary;

            public InterestDefaultConfigContainer()
            {
                
            }

            private System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<IXNETEC.Business.InterestDefaultConfig>> InterestDefaultConfigDictionary
            {
                get
                {
                    if (_interestDefaultConfigDictionary == null)
                    {
                        _interestDefaultConfigDictionary = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<IXNETEC.Business.InterestDefaultConfig>>();
                    }

                    return _interestDefaultConfigDictionary;
                }
            }

            public void AddInterestDefaultConfig(IXNETEC.Business.InterestDefaultConfig idc)
            {
                // The first config for a period creates that period's list.
                if (!InterestDefaultConfigDictionary.ContainsKey(idc.LendPeriod))
                {
                    InterestDefaultConfigDictionary[idc.LendPeriod] = new System.Collections.Generic.List<IXNETEC.Business.InterestDefaultConfig>();
                }

                InterestDefaultConfigDictionary[idc.LendPeriod].Add(idc);
            }

            /// <summary>
            /// Scans the period's list and returns the first entry whose InterestRate equals
            /// interestRate. It returns null for an unknown period or when no rate matches.
            /// Example: rates 5 and 10 added for period P; (P, 10) returns the second row and (P,
            /// 7) returns null.
            /// </summary>
            public IXNETEC.Business.InterestDefaultConfig GetInterestDefaultConfig(string lendPeriod, int interestRate)
            {
                if (InterestDefaultConfigDictionary.ContainsKey(lendPeriod))
                {
                    for (int i = 0; i < InterestDefaultConfigDictionary[lendPeriod].Count; i++)
                    {
                        if (InterestDefaultConfigDictionary[lendPeriod][i].InterestRate == interestRate)
                        {
                            return InterestDefaultConfigDictionary[lendPeriod][i];
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// One LenderConfig per lend period, plus the largest InvestmentCap seen across all adds.
        /// </summary>
        public class LenderConfigContainer
        {
            private System.Collections.Generic.Dictionary<string, IXNETEC.Business.LenderConfig> _lenderConfigDictionary;
            /// <summary>
            /// Starts at 0. It only ever grows, so replacing a period's config with a smaller cap
            /// does not lower it.
            /// </summary>
            private long _maxCap;

            public LenderConfigContainer()
            {
                
            }

            private System.Collections.Generic.Dictionary<string, IXNETEC.Business.LenderConfig> LenderConfigDictionary
            {
                get
                {
                    if (_lenderConfigDictionary == null)
                    {
                        _lenderConfigDictionary = new System.Collections.Generic.Dictionary<string, IXNETEC.Business.LenderConfig>();
                    }

                    return _lenderConfigDictionary;
                }
            }

            public void AddLenderConfig(IXNETEC.Business.LenderConfig lc)
            {
                // A config for an existing period overwrites the old one.
                LenderConfigDictionary[lc.LendPeriod] = lc;

                // Example: caps of 100, 500 and 300 added in turn leave _maxCap at 500.
                if (_maxCap < lc.InvestmentCap)
                {
                    _maxCap = lc.InvestmentCap;
                }
            }

            public IXNETEC.Business.LenderConfig GetLenderConfig(string lendPeriod)
            {
                if (LenderConfigDictionary.ContainsKey(lendPeriod))
                {
                    return LenderConfigDictionary[lendPeriod];
                }
                return null;
            }
        }

        /// <summary>
        /// Patterns sharing one id and type, keyed by exact IndexPrice.
        /// </summary>
        public class LendChartPatternContainer
        {
            private int _patternId;
            private string _patternType;
            private System.Collections.Generic.Dictionary<int, IXNETEC.Business.LendChartPattern> _lendChartPatternList;

            public LendChartPatternContainer(int patternId, string patternType)
            {
                _patternId = patternId;
                _patternType = patternType;
            }

            private System.Collections.Generic.Dictionary<int, IXNETEC.Business.LendChartPattern> LendChartPatternList
            {
                get
                {
                    if (_lendChartPatternList == null)
                    {
                        _lendChartPatternList = new System.Collections.Generic.Dictionary<int, IXNETEC.Business.LendChartPattern>();
                    }
                    return _lendChartPatternList;
                }
            }

            public void AddLendChartPattern(IXNETEC.Business.LendChartPattern lcp)
            {
                // Dictionary.Add throws ArgumentException on a duplicate IndexPrice, unlike the
                // other containers here, which overwrite.
                LendChartPatternList.Add(lcp.IndexPrice, lcp);
            }

            public string PatternType
            {
                get
                {
                    return _patternType;
                }
            }

            public int PatternId
            {
                get
                {
                    return _patternId;
                }
            }

            /// <summary>
            /// Exact-key lookup with no nearest-price fallback. Returns null for a price that was
            /// never added.
            /// </summary>
            public IXNETEC.Business.LendChartPattern GetLendChartPattern(int price)
            {
                if (LendChartPatternList.ContainsKey(price))
                {
                    return LendChartPatternList[price];
                }
                return null;
            }
        }

        /// <summary>
        /// Per-skill totals indexed by rank, with a count of how many amounts were added minus how
        /// many were removed.
        /// </summary>
        public class SkillData
        {
            public int SkillId;
            public string SkillType;

            private int _count;
            public const int MaxRank = 5;
            public float[] Amounts;

            public SkillData()
            {
                // MaxRank + 1 = 6 slots, so ranks 0 through 5 are valid indexes.
                var maxCount = MaxRank + 1;
                Amounts = new float[maxCount];
                for (var i = 0; i < maxCount; i++)
                {
                    Amounts[i] = 0f;
                }
            }

            public int Count
            {
                get
                {
                    return _count;
                }
            }

            /// <summary>
            /// A rank of 6 or more leaves Amounts unchanged but still increments the count. A
            /// negative rank throws IndexOutOfRangeException.
            /// </summary>
            public void AddAmount(float amount, int rank = 0)
            {
                if (rank < Amounts.Length)
                {
                    Amounts[rank] += amount;
                }
                _count++;
            }

            /// <summary>
            /// Mirrors AddAmount. The count is decremented even when it is already zero.
            /// </summary>
            public void ReduceAmount(float amount, int rank = 0)
            {
                if (rank < Amounts.Length)
                {
                    Amounts[rank] -= amount;
                }
                _count--;
            }

            /// <summary>
            /// Returns 0 while the count is zero, whatever Amounts holds. Otherwise it returns the
            /// rank-0 base plus the given rank's slot. Example: AddAmount(2) then AddAmount(3, 2)
            /// gives GetAmount(2) = 5, GetAmount(0) = 2 and GetAmount(9) = 2.
            /// </summary>
            public float GetAmount(int rank = 0)
            {
                if (_count == 0)
                {
                    return 0f;
                }

                var total = Amounts[0];
                if (rank > 0 && rank < Amounts.Length)
                {
                    total += Amounts[rank];
                }

                return total;
            }
        }

        /// <summary>
        /// Stores alternative translations of one message; each lookup picks one of them.
        /// </summary>
        public class TranslationData
        {
            private System.Collections.Generic.List<IXNETEC.Business.TranslationNew> _translationList;

            public TranslationData()
            {
                
            }

            private System.Collections.Generic.List<IXNETEC.Business.TranslationNew> TranslationList
            {
                get
                {
                    if (_translationList == null)
                    {
                        _translationList = new System.Collections.Generic.List<IXNETEC.Business.TranslationNew>();
                    }

                    return _translationList;
                }
            }

            public void AddTranslation(IXNETEC.Business.TranslationNew tn)
            {
                TranslationList.Add(tn);
            }

            public string GetTranslatedMessage(IXNETEC.Business.Translation.Language index)
            {
                if (TranslationList.Count == 0)
                {
                    return string.Empty;
                }

                IXNETEC.Business.TranslationNew translation = null;

                if (TranslationList.Count == 1)
                {
                    translation = TranslationList[0];
                }
                else
                {
                    // The int overload of Random.Range excludes its maximum, so the index runs
                    // from 0 to Count - 1. Repeated calls may return different variants.
                    translation = TranslationList[UnityEngine.Random.Range(0, TranslationList.Count)];
                }

                if (translation != null)
                {
                    string translationStr = string.Empty;
                    // A language not listed in this switch yields an empty string.
                    switch (index)
                    {
                        case IXNETEC.Business.Translation.Language.en:
                            translationStr = translation.Eng;
                            break;
                        case IXNETEC.Business.Translation.Language.zhcn:
                            translationStr = translation.Cn;
                            break;
                        case IXNETEC.Business.Translation.Language.zhtw:
                            translationStr = translation.Zh;
                            break;
                        case IXNETEC.Business.Translation.Language.jp:
                            translationStr = translation.Jp;
                            break;
                        case IXNETEC.Business.Translation.Language.fr:
                            translationStr = translation.Fr;
                            break;
                        case IXNETEC.Business.Translation.Language.ptbr:
                            translationStr = translation.Ptbr;
                            break;
                        case IXNETEC.Business.Translation.Language.kr:
                            translationStr = translation.Kr;
                            break;
                    }
                    return translationStr;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns without doing anything for a null map or the map already current.
        /// </summary>
        public void TravelToNewMap(IXNETEC.Business.UserWorldMap uwm, bool needCommit = true)
        {
            if (uwm == null)
            {
                return;
            }

            if (uwm.WorldMapId == GetCurrentWorldMapId())
            {
                return;
            }

            // A transaction is opened only when needCommit is true and none is active. If a
            // caller's transaction is already open, the caller's commit covers every save made
            // below.
            bool beginTransaction = !Connection.IsInTransaction && needCommit;
            if (beginTransaction)
            {
                Connection.BeginTransaction();
            }

            // The new map id is stored and saved before any of the initialisers below run.
            UserData.WorldMapId = uwm.WorldMapId;
            IXNETEC.Models.UserDataDao.Save(UserData);

            InitAddAllUserTrader();
            InitUserTraderSpot(false);
            InitUserDecorationType();
            InitAddAllTraderInvestment();

            UserData.TriggerChangeWorldMap = true;
            UserData.TriggerCurrentLearning = true;

            InitUserData();
            GetActiveUserTraderList(0, true);
            UpdateTraderSkillAmount();
            InitDecorationSkill();
            InitUpdatePlayerSkill();
            InitUserDecorationTrader();
            InitUserRecommendTrader();
            InitAddUserInvestor();
            InitAddUserPolice();
            InitUserMail();
            InitAddAllLend();

            UpdateCurrentEarnCoin();

            UpdateUserInvestorOnChangeWorld();

            UpdateTraderNeverSleep();

            // Checked after UpdateTraderNeverSleep. When set, every active trader whose ActionType
            // is "IdleSleep" is woken.
            if (_TraderNeverSleep)
            {
                var rtl = GetActiveUserTraderList(0, false);

                var sleepingTraders = rtl.Where(x => x.ActionType == "IdleSleep");

                foreach (var trader in sleepingTraders)
                {
                    WakeUpTrader(trader);
                }
            }

            LastLeaderboardCoin = GetPlayerMaxCoin(0);

            // Commits only the transaction this call opened.
            if (beginTransaction)
            {
                Connection.Commit();
            }
        }

        /// <summary>
        /// Passing 0 resolves to the current map. An unknown map id returns an empty string.
        /// </summary>
        public string GetCoinIconName(int worldMapId = 0)
        {
            if (worldMapId == 0)
            {
                worldMapId = GetCurrentWorldMapId();
            }
            var wm = GetWorldMap(worldMapId);
            if (wm != null)
            {
                return wm.CoinIconSpriteName;
            }
            return string.Empty;
        }

        public string GetLearningIconName(int worldMapId = 0)
        {
            if (worldMapId == 0)
            {
                worldMapId = GetCurrentWorldMapId();
            }
            var wm = GetWorldMap(worldMapId);
            if (wm != null)
            {
                return wm.LearningIconSpriteName;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the same sprite name for every map; the parameter is not read.
        /// </summary>
        public string GetGemIconName(int worldMapId = 0)
        {
            return "icon_gem";
        }

        public string GetCurrencyIconName(string currency)
        {
            // The comparison is case-insensitive, so "Gem" returns "icon_gem". A null currency
            // throws NullReferenceException, and unknown names return an empty string.
            var normalizedCurrency = currency.ToLower();

            if (normalizedCurrency == "coin")
            {
                // Coin and learning icons always come from the current map, because no map id is
                // passed.
                return GetCoinIconName();
            }

            if (normalizedCurrency == "learning")
            {
                return GetLearningIconName();
            }

            if (normalizedCurrency == "gem")
            {
                return GetGemIconName();
            }

            if (normalizedCurrency == "token")
            {
                return "icon_token";
            }

            if (normalizedCurrency == "key")
            {
                return "icon_key";
            }

            return string.Empty;
        }

        /// <summary>
        /// Maps with no user record count as locked.
        /// </summary>
        public bool IsUnlockedWorldMap(int worldMapId = 0)
        {
            if (worldMapId == 0)
            {
                worldMapId = GetCurrentWorldMapId();
            }
            if (!_userWorldMapDictionary.ContainsKey(worldMapId))
            {
                return false;
            }

            return _userWorldMapDictionary[worldMapId].IsOwned;
        }

        /// <summary>
        /// Returns 0 when the user has no record for the map.
        /// </summary>
        public long GetEarnKeyTarget(int worldMapId = 0)
        {
            if (worldMapId == 0)
            {
                worldMapId = GetCurrentWorldMapId();
            }
            if (!_userWorldMapDictionary.ContainsKey(worldMapId))
            {
                return 0;
            }

            return _userWorldMapDictionary[worldMapId].WorldMap.GainKeyTarget;
        }

        public bool IsKeyEarned(int worldMapId = 0)
        {
            if (worldMapId == 0)
            {
                worldMapId = GetCurrentWorldMapId();
            }
            if (!_userWorldMapDictionary.ContainsKey(worldMapId))
            {
                return false;
            }

            return _userWorldMapDictionary[worldMapId].IsKeyEarned;
        }

        /// <summary>
        /// Awards at most one key per map. Once IsKeyEarned is set, later calls do nothing, and
        /// unknown maps are ignored. The flag is saved before EarnKey(1) runs.
        /// </summary>
        public void EarnWorldKey(int worldMapId = 0)
        {
            if (worldMapId == 0)
            {
                worldMapId = GetCurrentWorldMapId();
            }
            if (_userWorldMapDictionary.ContainsKey(worldMapId) && !_userWorldMapDictionary[worldMapId].IsKeyEarned)
            {
                _userWorldMapDictionary[worldMapId].IsKeyEarned = true;
                IXNETEC.Models.UserWorldMapDao.Save(_userWorldMapDictionary[worldMapId]);
                EarnKey(1);
            }
        }

        /// <summary>
        /// Returns the key of the first investor, in dictionary enumeration order, whose
        /// UnlockWorldMapId matches. It falls back to 1 when none matches.
        /// </summary>
        public int GetWorldInfoInvestorId(int worldMapId = 0)
        {
            if (worldMapId == 0)
            {
                worldMapId = GetCurrentWorldMapId();
            }

            foreach (var kvp in InvestorDictionary)
            {
                var investor = kvp.Value;
                if (investor.UnlockWorldMapId == worldMapId)
                {
                    return kvp.Key;
                }
            }
            return 1;
        }

        /// <summary>
        /// Zeroes coin and learning on every map record and saves each one separately. This method
        /// opens no transaction of its own.
        /// </summary>
        public void ResetAllCoinAndLearning()
        {
            foreach (var kvp in UserWorldMapDictionary)
            {
                kvp.Value.UserCoin = 0;
                kvp.Value.UserLearning = 0;
                IXNETEC.Models.UserWorldMapDao.Save(kvp.Value);
            }
        }

        #region Test Massive Earn Coin

        /// <summary>
        /// Static, so one lock object is shared by every UserService instance.
        /// </summary>
        private static object _massiveEarnCoinLock = new object();

        public static int UniqueIdTest = 1000;

        #endregion
    }
}
