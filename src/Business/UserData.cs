/*
 * Holds one player's live state: currency balances, timers, tap counters, quest, achievement and
 * lending stats, and the current buy and sell recommendations and news record. Most properties
 * with a private backing field return early when assigned their current value; otherwise they
 * store it and call RaisePropertyChanged with their own name, so PropertyChanged listeners hear
 * only real changes. TriggerCurrentLearning, EarnKeyTrigger, TriggerChangeWorldMap and
 * CurrentNewsRecord notify on every assignment, and WorldMapId never notifies. NewQuestTrigger and
 * CompleteQuestTrigger have no field and are stored in Unity PlayerPrefs, so every instance shares
 * their values and they outlast this object.
 */
using System;
using System.ComponentModel;
using UnityEngine;

namespace IXNETEC.Business
{
    public class UserData : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the properties below that have hand-written getters and setters.
        /// </summary>
        private string _PlayerName;
        private long _UserCoin;
        private long _UserGem;
        private long _UserLearning;

        private bool _triggerCurrentLearning;
        
        private int _worldMapId;
        private long _userToken;
        private bool _BecomeTrillionaire;

        private bool _earnKeyTrigger;

        private bool _worldMapButtonActive;

        private UserTraderInvestment _BuyRecommendInvestment;

        private UserTraderInvestment _SellRecommendInvestment;

        private int _OfflineVaultCoin;

        private UserNewsRecord _CurrentNewsRecord;

        private bool _HasAchievementReward;

        private bool _triggerChangeWorldMap;

        private int _IndexTradingSuccessCount;

        /// <summary>
        /// Lending statistics: the success count and popularity are ints, while the collected and
        /// lent totals are longs.
        /// </summary>
        private int _lendSuccessCount;
        private long _totalLendCollected;
        private long _totalLended;
        private int _lendPopularity;

        public UserData() { }

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserId { get; set; }

        public string PlayerName
        {
            get
            {
                return _PlayerName;
            }
            set
            {
                // String == compares text, so assigning an equal name does not notify.
                if (_PlayerName == value) { return; }
                _PlayerName = value;
                this.RaisePropertyChanged("PlayerName", PropertyChanged);
            }
        }

        public long UserCoin
        {
            get
            {
                return _UserCoin;
            }
            set
            {
                // Equal values return early, so setting the balance to its current amount sends no
                // event. The long type holds balances beyond the int limit of 2,147,483,647.
                if (_UserCoin == value) { return; }
                _UserCoin = value;
                this.RaisePropertyChanged("UserCoin", PropertyChanged);
            }
        }

        public long UserGem
        {
            get
            {
                return _UserGem;
            }
            set
            {
                if (_UserGem == value) { return; }
                _UserGem = value;
                this.RaisePropertyChanged("UserGem", PropertyChanged);
            }
        }

        public long UserLearning
        {
            get
            {
                return _UserLearning;
            }
            set
            {
                if (_UserLearning == value) { return; }
                _UserLearning = value;
                this.RaisePropertyChanged("UserLearning", PropertyChanged);
            }
        }

        public bool TriggerCurrentLearning
        {
            get
            {
                return _triggerCurrentLearning;
            }
            set
            {
                // No equality check: every assignment notifies, so assigning true while the flag
                // is already true still raises the event again.
                _triggerCurrentLearning = value;
                this.RaisePropertyChanged("TriggerCurrentLearning", PropertyChanged);
            }
        }

        public int WorldMapId
        {
            get
            {
                return _worldMapId;
            }
            set
            {
                // Stores the id without calling RaisePropertyChanged, so PropertyChanged listeners
                // are never told about world map changes through this property.
                _worldMapId = value;
            }
        }

        public long UserToken
        {
            get
            {
                return _userToken;
            }
            set
            {
                if (_userToken == value) { return; }
                _userToken = value;
                this.RaisePropertyChanged("UserToken", PropertyChanged);
            }
        }

        /// <summary>
        /// From here on, plain auto-properties such as Inited, the launch and sign-out times and
        /// the remain timers raise no PropertyChanged when assigned.
        /// </summary>
        public bool Inited { get; set; }

        public DateTime LaunchTime { get; set; }

        public string LaunchVersion { get; set; }

        public float GameTime { get; set; }

        public DateTime SignOutTime { get; set; }

