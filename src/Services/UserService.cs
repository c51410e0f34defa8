/*
 * Declares the instance state of the UserService partial class: loaded configuration lists,
 * int-keyed lookup dictionaries and their user-record counterparts, running buff totals, service
 * handles, and public timing values beside boolean flags. No methods appear here. Every field
 * without an initializer starts at its type's default (null for lists, dictionaries and services,
 * 0 for numbers, false for bools) until some member assigns it. Constants fix shared numbers such
 * as the coin ceiling, the seconds in a day, and a few ids and keys.
 */
#pragma warning disable 168
#pragma warning disable 219
using System.Collections.Generic;
using SQLite4Unity3d;
using Melsatra.Data;
using Newtonsoft.Json.Linq;
using IXNETEC.Business;
using IXNETEC.Managers;
using Melsatra.AdsService;
using System.Collections.ObjectModel;
using System.Reflection;

namespace IXNETEC.Services
{
    public partial class UserService
    {
        /// <summary>
        /// Lists here and below have no initializer, so they stay null until assigned; reading
        /// Count or iterating before then throws NullReferenceException.
        /// </summary>
        List<Achievement> _AchievementList;

        List<UserAchievement> _UserAchievementList;

        List<BubbleText> _BubbleTextList;

        /// <summary>
        /// The underscored buff totals start at 0 and are separate fields from the same-named
        /// totals without the underscore further down; both sets are value types, so writing one
        /// set never changes the other.
        /// </summary>
        private float _giftBoxAddAmount = 0;

        private float _coinTapAddAmount = 0;

        /// <summary>
        /// Starts at 1, while every other underscored total beside it starts at 0.
        /// </summary>
        private float _groupTraderUpgradeCoinReduce = 1;

        /// <summary>
        /// Indexing a Dictionary with a missing key throws KeyNotFoundException, so TryGetValue or
        /// ContainsKey is needed wherever an id may be absent; the field itself is null until
        /// assigned.
        /// </summary>
        Dictionary<int, float> _earningAddAmount;

        Dictionary<int, float> _groupEarningAddAmount;

        Dictionary<int, float> _accuracyAddAmount;

        Dictionary<int, float> _groupAccuracyAddAmount;

        Dictionary<int, float> _learningAddAmount;

        Dictionary<int, float> _tradingLearningAddAmount;

        Dictionary<int, float> _groupTradingLearningAddAmount;

        private int _tapEventCooldownReduceAmount = 0;

        private int _tapEventDurationAddAmount = 0;

        private float _grpPoliceBribeChanceAmount = 0;

        private float _traderChanceAddAmount = 0;

        private float _grpFrenzyChanceAddAmount = 0;

        private float _grpTraderJailTimeReduce = 0;

        private float _playerSkillTimeReduceAmount = 0;

        private float _grpMarginalBorrowAddAmount = 0;

        private float _grpMarginalTradeCooldownReduceAmount = 0;

        private float _gemTradingChanceIncrease = 0;

        float giftBoxAddAmount = 0;

        float coinTapAddAmount = 0;

        int tapEventCooldownReduceAmount = 0;

        int tapEventDurationAddAmount = 0;

        float grpPoliceBribeChanceAmount = 0;

        float traderChanceAddAmount = 0;

        float grpFrenzyChanceAddAmount = 0;

        float grpTraderJailTimeReduce = 0;

        float playerSkillTimeReduceAmount = 0;

        float grpMarginalBorrowAddAmount = 0;

        float grpMarginalTradeCooldownReduceAmount = 0;

        float gemTradingChanceIncrease = 0;

        /// <summary>
        /// Has no initializer, so it defaults to 0f, unlike the 1 given to
        /// _groupTraderUpgradeCoinReduce.
        /// </summary>
        float groupTraderUpgradeCoinReduce;

        List<UserBuff> _UserBuffList;
        /// <summary>
        /// Null until assigned, like the SQLiteConnection, service and manager handles that follow;
        /// SQLiteConnection comes from SQLite4Unity3d.
        /// </summary>
        IUnitOfWork _UnitOfWork;

        SQLiteConnection _Connection;
        SocialService _SocialService;
        StatisticsService _StatisticsService;
        SoundManager _SoundManager;

        /// <summary>
        /// Sits below long.MaxValue: 9,223,372,036,854,775,807 minus 9,000,000,000,000,000,000
        /// leaves 223,372,036,854,775,807 of headroom. As a public const it is copied into calling
        /// code at compile time, so callers in other assemblies keep the old value until rebuilt.
        /// </summary>
        public const long MaxLongValueInGameCoin = 9000000000000000000;
        #region Session Properties

