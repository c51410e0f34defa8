/*
 * Keeps the player's save data, currencies, buffs and stat counters for the user service, and
 * controls when SQLite writes are committed. Shared services, the database connection and the
 * single-row tables (UserData, UserStats, UserPlayer and the two config rows) are loaded on first
 * use and cached in backing fields. PreloadAsync uses reflection to touch every [Preload] property
 * so that loading happens behind a progress bar. Currency, stat and buff changes update the cached
 * row and save it through its DAO under a lock, and CommitUnitOfWork and CommitDatabase later
 * flush pending work through the shared connection.
 */
using Melsatra;
using Melsatra.Data;
using SQLite4Unity3d;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IXNETEC.Business;
using IXNETEC.Managers;
using IXNETEC.Models;
using UnityEngine;

namespace IXNETEC.Services
{
    public partial class UserService
    {
        #region UnitOfWork

        /// <summary>
        /// Resolved from SC the first time it is read and cached afterwards, so every later call
        /// shares one unit of work.
        /// </summary>
        protected IUnitOfWork UnitOfWork
        {
            get
            {
                if (_UnitOfWork == null)
                {
                    _UnitOfWork = SC.Resolve<IUnitOfWork>();
                }
                return _UnitOfWork;
            }
        }

        #endregion

        #region Database

        /// <summary>
        /// Takes the connection from the resolved database service the first time and caches it.
        /// Every commit below goes through this cached value until ResetConnection clears it.
        /// </summary>
        protected SQLiteConnection Connection
        {
            get
            {
                if (_Connection == null)
                {
                    _Connection = SC.Resolve<TTBSQLiteDatabaseService>().Connection;
                }

                return _Connection;
            }
        }

        /// <summary>
        /// Clears only the cached reference. The next read of Connection asks the database service
        /// again, so a replaced connection is picked up.
        /// </summary>
        public void ResetConnection()
        {
            _Connection = null;
        }
        #endregion

        #region Services

        /// <summary>
        /// Resolved from SC and cached on first access, like the other service properties here.
        /// </summary>
        protected SocialService SocialService
        {
            get
            {
                if (_SocialService == null)
                {
                    _SocialService = SC.Resolve<SocialService>();
                }
                return _SocialService;
            }
        }

        protected StatisticsService StatisticsService
        {
            get
            {
                if (_StatisticsService == null)
                {
                    _StatisticsService = SC.Resolve<StatisticsService>();
                }
                return _StatisticsService;
            }
        }

        protected SoundManager SoundManager
        {
            get
            {
                if (_SoundManager == null)
                {
                    _SoundManager = SC.Resolve<SoundManager>();
                }
                return _SoundManager;
            }
        }

        #endregion

        #region Buff

        /// <summary>
        /// Applies a daily-bonus reward as a timed buff, under _buffLock. Reward ids 501 to 504
        /// each map to one buff type. If the player already has a buff of that type, it is
        /// refreshed in place. Otherwise the first slot whose BuffType is "None" is filled. If
        /// there is neither, nothing is saved. RemainTime is stored in seconds, so a reward
        /// configured for 2 hours becomes 2 * 60 * 60 = 7200.
        /// </summary>
        public void AddUserBuff(DailyBonus dailyBonus)
        {
            lock (_buffLock)
            {
                string buffType = null;
                switch (dailyBonus.RewardId)
                {
                    case 504:
                        buffType = "GrpPlayerInvestRefreshReduce";
                        break;
                    case 503:
                        buffType = "GrpTraderAccuracyIncrease";
                        break;
                    case 502:
                        buffType = "MarginalTradersBorrowAdd";
                        break;
                    case 501:
                        buffType = "GemRecoverReduce";
                        break;
                    default:
                        break;
                }

                // Refreshing an existing entry, rather than adding a new one, keeps at most one
                // row per buff type from this path.
                var existedUserBuff = UserBuffList.FirstOrDefault(x => x.BuffType == buffType);
                if (existedUserBuff != null)
                {
                    existedUserBuff.RemainTime = GetDailyBonusSkillBuffHours(dailyBonus.RewardId) * 60 * 60;
                    existedUserBuff.Amount = GetDailyBonusSkillAmount(dailyBonus.RewardId);
                    // WorldMapId 0 makes the buff count on every map, because GetUserBuffAmount
                    // accepts buffs of the current map or of map 0.
                    existedUserBuff.WorldMapId = 0;
                    UserBuffDao.Save(existedUserBuff);
                }
                else
                {
                    // Buff rows are reused: a row whose type is "None" is an empty slot that gets
                    // overwritten with the new type.
                    var newBuff = UserBuffList.FirstOrDefault(x => x.BuffType == "None");
                    if (newBuff != null)
                    {
                        newBuff.RemainTime = GetDailyBonusSkillBuffHours(dailyBonus.RewardId) * 60 * 60;
                        newBuff.Amount = GetDailyBonusSkillAmount(dailyBonus.RewardId);
                        newBuff.BuffType = buffType;
                        newBuff.WorldMapId = 0;
                        UserBuffDao.Save(newBuff);
                    }
                }
            }
        }