        public int BuyRecommendRemainTime { get; set; }

        public int SellRecommendRemainTime { get; set; }

        public int NewsRemainTime { get; set; }

        public int TraderSleepRemainTime { get; set; }

        public int AdsGemRemainTime { get; set; }

        public float MarginalTraderCoolDownRemainTime { get; set; }

        public long MaxProfit { get; set; }

        public bool BecomeTrillionaire
        {
            get
            {
                return _BecomeTrillionaire;
            }
            set
            {
                // Notifies only on a real change, so setting true twice raises one event.
                if(_BecomeTrillionaire == value) { return; }
                _BecomeTrillionaire = value;
                this.RaisePropertyChanged("BecomeTrillionaire", PropertyChanged);
            }
        }

        public bool EarnKeyTrigger {
            get
            {
                return _earnKeyTrigger;
            }
            set
            {
                // Like TriggerCurrentLearning, this notifies on every assignment, with no equality
                // check.
                _earnKeyTrigger = value;
                this.RaisePropertyChanged("EarnKeyTrigger", PropertyChanged);
            }
        }

        public bool WorldMapButtonActive
        {
            get
            {
                return _worldMapButtonActive;
            }
            set
            {
                if(_worldMapButtonActive == value) { return; }
                _worldMapButtonActive = value;
                this.RaisePropertyChanged("WorldMapButtonActive", PropertyChanged);
            }
        }

        /// <summary>
        /// DynamicQuestCooldown, LastQuestId and LastUpdateTime are plain properties with no
        /// notification.
        /// </summary>
        public float DynamicQuestCooldown { get; set; }

        public int LastQuestId { get; set; }

        public float LastUpdateTime { get; set; }

        public UserTraderInvestment BuyRecommendInvestment
        {
            get
            {
                return _BuyRecommendInvestment;
            }
            set
            {
                // Skips the event when the new value == the current one. Otherwise it stores the
                // value and notifies under its own name, as SellRecommendInvestment does too.
                if(_BuyRecommendInvestment == value) { return; }
                _BuyRecommendInvestment = value;
                this.RaisePropertyChanged("BuyRecommendInvestment", PropertyChanged);
            }
        }

        public UserTraderInvestment SellRecommendInvestment
        {
            get
            {
                return _SellRecommendInvestment;
            }
            set
            {
                if(_SellRecommendInvestment == value) { return; }
                _SellRecommendInvestment = value;
                this.RaisePropertyChanged("SellRecommendInvestment", PropertyChanged);
            }
        }

        public int OfflineVaultCoin
        {
            get
            {
                return _OfflineVaultCoin;
            }
            set
            {
                // Vault coin is an int, unlike the long UserCoin, and it notifies only when its
                // value changes.
                if(_OfflineVaultCoin == value) { return; }
                _OfflineVaultCoin = value;
                this.RaisePropertyChanged("OfflineVaultCoin", PropertyChanged);
            }
        }

        public UserNewsRecord CurrentNewsRecord
        {
            get
            {
                return _CurrentNewsRecord;
            }
            set
            {
                // No equality check: assigning the same news record again still notifies, unlike
                // the recommendation setters above.
                _CurrentNewsRecord = value;
                this.RaisePropertyChanged("CurrentNewsRecord", PropertyChanged);
            }
        }

        /// <summary>
        /// The counters from here to UserKey are plain ints, paired as current and reward counts
        /// for learning, gems and tokens, with Seq fields for gem and token rewards. None of them
        /// notify.
        /// </summary>
        public int CurrentLearningTapCount { get; set; }

        public int RewardLearningTapCount { get; set; }

        public int CurrentGemTapCount { get; set; }

        public int RewardGemTapCount { get; set; }

        public int RewardGemSeq { get; set; }

        public int CurrentTokenTapCount { get; set; }

        public int RewardTokenTapCount { get; set; }

        public int RewardTokenSeq { get; set; }

        public int UserKey { get; set; }

        public bool HasAchievementReward
        {
            get
            {
                return _HasAchievementReward;
            }
            set
            {
                // Notifies only when the flag actually flips.
                if(_HasAchievementReward == value) { return; }
                _HasAchievementReward = value;
                this.RaisePropertyChanged("HasAchievementReward", PropertyChanged);
            }
        }