        /// <summary>
        /// Holds reflection metadata; a PropertyInfo only describes a property and reads or writes
        /// it through GetValue or SetValue on a given object.
        /// </summary>
        List<PropertyInfo> _PreloadPropertyList;

        UserStats _UserStats;

        UserData _UserData;

        /// <summary>
        /// These coin counters are long, matching the range bounded by MaxLongValueInGameCoin, and
        /// start at 0.
        /// </summary>
        long _achievementCollectCoin = 0;

        long _massiveEarnCoinDivision = 0;

        long _massiveEarnCoinStack = 0;

        UserPlayer _UserPlayer;

        bool _fingerDown;

        GeneralConfig _GeneralConfig;

        InitialConfig _InitialConfig;

        long _dailyBonustimestamp;

        /// <summary>
        /// Typed as IEnumerable, so it offers no Count or indexer; callers must enumerate it.
        /// </summary>
        IEnumerable<DailyBonus> _dailyBonusList;

        /// <summary>
        /// 24 * 60 * 60 = 86,400, folded at compile time because the field is const; the product
        /// fits easily in int.
        /// </summary>
        const int OneDayInSecond = 24 * 60 * 60;

        #endregion

        Dictionary<int, Decoration> _decorationDictionary;

        Dictionary<int, int> _decorationThemeItemCountDictionary;

        #region Database Table
        List<UserDecoration> _UserDecorationList;
        #endregion
        #region Dictionary

        Dictionary<int, List<UserDecorationType>> _userDecorationTypeDictionary;

        Dictionary<int, SkillData> _decorateSkillIdDictionary;

        #endregion

        /// <summary>
        /// Lowercase with a single space; a comparison with the default string equality matches
        /// only this exact casing and spacing.
        /// </summary>
        const string EasterEggKingArthur = "king arthur";
        /// <summary>
        /// Public const, so 107 is inlined into callers at compile time, and callers in other
        /// assemblies need rebuilding after any change.
        /// </summary>
        public const int KingArthurRewardTraderId = 107;

        #region Event Properties
        Dictionary<int, EventData> _eventDataDictionary;

        /// <summary>
        /// The HashSet values drop duplicate ids per string key: adding an id already present
        /// returns false and leaves the set unchanged.
        /// </summary>
        Dictionary<string, HashSet<int>> _allEventItemId;
        Dictionary<int, int> _eventGachaItemCount;
        #endregion

        #region Invest Properties
        Dictionary<int, List<IndexChartPattern>> _indexChartPatternDict;
        Dictionary<int, string> _indexChartPatternToTypeDict;

        #region Database Table
        Dictionary<int, UserIndexChart> _UserIndexChartDict;
        List<IndexCompany> _indexCompanyList;
        #endregion

        Dictionary<int, IndexRecommendationConfig> _indexRecommendationConfigDict;
        Dictionary<string, List<IndexRecommendationConfig>> _indexPriceToRecommendationDict;

        #region Database Table
        Dictionary<int, UserIndexCompany> _userIndexCompanyDict;
        List<UserIndexCompany> _userIndexCompanyList;
        /// <summary>
        /// ObservableCollection raises CollectionChanged on each add, remove, replace or clear, so
        /// any subscribers are notified of every change to this list.
        /// </summary>
        ObservableCollection<UserIndexCompany> _investedIndexCompanyList;
        #endregion
        #endregion

        #region Player Investment Properties

        #region Database Table
        List<PlayerInvestment> _PlayerInvestmentList;
        List<UserPlayerInvestment> _UserPlayerInvestmentList;
        ObservableCollection<UserPlayerInvestment> _OwnedPlayerInvestmentList;
        #endregion

        List<PlayerInvestmentPattern> _PlayerInvestmentPatternList;
        #endregion

        #region Trader Investment Properties

        #region Database Table
        List<UserInvestmentRecord> _UserInvestmentRecordList;
        #endregion

        List<TraderInvestmentConfig> _TraderInvestmentConfigList;
        Dictionary<int, List<TraderInvestment>> _worldTraderInvestmentDictionary;
        Dictionary<int, TraderInvestment> _traderInvestmentDictionary;
        List<TraderInvestment> _TraderInvestmentList;


        #region Database Table
        Dictionary<int, List<UserTraderInvestment>> _worldToUserTraderInvestmentDictionary;
        #endregion

        #endregion

        #region Tap Event Properties

        int _initTime;