        /// <summary>
        /// Matches on type only, so a buff tied to another world map also counts here.
        /// </summary>
        public bool IsUserBuffExist(string buffType)
        {
            return UserBuffList.Any(x => x.BuffType == buffType);
        }

        /// <summary>
        /// Adds up Amount over every buff of this type that belongs to the current world map or to
        /// map 0. For example, two matching buffs of 0.1 and 0.2 give 0.3, and no matches give 0.
        /// </summary>
        public float GetUserBuffAmount(string buffType)
        {
            return UserBuffList.Where(
                x => x.BuffType == buffType &&
                (x.WorldMapId == GetCurrentWorldMapId() || x.WorldMapId == 0)).Sum(x => x.Amount);
        }

        /// <summary>
        /// Adds the configured daily-bonus amount for reward 502 when that buff is present (the
        /// stored row Amount is not read), then the group bonus held in
        /// _grpMarginalBorrowAddAmount.
        /// </summary>
        public float GetMarginalTradeBorrowBuffAmount()
        {
            var total = 0f;
            if (IsUserBuffExist("MarginalTradersBorrowAdd"))
            {
                total += GetDailyBonusSkillAmount(502);
            }

            total += _grpMarginalBorrowAddAmount;
            return total;
        }

        public float GetMarginalTradingCooldownReduceAmount()
        {
            return _grpMarginalTradeCooldownReduceAmount;
        }

        /// <summary>
        /// Scales the configured base chance by the multiplier in _gemTradingChanceIncrease. With a
        /// base of 0.05 and a multiplier of 1.2, the result is 0.06.
        /// </summary>
        public float GetGemTradingChance()
        {
            return GeneralConfig.BaseTraderGemTradeChance * _gemTradingChanceIncrease;
        }

        /// <summary>
        /// Multiplies the count by the amount configured for reward 504 and truncates toward zero.
        /// For example, 10 with an amount of 0.75 gives 7.5, which becomes 7. This method does not
        /// check whether the buff is active.
        /// </summary>
        public int GetBuffReducedRefreshAmount(int currentAmount)
        {
            return (int)(currentAmount * GetDailyBonusSkillAmount(504));
        }
        #endregion

        #region Preload

        /// <summary>
        /// Collects every public and non-public instance property that has a PreloadAttribute. It
        /// is built once and cached. Sorting by name gives a fixed order, because reflection does
        /// not guarantee one.
        /// </summary>
        public List<PropertyInfo> PreloadPropertyList
        {
            get
            {
                if (_PreloadPropertyList == null)
                {
                    _PreloadPropertyList = this.GetType()
                        .GetProperties(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public)
                        .OrderBy(x => x.Name)
                        .Where(x => x.GetCustomAttributes(true).Any(attribute => attribute is PreloadAttribute))
                            .ToList();
                }
                return _PreloadPropertyList;
            }
        }

        /// <summary>
        /// Coroutine that calls the getter of each preload property, which fills its lazy cache. It
        /// yields progress as a fraction of 1. With five properties, it yields 0, 0.2, 0.4, 0.6 and
        /// 0.8 after the five getters, then a final 1. Getters run in name order, so a getter must
        /// not need data that only a later-named property loads.
        /// </summary>
        public IEnumerator PreloadAsync()
        {
            int i = 0;
            int total = PreloadPropertyList.Count;

            while (i < total)
            {
                var property = PreloadPropertyList[i];
                // Passing true also returns non-public getters, which the binding flags above can
                // include.
                var getMethod = property.GetGetMethod(true);
                getMethod.Invoke(this, null);

                yield return 1f * i / total;
                i++;
            }

            yield return 1f;
        }
        #endregion

        #region Commit

        /// <summary>
        /// Under _dbLock, makes sure a SQLite transaction is open, then commits the unit of work
        /// into it. Connection.Commit is called only by CommitDatabase, so the transaction begun
        /// here stays open until then.
        /// </summary>
        public void CommitUnitOfWork()
        {
            lock (_dbLock)
            {
                if (Connection != null && !Connection.IsInTransaction)
                {
                    Connection.BeginTransaction();
                }

                UnitOfWork.Commit();

                // Clears the pending flag and stamps the game time, which can be used to schedule
                // the next commit.
                _ShouldCommitUnitOfWork = false;

                LastCommitUnitOfWorkTime = GameTime.CurrentGameTime;
            }
        }

        /// <summary>
        /// Under the same _dbLock as CommitUnitOfWork, so the two never interleave. A transaction
        /// is begun if none is open, so Commit always has one to end. On an exception, the error is
        /// logged and the transaction rolled back. The pending flag and timestamp are then left
        /// unchanged, so the commit is still marked as due.
        /// </summary>
        public void CommitDatabase()
        {
            lock (_dbLock)
            {
                try
                {
                    if (Connection != null)
                    {
                        if (!Connection.IsInTransaction)
                        {
                            Connection.BeginTransaction();
                        }

                        Connection.Commit();
                    }

                    _ShouldCommitDatabase = false;

                    LastCommitDatabaseTime = GameTime.CurrentGameTime;
                }
                catch (Exception e)
                {
                    Debug.LogError("DB exception: " + e.Message);
                    Connection.Rollback();
                }
            }
        }

