/*
 * Runs an in-game investment market with two parts: player investments, whose prices move on a
 * timed refresh and which the user unlocks, buys and sells with currency; and per-world trader
 * slots, which traders fill with buy recommendations. Static tables and user rows are each loaded
 * from their DAO on the first read, then cached in a backing field. User rows are changed in
 * memory and written back with Save. The refresh, unlock, buy and sell methods serialize on
 * _playerInvestmentLock. GetTraderInvestment finds entries only after
 * WorldTraderInvestmentDictionary has been read, because that getter is what fills the id lookup.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine; 
using SQLite4Unity3d; 
using IXNETEC.Models; 
using IXNETEC.Business;

namespace IXNETEC.Services
{
    public partial class UserService
    {
        #region PlayerInvestment

        /// <summary>
        /// Creates a user row for each PlayerInvestment that has none yet, so rows that already
        /// exist keep their saved state. A new row starts with no lots and a zero buy price, and it
        /// is unlocked only when UnlockCurrencyAmount is 0. It then seeds five chart prices, runs
        /// Save and adds the row to the in-memory list. This method does not take
        /// _playerInvestmentLock.
        /// </summary>
        public void InitAddAllPlayerInvestment()
        {
            foreach (PlayerInvestment playerInvestment in PlayerInvestmentList)
            {
                UserPlayerInvestment userPlayerInvestment = GetUserPlayerInvestment(playerInvestment.PlayerInvestmentId);

                if (userPlayerInvestment == null)
                {
                    userPlayerInvestment = new UserPlayerInvestment()
                    {
                        PlayerInvestment = playerInvestment,
                        InvestmentId = playerInvestment.PlayerInvestmentId,
                        LotCount = 0,
                        BuyPrice = 0,
                        RemainRefreshTime = playerInvestment.InvestmentRefreshTime,
                        PlayerInvestmentPattern = null,
                        CurrentPattern = 0,
                        RemainPatternCount = 0,
                        Unlocked = playerInvestment.UnlockCurrencyAmount == 0
                    };

                    UserPlayerInvestmentDao.Create(userPlayerInvestment);

                    // The five prices form a chain. Each one is drawn by GetPlayerInvestmentPrice
                    // from the price before it, starting from 0, and the fifth becomes
                    // CurrentPrice, so the chart has history as soon as the row exists.
                    userPlayerInvestment.ChartPrice1 = GetPlayerInvestmentPrice(userPlayerInvestment, 0f);

                    userPlayerInvestment.ChartPrice2 = GetPlayerInvestmentPrice(userPlayerInvestment, userPlayerInvestment.ChartPrice1);

                    userPlayerInvestment.ChartPrice3 = GetPlayerInvestmentPrice(userPlayerInvestment, userPlayerInvestment.ChartPrice2);

                    userPlayerInvestment.ChartPrice4 = GetPlayerInvestmentPrice(userPlayerInvestment, userPlayerInvestment.ChartPrice3);

                    userPlayerInvestment.CurrentPrice = GetPlayerInvestmentPrice(userPlayerInvestment, userPlayerInvestment.ChartPrice4);

                    UserPlayerInvestmentDao.Save(userPlayerInvestment);

                    UserPlayerInvestmentList.Add(userPlayerInvestment);
                }
            }
        }

        /// <summary>
        /// Advances the price refreshCount times and then restarts the refresh timer once. With
        /// refreshCount 3, the chart moves three steps and the timer is reset a single time
        /// afterwards. A refreshCount of 0 or less skips the loop but still resets the timer and
        /// saves.
        /// </summary>
        public void RefreshPlayerInvestmentPrice(UserPlayerInvestment userPlayerInvestment, int refreshCount = 1)
        {
            lock (_playerInvestmentLock)
            {
                while (refreshCount > 0)
                {
                    refreshCount--;

                    // ChartPrice1..4 act as a sliding window with ChartPrice1 as the oldest. Each
                    // step drops ChartPrice1 and pushes the previous CurrentPrice into ChartPrice4
                    // before the new price is set.
                    userPlayerInvestment.ChartPrice1 = userPlayerInvestment.ChartPrice2;

                    userPlayerInvestment.ChartPrice2 = userPlayerInvestment.ChartPrice3;

                    userPlayerInvestment.ChartPrice3 = userPlayerInvestment.ChartPrice4;

                    userPlayerInvestment.ChartPrice4 = userPlayerInvestment.CurrentPrice;

                    // Pending news replaces the generated move for one step only. The new price is
                    // CurrentPrice + PriceChangeFactor * ChangePriceUnit, clamped to MaxPrice on a
                    // rise or to MinPrice otherwise. For example, current 100, factor 3, unit 5
                    // and MaxPrice 110 give min(110, 115) = 110. A factor of 0 takes the MinPrice
                    // branch.
                    if (userPlayerInvestment.News != null)
                    {
                        if (userPlayerInvestment.News.PriceChangeFactor > 0)
                        {
                            userPlayerInvestment.CurrentPrice = Mathf.Min(userPlayerInvestment.PlayerInvestment.MaxPrice, userPlayerInvestment.CurrentPrice + userPlayerInvestment.News.PriceChangeFactor * userPlayerInvestment.PlayerInvestment.ChangePriceUnit);
                        }
                        else
                        {
                            userPlayerInvestment.CurrentPrice = Mathf.Max(userPlayerInvestment.PlayerInvestment.MinPrice, userPlayerInvestment.CurrentPrice + userPlayerInvestment.News.PriceChangeFactor * userPlayerInvestment.PlayerInvestment.ChangePriceUnit);
                        }

                        // The news is cleared after it is applied, so in a multi-step refresh any
                        // later step falls back to GetPlayerInvestmentPrice.
                        userPlayerInvestment.News = null;
                        userPlayerInvestment.NewsId = 0;
                    }
                    else
                    {
                        userPlayerInvestment.CurrentPrice = GetPlayerInvestmentPrice(userPlayerInvestment, userPlayerInvestment.ChartPrice4);
                    }
                }

                // The timer is reset to the base InvestmentRefreshTime, or to a value shortened by
                // GetBuffReducedRefreshAmount while the "GrpPlayerInvestRefreshReduce" buff is
                // active. UnlockPlayerInvestment repeats this same step.
                int refreshAmount = userPlayerInvestment.PlayerInvestment.InvestmentRefreshTime;
                if (IsUserBuffExist("GrpPlayerInvestRefreshReduce"))
                {
                    refreshAmount = GetBuffReducedRefreshAmount(refreshAmount);
                }

                userPlayerInvestment.RemainRefreshTime = refreshAmount;
                UserPlayerInvestmentDao.Save(userPlayerInvestment);
            }
        }

        /// <summary>
        /// True when at least one locked investment of this type on the current world map has an
        /// UnlockCurrencyAmount that CanSpendCoin accepts. It answers for the whole type, not for a
        /// single row.
        /// </summary>
        public bool CanUnlockPlayerInvestment(string investmentType)
        {
            return UserPlayerInvestmentList.Any(x => x.PlayerInvestment.InvestmentType == investmentType && !x.Unlocked && x.PlayerInvestment.WorldMapId == GetCurrentWorldMapId() && CanSpendCoin(x.PlayerInvestment.UnlockCurrencyAmount, 0));
        }

        /// <summary>
        /// Spends the unlock cost in its configured currency without checking the balance itself;
        /// CanUnlockPlayerInvestment is the check shown in this file. It marks the row unlocked,
        /// reports the task, starts the refresh timer, saves, and then pushes the unlock news last.
        /// </summary>
        public void UnlockPlayerInvestment(UserPlayerInvestment userPlayerInvestment)
        {
            lock (_playerInvestmentLock)
            {
                SpendCurrency(userPlayerInvestment.PlayerInvestment.UnlockCurrencyType, userPlayerInvestment.PlayerInvestment.UnlockCurrencyAmount);
                userPlayerInvestment.Unlocked = true;

                TaskFulfill(TaskId.UnlockPlayerInvestment, userPlayerInvestment.InvestmentId, 1);

                int refreshAmount = userPlayerInvestment.PlayerInvestment.InvestmentRefreshTime;
                if (IsUserBuffExist("GrpPlayerInvestRefreshReduce"))
                {
                    refreshAmount = GetBuffReducedRefreshAmount(refreshAmount);
                }
                userPlayerInvestment.RemainRefreshTime = refreshAmount; 
                UserPlayerInvestmentDao.Save(userPlayerInvestment);
                PushNews("UnlockPlayerInvestment", false, 0, userPlayerInvestment.PlayerInvestment.PlayerInvestmentId, 0L, 0);
            }
        }

        public void BuyPlayerInvestment(UserPlayerInvestment userPlayerInvestment, int lotCount = 1)
        {
            lock (_playerInvestmentLock)
            {
                // Clamps the purchase to the remaining room under GetMaxLot. With maxLot 10, 7
                // lots held and 5 requested, finalLotCount is 3. The cost is CurrentPrice * Lot *
                // finalLotCount, truncated to long.
                int maxLot = GetMaxLot(userPlayerInvestment.PlayerInvestment);
                int finalLotCount = lotCount <= maxLot - userPlayerInvestment.LotCount ? lotCount : maxLot - userPlayerInvestment.LotCount;
                long spendAmount = (long)(userPlayerInvestment.CurrentPrice * userPlayerInvestment.PlayerInvestment.Lot * finalLotCount);
                SpendCoin(spendAmount, 0);

                // BuyPrice holds the weighted average cost per unit, and 0 means nothing has been
                // bought yet. For example, holding 2 lots at 10 and buying 3 at 15 gives (20 + 45)
                // / 5 = 13. If the current price equals the average, the average is unchanged and
                // the recomputation is skipped.
                if (userPlayerInvestment.BuyPrice == 0)
                {
                    userPlayerInvestment.BuyPrice = userPlayerInvestment.CurrentPrice;
                }
                else
                {
                    if (userPlayerInvestment.BuyPrice != userPlayerInvestment.CurrentPrice)
                    {
                        userPlayerInvestment.BuyPrice = ((userPlayerInvestment.BuyPrice * userPlayerInvestment.LotCount) + (userPlayerInvestment.CurrentPrice * finalLotCount)) / (userPlayerInvestment.LotCount + finalLotCount);
                    }
                }
                // LotCount is increased only after the average is computed, because the formula
                // needs the old count.
                userPlayerInvestment.LotCount += finalLotCount;
                UserPlayerInvestmentDao.Save(userPlayerInvestment);
                 
                // The buy task is reported with the averaged BuyPrice, not the price just paid.
                TaskFulfill(TaskId.BuyPlayerInvestment, userPlayerInvestment.InvestmentId, userPlayerInvestment.BuyPrice);

                // OwnedPlayerInvestmentList gets each investment at most once; the check by
                // InvestmentId prevents duplicate entries on repeat buys.
                if (userPlayerInvestment.LotCount > 0 && !OwnedPlayerInvestmentList.Any(x => x.InvestmentId == userPlayerInvestment.InvestmentId))
                {
                    OwnedPlayerInvestmentList.Add(userPlayerInvestment);
                }
            }
        }

        public void SellPlayerInvestment(UserPlayerInvestment userPlayerInvestment, int lotCount = 1)
        {
            lock (_playerInvestmentLock)
            {
                // Sells at most the lots held; asking for 5 while holding 2 sells 2. The proceeds
                // are CurrentPrice * Lot * finalLotCount, truncated to long.
                int finalLotCount = lotCount <= userPlayerInvestment.LotCount ? lotCount : userPlayerInvestment.LotCount;
                long earnAmount = (long)(userPlayerInvestment.CurrentPrice * userPlayerInvestment.PlayerInvestment.Lot * finalLotCount);

                // The per-type sell counters are bumped only when the sale price differs from the
                // average buy price, and only for the types Bond, Artifact and Stock; other types
                // update no counter.
                if (userPlayerInvestment.BuyPrice != userPlayerInvestment.CurrentPrice)
                {
                    switch (userPlayerInvestment.PlayerInvestment.InvestmentType)
                    {
                        case "Bond":
                            UpdateStatsAction("BondSellCount", finalLotCount);
                            break;

                        case "Artifact":
                            UpdateStatsAction("ArtifactSellCount", finalLotCount);
                            break;

                        case "Stock":
                            UpdateStatsAction("StockSellCount", finalLotCount);
                            break;
                    }
                }

                EarnCoin(earnAmount, false);
                userPlayerInvestment.LotCount -= finalLotCount;
                UserPlayerInvestmentDao.Save(userPlayerInvestment);
                 
                TaskFulfill(TaskId.SellPlayerInvestment, userPlayerInvestment.InvestmentId, userPlayerInvestment.CurrentPrice);

                // Profit is reported as a fraction, not a percent. A buy price of 10 and a sale at
                // 12 report 0.2. It is reported only when the sale is above the average cost.
                if (userPlayerInvestment.BuyPrice < userPlayerInvestment.CurrentPrice)
                {
                    float profitPercentage = (userPlayerInvestment.CurrentPrice - userPlayerInvestment.BuyPrice) / userPlayerInvestment.BuyPrice;
                    TaskFulfill(TaskId.ProfitPlayerInvestment, 0, profitPercentage);
                }

                CheckUpdateMaxProfit(earnAmount);

                // A row leaves the owned list once its lots reach zero. BuyPrice is left as it is,
                // so it is still nonzero for the next purchase.
                if (userPlayerInvestment.LotCount == 0 && OwnedPlayerInvestmentList.Any(x => x.InvestmentId == userPlayerInvestment.InvestmentId))
                {
                    OwnedPlayerInvestmentList.Remove(userPlayerInvestment);
                }
            }
        }

        /// <summary>
        /// Sums CurrentPrice * Lot * LotCount over the held investments on one world map. Passing 0
        /// means the current map. The total is used below as extra buying power for trader loans.
        /// </summary>
        public long GetTotalPlayerInvestmentValue(int worldMapId=0)
        {
            long totalValue = 0;
            if(worldMapId==0){
                worldMapId = GetCurrentWorldMapId();
            }
            foreach (UserPlayerInvestment userPlayerInvestment in UserPlayerInvestmentList)
            {
                if (userPlayerInvestment.LotCount > 0 && userPlayerInvestment.PlayerInvestment.WorldMapId==worldMapId)
                {
                    totalValue += (long)(userPlayerInvestment.CurrentPrice * userPlayerInvestment.PlayerInvestment.Lot * userPlayerInvestment.LotCount);
                }
            }
            return totalValue;
        }

        /// <summary>
        /// Pattern rows are loaded once and cached; later reads return the same list.
        /// </summary>
        [Preload]
        public List<PlayerInvestmentPattern> PlayerInvestmentPatternList
        {
            get 
            {
                if (_PlayerInvestmentPatternList == null)
                {
                    _PlayerInvestmentPatternList = PlayerInvestmentPatternDao.GetAll().ToList();
                }
                return _PlayerInvestmentPatternList;
            }
        }

        /// <summary>
        /// Picks a random pattern for the investment by shuffling with Random.value and taking the
        /// first. When a previous pattern is given, that pattern is excluded so the next one
        /// differs. It returns null if no candidate remains, for example when the investment has
        /// only the previous pattern.
        /// </summary>
        public PlayerInvestmentPattern GetPlayerInvestmentPattern(PlayerInvestment playerInvestment, PlayerInvestmentPattern prevPattern)
        {
            if (prevPattern != null)
            {
                return PlayerInvestmentPatternList.Where(x => x.InvestmentId == playerInvestment.PlayerInvestmentId && x.PlayerInvestmentPatternId != prevPattern.PlayerInvestmentPatternId)
                    .OrderBy(x => UnityEngine.Random.value)
                    .FirstOrDefault();
            }
            else
            {
                return PlayerInvestmentPatternList.Where(x => x.InvestmentId == playerInvestment.PlayerInvestmentId)
                    .OrderBy(x => UnityEngine.Random.value)
                    .FirstOrDefault();
            }  
        }

        /// <summary>
        /// Finds the pattern row by investment id and pattern number, or returns null when no row
        /// matches.
        /// </summary>
        public PlayerInvestmentPattern GetPlayerInvestmentPattern(int investmentId, int pattern)
        {
            return PlayerInvestmentPatternList.Where(x => x.InvestmentId == investmentId && x.Pattern == pattern).FirstOrDefault();
        }

        #endregion

        #region UserInvestmentRecord

        [Preload]
        public List<UserInvestmentRecord> UserInvestmentRecordList
        {
            get 
            {
                if (_UserInvestmentRecordList == null)
                {
                    _UserInvestmentRecordList = UserInvestmentRecordDao.GetAll().ToList(); 
                }
                
                return _UserInvestmentRecordList;
            }
        }

        /// <summary>
        /// Gets the record for an investment type or creates it. A new record starts at SellCount 0
        /// and is written with Create and cached, so each type has one record.
        /// </summary>
        public UserInvestmentRecord GetUserInvestmentRecord(string investmentType)
        {
            UserInvestmentRecord userInvestmentRecord = UserInvestmentRecordList.Where(x => x.InvestmentType == investmentType).FirstOrDefault();

            if (userInvestmentRecord == null)
            {
                userInvestmentRecord = new UserInvestmentRecord()
                    {
                        InvestmentType = investmentType, 
                        SellCount = 0 
                    }; 
                
                UserInvestmentRecordDao.Create(userInvestmentRecord);
                UserInvestmentRecordList.Add(userInvestmentRecord);
            }

            return userInvestmentRecord;
        }

        /// <summary>
        /// Increments the sell count of the type's record, creating the record first if needed, and
        /// saves it.
        /// </summary>
        public void UpdateUserInvestmentRecord(string investmentType)
        {
            UserInvestmentRecord userInvestmentRecord = GetUserInvestmentRecord(investmentType);

            if (userInvestmentRecord != null)
            { 
                userInvestmentRecord.SellCount++;
                UserInvestmentRecordDao.Save(userInvestmentRecord);
            }
        }

        #endregion

        #region TraderInvestmentConfig

        [Preload]
        public List<TraderInvestmentConfig> TraderInvestmentConfigList
        {
            get 
            {
                if (_TraderInvestmentConfigList == null)
                {
                    _TraderInvestmentConfigList = TraderInvestmentConfigDao.GetAll().ToList();
                }
                return _TraderInvestmentConfigList; 
            }
        }

        /// <summary>
        /// Linear search over the cached configs; returns null for an unknown id, including id 0 on
        /// an empty slot.
        /// </summary>
        public TraderInvestmentConfig GetTraderInvestmentConfig(int traderInvestmentConfigId)
        {
            return TraderInvestmentConfigList.Where(x => x.TraderInvestmentConfigId == traderInvestmentConfigId).FirstOrDefault();
        }
   
        #endregion

        #region TraderInvestment

        /// <summary>
        /// Id-to-investment index. The getter only creates it empty; its entries are added by the
        /// WorldTraderInvestmentDictionary getter.
        /// </summary>
        private Dictionary<int, TraderInvestment> TraderInvestmentDictionary
        {
            get
            {
                if (_traderInvestmentDictionary == null)
                {
                    _traderInvestmentDictionary = new Dictionary<int, TraderInvestment>();
                }

                return _traderInvestmentDictionary;
            }
        }

        /// <summary>
        /// Groups all trader investments by WorldMapId on the first read, and at the same time
        /// fills the id index that GetTraderInvestment uses.
        /// </summary>
        [Preload]
        public Dictionary<int, List<TraderInvestment>> WorldTraderInvestmentDictionary
        {
            get
            {
                if (_worldTraderInvestmentDictionary == null)
                {
                    _worldTraderInvestmentDictionary = new Dictionary<int, List<TraderInvestment>>();
                    IEnumerable<TraderInvestment> allTraderInvestment = TraderInvestmentDao.GetAll();
                    foreach (var traderInvestment in allTraderInvestment)
                    {
                        if (!_worldTraderInvestmentDictionary.ContainsKey(traderInvestment.WorldMapId))
                        {
                            _worldTraderInvestmentDictionary[traderInvestment.WorldMapId] = new List<TraderInvestment>();
                        }

                        _worldTraderInvestmentDictionary[traderInvestment.WorldMapId].Add(traderInvestment);

                        TraderInvestmentDictionary[traderInvestment.TraderInvestmentId] = traderInvestment;
                    }
                }
                  
                return _worldTraderInvestmentDictionary;
            }
        }

        /// <summary>
        /// Loads its own list with a separate GetAll call instead of reusing the grouped
        /// dictionary.
        /// </summary>
        [Preload]
        public List<TraderInvestment> TraderInvestmentList
        {
            get
            {
                if (_TraderInvestmentList == null)
                {
                    _TraderInvestmentList = TraderInvestmentDao.GetAll().ToList();
                }

                return _TraderInvestmentList;
            }
        }

        /// <summary>
        /// Passing 0 for the world map means the current map. Returns null when the map has no
        /// trader investments, unlike GetUserTraderInvestmentList, which creates an empty list.
        /// </summary>
        public List<TraderInvestment> GetTraderInvestmentList(int worldMapId = 0)
        {
            if (worldMapId == 0)
            {
                worldMapId = GetCurrentWorldMapId();
            }

            if (WorldTraderInvestmentDictionary.ContainsKey(worldMapId))
            {
                return WorldTraderInvestmentDictionary[worldMapId];
            }
            return null;
        }

        public TraderInvestment GetTraderInvestment(int traderInvestmentId)
        {
            if (TraderInvestmentDictionary.ContainsKey(traderInvestmentId))
            {
                return TraderInvestmentDictionary[traderInvestmentId];
            }
            return null;
        }

        /// <summary>
        /// Coin investments are checked against Lot * MinPrice and gem investments against Lot *
        /// MaxPrice. Any other currency returns false.
        /// </summary>
        public bool CanBuyTraderInvestment(TraderInvestment traderInvestment, int worldMapId = 0)
        {
            if (traderInvestment.CurrencyType == "Coin" && CanSpendCoin((long)(traderInvestment.Lot * traderInvestment.MinPrice), 0))
            {
                return true;
            }

            if (traderInvestment.CurrencyType == "Gem" && CanSpendGem((long)(traderInvestment.Lot * traderInvestment.MaxPrice)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns min plus a whole number of price steps, using Unity's integer Random.Range with
        /// an exclusive upper bound. For min 100, max 130 and unit 10, the step is 0..3, giving
        /// 100, 110, 120 or 130. If min &gt; max, only a warning is logged.
        /// </summary>
        public float GetTraderInvestmentPrice(float min, float max, float unit)
        {
            if (min > max)
            {
                Debug.LogWarning("trader investment price min > max!");
            }

            return (UnityEngine.Random.Range(0, (int)((max - min) / unit) + 1) * unit) + min;
        }

        #endregion

        #region UserTraderInvestment

        /// <summary>
        /// Groups the saved trader slots by world map on the first read; maps with no saved slots
        /// have no key.
        /// </summary>
        [Preload]
        public Dictionary<int, List<UserTraderInvestment>> WorldToUserTraderInvestmentDictionary
        {
            get
            {
                if (_worldToUserTraderInvestmentDictionary == null)
                {
                    _worldToUserTraderInvestmentDictionary = new Dictionary<int, List<UserTraderInvestment>>();
                    IEnumerable<UserTraderInvestment> allUserTraderInvestment = UserTraderInvestmentDao.GetAll();
                    foreach (var userTraderInvestment in allUserTraderInvestment)
                    {
                        if (!_worldToUserTraderInvestmentDictionary.ContainsKey(userTraderInvestment.WorldMapId))
                        {
                            _worldToUserTraderInvestmentDictionary[userTraderInvestment.WorldMapId] = new List<UserTraderInvestment>();
                        }

                        _worldToUserTraderInvestmentDictionary[userTraderInvestment.WorldMapId].Add(userTraderInvestment);
                    }
                }

                return _worldToUserTraderInvestmentDictionary;
            }
        }

        /// <summary>
        /// Passing 0 means the current map. It never returns null, because a missing map gets an
        /// empty list that is stored in the dictionary, so later Adds persist in the cache.
        /// </summary>
        public List<UserTraderInvestment> GetUserTraderInvestmentList(int worldMapId = 0)
        {
            if (worldMapId == 0)
            {
                worldMapId = GetCurrentWorldMapId();
            }

            if (!WorldToUserTraderInvestmentDictionary.ContainsKey(worldMapId))
            {
                WorldToUserTraderInvestmentDictionary[worldMapId] = new List<UserTraderInvestment>();
            }
            return WorldToUserTraderInvestmentDictionary[worldMapId];
        }

        /// <summary>
        /// For each owned world map, makes sure slots 1..MaxTraderSpot exist. It then re-links each
        /// slot's investment and config objects from their saved ids. A slot whose nonzero id no
        /// longer resolves is reset to empty, while ids of 0 are left alone.
        /// </summary>
        public void InitAddAllTraderInvestment()
        {
            foreach (KeyValuePair<int, UserWorldMap> kvp in UserWorldMapDictionary)
            {
                if (kvp.Value.IsOwned)
                {
                    int worldMapId = kvp.Key;

                    for (int spot = 1; spot <= GeneralConfig.MaxTraderSpot; spot++)
                    {
                        //it should assign according to spot, so that 2nd spot will not receive Spot 1's trader investment
                        UserTraderInvestment userTraderInvestment = GetUserTraderInvestmentBySpot(spot, worldMapId);

                        if (userTraderInvestment == null)
                        {
                            userTraderInvestment = new UserTraderInvestment()
                            {
                                Spot = spot,
                                ActionType = "None",
                                WorldMapId = worldMapId
                            };

                            UserTraderInvestmentDao.Create(userTraderInvestment);
                            GetUserTraderInvestmentList(worldMapId).Add(userTraderInvestment);
                        }

                        userTraderInvestment.TraderInvestment = GetTraderInvestment(userTraderInvestment.TraderInvestmentId);

                        userTraderInvestment.TraderInvestmentConfig = GetTraderInvestmentConfig(userTraderInvestment.TraderInvestmentConfigId);

                        if ((userTraderInvestment.TraderInvestment == null && userTraderInvestment.TraderInvestmentId > 0) || 
                            (userTraderInvestment.TraderInvestmentConfig == null && userTraderInvestment.TraderInvestmentConfigId > 0))
                        {
                            userTraderInvestment.Reset();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up by spot inside one world's list, so the same spot number on different maps
        /// gives different rows.
        /// </summary>
        public UserTraderInvestment GetUserTraderInvestmentBySpot(int spot, int worldMapId = 0)
        {
            return GetUserTraderInvestmentList(worldMapId).Where(x => x.Spot == spot).FirstOrDefault();
        }

        /// <summary>
        /// Resolves the trader's spot on the current map, or returns null when the trader has no
        /// spot.
        /// </summary>
        public UserTraderInvestment GetUserTraderInvestment(UserTrader userTrader)
        {
            UserTraderSpot userTraderSpot = GetUserTraderSpot(userTrader, false);
            return userTraderSpot != null ? GetUserTraderInvestmentBySpot(userTraderSpot.Spot, 0) : null;
        }

        /// <summary>
        /// True only when the trader's slot exists and its ActionType is "Holding".
        /// </summary>
        public bool IsHoldingTraderInvestment(UserTrader userTrader)
        {
            UserTraderSpot userTraderSpot = GetUserTraderSpot(userTrader, false);

            if (userTraderSpot != null)
            {
                UserTraderInvestment userTraderInvestment = GetUserTraderInvestmentBySpot(userTraderSpot.Spot, 0);
                return userTraderInvestment != null && userTraderInvestment.ActionType == "Holding";
            }
            return false;
        }

        /// <summary>
        /// Clears the slot with Reset and saves it, so the spot row itself is kept for reuse.
        /// </summary>
        public void RemoveUserTraderInvestment(UserTraderInvestment userTraderInvestment)
        {
            userTraderInvestment.Reset();
            UserTraderInvestmentDao.Save(userTraderInvestment);
        }

        /// <summary>
        /// Fills the trader's slot with a buy recommendation. It picks a random config matching the
        /// world, type, currency and trader rank whose BuyAccuracy is within the trader's accuracy,
        /// and it draws a stepped BuyPrice. Until the "FinishDialog" tutorial is done, the price is
        /// pinned to MinPrice.
        /// </summary>
        public UserTraderInvestment RecommendBuyTraderInvestment(TraderInvestment traderInvestment, UserTrader userTrader)
        {
            UserTraderInvestment userTraderInvestment = GetUserTraderInvestment(userTrader);
            userTraderInvestment.TraderInvestmentConfig = TraderInvestmentConfigList.Where(x => x.WorldMapId == traderInvestment.WorldMapId && x.InvestmentType == traderInvestment.InvestmentType && x.CurrencyType == traderInvestment.CurrencyType && x.TraderRank == userTrader.Trader.TraderRank && x.BuyAccuracy <= GetTraderAccuracy(userTrader)).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
            // Returns null when no config matches, as RecommendBuyTraderInvestmentNew does.
            if (userTraderInvestment.TraderInvestmentConfig == null)
            {
                return null;
            }
            userTraderInvestment.TraderInvestmentConfigId = userTraderInvestment.TraderInvestmentConfig.TraderInvestmentConfigId;
            userTraderInvestment.BuyPrice = GetTraderInvestmentPrice(traderInvestment.MinPrice, traderInvestment.MaxPrice, traderInvestment.ChangePriceUnit);
            if (!IsTutorialFinished("FinishDialog"))
            {
                userTraderInvestment.BuyPrice = traderInvestment.MinPrice;
            }

            // The target is the buy price plus the config's multiplier times the price step. Skill
            // 238 adds that distance again, scaled by the skill Amount. For example, buy 100, step
            // 10 and multiplier 2 give a target of 120; Amount 0.5 then gives 130.
            // TargetPercentage is 30.
            float targetChangePriceUnit = userTraderInvestment.TraderInvestmentConfig.BuyChangePriceUnitMultiplier * traderInvestment.ChangePriceUnit;
            userTraderInvestment.TargetPrice = userTraderInvestment.BuyPrice + targetChangePriceUnit;

            if(userTrader.TraderSkill!=null && userTrader.TraderSkill.SkillId==238){                
                userTraderInvestment.TargetPrice+= targetChangePriceUnit*userTrader.TraderSkill.Amount;
            }

            userTraderInvestment.TargetPercentage = (userTraderInvestment.TargetPrice - userTraderInvestment.BuyPrice) / userTraderInvestment.BuyPrice * 100;

            if (traderInvestment.CurrencyType == "Coin")
            {
                //calculate lot count
                float minPercentage = userTraderInvestment.TraderInvestmentConfig.MinPortion;
                float maxPercentage = userTraderInvestment.TraderInvestmentConfig.MaxPortion;
                long totalAmount = 0;

                // Spends a random share of current coin between MinPortion and MaxPortion. When
                // that share reaches MaxTotalPrice, it is cut to MaxTotalPrice reduced by a random
                // fraction up to MaxTotalPriceReducePortion.
                totalAmount = (long)(GetCurrentCoin() * (UnityEngine.Random.value * (maxPercentage - minPercentage) + minPercentage));

                if (totalAmount >= traderInvestment.MaxTotalPrice)
                {
                    totalAmount = (long)(traderInvestment.MaxTotalPrice * (1 - UnityEngine.Random.Range(0.0f, traderInvestment.MaxTotalPriceReducePortion)));
                }

                if (!IsTutorialFinished("FinishDialog"))
                {
                    totalAmount = (long)(GetCurrentCoin() * minPercentage);
                } 

                // Lots are the amount divided by the cost of one lot, with at least 1. An amount
                // of 5000 at price 12 and Lot 100 gives 5000 / 1200 = 4.
                userTraderInvestment.LotCount = System.Math.Max((int)(totalAmount / (long)(userTraderInvestment.BuyPrice * traderInvestment.Lot)), 1);
            }
            else if (traderInvestment.CurrencyType == "Gem")
            {
                userTraderInvestment.LotCount = 1;
            }

            userTraderInvestment.TraderInvestmentId = traderInvestment.TraderInvestmentId;
            userTraderInvestment.ActionType = "BuyRecommend";
            userTraderInvestment.RemainTime = traderInvestment.InvestmentRecommendTime;
            userTraderInvestment.TraderInvestment = traderInvestment;
            UserTraderInvestmentDao.Save(userTraderInvestment);
            userTrader.ActionType = "BuyTransition";
            UserTraderDao.Save(userTrader);
            return userTraderInvestment;
        }

        /// <summary>
        /// A variant in which BuyPrice and TargetPrice hold total amounts of currency, not a price
        /// per unit. It draws a random portion of coin, gems or learning, caps it by world limits,
        /// and then classes the slot as Loan, Marginal or Normal before saving both the slot and
        /// the trader.
        /// </summary>
        public UserTraderInvestment RecommendBuyTraderInvestmentNew(TraderInvestment traderInvestment, UserTrader userTrader)
        {
            UserTraderInvestment userTraderInvestment = GetUserTraderInvestment(userTrader);
            TraderInvestmentConfig traderInvestmentConfig = TraderInvestmentConfigList.Where(x => x.WorldMapId == traderInvestment.WorldMapId && x.InvestmentType == traderInvestment.InvestmentType && x.CurrencyType == traderInvestment.CurrencyType && x.TraderRank == userTrader.Trader.TraderRank && x.BuyAccuracy <= GetTraderAccuracy(userTrader)).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
            userTraderInvestment.TraderInvestmentConfig = traderInvestmentConfig;
            if (traderInvestmentConfig == null)
            {
                Debug.Log("fuck you tic null trader id:" + userTrader.TraderId + " trader investment:" + traderInvestment.TraderInvestmentId);
                return null;
            }
            userTraderInvestment.TraderInvestmentConfigId = traderInvestmentConfig.TraderInvestmentConfigId;

            // Skill 237 on the Spooky map and skill 228 each change the path taken. With skill
            // 228, the wider marginal portions are used and held investment value is added to
            // coin.
            bool isInvestmentGambling = userTrader.TraderSkill != null && userTrader.TraderSkill.SkillId == 237 && GetCurrentWorldMapId() == WorldMap.Spooky;

            bool hasTradeLoan = userTrader.TraderSkill != null && userTrader.TraderSkill.SkillId == 228;
            float minPercentage = hasTradeLoan ? traderInvestmentConfig.MinMarginalPortion : traderInvestmentConfig.MinPortion;
            float maxPercentage = hasTradeLoan ? traderInvestmentConfig.MaxMarginalPortion : traderInvestmentConfig.MaxPortion;
            float portion = UnityEngine.Random.Range(minPercentage, maxPercentage);
            float totalAmount = 0;
            WorldMap worldMap = GetWorldMap(userTraderInvestment.WorldMapId);

            if (traderInvestment.CurrencyType == "Coin")
            {
                long totalCoin = GetCurrentCoin();

                if (hasTradeLoan)
                {
                    totalCoin += GetTotalPlayerInvestmentValue();
                }
                totalAmount = portion * totalCoin;

                if (worldMap != null)
                {
                    // An amount above the world cap is not clamped to the cap. It is replaced by a
                    // random value between the min and max caps. Learning has no cap.
                    if (totalAmount > worldMap.MaxTraderInvestmentCap)
                    {
                        totalAmount = UnityEngine.Random.Range(worldMap.MinTraderInvestmentCap, worldMap.MaxTraderInvestmentCap);
                    }
                } 
            }
            else if (traderInvestment.CurrencyType == "Gem")
            {
                totalAmount = portion * UserData.UserGem;
                if (worldMap != null)
                {
                    if (totalAmount > worldMap.MaxGemInvestmentCap)
                    {
                        totalAmount = UnityEngine.Random.Range(worldMap.MinGemInvestmentCap, worldMap.MaxGemInvestmentCap);
                    }
                }
            }
            else if (traderInvestment.CurrencyType == "Learning")
            {
                totalAmount = portion * GetCurrentLearning();
            }

            // The Loan case only sets the type; BuyPrice, Debit and the target are not set here.
            if (isInvestmentGambling)
            {
                userTraderInvestment.InvestmentType = InvestmentType.Loan;
            }
            else if (hasTradeLoan && traderInvestment.CurrencyType != "Gem")
            {
                userTraderInvestment.InvestmentType = InvestmentType.Marginal;

                // The borrowed share comes from the skill Amount and falls back to 0.6 when it is
                // outside (0, 1]. The buff is added after that range check. With an amount of 1000
                // and a share of 0.6, BuyPrice is 400 and Debit is 600, and the target is taken on
                // the full 1000.
                float debitPortion = userTrader.TraderSkill != null ? userTrader.TraderSkill.Amount : 0.6f;
                if (debitPortion > 1.0f || debitPortion <= 0.0f)
                {
                    debitPortion = 0.6f;
                }

                debitPortion += GetMarginalTradeBorrowBuffAmount();

                userTraderInvestment.BuyPrice = totalAmount * (1.0f - debitPortion);
                userTraderInvestment.Debit = totalAmount * debitPortion;

                userTraderInvestment.TargetPrice = totalAmount * traderInvestmentConfig.CoinPortionBuyMultiplier;
                userTraderInvestment.TargetPercentage = (userTraderInvestment.TargetPrice - totalAmount) / totalAmount * 100;
            }
            else
            {
                userTraderInvestment.InvestmentType = InvestmentType.Normal;
                userTraderInvestment.BuyPrice = totalAmount;

                userTraderInvestment.TargetPrice = userTraderInvestment.BuyPrice * traderInvestmentConfig.CoinPortionBuyMultiplier;
                // Skill 238 scales the gain above the buy price. With buy 1000, target 1200 and
                // Amount 0.5, the target becomes 200 * 0.5 + 1200 = 1300, so TargetPercentage is
                // 30.
                if (userTrader.TraderSkill != null && userTrader.TraderSkill.SkillId == 238)
                {
                    userTraderInvestment.TargetPrice =(userTraderInvestment.TargetPrice-userTraderInvestment.BuyPrice)*userTrader.TraderSkill.Amount+ userTraderInvestment.TargetPrice;             
                }
                userTraderInvestment.TargetPercentage = (userTraderInvestment.TargetPrice - userTraderInvestment.BuyPrice) / userTraderInvestment.BuyPrice * 100;
            }

            userTraderInvestment.TraderInvestmentId = traderInvestment.TraderInvestmentId;
            userTraderInvestment.ActionType = "BuyRecommend";
            userTraderInvestment.RemainTime = traderInvestment.InvestmentRecommendTime;
            // A missing or non-positive recommend time in the data falls back to 100, so the
            // recommendation always gets a positive countdown.
            if (userTraderInvestment.RemainTime <= 0)
            {
                userTraderInvestment.RemainTime = 100;
            }
            userTraderInvestment.TraderInvestment = traderInvestment;
            UserTraderInvestmentDao.Save(userTraderInvestment);
            userTrader.ActionType = "BuyTransition";
            UserTraderDao.Save(userTrader);
            return userTraderInvestment;
        }

        /// <summary>
        /// Runs when the trader arrives. It moves the trader from "BuyTransition" to "BuyRecommend"
        /// and stores the slot on UserData as the pending buy recommendation, saving both.
        /// </summary>
        public void TraderArriveBuy(UserTrader userTrader)
        {
            UserTraderInvestment userTraderInvestment = GetUserTraderInvestment(userTrader);
            userTrader.ActionType = "BuyRecommend";
            UserTraderDao.Save(userTrader);
            UserData.BuyRecommendInvestment = userTraderInvestment;
            UserDataDao.Save(UserData);
        }

        #endregion
    }
}