        Dictionary<int, TapEventNew> _tapEventNewDictionary;
        #endregion

        #region Investor Properties

        Dictionary<int, Investor> _investorDictionary;

        #region Database Table
        Dictionary<int, UserInvestor> _userInvestorDictionary;
        List<int> _availUserInvestorIdList;
        CurrentUserInvestor _currentUserInvestor;
        #endregion

        #endregion

        #region Facebook Invite Properties

        Dictionary<int, FacebookInvite> _FacebookInviteDictionary;

        #region Database Table
        Dictionary<int, UserFacebookInvite> _userFacebookInviteDictionary;
        #endregion

        bool _finishInvite;

        #endregion

        #region Lender Properties

        Dictionary<int, Lender> _lenderDictionary;

        #region Database Table
        Dictionary<int, LenderClassTypeUnlock> _lenderClassDictionary;
        #endregion

        Dictionary<int, DefaultPeriodContainer> _defaultPeriodDictionary;

        List<HistoricalDefaultConfig> _historicalDefaultConfigList;

        Dictionary<int, InterestDefaultConfigContainer> _interestDefaultDictionary;

        Dictionary<int, LenderConfigContainer> _lenderConfigDictionary;

        Dictionary<int, LenderRefresh> _lenderRefreshDictionary;


        /// <summary>
        /// Fixed string key; string dictionary lookups with the default comparer match only this
        /// exact text and casing.
        /// </summary>
        const string FirstDefaultRate = "first_default_rate";
        #region Database Table
        Dictionary<int, UserLender> _userLenderDictionary;
        Dictionary<int, UserLendRecord> _userLendRecordDictionary;
        List<int> _allLenderClass;
        #endregion

        /// <summary>
        /// Stored as int; combining it with long coin values widens it to long without loss.
        /// </summary>
        const int FirstLendAmount = 1000;

        List<int> _randomLenderIdList;
        LendChartPattern _firstPattern;
        Dictionary<int, LendChartPatternContainer> _lendChartPatternDictionary;

        #region Database Table
        Dictionary<int, UserLendChart> _userLendChartDictionary;
        #endregion

        #endregion

        #region Ads Service

        IAdsService _adsService;

        #endregion

        #region Mail

        List<Mail> _MailList;

        #region Database Table
        Dictionary<int, UserMail> _userMailDictionary;
        #endregion
        Mail _adsGemMail;

        #endregion

        #region News Properties

        List<News> _NewsList;

        List<NewsConfig> _NewsConfigList;

        /// <summary>
        /// Public const inlined into callers at compile time, like the other public constants here.
        /// </summary>
        public const int NEWS_RECORD_COUNT = 10;

        #region Database Table
        List<UserNewsRecord> _UserNewsRecordList;
        #endregion
        #endregion

        #region Recommended Trader Properties
        Dictionary<int, UserDecorationTrader> _userDecorationTraderDictionary;

        Dictionary<int, UserRecommendTrader> _userRecommendTraderDictionary;
        #endregion

        #region Police Properties
        List<PoliceConfig> _PoliceConfigList;

        #region Database Table
        Dictionary<int, UserPolice> _userPoliceDictionary;
        #endregion
        #endregion

        #region Player Custom Properties

        Dictionary<int, PlayerCustom> _playerCustomDictionary;

        Dictionary<string, Dictionary<string, List<int>>> _playerCustomTypeToGenderDictionary;

        Dictionary<string, Dictionary<string, List<int>>> _defaultPlayerCustom;

        const int DefaultPlayerCustomIdBelow = 100;

        #region Database Table
        Dictionary<int, UserPlayerCustom> _userPlayerCustomDictionary;
        /// <summary>
        /// Each Queue hands its ids back in the order they were enqueued, first in, first out.
        /// </summary>
        Dictionary<string, Queue<int>> _unlockMaxCoinPlayerCustom;
        /// <summary>
        /// Two string keys lead to an int; a lookup must find the outer key before the inner one
        /// can be read.
        /// </summary>
        Dictionary<string, Dictionary<string, int>> _unlockAchievementPlayerCustomDictionary;
        #endregion

        string _playerGender;
        #endregion

        #region Quest Properties

        Dictionary<string, int> _wearedDictionary;
        Dictionary<int, SkillData> _wearContainSkillIdSet;

        Dictionary<QuestType, List<int>> _availQuestDictionary;

        List<int> _lockedQuestList;

        #region Database Table
        Dictionary<int, UserQuest> _userQuestDictionary;
        #endregion
        UserQuest _currentQuest;
        #endregion

        #region Skill Properties