        #endregion

        #region UserStats

        /// <summary>
        /// Loads the single stats row on first access. If the table is empty, it creates a row with
        /// every counter zeroed and inserts it, so later reads find it.
        /// </summary>
        [Preload]
        public UserStats UserStats
        {
            get
            {
                if (_UserStats == null)
                {
                    _UserStats = UserStatsDao.GetAll().ToList().FirstOrDefault();
                    if (_UserStats == null)
                    {
                        _UserStats = new UserStats
                        {
                            Tutorial = string.Empty,
                            Retained = false,
                            Paid = false,
                            GemsBought = 0,
                            MailWithoutVideoGems = 0,
                            MailWithVideoGems = 0,
                            InvestorGems = 0,
                            AchievementGems = 0,
                            DecorationCoinSpent = 0,
                            DecorationGemSpent = 0,
                            TraderCoinProfit = 0,
                            TraderCoinLoss = 0,
                            TraderUpgradeCoinsSpent = 0,
                            InvestorSuccessCount = 0,
                            InvestorFailCount = 0,
                            BondSellCount = 0,
                            ArtifactSellCount = 0,
                            StockSellCount = 0,
                            TraderCoinGetchaCount = 0,
                            TraderGemGetchaCount = 0,
                            TraderCoinDuplicateCount = 0,
                            TraderGemDuplicateCount = 0,
                            VideoViews = 0,
                            NoPayLeaveCount = 0,
                            RecoverGemCount = 0,
                            RecommendTraderGemCount = 0,
                            JapanTraderCoinProfit = 0,
                            JapanTraderCoinLoss = 0,
                            JapanTraderGemProfit = 0,
                            JapanTraderGemLoss = 0,
                            JapanTraderUpgradeCoinsSpent = 0,
                            JapanInvestorSuccessCount = 0,
                            JapanInvestorFailCount = 0,
                            JapanBondSellCount = 0,
                            JapanArtifactSellCount = 0,
                            JapanStockSellCount = 0,
                            JapanDecorationCoinSpent = 0,
                            JapanDecorationGemSpent = 0,
                            JapanInvestorGems = 0,
                            JapanMarginalTradeProfit = 0,
                            JapanMarginalTradeLoss = 0,
                            TokenCount = 0,
                            TokenBought = 0,
                            StarterPack = false,
                            ShowRateUsPopup = false,
                            FBFollowGem = false
                        };
                        UserStatsDao.Create(_UserStats);
                    }
                }
                return _UserStats;
            }
        }

        /// <summary>
        /// An id of 0 checks the general starter-pack flag in UserStats. Any other id checks
        /// whether a purchased bundle with that store product id exists.
        /// </summary>
        public bool HasBoughtStarterPack(int storeProductId = 0)
        {
            if (storeProductId == 0)
                return UserStats.StarterPack;
            else
                return UserStoreProductBundleList.Any(x => x.StoreProductId == storeProductId && x.Purchased);
        }

        public bool HasShowRateUsPopup()
        {
            return UserStats != null ? UserStats.ShowRateUsPopup : false;
        }

        public bool HasGainFBFollowGem()
        {
            return UserStats != null ? UserStats.FBFollowGem : false;
        }


