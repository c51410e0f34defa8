/*
 * Keeps the player's store and trader state in memory. Most [Preload] properties load their table
 * from a DAO on first read, cache it in a backing field, and link rows to related records, such as
 * store products to their StoreProduct and user traders to their Trader. Lookup methods read these
 * caches, while GetUserStoreProduct and InitAddAllUserTrader create missing rows through the DAO
 * and add them to the same caches so later reads see them. Tap rewards advance a per-user sequence
 * and roll the next target tap count. Trader logic builds derived caches (the premium id list,
 * gacha candidates per rank, and active traders overall and per world map) on top of
 * TraderDictionary and UserTraderDictionary, so those base dictionaries must be loaded before the
 * derived ones are read.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using IXNETEC.Models;
using IXNETEC.Business;

namespace IXNETEC.Services
{
    public partial class UserService : ServiceBase
    {
        /// <summary>
        /// Starts the purchase cooldown of a store product by copying its PurchaseCooldown into the
        /// user row and saving it; GetUserStoreProduct creates that row first if the product has
        /// none yet.
        /// </summary>
        public void SetConsumableBundleCooldown(int storeProductId)
        {
            var userStoreProduct = GetUserStoreProduct(storeProductId);
            userStoreProduct.RemainCooldownTime = userStoreProduct.StoreProduct.PurchaseCooldown;
            UserStoreProductDao.Save(userStoreProduct);
        }

        #region UserStoreProduct

        /// <summary>
        /// Maps StoreProductId to the user's row for that product, loaded on first read;
        /// ToDictionary throws if two rows share a StoreProductId.
        /// </summary>
        [Models.Preload]
        public Dictionary<int, UserStoreProduct> UserStoreProductDict
        {
            get
            {
                if (_UserStoreProductDict == null)
                {
                    _UserStoreProductDict = UserStoreProductDao.GetAll().ToDictionary(x => x.StoreProductId);
                    foreach (var userStoreProduct in _UserStoreProductDict.Values)
                    {
                        // Each cached row gets its StoreProduct attached here, which
                        // SetConsumableBundleCooldown reads for PurchaseCooldown.
                        userStoreProduct.StoreProduct = GetStoreProduct(userStoreProduct.StoreProductId);
                    }
                }
                return _UserStoreProductDict;
            }
        }

        /// <summary>
        /// Returns the cached row, or creates, persists and caches one with zero remaining
        /// cooldown, so callers get a row rather than null.
        /// </summary>
        public UserStoreProduct GetUserStoreProduct(int storeProductId)
        {
            if (!UserStoreProductDict.ContainsKey(storeProductId))
            {
                var userStoreProduct = new UserStoreProduct()
                {
                    StoreProductId = storeProductId,
                    RemainCooldownTime = 0
                };
                // The row is created through the DAO before it is attached and cached; if Create
                // throws, nothing is added to the cache.
                UserStoreProductDao.Create(userStoreProduct);
                userStoreProduct.StoreProduct = GetStoreProduct(storeProductId);
                UserStoreProductDict.Add(storeProductId, userStoreProduct);
            }

            return UserStoreProductDict[storeProductId];
        }

        #endregion
        #region Start Bundle

        /// <summary>
        /// Start-bundle sequence rows keyed by StoreProductId; a repeated StoreProductId makes
        /// ToDictionary throw.
        /// </summary>
        [Models.Preload]
        public Dictionary<int, StartBundleSeq> StartBundleSeqDictionary
        {
            get
            {
                if (_startBundleSeqDictionary == null)
                {
                    _startBundleSeqDictionary = StartBundleSeqDao.GetAll().ToDictionary(x => x.StoreProductId);
                }
                return _startBundleSeqDictionary;
            }
        }
        #endregion
        #region Event Product

        /// <summary>
        /// Groups event store product rows by EventId: the first row for an event creates its
        /// container, and every row, including that first one, is added to it.
        /// </summary>
        [Models.Preload]
        public Dictionary<int, EventStoreProductContainer> EventStoreProductDictionary
        {
            get
            {
                if (_eventStoreProductDictionary == null)
                {
                    _eventStoreProductDictionary = new Dictionary<int, EventStoreProductContainer>();
                    var eventStoreProducts = EventStoreProductDao.GetAll();
                    foreach (var eventStoreProduct in eventStoreProducts)
                    {
                        if (!_eventStoreProductDictionary.ContainsKey(eventStoreProduct.EventId))
                        {
                            _eventStoreProductDictionary[eventStoreProduct.EventId] = new EventStoreProductContainer(eventStoreProduct.EventId);
                        }
                        _eventStoreProductDictionary[eventStoreProduct.EventId].AddEventStoreProduct(eventStoreProduct);
                    }
                }

                return _eventStoreProductDictionary;
            }
        }

        /// <summary>
        /// Returns 0 when the event has no rows; otherwise the event's container chooses the id for
        /// the given type.
        /// </summary>
        public int GetEventStoreProductIdByType(int eventId, int type)
        {
            if (EventStoreProductDictionary.ContainsKey(eventId))
            {
                return EventStoreProductDictionary[eventId].GetStoreProductIdByType(type);
            }

            return 0;
        }

        #endregion

        #region Give Gem / Token By Tap
        /// <summary>
        /// Tap-reward sequence rows keyed by their Sequence number, loaded once.
        /// </summary>
        [Models.Preload]
        public Dictionary<int, TapSequence> TapSequenceDictionary
        {
            get
            {
                if (_tapSequenceDictionary == null)
                {
                    _tapSequenceDictionary = TapSequenceDao.GetAll().ToDictionary(x => x.Sequence, x => x);
                }

                return _tapSequenceDictionary;
            }
        }

        /// <summary>
        /// A negative backing field means the value has not been computed yet; Min throws if the
        /// table is empty.
        /// </summary>
        private int MinTapSequence
        {
            get
            {
                if (_minTapSequence < 0)
                {
                    _minTapSequence = TapSequenceDictionary.Keys.Min();
                }
                return _minTapSequence;
            }
        }

        /// <summary>
        /// Cached the same way as MinTapSequence; both reset methods use it as the ceiling for
        /// their reward sequence.
        /// </summary>
        private int MaxTapSequence
        {
            get
            {
                if (_maxTapSequence < 0)
                {
                    _maxTapSequence = TapSequenceDictionary.Keys.Max();
                }
                return _maxTapSequence;
            }
        }

        /// <summary>
        /// Returns null for a sequence with no row, which the reset methods take as the cue to use
        /// the GeneralConfig range.
        /// </summary>
        private TapSequence GetTapSequence(int seq)
        {
            if (TapSequenceDictionary.ContainsKey(seq))
            {
                return TapSequenceDictionary[seq];
            }

            return null;
        }

        /// <summary>
        /// Starts a new gem tap cycle: clears the tap counter, advances the reward sequence unless
        /// it is already at the highest sequence, rolls the taps needed for the next reward, and
        /// saves UserData.
        /// </summary>
        public void ResetGemTapCount()
        {
            UserData.CurrentGemTapCount = 0;
            // The sequence stops at the maximum: with sequences 1 to 5, a value of 4 becomes 5 and
            // then stays 5 on later resets, so the last row's range repeats.
            if (UserData.RewardGemSeq < MaxTapSequence)
            {
                ++UserData.RewardGemSeq;
            }

            var tapSeq = GetTapSequence(UserData.RewardGemSeq);
            if (tapSeq != null)
            {
                // UnityEngine.Random.Range with int arguments excludes the upper bound, hence the
                // +1: a row with min 5 and max 8 yields 5, 6, 7 or 8.
                UserData.RewardGemTapCount = UnityEngine.Random.Range(tapSeq.GemMinTapCount, tapSeq.GemMaxTapCount + 1);
            }
            else
            {
                // Fallback used when the current sequence has no row, with the same inclusive
                // range taken from GeneralConfig.
                UserData.RewardGemTapCount = UnityEngine.Random.Range(GeneralConfig.GemTapCountMin, GeneralConfig.GemTapCountMax + 1);
            }
            UserDataDao.Save(UserData);
        }

        /// <summary>
        /// Same cycle as ResetGemTapCount, but for tokens: it has its own counter and sequence and
        /// reads the token columns of the row, with the same MaxTapSequence ceiling.
        /// </summary>
        public void ResetTokenTapCount()
        {
            UserData.CurrentTokenTapCount = 0;
            if (UserData.RewardTokenSeq < MaxTapSequence)
            {
                ++UserData.RewardTokenSeq;
            }

            var tapSeq = GetTapSequence(UserData.RewardTokenSeq);
            if (tapSeq != null)
            {
                UserData.RewardTokenTapCount = UnityEngine.Random.Range(tapSeq.TokenMinTapCount, tapSeq.TokenMaxTapCount + 1);
            }
            else
            {
                UserData.RewardTokenTapCount = UnityEngine.Random.Range(GeneralConfig.TokenTapCountMin, GeneralConfig.TokenTapCountMax + 1);
            }
            UserDataDao.Save(UserData);
        }
        #endregion

        #region Traders
        #region Trader Configuration
        /// <summary>
        /// Trader config rows in the order the DAO returns them; that order matters because the
        /// lookup falls back to the last entry.
        /// </summary>
        [Models.Preload]
        public List<TraderConfig> TraderConfigList
        {
            get
            {
                if (_TraderConfigList == null)
                {
                    _TraderConfigList = TraderConfigDao.GetAll().ToList();
                }

                return _TraderConfigList;
            }
        }

        /// <summary>
        /// With init true, the active trader count is taken as 0 and
        /// GetCurrentActiveUserTraderCount is not called.
        /// </summary>
        public TraderConfig GetCurrentTraderConfig(bool init = false)
        {
            int traderCount = init ? 0 : GetCurrentActiveUserTraderCount();
            return GetTraderConfigByTraderCount(traderCount);
        }

        /// <summary>
        /// Picks the first config whose ActiveTraderCount equals the count, else the last config:
        /// with rows for counts 0 to 4, a count of 7 gets the count-4 row. Last throws on an empty
        /// list.
        /// </summary>
        public TraderConfig GetTraderConfigByTraderCount(int traderCount)
        {
            var traderConfig = TraderConfigList.FirstOrDefault(x => x.ActiveTraderCount == traderCount);
            return traderConfig != null ? traderConfig : TraderConfigList.Last();
        }
        #endregion

        #region Trader Getcha

        [Preload]
        public List<TraderGetchaConfig> TraderGetchaConfigList
        {
            get
            {
                if (_TraderGetchaConfigList == null)
                {
                    _TraderGetchaConfigList = TraderGetchaConfigDao.GetAll().ToList<TraderGetchaConfig>();
                }
                return _TraderGetchaConfigList;
            }
        }

        /// <summary>
        /// Same first-match-else-last rule, matching UserStats.TraderCoinGetchaCount against
        /// CoinGetchaCount.
        /// </summary>
        public TraderGetchaConfig GetCurrentTraderGetchaConfig()
        {
            var traderGetchaConfig = TraderGetchaConfigList.FirstOrDefault(x => x.CoinGetchaCount == UserStats.TraderCoinGetchaCount);
            return traderGetchaConfig != null ? traderGetchaConfig : TraderGetchaConfigList.Last();
        }
        #endregion

        #region Trader Data

        /// <summary>
        /// Traders keyed by TraderId, leaving out rows whose Platform is "IOS". The same pass fills
        /// _premiumTraderIdList with the ids of "Premium" grade traders, so that list is built
        /// together with this dictionary.
        /// </summary>
        [Models.Preload]
        public Dictionary<int, Trader> TraderDictionary
        {
            get
            {
                if (_traderDictionary == null)
                {
                    _traderDictionary = new Dictionary<int, Trader>();
                    _premiumTraderIdList = new List<int>();
                    IEnumerable<Trader> traders = TraderDao.GetAll().Where(x => x.Platform != "IOS");
                    foreach (Trader trader in traders)
                    {
                        if (trader.TraderGrade == "Premium")
                        {
                            _premiumTraderIdList.Add(trader.TraderId);
                        }
                        _traderDictionary[trader.TraderId] = trader;
                    }
                }

                return _traderDictionary;
            }
        }


        /// <summary>
        /// Returns null for an id that was never loaded, including traders left out by the platform
        /// filter.
        /// </summary>
        public Trader GetTrader(int traderId)
        {
            if (TraderDictionary.ContainsKey(traderId))
            {
                return TraderDictionary[traderId];
            }

            return null;
        }
        #endregion

        #region Other trader stuff

        /// <summary>
        /// Hands out three premium traders per call from a shuffled list, walking forward through
        /// it and reshuffling when the walk has not started or is near the end. It needs at least
        /// three premium ids and a loaded TraderDictionary.
        /// </summary>
        public void GetTraderForTraderMenuButton(out Trader trader1, out Trader trader2, out Trader trader3)
        {
            // Reshuffles when fewer than four ids remain from the current position. With 7 ids,
            // calls take positions 0-2 and then 3-5; at position 6, 6+3>=7, so the list is
            // reshuffled and the walk restarts at 0.
            if (_startRandomIndex<0 || _startRandomIndex+3>=_premiumTraderIdList.Count)
            {
                // In-place Fisher–Yates shuffle: each position swaps with a random position at or
                // after it, because the int Range upper bound is exclusive.
                for(int i=0;i<_premiumTraderIdList.Count;i++)
                {
                    int temp=_premiumTraderIdList[i];
                    int randIndex=UnityEngine.Random.Range(i,_premiumTraderIdList.Count);
                    _premiumTraderIdList[i]=_premiumTraderIdList[randIndex];
                    _premiumTraderIdList[randIndex]=temp;
                }
                _startRandomIndex=0;
            }

            // The post-increments leave _startRandomIndex just past the third trader, ready for
            // the next call.
            trader1=GetTrader(_premiumTraderIdList[_startRandomIndex++]);
            trader2=GetTrader(_premiumTraderIdList[_startRandomIndex++]);
            trader3=GetTrader(_premiumTraderIdList[_startRandomIndex++]);
        }

        /// <summary>
        /// Picks a random trader of the given rank from the gacha candidates, optionally only among
        /// those the user does not own. The candidate list must be non-empty, since indexing an
        /// empty list throws.
        /// </summary>
        private Trader GetGetchaTrader(int rank, bool notOwned)
        {
            var traderList = GetCanGachaTraderIdList(rank);
            if (notOwned)
            {
                // Every candidate must already have a UserTrader, as InitAddAllUserTrader creates,
                // or reading IsOwned fails. ToList builds a new list, so the cached per-rank list
                // is left unchanged.
                traderList = traderList.Where(x => !GetUserTraderByTraderId(x).IsOwned).ToList();
            }
            int index = UnityEngine.Random.Range(0, traderList.Count);
            var trader = GetTrader(traderList[index]);

            return trader;
        }

        /// <summary>
        /// Cache of candidate trader ids per rank; it starts empty and GetCanGachaTraderIdList
        /// fills it lazily.
        /// </summary>
        private Dictionary<int, List<int>> TraderGachaRankDictionary
        {
            get
            {
                if (_traderGachaRankDictionary == null)
                {
                    _traderGachaRankDictionary = new Dictionary<int, List<int>>();

                }

                return _traderGachaRankDictionary;
            }
        }

        /// <summary>
        /// Candidates for a rank are traders of that rank whose unlock map is 0 (no requirement) or
        /// already unlocked, and that are neither event items nor easter-egg traders. The result
        /// reflects unlock state at the first call and is reused until ResetGachaRankDictionary
        /// clears it.
        /// </summary>
        private List<int> GetCanGachaTraderIdList(int rank)
        {
            if (!TraderGachaRankDictionary.ContainsKey(rank))
            {
                TraderGachaRankDictionary[rank] = TraderDictionary.Values
                    .Where(x => x.TraderRank == rank && (x.UnlockWorldMapId == 0 || IsUnlockedWorldMap(x.UnlockWorldMapId)) && !IsEventItem("Trader", x.TraderId) && !IsEasterEggTrader(x.TraderId))
                    .Select(x => x.TraderId).ToList();
            }

            return TraderGachaRankDictionary[rank];
        }

        /// <summary>
        /// Clearing the cache makes the next lookup for each rank re-run the unlock, event and
        /// easter-egg filters.
        /// </summary>
        public void ResetGachaRankDictionary()
        {
            TraderGachaRankDictionary.Clear();
        }

        #endregion

        #region Trader Upgrade Data

        /// <summary>
        /// Upgrade rows indexed by WorldMapId, then TraderRank, then Level; when two rows share all
        /// three keys, the first one read is kept.
        /// </summary>
        [Models.Preload]
        public Dictionary<int, Dictionary<int, Dictionary<int, TraderUpgrade>>> TraderUpgradeDictionary
        {
            get
            {
                if (_traderUpgradeDictionary == null)
                {
                    _traderUpgradeDictionary = new Dictionary<int, Dictionary<int, Dictionary<int, TraderUpgrade>>>();
                    var traderUpgrades = TraderUpgradeDao.GetAll();
                    foreach (var traderUpgrade in traderUpgrades)
                    {
                        if (!_traderUpgradeDictionary.ContainsKey(traderUpgrade.WorldMapId))
                        {
                            _traderUpgradeDictionary[traderUpgrade.WorldMapId] = new Dictionary<int, Dictionary<int, TraderUpgrade>>();
                        }

                        if (!_traderUpgradeDictionary[traderUpgrade.WorldMapId].ContainsKey(traderUpgrade.TraderRank))
                        {
                            _traderUpgradeDictionary[traderUpgrade.WorldMapId][traderUpgrade.TraderRank] = new Dictionary<int, TraderUpgrade>();
                        }

                        if (!_traderUpgradeDictionary[traderUpgrade.WorldMapId][traderUpgrade.TraderRank].ContainsKey(traderUpgrade.Level))
                        {
                            _traderUpgradeDictionary[traderUpgrade.WorldMapId][traderUpgrade.TraderRank][traderUpgrade.Level] = traderUpgrade;
                        }
                    }
                }

                return _traderUpgradeDictionary;
            }
        }

        /// <summary>
        /// A worldMapId of 0 means the current world map. Returns null unless all three keys exist.
        /// </summary>
        public TraderUpgrade GetTraderUpgrade(int traderRank, int level, int worldMapId = 0)
        {
            if (worldMapId == 0)
            {
                worldMapId = GetCurrentWorldMapId();
            }
            if (TraderUpgradeDictionary.ContainsKey(worldMapId) && TraderUpgradeDictionary[worldMapId].ContainsKey(traderRank) && TraderUpgradeDictionary[worldMapId][traderRank].ContainsKey(level))
            {
                return TraderUpgradeDictionary[worldMapId][traderRank][level];
            }

            return null;
        }

        /// <summary>
        /// Looks up level + 1, so a null result means the trader is at the highest level defined
        /// for that rank and map.
        /// </summary>
        public TraderUpgrade GetNextTraderUpgrade(int traderRank, int level, int worldMapId = 0)
        {
            return GetTraderUpgrade(traderRank, level + 1, worldMapId);
        }
        #endregion

        #region User Trader Level Data

        /// <summary>
        /// Per-trader level rows keyed by TraderId; if an id repeats, the later row overwrites the
        /// earlier one.
        /// </summary>
        [Models.Preload]
        public Dictionary<int, UserTraderLevel> UserTraderLevelDictionary
        {
            get
            {
                if (_userTraderLevelDictionary == null)
                {
                    _userTraderLevelDictionary = new Dictionary<int, UserTraderLevel>();
                    var userTraderLevels = UserTraderLevelDao.GetAll();
                    foreach (var level in userTraderLevels)
                    {
                        _userTraderLevelDictionary[level.TraderId] = level;
                    }
                }

                return _userTraderLevelDictionary;
            }
        }

        /// <summary>
        /// Null when the trader has no level row; InitAddAllUserTrader creates the missing ones.
        /// </summary>
        public UserTraderLevel GetUserTraderLevel(int traderId)
        {
            if (UserTraderLevelDictionary.ContainsKey(traderId))
            {
                return UserTraderLevelDictionary[traderId];
            }
            return null;
        }

        #endregion

        #region User Trader Data

        /// <summary>
        /// Builds the user trader cache keyed by UserTraderId, plus the reverse
        /// TraderId-to-UserTraderId map. Each row gets its Trader attached and its skill and stats
        /// refreshed. Rows whose trader is absent from TraderDictionary are left out of both maps.
        /// </summary>
        [Models.Preload]
        public Dictionary<int, UserTrader> UserTraderDictionary
        {
            get
            {
                if (_userTraderDictionary == null)
                {
                    _userTraderDictionary = new Dictionary<int, UserTrader>();
                    _traderIdToUserTraderIdDictionary = new Dictionary<int, int>();
                    IEnumerable<UserTrader> userTraders = UserTraderDao.GetAll();
                    foreach (UserTrader userTrader in userTraders)
                    {
                        userTrader.Trader = GetTrader(userTrader.TraderId);
                        if (userTrader.Trader != null)
                        {
                            UpdateTraderSkill(userTrader);
                            UpdateTraderInfo(userTrader, userTrader.Level);
                            _userTraderDictionary[userTrader.UserTraderId] = userTrader;
                            _traderIdToUserTraderIdDictionary[userTrader.TraderId] = userTrader.UserTraderId;
                        }
                    }

                    // _userTraderDictionary is already assigned at this point, so the reads this
                    // call makes back through GetUserTrader see the filled dictionary instead of
                    // starting another load.
                    UpdateTraderNeverSleep();
                }

                return _userTraderDictionary;
            }
        }

        /// <summary>
        /// The backing field is created only by the UserTraderDictionary getter, so that getter
        /// must run before this map is read; GetUserTraderByTraderId reads it directly.
        /// </summary>
        Dictionary<int, int> TraderIdToUserTraderIdDictionary
        {
            get { return _traderIdToUserTraderIdDictionary; }
        }

        /// <summary>
        /// Observable snapshot of the user traders, taken at first read. Later additions must go to
        /// both this collection and UserTraderDictionary, as InitAddAllUserTrader does.
        /// </summary>
        [Models.Preload]
        public ObservableCollection<UserTrader> UserTraderList 
        {
            get 
            {
                if (_UserTraderList == null)
                {
                    _UserTraderList = new ObservableCollection<UserTrader>(UserTraderDictionary.Values);
                }

                return _UserTraderList;
            }
        }

        /// <summary>
        /// Ensures every trader whose Platform is empty or "Android" has an unowned UserTrader row
        /// and a UserTraderLevel row, creating and caching any that are missing. It then moves
        /// qualifying owned traders to the current map.
        /// </summary>
        public void InitAddAllUserTrader()
        {
            foreach (var item in TraderDictionary)
            {
                var trader = item.Value;

                if (!string.IsNullOrEmpty(trader.Platform) && trader.Platform != "Android")
                {
                    continue;
                }

                var userTrader = GetUserTraderByTraderId(trader.TraderId);
                if (userTrader == null)
                {
                    userTrader = new UserTrader()
                    {
                        TraderId = trader.TraderId,
                        IsOwned = false
                    };
                    UserTraderDao.Create(userTrader);
                    // Adding to UserTraderList before UserTraderDictionary matters. If the list is
                    // first built here, it snapshots the dictionary without the new row and Add
                    // then appends it once; the reverse order would insert it twice.
                    UserTraderList.Add(userTrader);
                    UserTraderDictionary[userTrader.UserTraderId] = userTrader;
                    TraderIdToUserTraderIdDictionary[userTrader.TraderId] = userTrader.UserTraderId;
                    userTrader.Trader = trader;
                    // Refreshes the owned list after the new, unowned row has been added.
                    ResetOwnedList();
                    UpdateTraderInfo(userTrader, userTrader.Level);
                    UpdateTraderSkill(userTrader);
                }

                var level = GetUserTraderLevel(trader.TraderId);
                if (level == null)
                {
                    // A new level row starts at level 1 in each of the ten world map columns.
                    level = new UserTraderLevel()
                    {
                        TraderId = trader.TraderId,
                        LevelWm1 = 1,
                        LevelWm2 = 1,
                        LevelWm3 = 1,
                        LevelWm4 = 1,
                        LevelWm5 = 1,
                        LevelWm6 = 1,
                        LevelWm7 = 1,
                        LevelWm8 = 1,
                        LevelWm9 = 1,
                        LevelWm10 = 1
                    };

                    UserTraderLevelDictionary[trader.TraderId] = level;
                    UserTraderLevelDao.Create(level);
                }

                // Runs for both existing and newly created user traders, linking each one to its
                // level row.
                userTrader.UserTraderLevel = level;
            }

            ChangeTraderLevelByChangeMap();
        }

        public void ChangeTraderLevelByChangeMap()
        {
            // Only owned traders for which GetWorldMapIdByUserTrader returns 0 move to the current
            // map, in descending rank order.
            foreach (var userTrader in OwnedUserTraderList.Where(x => GetWorldMapIdByUserTrader(x) == 0).OrderByDescending(x => x.Trader.TraderRank))
            {
                userTrader.CurrentWorldMapId = GetCurrentWorldMapId();
                UpdateTraderInfo(userTrader, userTrader.Level);
            }
        }

        /// <summary>
        /// Sets TraderNeverSleep to true only when an active trader on the current world map has
        /// the WhereMoneyNeverSleeps skill.
        /// </summary>
        public void UpdateTraderNeverSleep()
        {
            TraderNeverSleep =
                GetActiveUserTraderList().Any(x => x.TraderSkill != null && x.TraderSkill.SkillId == (int)SkillId.WhereMoneyNeverSleeps);
        }
        #region Prev/Next Trader

        /// <summary>
        /// Walks the owned traders that hold no spot in any world, in owned-list order, wrapping
        /// from the first to the last. For A, B, C, the previous of A is C; for B, the reversed
        /// list C, B, A is skipped up to B and then one past it, giving A. userTrader must be in
        /// this list, or First throws.
        /// </summary>
        public UserTrader GetPrevDismissUserTrader(UserTrader userTrader)
        {
            // Except drops duplicates and compares by default equality, keeping the order of
            // OwnedUserTraderList.
            var dismissUserTraderList = OwnedUserTraderList.Except(AllActiveUserTraderList);
            if (userTrader == dismissUserTraderList.First())
            {
                return dismissUserTraderList.Last();
            }
            else
            {
                return dismissUserTraderList.Reverse().SkipWhile(x => x.TraderId != userTrader.TraderId).Skip(1).First();
            }
        }

        /// <summary>
        /// Mirror of GetPrevDismissUserTrader: the search walks forward, and the last trader wraps
        /// to the first.
        /// </summary>
        public UserTrader GetNextDismissUserTrader(UserTrader userTrader)
        {
            var dismissUserTraderList = OwnedUserTraderList.Except(AllActiveUserTraderList);
            if (userTrader == dismissUserTraderList.Last())
            {
                return dismissUserTraderList.First();
            }
            else
            {
                return dismissUserTraderList.SkipWhile(x => x.TraderId != userTrader.TraderId).Skip(1).First();
            }
        }

        /// <summary>
        /// Every user trader placed in any world's spot list, built once while the field is null;
        /// spots whose UserTraderId has no user trader are skipped.
        /// </summary>
        public List<UserTrader> AllActiveUserTraderList
        {
            get
            {
                if (_allActiveUserTraderList == null)
                {
                    _allActiveUserTraderList = new List<UserTrader>();
                    foreach (var item in WorldUserTraderSpotDictionary)
                    {
                        var userTraderSpotList = item.Value;
                        for (int i = 0; i < userTraderSpotList.Count; i++)
                        {
                            var userTrader = GetUserTrader(userTraderSpotList[i].UserTraderId);
                            if (userTrader != null)
                            {
                                _allActiveUserTraderList.Add(userTrader);
                            }
                        }
                    }
                }
                return _allActiveUserTraderList;
            }
        }

        /// <summary>
        /// Active traders of one world map (0 means the current one), cached per map. A map's list
        /// is computed on its first request, and again when changeWorld is set and its cached list
        /// is empty.
        /// </summary>
        List<UserTrader> GetActiveUserTraderList(int worldMapId = 0, bool changeWorld = false)
        {
            if (worldMapId == 0) 
            {
                worldMapId = GetCurrentWorldMapId();
            }

            if (_activeUserTraderByWorldMapDictionary == null)
            {
                _activeUserTraderByWorldMapDictionary = new Dictionary<int, List<UserTrader>>();
            }

            if (!_activeUserTraderByWorldMapDictionary.ContainsKey(worldMapId) || (changeWorld && _activeUserTraderByWorldMapDictionary[worldMapId].Count == 0))
            {
                // A trader belongs to the map when its spot lookup returns a spot whose WorldMapId
                // matches.
                var activeTraders = AllActiveUserTraderList
                    .Where(x => GetUserTraderSpot(x, false) != null && GetUserTraderSpot(x, false).WorldMapId == worldMapId).ToList();

                if (activeTraders != null)
                {
                    _activeUserTraderByWorldMapDictionary[worldMapId] = activeTraders;
                }
                else
                {
                    _activeUserTraderByWorldMapDictionary[worldMapId] = new List<UserTrader>();
                }
            }

            return _activeUserTraderByWorldMapDictionary[worldMapId];
        }

        /// <summary>
        /// Previous neighbour of userTrader among the current map's active traders ordered by spot
        /// number, wrapping from the first to the last. Every active trader needs a spot, because
        /// the ordering reads Spot from it.
        /// </summary>
        public UserTrader GetPrevActiveUserTrader(UserTrader userTrader)
        {
            var userTraderList = GetActiveUserTraderList().OrderBy(x => GetUserTraderSpot(x, false).Spot);
            if (userTrader == userTraderList.First())
            {
                return userTraderList.Last();
            }
            else
            {
                return userTraderList.Reverse().SkipWhile(x => x.TraderId != userTrader.TraderId).Skip(1).First();
            }
        }

        /// <summary>
        /// Forward counterpart of GetPrevActiveUserTrader, wrapping from the last to the first.
        /// </summary>
        public UserTrader GetNextActiveUserTrader(UserTrader userTrader)
        {
            var userTraderList = GetActiveUserTraderList().OrderBy(x => GetUserTraderSpot(x, false).Spot);
            if (userTrader == userTraderList.Last())
            {
                return userTraderList.First();
            }
            else
            {
                return userTraderList.SkipWhile(x => x.TraderId != userTrader.TraderId).Skip(1).First();
            }
        }
        #endregion

        #region Trader Evaluation
        /// <summary>
        /// Null when the id is not in UserTraderDictionary.
        /// </summary>
        public UserTrader GetUserTrader(int userTraderId)
        {
            if (UserTraderDictionary.ContainsKey(userTraderId))
            {
                return UserTraderDictionary[userTraderId];
            }

            return null;
        }

        #region Accuracy

        /// <summary>
        /// The buff is added to the base accuracy, whereas for earn coin it scales the base.
        /// </summary>
        public float GetTraderAccuracy(UserTrader userTrader)
        {
            return TraderAccuracyBuff(userTrader) + userTrader.Accuracy;
        }

        #endregion

        #region EarnCoin

        /// <summary>
        /// The buff is a fraction added to 1: EarnCoin 100 with a buff of 0.25 gives 125, and with
        /// withBuff false the base 100 is returned.
        /// </summary>
        public float GetTraderEarnCoin(UserTrader userTrader, bool withBuff = true)
        {
            if (withBuff)
            {
                return userTrader.EarnCoin * (1 + TraderEarnCoinBuff(userTrader));
            }

            return userTrader.EarnCoin;
        }
        #endregion
        #endregion

        #region FormHelper
        /// <summary>
        /// Resolves TraderId to UserTraderId through the reverse map; null when the trader has no
        /// user row.
        /// </summary>
        public UserTrader GetUserTraderByTraderId(int traderId)
        {
            if (TraderIdToUserTraderIdDictionary.ContainsKey(traderId))
            {
                return GetUserTrader(TraderIdToUserTraderIdDictionary[traderId]);
            }

            return null;
        }

        /// <summary>
        /// Reads the spot's UserTraderId and resolves it through GetUserTrader, which returns null
        /// for an id with no user trader.
        /// </summary>
        public UserTrader GetUserTraderBySpot(int spot)
        {
            var traderSpot = GetUserTraderSpot(spot);
            return GetUserTrader(traderSpot.UserTraderId);
        }
        #endregion

        public bool TraderNeverSleep
        {
            get { return _TraderNeverSleep; }
            set { _TraderNeverSleep = value; }
        }

        /// <summary>
        /// Turns a trader's existing unowned UserTrader into an owned one under
        /// _traderInvestmentLock. It resets the action, level and timers, saves the trader and its
        /// level row, and places it in a fresh spot if one exists. It then updates the sleep
        /// cooldown, news, tasks, recommendations and police state before committing. The trader
        /// must already have a UserTrader, as InitAddAllUserTrader creates, or the first property
        /// set fails.
        /// </summary>
        public UserTrader CreateUserTrader(Trader trader)
        {
            lock (_traderInvestmentLock)
            {
                var traderSpot = GetFreshTraderSpot();

                var userTrader = GetUserTraderByTraderId(trader.TraderId);
                userTrader.ActionType = "Idle";
                userTrader.ActionRemainTime = GetTraderAnimationTime("Idle");

                userTrader.Level = 1;
                // Timers start from the trader's own periods, so income and learning begin a full
                // cycle after hiring.
                userTrader.EarnCoinRemainTime = trader.EarnCoinPeriod;
                userTrader.EarnLearningRemainTime = trader.EarnLearningPeriod;

                userTrader.IsNew = true;
                userTrader.IsOwned = true;
                userTrader.CurrentWorldMapId = GetCurrentWorldMapId();

                UpdateTraderInfo(userTrader, userTrader.Level);
                UserTraderDao.Save(userTrader);
                UserTraderLevelDao.Save(userTrader.UserTraderLevel);

                // Runs after IsOwned is set, so the rebuilt owned list includes this trader.
                ResetOwnedList();
                UpdateTraderInfo(userTrader, userTrader.Level);
                UpdateTraderSkill(userTrader);
                // With no free spot, the trader is owned but not placed in any world.
                if (traderSpot != null)
                {
                    traderSpot.Show = true;
                    AssignUserTrader(userTrader, traderSpot);
                }

                // Restarts the sleep cooldown from the trader config chosen for the current active
                // trader count.
                UserData.TraderSleepRemainTime = GetCurrentTraderConfig().TraderSleepCooldownTime;
                UserDataDao.Save(UserData);

                // Grades other than "Normal" and "Premium" push no news, while every hire fulfils
                // HireNewTrader.
                if (trader.TraderGrade == "Normal")
                {
                    PushNews("EarnNormalTrader", false, trader.TraderId);
                }
                else if (trader.TraderGrade == "Premium")
                {
                    PushNews("EarnPremiumTrader", false, trader.TraderId);
                    TaskFulfill(TaskId.HirePremiumTrader);
                }
                TaskFulfill(TaskId.HireNewTrader);

                // Only the first recommendation that matches this trader is put on cooldown.
                foreach (var recommendTrader in UserRecommendTraderDictionary)
                {
                    if (trader.TraderId == recommendTrader.Value.TraderId)
                    {
                        UpdateRecommendTraderAction("Cooldown", recommendTrader.Value.UserRecommendTraderId);
                        break;
                    }
                }

                var userPolice = GetUserPolice();
                // Refreshes the police count only when the police unit has finished its cooldown
                // and requires no active count.
                if (userPolice.RequireActiveCount == 0 && userPolice.ActionRemainTime == 0 && userPolice.ActionType == "Cooldown")
                {
                    RefreshPoliceCount(userPolice.UserPoliceId);
                }

                // Commits the unit of work at the end, while still holding the lock.
                CommitUnitOfWork();

                return userTrader;
            }
        }
        #endregion
        #endregion
    }
}