        Dictionary<int, Skill> _skillDictionary;

        List<SkillUpgrade> _SkillUpgradeList;

        #region Database Table
        Dictionary<int, UserSkill> _userSkillDictionary;
        Dictionary<int, Dictionary<int, UserSkill>> _worldUserSkillDictionary;
        /// <summary>
        /// Public mutable fields, so any caller can read or reassign these UserSkill references
        /// directly, with no property guarding the change.
        /// </summary>
        public UserSkill CoinTap;
        public UserSkill StockTradingLicense;
        public UserSkill ArtifactTradingLicense;
        public UserSkill BondTradingLicense;
        #endregion

        Dictionary<string, List<Skill>> _mapSkillListDictionary;

        Dictionary<string, List<Skill>> _mapSkillToDisplayLocationDictionary;
        #endregion


        List<TraderSkill> _TraderSkillList;
                int _currentCoinTap = 0;

        int _currentCoinHold = 0;

        #region Store Properties

        List<StoreProduct> _StoreProductList;

        List<StoreProductBundle> _StoreProductBundleList;

        #region Database Table
        List<UserStoreProductBundle> _UserStoreProductBundleList;
        Dictionary<int, UserStoreProduct> _UserStoreProductDict;
        #endregion
        Dictionary<int, StartBundleSeq> _startBundleSeqDictionary;

        Dictionary<int, EventStoreProductContainer> _eventStoreProductDictionary;

        Dictionary<int, TapSequence> _tapSequenceDictionary;

        #endregion

        #region Trader Properties

        List<TraderConfig> _TraderConfigList;

        List<TraderGetchaConfig> _TraderGetchaConfigList;

        Dictionary<int, Trader> _traderDictionary;

        List<int> _premiumTraderIdList;

        Dictionary<int, List<int>> _traderGachaRankDictionary;

        #region Database Table
        /// <summary>
        /// Three nested int keys lead to one TraderUpgrade, and each level must exist before the
        /// next can be indexed.
        /// </summary>
        Dictionary<int, Dictionary<int, Dictionary<int, TraderUpgrade>>> _traderUpgradeDictionary;

        Dictionary<int, UserTraderLevel> _userTraderLevelDictionary;
        Dictionary<int, int> _traderIdToUserTraderIdDictionary;

        Dictionary<int, UserTrader> _userTraderDictionary;

        ObservableCollection<UserTrader> _UserTraderList;
        #endregion
        /// <summary>
        /// A plain List, so unlike the ObservableCollection above it raises no change
        /// notifications.
        /// </summary>
        List<UserTrader> _allActiveUserTraderList;

        Dictionary<int, List<UserTrader>> _activeUserTraderByWorldMapDictionary;

        bool _TraderNeverSleep;
                List<TraderGetcha> _TraderGetchaList;

        List<TraderDialog> _TraderDialogList;

        Dictionary<int, List<UserTraderSpot>> _worldUserTraderSpotDictionary;

        List<UserTrader> _ownedList;
        #endregion

        Dictionary<string, TranslationData> _translationNewDictionary;

        bool _enableNews;

        bool _enableMail;

        bool _enableNpc;

        bool _enableTapEvent;

        bool _enableTraderRecommend;

        Dictionary<string, UserTutorial> _UserTutorialDictionary;

        /// <summary>
        /// Public float fields start at 0f, and any other class can read or overwrite them.
        /// </summary>
        public float LastCommitUnitOfWorkTime;

        public float LastCommitDatabaseTime;

        public float LastGCCollectTime;

        public float LastSendStatsTime;

        public float LastCommitToLeaderboard;

        /// <summary>
        /// Long, matching the width of the coin counters above.
        /// </summary>
        public long LastLeaderboardCoin;

        /// <summary>
        /// These bool flags start false until set.
        /// </summary>
        bool _ShouldCommitUnitOfWork;

        bool _ShouldCommitDatabase;

        bool _ShouldGCCollect;

        bool _ShouldSendStats;
        bool _ShouldTopoSort;
        int _massiveCount;

        int _tapCountPerSecond;

        int _lastBuyRecommendTraderId;
        #region WorldMap Properties

        Dictionary<int, WorldMap> _worldMapDictionary;
        List<int> _orderedWorldIdList;

        #region Database Table
        Dictionary<int, UserWorldMap> _userWorldMapDictionary;
        #endregion

        List<int> _ownedWorldMapIdList;

        #endregion

        /// <summary>
        /// Defaults to false.
        /// </summary>
        bool _playerMaxCoinUpdated;
    }
}