        /// <summary>
        /// Adds amount to the counter named by action, under _statsLock, then saves the stats row.
        /// Many counters are int fields, so amount is cast and truncated to int there. Counters
        /// with a Japan copy are also increased when the current world map is Japan. Purchase
        /// actions also set Paid. An unknown action changes nothing but still saves the row.
        /// </summary>
        public void UpdateStatsAction(string action, long amount)
        {
            lock (_statsLock)
            {
                switch (action)
                {
                    case "SuccessTrade":
                        UserStats.SuccessTrade += (int)amount;
                        break;
                    case "FBFollowGem":
                        // One-way flags: these cases only ever set true and ignore amount.
                        if (!UserStats.FBFollowGem)
                            UserStats.FBFollowGem = true;
                        break;
                    case "ShowRateUsPopup":
                        if (!UserStats.ShowRateUsPopup)
                            UserStats.ShowRateUsPopup = true;
                        break;
                    case "StarterPack":
                        if (!UserStats.StarterPack)
                            UserStats.StarterPack = true;
                        break;
                    case "TokenBought":
                        if (!UserStats.Paid)
                            UserStats.Paid = true;
                        UserStats.TokenBought += amount;
                        break;
                    case "GemsBought":
                        if (!UserStats.Paid)
                            UserStats.Paid = true;
                        UserStats.GemsBought += (int)amount;
                        break;
                    // Key purchases only mark the player as paid, because no key counter is kept
                    // in the stats.
                    case "KeysBought":
                        if (!UserStats.Paid)
                            UserStats.Paid = true;
                        break;
                    case "MailWithVideoGems":
                        UserStats.MailWithVideoGems += (int)amount;
                        break;
                    case "MailWithoutVideoGems":
                        UserStats.MailWithoutVideoGems += (int)amount;
                        break;
                    case "InvestorGems":
                        UserStats.InvestorGems += (int)amount;
                        if (GetCurrentWorldMapId() == WorldMap.Japan)
                        {
                            UserStats.JapanInvestorGems += (int)amount;
                        }

                        break;
                    case "AchievementGems":
                        UserStats.AchievementGems += (int)amount;
                        break;
                    case "MakeItRainGemSpent":
                        UserStats.MakeItRainGemSpent += (int)amount;
                        break;
                    case "PowerOfHoldingGemSpent":
                        UserStats.PowerOfHoldingGemSpent += (int)amount;
                        break;
                    case "SkillRefreshGemSpent":
                        UserStats.SkillRefreshGemSpent += (int)amount;
                        break;
                    case "DecorationCoinSpent":
                        UserStats.DecorationCoinSpent += amount;
                        if (GetCurrentWorldMapId() == WorldMap.Japan)
                        {
                            UserStats.JapanDecorationCoinSpent += amount;
                        }

                        break;
                    case "DecorationGemSpent":
                        UserStats.DecorationGemSpent += (int)amount;
                        if (GetCurrentWorldMapId() == WorldMap.Japan)
                        {
                            UserStats.JapanDecorationGemSpent += (int)amount;
                        }

                        break;
                    case "TraderCoinProfit":
                        UserStats.TraderCoinProfit += amount;
                        if (GetCurrentWorldMapId() == WorldMap.Japan)
                        {
                            UserStats.JapanTraderCoinProfit += amount;
                        }

                        break;
                    case "TraderCoinLoss":
                        UserStats.TraderCoinLoss += amount;
                        if (GetCurrentWorldMapId() == WorldMap.Japan)
                        {
                            UserStats.JapanTraderCoinLoss += amount;
                        }

                        break;
                    case "TraderGemProfit":
                        UserStats.TraderGemProfit += (int)amount;
                        if (GetCurrentWorldMapId() == WorldMap.Japan)
                        {
                            UserStats.JapanTraderGemProfit += (int)amount;
                        }

                        break;
                    case "TraderGemLoss":
                        UserStats.TraderGemLoss += (int)amount;
                        if (GetCurrentWorldMapId() == WorldMap.Japan)
                        {
                            UserStats.JapanTraderGemLoss += (int)amount;
                        }

                        break;
                    case "TraderUpgradeCoinSpent":
                        UserStats.TraderUpgradeCoinsSpent += amount;
                        if (GetCurrentWorldMapId() == WorldMap.Japan)
                        {
                            UserStats.JapanTraderUpgradeCoinsSpent += amount;
                        }

                        break;
                    case "InvestorSuccessCount":
                        UserStats.InvestorSuccessCount += (int)amount;
                        if (GetCurrentWorldMapId() == WorldMap.Japan)
                        {
                            UserStats.JapanInvestorSuccessCount += (int)amount;
                        }

                        break;
                    case "InvestorFailCount":
                        UserStats.InvestorFailCount += (int)amount;
                        if (GetCurrentWorldMapId() == WorldMap.Japan)
                        {
                            UserStats.JapanInvestorFailCount += (int)amount;
                        }

                        break;
                    case "BondSellCount":
                        UserStats.BondSellCount += (int)amount;
                        if (GetCurrentWorldMapId() == WorldMap.Japan)
                        {
                            UserStats.JapanBondSellCount += (int)amount;
                        }

                        break;
                    case "ArtifactSellCount":
                        UserStats.ArtifactSellCount += (int)amount;
                        if (GetCurrentWorldMapId() == WorldMap.Japan)
                        {
                            UserStats.JapanArtifactSellCount += (int)amount;
                        }

                        break;
                    case "StockSellCount":
                        UserStats.StockSellCount += (int)amount;
                        if (GetCurrentWorldMapId() == WorldMap.Japan)
                        {
                            UserStats.JapanStockSellCount += (int)amount;
                        }

                        break;
                    case "TraderCoinGetchaCount":
                        UserStats.TraderCoinGetchaCount += (int)amount;
                        break;
                    case "TraderGemGetchaCount":
                        UserStats.TraderGemGetchaCount += (int)amount;
                        break;
                    case "TraderCoinDuplicateCount":
                        UserStats.TraderCoinDuplicateCount += (int)amount;
                        break;
                    case "TraderGemDuplicateCount":
                        UserStats.TraderGemDuplicateCount += (int)amount;
                        break;
                    case "VideoViews":
                        UserStats.VideoViews += (int)amount;
                        break;
                    case "NoPayLeaveCount":
                        UserStats.NoPayLeaveCount += (int)amount;
                        break;
                    case "RecoverGemCount":
                        UserStats.RecoverGemCount += (int)amount;
                        break;
                    case "RecommendTraderGemCount":
                        UserStats.RecommendTraderGemCount += (int)amount;
                        break;
                    case "JapanMarginalTradeProfit":
                        UserStats.JapanMarginalTradeProfit += amount;
                        break;
                    case "JapanMarginalTradeLoss":
                        UserStats.JapanMarginalTradeLoss += amount;
                        break;
                    case "TokenCount":
                        UserStats.TokenCount += amount;
                        break;
                    default:
                        break;
                }

                UserStatsDao.Save(UserStats);
            }
        }

        #endregion