        public bool TriggerChangeWorldMap
        {
            get
            {
                return _triggerChangeWorldMap;
            }
            set
            {
                // Also notifies on every assignment, like the other trigger flags.
                _triggerChangeWorldMap = value;
                this.RaisePropertyChanged("TriggerChangeWorldMap", PropertyChanged);
            }
        }

        /// <summary>
        /// LoadUIFinish and the daily bonus fields are plain properties. The last collect timestamp
        /// is a long, while the group id and day are ints.
        /// </summary>
        public bool LoadUIFinish { get; set; }

        public int DailyBonusCurrentGroupId { get; set; }

        public int DailyBonusLastCollectDay { get; set; }

        public long DailyBonusLastCollectTimestamp { get; set; }

        public int IndexTradingSuccessCount
        {
            get
            {
                return _IndexTradingSuccessCount;
            }
            set
            {
                // The index trading and lending setters all follow the same pattern: skip if
                // equal, otherwise store and notify.
                if (_IndexTradingSuccessCount == value) { return; }
                _IndexTradingSuccessCount = value;
                this.RaisePropertyChanged("IndexTradingSuccessCount", PropertyChanged);
            }
        }

        public int LendSuccessCount
        {
            get
            {
                return _lendSuccessCount;
            }
            set {
                if (_lendSuccessCount == value) { return; }
                _lendSuccessCount = value;
                this.RaisePropertyChanged("LendSuccessCount", PropertyChanged);
            }
        }

        public long TotalLendCollected
        {
            get {
                return _totalLendCollected;
            }
            set {
                if (_totalLendCollected == value) { return; }
                _totalLendCollected = value;
                this.RaisePropertyChanged("TotalLendCollected", PropertyChanged);
            }
        }

        public long TotalLended
        {
            get {
                return _totalLended;
            }
            set {
                if (_totalLended == value) { return; }
                _totalLended = value;
                this.RaisePropertyChanged("TotalLended", PropertyChanged);
            }
        }

        public int LendPopularity
        {
            get {
                return _lendPopularity;
            }
            set {
                if (_lendPopularity == value) { return; }
                _lendPopularity = value;
                this.RaisePropertyChanged("LendPopularity", PropertyChanged);
            }
        }

        /// <summary>
        /// Key into Unity PlayerPrefs. Because it is a constant, every UserData instance reads and
        /// writes the same stored entry.
        /// </summary>
        private const string NewQuestKey = "NewQuestKey";
        public bool NewQuestTrigger
        {
            get {
                // GetInt returns the default 0 when the key is absent, so an unset flag reads
                // false. Any stored value above 0 reads true.
                return PlayerPrefs.GetInt(NewQuestKey, 0) > 0;
            }
            set
            {
                // Compares against the stored flag rather than a field, so a value written by
                // another instance also counts as current.
                var stored = PlayerPrefs.GetInt(NewQuestKey, 0) > 0;
                if (stored == value) { return; }
                // Writes 1 for true and 0 for false, then notifies. An unchanged value has already
                // returned above without touching PlayerPrefs.
                PlayerPrefs.SetInt(NewQuestKey, value ? 1 : 0);
                this.RaisePropertyChanged("NewQuestTrigger", PropertyChanged);
            }
        }

        /// <summary>
        /// Uses a separate key, so the completed-quest flag is stored independently of
        /// NewQuestTrigger.
        /// </summary>
        private const string CompleteQuestKey = "CompleteQuestKey";
        public bool CompleteQuestTrigger
        {
            get
            {
                return PlayerPrefs.GetInt(CompleteQuestKey, 0) > 0;
            }
            set
            {
                // Same stored-flag scheme as NewQuestTrigger: read, compare, write 1 or 0, then
                // notify.
                var stored = PlayerPrefs.GetInt(CompleteQuestKey, 0) > 0;
                if (stored == value) { return; }
                PlayerPrefs.SetInt(CompleteQuestKey, value ? 1 : 0);
                this.RaisePropertyChanged("CompleteQuestTrigger", PropertyChanged);
            }
        }

        /// <summary>
        /// RemoveAds, StartBundleFinalType and CurrentBundleId are plain properties with no
        /// notification.
        /// </summary>
        public bool RemoveAds { get; set; }

        public int StartBundleFinalType { get; set; }

        public int CurrentBundleId { get; set; }
    }
}