        #region UserData
        /// <summary>
        /// Loads the single save row or, on an empty table, creates one with starting values and
        /// inserts it. Creating it reads InitialConfig, GeneralConfig and the current trader
        /// config, so those tables must already hold data. LoadUIFinish is reset to false each time
        /// the row is loaded into the cache.
        /// </summary>
        [Preload]
        public UserData UserData
        {
            get
            {
                if (_UserData == null)
                {
                    _UserData = UserDataDao.GetAll().ToList().FirstOrDefault();
                    if (_UserData == null)
                    {
                        _UserData = new UserData
                        {
                            UserCoin = 0,
                            UserGem = InitialConfig.InitialGem,
                            UserLearning = 0,
                            Inited = false,
                            GameTime = 0,
                            BuyRecommendRemainTime = 0,
                            SellRecommendRemainTime = 5,
                            NewsRemainTime = GeneralConfig.NewsCooldownTime,
                            TraderSleepRemainTime = GetCurrentTraderConfig(true).TraderSleepCooldownTime,
                            AdsGemRemainTime = 240,
                            BecomeTrillionaire = false,
                            WorldMapId = InitialConfig.WorldMapId,
                            DynamicQuestCooldown = 0
                        };

                        UserDataDao.Create(_UserData);
                    }

                    _UserData.LoadUIFinish = false;
                }

                return _UserData;
            }
        }

        /// <summary>
        /// Restores the cached buy and sell recommendation investments from the list for world map
        /// id 0. An investment is kept only if the trader at its spot is still doing the same
        /// recommend action. Otherwise the reference is cleared. The learning tap target is then
        /// rolled again.
        /// </summary>
        public void InitUserData()
        {
            var userTraderInvestment = GetUserTraderInvestmentList(0).FirstOrDefault(x => x.ActionType == "BuyRecommend");

            if (userTraderInvestment != null)
            {
                var userTrader = GetUserTraderBySpot(userTraderInvestment.Spot);
                if (userTrader != null && userTrader.ActionType == "BuyRecommend")
                {
                    UserData.BuyRecommendInvestment = userTraderInvestment;
                }
                else
                {
                    UserData.BuyRecommendInvestment = null;
                }
            }
            else
            {
                UserData.BuyRecommendInvestment = null;
            }

            var userSellTraderInvestment = GetUserTraderInvestmentList(0).FirstOrDefault(x => x.ActionType == "SellRecommend");

            if (userSellTraderInvestment != null)
            {
                var userTrader = GetUserTraderBySpot(userSellTraderInvestment.Spot);
                if (userTrader != null && userTrader.ActionType == "SellRecommend")
                {
                    UserData.SellRecommendInvestment = userSellTraderInvestment;
                }
                else
                {
                    UserData.SellRecommendInvestment = null;
                }
            }
            else
            {
                UserData.SellRecommendInvestment = null;
            }

            ResetLearningTapCount();
        }

        /// <summary>
        /// Returns true while UserData.Inited is false, which stays so until InitGame runs. In that
        /// case it stamps launch and sign-out times and the app version, and writes default volume
        /// and notification prefs. Because of this, each launch before InitGame restamps
        /// LaunchTime. For an initialised player, it sets the one-way Retained flag once 12 or more
        /// hours have passed since LaunchTime.
        /// </summary>
        public bool CheckFirstLaunch()
        {
            var firstLaunch = false;
            if (UserData.Inited == false)
            {
                UserData.LaunchTime = DateTime.Now;
                UserData.SignOutTime = DateTime.Now;
                UserData.LaunchVersion = ApplicationDetails.CurrentDetails.ApplicationVersion;
                UserDataDao.Save(UserData);

                PlayerPrefs.SetFloat("music_volume", 1f);
                PlayerPrefs.SetFloat("sound_volume", 1f);
                PlayerPrefs.SetFloat("notification_enabled", 1f);
                PlayerPrefs.Save();

                firstLaunch = true;
            }
            else
            {
                if (DateTime.Now.Subtract(UserData.LaunchTime).TotalHours >= 12 && UserStats.Retained == false)
                {
                    UserStats.Retained = true;
                    UserStatsDao.Save(UserStats);
                }
            }

            return firstLaunch;
        }

        /// <summary>
        /// Finishes new-player setup. It saves the chosen character and name, marks the data as
        /// initialised, equips default wear, then commits the database before logging, so the new
        /// player is saved even if the app closes soon after.
        /// </summary>
        public void InitGame(string playerName, int playerCharacterId)
        {
            UserPlayer.PlayerCharacterId = playerCharacterId;
            UserPlayerDao.Save(UserPlayer);

            UserData.PlayerName = playerName;
            UserData.Inited = true;
            UserDataDao.Save(UserData);

            InitDefaultWear(true);
            UserPlayer.TriggerEquip = true;

            CommitDatabase();

            StatisticsService.LogInitGame();
        }

        /// <summary>
        /// Saves the wall-clock sign-out time together with the current game time.
        /// </summary>
        public void UpdateSignOutTime()
        {
            UserData.SignOutTime = DateTime.Now;
            UserData.GameTime = GameTime.CurrentGameTime;
            UserDataDao.Save(UserData);
        }
        #endregion

        #region Currency

        /// <summary>
        /// Dispatches on the currency name. An unknown name returns false, so nothing is spendable.
        /// Key amounts are cast to int.
        /// </summary>
        public bool CanSpendCurrency(string currencyType, long amount)
        {
            switch (currencyType)
            {
                case "Coin":
                    return CanSpendCoin(amount);
                case "Gem":
                    return CanSpendGem(amount);
                case "Learning":
                    return CanSpendLearning(amount);
                case "Token":
                    return CanSpendToken(amount);
                case "Key":
                    return CanSpendKey((int)amount);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Same dispatch as CanSpendCurrency, and an unknown name is ignored. No balance check is
        /// made here, so callers are expected to call CanSpendCurrency first.
        /// </summary>
        public void SpendCurrency(string currencyType, long amount)
        {
            switch (currencyType)
            {
                case "Coin":
                    SpendCoin(amount);
                    break;
                case "Gem":
                    SpendGem(amount);
                    break;
                case "Learning":
                    SpendLearning(amount);
                    break;
                case "Token":
                    SpendToken(amount);
                    break;
                case "Key":
                    SpendKey((int)amount);
                    break;
                default:
                    break;
            }
        }

        public void EarnCurrency(string currencyType, long amount)
        {
            switch (currencyType)
            {
                case "Coin":
                    EarnCoin(amount);
                    break;
                case "Gem":
                    EarnGem(amount);
                    break;
                case "Learning":
                    EarnLearning(amount);
                    break;
                case "Token":
                    EarnToken(amount);
                    break;
                case "Key":
                    EarnKey((int)amount);
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// World map id 0 means the current map's coin. Any other id reads that map's balance.
        /// </summary>
        public bool CanSpendCoin(long amount, int worldMapId = 0)
        {
            if (worldMapId == 0)
            {
                return GetCurrentCoin() >= amount;
            }
            else
            {
                return GetUserCoinByWorldId(worldMapId) >= amount;
            }
        }

        /// <summary>
        /// Applies a negative delta under _currencyLock. The balance is not checked, so callers
        /// should use CanSpendCoin first.
        /// </summary>
        public void SpendCoin(long amount, int worldMapId = 0)
        {
            lock (_currencyLock)
            {
                UpdateCurrentCoin(-amount, worldMapId);
            }
        }

        /// <summary>
        /// Adds coin under _currencyLock. When the earning comes from a tap event and an investor
        /// is active, the same amount is also passed to the investor. Every earning counts toward
        /// the _achievementCollectCoin total.
        /// </summary>
        public void EarnCoin(long amount, bool updateTapEvent = false)
        {
            lock (_currencyLock)
            {
                UpdateCurrentCoin(amount);

                if (updateTapEvent && HasActiveInvestor(0))
                {
                    UpdateUserInvestorAmount(amount);
                }
                _achievementCollectCoin += amount;
            }
        }

        /// <summary>
        /// Earns coin without the tap-event path, so an active investor is not credited.
        /// </summary>
        public void AddMassiveEarnCoin(long amount)
        {
            EarnCoin(amount, false);
        }

        /// <summary>
        /// Gems are a single balance on UserData, not per world map, unlike coin.
        /// </summary>
        public bool CanSpendGem(long amount)
        {
            return UserData.UserGem >= amount;
        }

        public void SpendGem(long amount)
        {
            lock (_currencyLock)
            {
                UserData.UserGem -= amount;
                UserDataDao.Save(UserData);
            }
        }

        public void EarnGem(long amount)
        {
            lock (_currencyLock)
            {
                UserData.UserGem += amount;
                UserDataDao.Save(UserData);
            }
        }

        public bool CanSpendToken(long amount)
        {
            return UserData.UserToken >= amount;
        }

        /// <summary>
        /// Records the amount in the TokenCount stat before adding it to the balance.
        /// </summary>
        public void EarnToken(long amount)
        {
            UpdateStatsAction("TokenCount", amount);

            UserData.UserToken += amount;
            UserDataDao.Save(UserData);
        }

        public void SpendToken(long amount)
        {
            UserData.UserToken -= amount;
            UserDataDao.Save(UserData);
        }

        public bool CanSpendKey(int key)
        {
            return UserData.UserKey >= key;
        }

        public void EarnKey(int key)
        {
            UserData.UserKey += key;
            UserDataDao.Save(UserData);
        }

        public void SpendKey(int key)
        {
            UserData.UserKey -= key;
            UserDataDao.Save(UserData);
        }

        /// <summary>
        /// Learning goes through GetCurrentLearning and UpdateCurrentLearning, like coin, instead
        /// of a single UserData field.
        /// </summary>
        public bool CanSpendLearning(long amount)
        {
            return GetCurrentLearning() >= amount;
        }

        public void SpendLearning(long amount)
        {
            lock (_currencyLock)
            {
                UpdateCurrentLearning(-amount);
            }
        }

        public void EarnLearning(long amount)
        {
            lock (_currencyLock)
            {
                UpdateCurrentLearning(amount);
            }
        }

        /// <summary>
        /// Starts a new learning tap cycle with a random target. Random.Range on ints excludes the
        /// maximum, so the + 1 makes it inclusive. With min 20 and max 30, the target is 20 to 30.
        /// </summary>
        public void ResetLearningTapCount()
        {
            UserData.CurrentLearningTapCount = 0;
            UserData.RewardLearningTapCount = UnityEngine.Random.Range(GeneralConfig.LearningTapCountMin, GeneralConfig.LearningTapCountMax + 1);
            UserDataDao.Save(UserData);
        }

        /// <summary>
        /// Counts taps only while the player is idle. When the count reaches the target, a new
        /// target is rolled and a learning pop is triggered. With skill 306, the pop count is
        /// ceil(1 + amount): an amount of 0.5 gives 2, and without the skill it is 1. Taps below
        /// the target are not saved here.
        /// </summary>
        public void UpdateLearningTapCount()
        {
            if (UserPlayer.ActionType != "Idle")
            {
                return;
            }

            UserData.CurrentLearningTapCount++;
            if (UserData.CurrentLearningTapCount >= UserData.RewardLearningTapCount)
            {
                ResetLearningTapCount();
                if (HasPlayerCustomSkill(306))
                {
                    UserPlayer.TriggerPopLearning = (int)Math.Ceiling((1f + GetPlayerCustomSkillAmount(306)));
                }
                else
                {
                    UserPlayer.TriggerPopLearning = 1;
                }
            }
        }

        /// <summary>
        /// Counts idle taps toward a gem reward. When the target is reached, the reward comes from
        /// the tap sequence in RewardGemSeq, or 1 if none is found. Below the target, the row is
        /// saved every 30th tap (30, 60, 90 and so on) instead of on every tap.
        /// </summary>
        public void UpdateGemTapCount()
        {
            if (UserPlayer.ActionType != "Idle")
            {
                return;
            }

            UserData.CurrentGemTapCount++;
            if (UserData.CurrentGemTapCount >= UserData.RewardGemTapCount)
            {
                // Read before ResetGemTapCount, so the reward uses the RewardGemSeq value held
                // when the target was reached.
                var tapSequence = GetTapSequence(UserData.RewardGemSeq);
                ResetGemTapCount();

                if (tapSequence != null)
                {
                    UserPlayer.TriggerPopGem = tapSequence.GemRewardAmount;
                }
                else
                {
                    UserPlayer.TriggerPopGem = 1;
                }

                SoundManager.Play("sfx_character_gem_appear");
            }
            else
            {
                if (UserData.CurrentGemTapCount % 30 == 0)
                {
                    UserDataDao.Save(UserData);
                }
            }
        }

        /// <summary>
        /// Same cycle as UpdateGemTapCount, but for tokens. The reward amount comes from the
        /// sequence's TokenRewardAmount, and the row is saved every 30th tap.
        /// </summary>
        public void UpdateTokenTapCount()
        {
            if (UserPlayer.ActionType != "Idle")
            {
                return;
            }

            UserData.CurrentTokenTapCount++;
            if (UserData.CurrentTokenTapCount >= UserData.RewardTokenTapCount)
            {
                // Read before ResetTokenTapCount, so the reward uses the RewardTokenSeq value held
                // when the target was reached.
                var tapSequence = GetTapSequence(UserData.RewardTokenSeq);
                ResetTokenTapCount();

                if (tapSequence != null)
                {
                    UserPlayer.TriggerPopToken = tapSequence.TokenRewardAmount;
                }
                else
                {
                    UserPlayer.TriggerPopToken = 1;
                }

                SoundManager.Play("sfx_character_gem_appear");
            }
            else
            {
                if (UserData.CurrentTokenTapCount % 30 == 0)
                {
                    UserDataDao.Save(UserData);
                }
            }
        }

        /// <summary>
        /// Moves the stored offline vault coin of the current world map into the balance, then
        /// zeroes and saves it, so the same coin cannot be collected twice.
        /// </summary>
        public void CollectOfflineVaultCoin()
        {
            var userWorldMap = GetUserWorldMap(GetCurrentWorldMapId());
            if (userWorldMap != null && userWorldMap.OfflineCoin > 0)
            {
                AddMassiveEarnCoin(userWorldMap.OfflineCoin);
                userWorldMap.OfflineCoin = 0;
                UserWorldMapDao.Save(userWorldMap);
            }
        }

        /// <summary>
        /// Keeps the highest profit seen. A news item is pushed only when the record is beaten, not
        /// when it is equalled.
        /// </summary>
        public void CheckUpdateMaxProfit(long amount)
        {
            if (UserData.MaxProfit < amount)
            {
                UserData.MaxProfit = amount;
                UserDataDao.Save(UserData);

                PushNews("NewMaxProfit");
            }
        }
        #endregion

        #region UserPlayer

        /// <summary>
        /// Loads the first player row and caches it. This returns null if no row exists yet, and
        /// InitUserPlayer is what creates one.
        /// </summary>
        [Preload]
        public UserPlayer UserPlayer
        {
            get
            {
                if (_UserPlayer == null)
                {
                    _UserPlayer = UserPlayerDao.GetAll().ToList().FirstOrDefault();
                }

                return _UserPlayer;
            }
        }

        /// <summary>
        /// Checks the cached field, not the table. The UserPlayer getter (for example through
        /// PreloadAsync) must run first so an existing row is loaded instead of a new one being
        /// created.
        /// </summary>
        public void InitUserPlayer()
        {
            if (_UserPlayer == null)
            {
                _UserPlayer = new UserPlayer
                {
                    ActionType = "Idle",
                    ActionRemainTime = 0
                };

                UserPlayerDao.Create(_UserPlayer);
            }
        }

        #endregion        

        #region UserPlayer

        /// <summary>
        /// Sets the player's action under _npcLock and saves it. "Disabled" also starts the disable
        /// timer from GeneralConfig. Other actions leave ActionRemainTime unchanged.
        /// </summary>
        public void UpdatePlayerAction(string actionType)
        {
            lock (_npcLock)
            {
                switch (actionType)
                {
                    case "Idle":
                        UserPlayer.ActionType = "Idle";
                        UserPlayerDao.Save(UserPlayer);
                        break;

                    case "Disabled":
                        UserPlayer.ActionRemainTime = GeneralConfig.PlayerDisablePeriod;
                        UserPlayer.ActionType = "Disabled";
                        UserPlayerDao.Save(UserPlayer);
                        break;

                    default:
                        UserPlayer.ActionType = actionType;
                        UserPlayerDao.Save(UserPlayer);
                        break;
                }
            }
        }

        public void UpdateFingerDown(bool isDown)
        {
            _fingerDown = isDown;
        }

        /// <summary>
        /// Uses First(), so this throws if the config table is empty.
        /// </summary>
        [Preload]
        public GeneralConfig GeneralConfig
        {
            get
            {
                if (_GeneralConfig == null)
                {
                    _GeneralConfig = GeneralConfigDao.GetAll().ToList().First();
                }

                return _GeneralConfig;
            }
        }

        /// <summary>
        /// Uses First(), like GeneralConfig, so an empty table throws.
        /// </summary>
        [Preload]
        public InitialConfig InitialConfig
        {
            get
            {
                if (_InitialConfig == null)
                {
                    _InitialConfig = InitialConfigDao.GetAll().ToList().First();
                }

                return _InitialConfig;
            }
        }

        #endregion

        #region UserWorldMap

        /// <summary>
        /// Fills each owned world map's offline vault from its trader income, ignoring absences
        /// shorter than 300 seconds. The rate excludes buffs. The cap is PlayerMaxCoin *
        /// OfflineVaultCapPercentage / 100 * offline buff. For example, 1,000,000 * 10% * 1.2 =
        /// 120,000. At 50 coin a second for 3600 seconds, 0 + 180,000 is cut to 120,000. The result
        /// is truncated to long and saved only when positive.
        /// </summary>
        public void UpdateOfflineVaultCoin(float elapsedOfflineGameTime)
        {
            if (elapsedOfflineGameTime < 300)
            {
                return;
            }

            foreach (var item in UserWorldMapDictionary)
            {
                var worldMapId = item.Key;
                var userWorldMap = item.Value;
                if (userWorldMap.IsOwned)
                {
                    var earnCoinPerSecond = GetTotalTraderEarnCoinPerSecond(false, worldMapId);
                    var maxOfflineCoin = userWorldMap.PlayerMaxCoin * GeneralConfig.OfflineVaultCapPercentage * 0.01f * GetTraderOfflineBuff(worldMapId);
                    var addOfflineCoin = earnCoinPerSecond * elapsedOfflineGameTime;
                    var currentOfflineCoin = (long)Math.Min(maxOfflineCoin, userWorldMap.OfflineCoin + addOfflineCoin);

                    if (currentOfflineCoin > 0)
                    {
                        userWorldMap.OfflineCoin = currentOfflineCoin;
                        UserWorldMapDao.Save(userWorldMap);
                    }
                }
            }
        }

        #endregion

        #region Helper

        /// <summary>
        /// Adds up the per-second income of the active traders on the given map. Id 0 is passed
        /// through as it is.
        /// </summary>
        public float GetTotalTraderEarnCoinPerSecond(bool withBuff = true, int worldMapId = 0)
        {
            return GetActiveUserTraderList(worldMapId).Sum(x => GetEarnCoinPerSecond(x, withBuff));
        }

        /// <summary>
        /// Returns 1 plus the summed amounts of the traders with skill 211, read as percentages.
        /// Skills of 10 and 15 give 1.25.
        /// </summary>
        public float GetTraderOfflineBuff(int worldMapId = 0)
        {
            return 1 + GetActiveUserTraderList(worldMapId).Where(x => x.TraderSkill != null && x.TraderSkill.SkillId == 211).Sum(x => x.TraderSkill.Amount) * 0.01f;
        }

        /// <summary>
        /// Spreads a trader's coin per cycle over its cycle length. For example, 100 coin every 5
        /// seconds gives 20 a second.
        /// </summary>
        public float GetEarnCoinPerSecond(UserTrader userTrader, bool withBuff = true)
        {
            return GetTraderEarnCoin(userTrader, withBuff) / userTrader.Trader.EarnCoinPeriod;
        }

        #endregion
    }
}
