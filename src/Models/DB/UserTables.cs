/*
 * Maps the player's saved game state onto SQLite tables through sqlite-net attributes: each class
 * is one table, each property one column, and the classes are plain containers with no behaviour.
 * The strings in [Table] and [Column] fix the on-disk names. A C# property can therefore be
 * renamed without touching stored data, but changing one of those strings points the class at a
 * different table or column and leaves the old data unread. Keys come in two kinds: AutoIncrement
 * keys are assigned by SQLite on insert and copied back into the object, while every other key
 * must be supplied and kept unique by the writer. Links between tables are plain integer id
 * columns with no declared foreign keys, so keeping them consistent depends entirely on the code
 * that writes the rows.
 */
using System;
using SQLite;

namespace IXNETEC.Models.DB
{
    // Player tables, created and extended by TTBSQLiteDatabaseService.Upgrade (CreateTable adds
    // missing columns). Names follow its SQL: snake_case, digits split off (LevelWm1 -> level_wm_1).
    // Ids set by the caller before Create (world map ids, natural keys) are not AutoIncrement.

    [Table("user_achievement")]
    public class UserAchievement
    {
        /// <summary>
        /// UserAchievementId is 0 on a new object and is filled in from SQLite's last inserted
        /// rowid by Insert, so code that needs the id must read it after inserting. SQLite's
        /// AUTOINCREMENT also keeps deleted ids from being handed out again.
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("user_achievement_id")] public int UserAchievementId { get; set; }
        /// <summary>
        /// Free text with no uniqueness constraint, so two rows can carry the same AchievementType
        /// unless the writer prevents it.
        /// </summary>
        [Column("achievement_type")] public string AchievementType { get; set; }
        [Column("rating")] public int Rating { get; set; }
        /// <summary>
        /// Stored as a 64-bit integer, so it can exceed int's 2,147,483,647 limit, unlike Rating.
        /// </summary>
        [Column("amount")] public long Amount { get; set; }
    }

    /// <summary>
    /// Nothing in the schema makes BuffType unique per WorldMapId, so a buff type can appear once
    /// per map or several times on one map, depending on what the writer inserts.
    /// </summary>
    [Table("user_buff")]
    public class UserBuff
    {
        [PrimaryKey, AutoIncrement, Column("user_buff_id")] public int UserBuffId { get; set; }
        [Column("buff_type")] public string BuffType { get; set; }
        /// <summary>
        /// RemainTime is an int countdown, while the three time fields below are floats, so the two
        /// kinds cannot be compared without a conversion.
        /// </summary>
        [Column("remain_time")] public int RemainTime { get; set; }
        [Column("amount")] public float Amount { get; set; }
        [Column("world_map_id")] public int WorldMapId { get; set; }
        [Column("last_update_time")] public float LastUpdateTime { get; set; }
        [Column("last_coin_hold_time")] public float LastCoinHoldTime { get; set; }
    }

    /// <summary>
    /// Player-wide scalars live as columns of this table. Because the key is AutoIncrement, calling
    /// Insert again creates another row instead of replacing the existing one. Changes to a loaded
    /// object reach the database through Update, which sqlite-net matches on UserId. Columns that
    /// CreateTable adds to an existing table start as NULL in old rows, and these read back as the
    /// property's default (0, false or null).
    /// </summary>
    [Table("user_data")]
    public class UserData
    {
        [PrimaryKey, AutoIncrement, Column("user_id")] public int UserId { get; set; }
        [Column("player_name")] public string PlayerName { get; set; }
        /// <summary>
        /// Currency totals are long and reach 9,223,372,036,854,775,807; the int columns in this
        /// class stop at 2,147,483,647.
        /// </summary>
        [Column("user_coin")] public long UserCoin { get; set; }
        [Column("user_gem")] public long UserGem { get; set; }
        [Column("user_learning")] public long UserLearning { get; set; }
        [Column("world_map_id")] public int WorldMapId { get; set; }
        [Column("user_token")] public long UserToken { get; set; }
        /// <summary>
        /// bool properties are stored by sqlite-net as integers 0 and 1.
        /// </summary>
        [Column("inited")] public bool Inited { get; set; }
        /// <summary>
        /// sqlite-net stores DateTime either as ticks or as text, depending on the connection's
        /// storeDateTimeAsTicks option. Rows written under one setting are misread under the other,
        /// so the option must stay the same for the life of the database file.
        /// </summary>
        [Column("launch_time")] public DateTime LaunchTime { get; set; }
        [Column("launch_version")] public string LaunchVersion { get; set; }
        /// <summary>
        /// A float keeps about seven significant digits. At 16,777,216 the next representable value
        /// is 16,777,218, so adding 1 to a float that large leaves it unchanged.
        /// </summary>
        [Column("game_time")] public float GameTime { get; set; }
        [Column("sign_out_time")] public DateTime SignOutTime { get; set; }
        /// <summary>
        /// The remain-time counters here are ints, while MarginalTraderCoolDownRemainTime and
        /// DynamicQuestCooldown below are floats.
        /// </summary>
        [Column("buy_recommend_remain_time")] public int BuyRecommendRemainTime { get; set; }
        [Column("sell_recommend_remain_time")] public int SellRecommendRemainTime { get; set; }
        [Column("news_remain_time")] public int NewsRemainTime { get; set; }
        [Column("trader_sleep_remain_time")] public int TraderSleepRemainTime { get; set; }
        [Column("ads_gem_remain_time")] public int AdsGemRemainTime { get; set; }
        [Column("marginal_trader_cool_down_remain_time")] public float MarginalTraderCoolDownRemainTime { get; set; }
        [Column("max_profit")] public long MaxProfit { get; set; }
        [Column("become_trillionaire")] public bool BecomeTrillionaire { get; set; }
        [Column("world_map_button_active")] public bool WorldMapButtonActive { get; set; }
        [Column("dynamic_quest_cooldown")] public float DynamicQuestCooldown { get; set; }
        [Column("last_quest_id")] public int LastQuestId { get; set; }
        [Column("last_update_time")] public float LastUpdateTime { get; set; }
        /// <summary>
        /// An int column, so it holds at most 2,147,483,647, unlike the long UserCoin above.
        /// </summary>
        [Column("offline_vault_coin")] public int OfflineVaultCoin { get; set; }
        /// <summary>
        /// Gem and token tap state each pair a current count with a reward count and a sequence
        /// number; learning has the two counts but no sequence column.
        /// </summary>
        [Column("current_learning_tap_count")] public int CurrentLearningTapCount { get; set; }
        [Column("reward_learning_tap_count")] public int RewardLearningTapCount { get; set; }
        [Column("current_gem_tap_count")] public int CurrentGemTapCount { get; set; }
        [Column("reward_gem_tap_count")] public int RewardGemTapCount { get; set; }
        [Column("reward_gem_seq")] public int RewardGemSeq { get; set; }
        [Column("current_token_tap_count")] public int CurrentTokenTapCount { get; set; }
        [Column("reward_token_tap_count")] public int RewardTokenTapCount { get; set; }
        [Column("reward_token_seq")] public int RewardTokenSeq { get; set; }
        [Column("user_key")] public int UserKey { get; set; }
        [Column("has_achievement_reward")] public bool HasAchievementReward { get; set; }
        [Column("daily_bonus_current_group_id")] public int DailyBonusCurrentGroupId { get; set; }
        [Column("daily_bonus_last_collect_day")] public int DailyBonusLastCollectDay { get; set; }
        /// <summary>
        /// This timestamp is a plain long rather than a DateTime, so the connection's DateTime
        /// storage option does not affect how it is written or read.
        /// </summary>
        [Column("daily_bonus_last_collect_timestamp")] public long DailyBonusLastCollectTimestamp { get; set; }
        [Column("index_trading_success_count")] public int IndexTradingSuccessCount { get; set; }
        [Column("lend_success_count")] public int LendSuccessCount { get; set; }
        [Column("total_lend_collected")] public long TotalLendCollected { get; set; }
        [Column("total_lended")] public long TotalLended { get; set; }
        [Column("lend_popularity")] public int LendPopularity { get; set; }
        [Column("remove_ads")] public bool RemoveAds { get; set; }
        [Column("start_bundle_final_type")] public int StartBundleFinalType { get; set; }
        [Column("current_bundle_id")] public int CurrentBundleId { get; set; }
    }

    /// <summary>
    /// The key is not auto-assigned, so the caller must set DecorationId. Insert with an id that
    /// already exists fails on the primary key constraint, while InsertOrReplace overwrites the
    /// whole row, including Owned and LastUpdateTime.
    /// </summary>
    [Table("user_decoration")]
    public class UserDecoration
    {
        [PrimaryKey, Column("decoration_id")] public int DecorationId { get; set; }
        [Column("owned")] public bool Owned { get; set; }
        [Column("last_update_time")] public float LastUpdateTime { get; set; }
    }

    /// <summary>
    /// UserDecorationTraderId is caller-set and unique, but DecorationId is an ordinary column, so
    /// several rows may refer to the same decoration.
    /// </summary>
    [Table("user_decoration_trader")]
    public class UserDecorationTrader
    {
        [PrimaryKey, Column("user_decoration_trader_id")] public int UserDecorationTraderId { get; set; }
        [Column("decoration_id")] public int DecorationId { get; set; }
        [Column("action_type")] public string ActionType { get; set; }
        [Column("action_remain_time")] public int ActionRemainTime { get; set; }
        [Column("discount")] public float Discount { get; set; }
        [Column("last_update_time")] public float LastUpdateTime { get; set; }
        /// <summary>
        /// Stored as 0 or 1; a row inserted without setting it reads back as false.
        /// </summary>
        [Column("paused")] public bool Paused { get; set; }
    }

    /// <summary>
    /// Unlike UserDecoration, this table is keyed by an AutoIncrement id, so DecorationId may
    /// repeat across rows, for example once per DecorationType or WorldMapId.
    /// </summary>
    [Table("user_decoration_type")]
    public class UserDecorationType
    {
        [PrimaryKey, AutoIncrement, Column("user_decoration_type_id")] public int UserDecorationTypeId { get; set; }
        [Column("decoration_id")] public int DecorationId { get; set; }
        [Column("decoration_type")] public string DecorationType { get; set; }
        [Column("show")] public bool Show { get; set; }
        [Column("earn_currency_remain_time")] public int EarnCurrencyRemainTime { get; set; }
        [Column("world_map_id")] public int WorldMapId { get; set; }
        [Column("last_update_time")] public float LastUpdateTime { get; set; }
        [Column("can_remove")] public bool CanRemove { get; set; }
    }

    /// <summary>
    /// InvestmentType is text here but an int in UserTraderInvestment, so matching records across
    /// the two tables needs a conversion.
    /// </summary>
    [Table("user_investment_record")]
    public class UserInvestmentRecord
    {
        [PrimaryKey, AutoIncrement, Column("user_investment_record_id")] public int UserInvestmentRecordId { get; set; }
        [Column("investment_type")] public string InvestmentType { get; set; }
        [Column("sell_count")] public int SellCount { get; set; }
    }

    /// <summary>
    /// UserMailId is the caller-set key and MailId is a separate column, so one MailId can appear
    /// in several rows if the writer inserts it under different UserMailId values.
    /// </summary>
    [Table("user_mail")]
    public class UserMail
    {
        [PrimaryKey, Column("user_mail_id")] public int UserMailId { get; set; }
        [Column("mail_id")] public int MailId { get; set; }
        [Column("action_type")] public string ActionType { get; set; }
        [Column("action_remain_time")] public int ActionRemainTime { get; set; }
        [Column("last_update_time")] public float LastUpdateTime { get; set; }
        [Column("ads_watched")] public bool AdsWatched { get; set; }
    }

    /// <summary>
    /// TraderId, InvestmentId and DecorationId are plain ints with no foreign key, so the schema
    /// does not stop a row from naming an id that exists in no other table.
    /// </summary>
    [Table("user_news_record")]
    public class UserNewsRecord
    {
        [PrimaryKey, AutoIncrement, Column("user_news_record_id")] public int UserNewsRecordId { get; set; }
        [Column("news_id")] public int NewsId { get; set; }
        [Column("publish_game_time")] public float PublishGameTime { get; set; }
        [Column("trader_id")] public int TraderId { get; set; }
        [Column("investment_id")] public int InvestmentId { get; set; }
        [Column("investment_amount")] public long InvestmentAmount { get; set; }
        [Column("decoration_id")] public int DecorationId { get; set; }
        /// <summary>
        /// CurrentIndexPrice and IndexPrice are long like the UserIndexChart points, while
        /// IndexPredictPoint is an int.
        /// </summary>
        [Column("current_index_price")] public long CurrentIndexPrice { get; set; }
        [Column("index_price")] public long IndexPrice { get; set; }
        [Column("index_predict_point")] public int IndexPredictPoint { get; set; }
    }

    /// <summary>
    /// AutoIncrement-keyed. PlayerCharacterId and ActiveSkillId are ordinary ints, so nothing makes
    /// a character or skill unique across rows.
    /// </summary>
    [Table("user_player")]
    public class UserPlayer
    {
        [PrimaryKey, AutoIncrement, Column("user_player_id")] public int UserPlayerId { get; set; }
        [Column("player_character_id")] public int PlayerCharacterId { get; set; }
        [Column("action_type")] public string ActionType { get; set; }
        [Column("action_remain_time")] public int ActionRemainTime { get; set; }
        [Column("last_update_time")] public float LastUpdateTime { get; set; }
        [Column("tap_count_per_second")] public int TapCountPerSecond { get; set; }
        [Column("pop_earn_coin")] public int PopEarnCoin { get; set; }
        [Column("walk_up_flag")] public bool WalkUpFlag { get; set; }
        [Column("active_skill_id")] public int ActiveSkillId { get; set; }
    }

    /// <summary>
    /// Holds four chart points plus CurrentPrice as separate float columns. Keeping a fifth point
    /// would take a new property, which CreateTable then adds as a column.
    /// </summary>
    [Table("user_player_investment")]
    public class UserPlayerInvestment
    {
        [PrimaryKey, AutoIncrement, Column("user_player_investment_id")] public int UserPlayerInvestmentId { get; set; }
        [Column("investment_id")] public int InvestmentId { get; set; }
        [Column("lot_count")] public int LotCount { get; set; }
        /// <summary>
        /// A float price, whereas UserIndexCompany.BuyPrice is a long, so the two cannot be mixed
        /// without conversion and rounding.
        /// </summary>
        [Column("buy_price")] public float BuyPrice { get; set; }
        [Column("chart_price_1")] public float ChartPrice1 { get; set; }
        [Column("chart_price_2")] public float ChartPrice2 { get; set; }
        [Column("chart_price_3")] public float ChartPrice3 { get; set; }
        [Column("chart_price_4")] public float ChartPrice4 { get; set; }
        [Column("current_price")] public float CurrentPrice { get; set; }
        [Column("remain_refresh_time")] public int RemainRefreshTime { get; set; }
        [Column("current_pattern")] public int CurrentPattern { get; set; }
        [Column("remain_pattern_count")] public int RemainPatternCount { get; set; }
        [Column("unlocked")] public bool Unlocked { get; set; }
        [Column("news_id")] public int NewsId { get; set; }
        [Column("last_update_time")] public float LastUpdateTime { get; set; }
    }

    /// <summary>
    /// UserPoliceId is caller-set, so a second Insert with the same id fails. TraderInvestmentId
    /// and TraderId hold plain references with no constraint.
    /// </summary>
    [Table("user_police")]
    public class UserPolice
    {
        [PrimaryKey, Column("user_police_id")] public int UserPoliceId { get; set; }
        [Column("earn_count")] public int EarnCount { get; set; }
        [Column("reject_count")] public int RejectCount { get; set; }
        [Column("require_active_count")] public int RequireActiveCount { get; set; }
        [Column("require_leave_count")] public int RequireLeaveCount { get; set; }
        [Column("trader_investment_id")] public int TraderInvestmentId { get; set; }
        [Column("trader_id")] public int TraderId { get; set; }
        [Column("police_intro_text")] public string PoliceIntroText { get; set; }
        [Column("trader_accuse_text")] public string TraderAccuseText { get; set; }
        [Column("accuracy")] public float Accuracy { get; set; }
        [Column("accuse_period")] public int AccusePeriod { get; set; }
        /// <summary>
        /// A long, so the stored amount can exceed the int range used by the count columns above.
        /// </summary>
        [Column("bribe_coin")] public long BribeCoin { get; set; }
        [Column("action_type")] public string ActionType { get; set; }
        [Column("action_remain_time")] public int ActionRemainTime { get; set; }
        [Column("ads_watched")] public bool AdsWatched { get; set; }
        [Column("last_update_time")] public float LastUpdateTime { get; set; }
    }

    /// <summary>
    /// Uses a caller-set key like UserDecorationTrader and carries the same ActionType,
    /// ActionRemainTime, LastUpdateTime and Paused fields.
    /// </summary>
    [Table("user_recommend_trader")]
    public class UserRecommendTrader
    {
        [PrimaryKey, Column("user_recommend_trader_id")] public int UserRecommendTraderId { get; set; }
        [Column("trader_id")] public int TraderId { get; set; }
        [Column("action_type")] public string ActionType { get; set; }
        [Column("action_remain_time")] public int ActionRemainTime { get; set; }
        [Column("last_update_time")] public float LastUpdateTime { get; set; }
        [Column("paused")] public bool Paused { get; set; }
    }

    /// <summary>
    /// Each row pairs a SkillId with a WorldMapId, with no uniqueness across that pair. The three
    /// holding fields are floats, separate from the int ActionRemainTime.
    /// </summary>
    [Table("user_skill")]
    public class UserSkill
    {
        [PrimaryKey, AutoIncrement, Column("user_skill_id")] public int UserSkillId { get; set; }
        [Column("skill_id")] public int SkillId { get; set; }
        [Column("level")] public int Level { get; set; }
        [Column("action_type")] public string ActionType { get; set; }
        [Column("action_remain_time")] public int ActionRemainTime { get; set; }
        [Column("world_map_id")] public int WorldMapId { get; set; }
        [Column("last_update_time")] public float LastUpdateTime { get; set; }
        [Column("holding_cool_down_time")] public float HoldingCoolDownTime { get; set; }
        [Column("holding_cool_down_remain_time")] public float HoldingCoolDownRemainTime { get; set; }
        [Column("holding_last_update_time")] public float HoldingLastUpdateTime { get; set; }
        [Column("locked")] public bool Locked { get; set; }
    }

    /// <summary>
    /// A wide counter table with an AutoIncrement key. Each new counter becomes a property here and
    /// a column added by CreateTable, and that column reads as 0 or false in rows that existed
    /// before it.
    /// </summary>
    [Table("user_stats")]
    public class UserStats
    {
        [PrimaryKey, AutoIncrement, Column("user_stats_id")] public int UserStatsId { get; set; }
        /// <summary>
        /// Stored as free text; no format is imposed by the schema.
        /// </summary>
        [Column("tutorial")] public string Tutorial { get; set; }
        [Column("retained")] public bool Retained { get; set; }
        [Column("paid")] public bool Paid { get; set; }
        [Column("gems_bought")] public int GemsBought { get; set; }
        [Column("mail_with_video_gems")] public int MailWithVideoGems { get; set; }
        [Column("mail_without_video_gems")] public int MailWithoutVideoGems { get; set; }
        [Column("investor_gems")] public int InvestorGems { get; set; }
        [Column("achievement_gems")] public int AchievementGems { get; set; }
        [Column("make_it_rain_gem_spent")] public int MakeItRainGemSpent { get; set; }
        [Column("power_of_holding_gem_spent")] public int PowerOfHoldingGemSpent { get; set; }
        [Column("skill_refresh_gem_spent")] public int SkillRefreshGemSpent { get; set; }
        /// <summary>
        /// Coin amounts are long, while most gem amounts in this class are int and stop at
        /// 2,147,483,647.
        /// </summary>
        [Column("decoration_coin_spent")] public long DecorationCoinSpent { get; set; }
        [Column("decoration_gem_spent")] public int DecorationGemSpent { get; set; }
        [Column("trader_coin_profit")] public long TraderCoinProfit { get; set; }
        [Column("trader_coin_loss")] public long TraderCoinLoss { get; set; }
        [Column("trader_gem_profit")] public int TraderGemProfit { get; set; }
        [Column("trader_gem_loss")] public int TraderGemLoss { get; set; }
        [Column("trader_upgrade_coins_spent")] public long TraderUpgradeCoinsSpent { get; set; }
        [Column("investor_success_count")] public int InvestorSuccessCount { get; set; }
        [Column("investor_fail_count")] public int InvestorFailCount { get; set; }
        [Column("bond_sell_count")] public int BondSellCount { get; set; }
        [Column("artifact_sell_count")] public int ArtifactSellCount { get; set; }
        [Column("stock_sell_count")] public int StockSellCount { get; set; }
        [Column("trader_coin_getcha_count")] public int TraderCoinGetchaCount { get; set; }
        [Column("trader_gem_getcha_count")] public int TraderGemGetchaCount { get; set; }
        [Column("trader_coin_duplicate_count")] public int TraderCoinDuplicateCount { get; set; }
        [Column("trader_gem_duplicate_count")] public int TraderGemDuplicateCount { get; set; }
        [Column("video_views")] public int VideoViews { get; set; }
        [Column("no_pay_leave_count")] public int NoPayLeaveCount { get; set; }
        [Column("recover_gem_count")] public int RecoverGemCount { get; set; }
        [Column("recommend_trader_gem_count")] public int RecommendTraderGemCount { get; set; }
        /// <summary>
        /// The japan_ prefixed columns repeat several of the counters above, and all of them are
        /// long, even where the unprefixed counterpart is an int, such as TraderGemProfit.
        /// </summary>
        [Column("japan_trader_coin_profit")] public long JapanTraderCoinProfit { get; set; }
        [Column("japan_trader_coin_loss")] public long JapanTraderCoinLoss { get; set; }
        [Column("japan_trader_gem_profit")] public long JapanTraderGemProfit { get; set; }
        [Column("japan_trader_gem_loss")] public long JapanTraderGemLoss { get; set; }
        [Column("japan_trader_upgrade_coins_spent")] public long JapanTraderUpgradeCoinsSpent { get; set; }
        [Column("japan_investor_success_count")] public long JapanInvestorSuccessCount { get; set; }
        [Column("japan_investor_fail_count")] public long JapanInvestorFailCount { get; set; }
        [Column("japan_bond_sell_count")] public long JapanBondSellCount { get; set; }
        [Column("japan_artifact_sell_count")] public long JapanArtifactSellCount { get; set; }
        [Column("japan_stock_sell_count")] public long JapanStockSellCount { get; set; }
        [Column("japan_decoration_coin_spent")] public long JapanDecorationCoinSpent { get; set; }
        [Column("japan_decoration_gem_spent")] public long JapanDecorationGemSpent { get; set; }
        [Column("japan_investor_gems")] public long JapanInvestorGems { get; set; }
        [Column("japan_marginal_trade_profit")] public long JapanMarginalTradeProfit { get; set; }
        [Column("japan_marginal_trade_loss")] public long JapanMarginalTradeLoss { get; set; }
        [Column("token_count")] public long TokenCount { get; set; }
        [Column("token_bought")] public long TokenBought { get; set; }
        [Column("starter_pack")] public bool StarterPack { get; set; }
        [Column("show_rate_us_popup")] public bool ShowRateUsPopup { get; set; }
        [Column("fb_follow_gem")] public bool FBFollowGem { get; set; }
        /// <summary>
        /// Added after the other flags as a plain int, and it reads as 0 for rows stored before the
        /// column existed.
        /// </summary>
        [Column("success_trade")] public int SuccessTrade { get; set; }
    }

    /// <summary>
    /// AutoIncrement-keyed, so StoreProductId can repeat. RemainTime is an int, while
    /// LastUpdateTime is a float.
    /// </summary>
    [Table("user_store_product_bundle")]
    public class UserStoreProductBundle
    {
        [PrimaryKey, AutoIncrement, Column("user_store_product_bundle_id")] public int UserStoreProductBundleId { get; set; }
        [Column("store_product_id")] public int StoreProductId { get; set; }
        [Column("remain_time")] public int RemainTime { get; set; }
        [Column("purchased")] public bool Purchased { get; set; }
        [Column("last_update_time")] public float LastUpdateTime { get; set; }
    }

    /// <summary>
    /// Sequence, RequireAmount and Amount hold one tap event's progress per row. Amount and
    /// RequireAmount are long, and NeedReset is stored as 0 or 1.
    /// </summary>
    [Table("user_tap_event")]
    public class UserTapEvent
    {
        [PrimaryKey, AutoIncrement, Column("user_tap_event_id")] public int UserTapEventId { get; set; }
        [Column("sequence")] public int Sequence { get; set; }
        [Column("require_amount")] public long RequireAmount { get; set; }
        [Column("amount")] public long Amount { get; set; }
        [Column("action_type")] public string ActionType { get; set; }
        [Column("action_remain_time")] public int ActionRemainTime { get; set; }
        [Column("need_reset")] public bool NeedReset { get; set; }
        [Column("world_map_id")] public int WorldMapId { get; set; }
        [Column("last_update_time")] public float LastUpdateTime { get; set; }
    }

    /// <summary>
    /// Each row is one trader instance with its own AutoIncrement UserTraderId. UserTraderSpot
    /// refers to that id, not to TraderId.
    /// </summary>
    [Table("user_trader")]
    public class UserTrader
    {
        [PrimaryKey, AutoIncrement, Column("user_trader_id")] public int UserTraderId { get; set; }
        [Column("trader_id")] public int TraderId { get; set; }
        [Column("level")] public int Level { get; set; }
        [Column("current_world_map_id")] public int CurrentWorldMapId { get; set; }
        [Column("earn_coin_remain_time")] public int EarnCoinRemainTime { get; set; }
        [Column("earn_learning_remain_time")] public int EarnLearningRemainTime { get; set; }
        [Column("action_type")] public string ActionType { get; set; }
        [Column("action_remain_time")] public int ActionRemainTime { get; set; }
        [Column("is_owned")] public bool IsOwned { get; set; }
        [Column("is_new")] public bool IsNew { get; set; }
        [Column("last_update_time")] public float LastUpdateTime { get; set; }
        [Column("last_update_frenzy_time")] public float LastUpdateFrenzyTime { get; set; }
    }

    /// <summary>
    /// InvestmentType is an int here and text in UserInvestmentRecord. Prices and percentages are
    /// floats, and RemainTime is an int.
    /// </summary>
    [Table("user_trader_investment")]
    public class UserTraderInvestment
    {
        [PrimaryKey, AutoIncrement, Column("user_trader_investment_id")] public int UserTraderInvestmentId { get; set; }
        [Column("trader_investment_id")] public int TraderInvestmentId { get; set; }
        [Column("spot")] public int Spot { get; set; }
        [Column("lot_count")] public int LotCount { get; set; }
        [Column("trader_investment_config_id")] public int TraderInvestmentConfigId { get; set; }
        [Column("buy_price")] public float BuyPrice { get; set; }
        [Column("target_price")] public float TargetPrice { get; set; }
        [Column("target_percentage")] public float TargetPercentage { get; set; }
        [Column("world_map_id")] public int WorldMapId { get; set; }
        [Column("action_type")] public string ActionType { get; set; }
        [Column("remain_time")] public int RemainTime { get; set; }
        [Column("investment_type")] public int InvestmentType { get; set; }
        [Column("debit")] public float Debit { get; set; }
        [Column("last_update_time")] public float LastUpdateTime { get; set; }
        [Column("sell_price")] public float SellPrice { get; set; }
        [Column("sell_percentage")] public float SellPercentage { get; set; }
        [Column("paused")] public bool Paused { get; set; }
    }

    /// <summary>
    /// UserTraderId holds a UserTrader key value. No constraint ties the two tables, so deleting a
    /// UserTrader row leaves any spot rows that name it in place.
    /// </summary>
    [Table("user_trader_spot")]
    public class UserTraderSpot
    {
        [PrimaryKey, AutoIncrement, Column("user_trader_spot_id")] public int UserTraderSpotId { get; set; }
        [Column("user_trader_id")] public int UserTraderId { get; set; }
        [Column("spot")] public int Spot { get; set; }
        [Column("show")] public bool Show { get; set; }
        [Column("world_map_id")] public int WorldMapId { get; set; }
    }

    /// <summary>
    /// RequireTutorialName links rows by name text rather than by id, so renaming a tutorial must
    /// also update every row that requires it.
    /// </summary>
    [Table("user_tutorial")]
    public class UserTutorial
    {
        [PrimaryKey, AutoIncrement, Column("user_tutorial_id")] public int UserTutorialId { get; set; }
        [Column("tutorial_name")] public string TutorialName { get; set; }
        [Column("require_tutorial_name")] public string RequireTutorialName { get; set; }
        [Column("action_type")] public string ActionType { get; set; }
    }

    /// <summary>
    /// PlayerCustomId is caller-set. Owned is an int column, while Wear is a bool stored as 0 or 1.
    /// </summary>
    [Table("user_player_custom")]
    public class UserPlayerCustom
    {
        [PrimaryKey, Column("player_custom_id")] public int PlayerCustomId { get; set; }
        [Column("owned")] public int Owned { get; set; }
        [Column("wear")] public bool Wear { get; set; }
    }

    /// <summary>
    /// World map ids serve directly as the key, so there is at most one row per map.
    /// InsertOrReplace for a map replaces every column, including coin totals.
    /// </summary>
    [Table("user_world_map")]
    public class UserWorldMap
    {
        [PrimaryKey, Column("world_map_id")] public int WorldMapId { get; set; }
        [Column("user_coin")] public long UserCoin { get; set; }
        [Column("user_learning")] public long UserLearning { get; set; }
        [Column("is_owned")] public bool IsOwned { get; set; }
        [Column("is_new")] public bool IsNew { get; set; }
        [Column("is_key_earned")] public bool IsKeyEarned { get; set; }
        [Column("tap_seq_id")] public int TapSeqId { get; set; }
        [Column("offline_coin")] public long OfflineCoin { get; set; }
        [Column("player_max_coin")] public long PlayerMaxCoin { get; set; }
    }

    /// <summary>
    /// One row per TraderId, with ten numbered level columns from level_wm_1 to level_wm_10. A
    /// level for an eleventh slot would need a new property and column. Reading slot 3 for trader 7
    /// means loading the row with TraderId 7 and taking LevelWm3.
    /// </summary>
    [Table("user_trader_level")]
    public class UserTraderLevel
    {
        [PrimaryKey, Column("trader_id")] public int TraderId { get; set; }
        [Column("level_wm_1")] public int LevelWm1 { get; set; }
        [Column("level_wm_2")] public int LevelWm2 { get; set; }
        [Column("level_wm_3")] public int LevelWm3 { get; set; }
        [Column("level_wm_4")] public int LevelWm4 { get; set; }
        [Column("level_wm_5")] public int LevelWm5 { get; set; }
        [Column("level_wm_6")] public int LevelWm6 { get; set; }
        [Column("level_wm_7")] public int LevelWm7 { get; set; }
        [Column("level_wm_8")] public int LevelWm8 { get; set; }
        [Column("level_wm_9")] public int LevelWm9 { get; set; }
        [Column("level_wm_10")] public int LevelWm10 { get; set; }
    }

    /// <summary>
    /// InvestorId is caller-set. ActionRemainTime is a float here, whereas the same-named field in
    /// the other tables is an int.
    /// </summary>
    [Table("user_investor")]
    public class UserInvestor
    {
        [PrimaryKey, Column("investor_id")] public int InvestorId { get; set; }
        [Column("unlocked")] public bool Unlocked { get; set; }
        [Column("tap_seq_id")] public int TapSeqId { get; set; }
        [Column("amount")] public long Amount { get; set; }
        [Column("require_amount")] public long RequireAmount { get; set; }
        [Column("action_type")] public string ActionType { get; set; }
        [Column("action_remain_time")] public float ActionRemainTime { get; set; }
        [Column("need_reset")] public bool NeedReset { get; set; }
        [Column("target_world_map_id")] public int TargetWorldMapId { get; set; }
        /// <summary>
        /// OrgCoolDownTime is an int, while the other time fields in this class are floats.
        /// </summary>
        [Column("org_cool_down_time")] public int OrgCoolDownTime { get; set; }
        [Column("location_path")] public string LocationPath { get; set; }
        [Column("last_update_time")] public float LastUpdateTime { get; set; }
        [Column("total_invest_time")] public float TotalInvestTime { get; set; }
        [Column("invest_remain_time")] public float InvestRemainTime { get; set; }
        [Column("used_skill")] public bool UsedSkill { get; set; }
    }

    /// <summary>
    /// Holds nine past points, one current point and ten next points, all as long. The key is
    /// AutoIncrement, so nothing stops two rows from sharing a WorldMapId.
    /// </summary>
    [Table("user_index_chart")]
    public class UserIndexChart
    {
        [PrimaryKey, AutoIncrement, Column("user_index_chart_id")] public int UserIndexChartId { get; set; }
        [Column("world_map_id")] public int WorldMapId { get; set; }
        [Column("chart_index_1")] public long ChartIndex1 { get; set; }
        [Column("chart_index_2")] public long ChartIndex2 { get; set; }
        [Column("chart_index_3")] public long ChartIndex3 { get; set; }
        [Column("chart_index_4")] public long ChartIndex4 { get; set; }
        [Column("chart_index_5")] public long ChartIndex5 { get; set; }
        [Column("chart_index_6")] public long ChartIndex6 { get; set; }
        [Column("chart_index_7")] public long ChartIndex7 { get; set; }
        [Column("chart_index_8")] public long ChartIndex8 { get; set; }
        [Column("chart_index_9")] public long ChartIndex9 { get; set; }
        [Column("chart_index_current")] public long ChartIndexCurrent { get; set; }
        [Column("next_chart_index_1")] public long NextChartIndex1 { get; set; }
        [Column("next_chart_index_2")] public long NextChartIndex2 { get; set; }
        [Column("next_chart_index_3")] public long NextChartIndex3 { get; set; }
        [Column("next_chart_index_4")] public long NextChartIndex4 { get; set; }
        [Column("next_chart_index_5")] public long NextChartIndex5 { get; set; }
        [Column("next_chart_index_6")] public long NextChartIndex6 { get; set; }
        [Column("next_chart_index_7")] public long NextChartIndex7 { get; set; }
        [Column("next_chart_index_8")] public long NextChartIndex8 { get; set; }
        [Column("next_chart_index_9")] public long NextChartIndex9 { get; set; }
        [Column("next_chart_index_10")] public long NextChartIndex10 { get; set; }
        [Column("last_update_time")] public float LastUpdateTime { get; set; }
        [Column("remain_refresh_time")] public int RemainRefreshTime { get; set; }
        [Column("current_pattern")] public int CurrentPattern { get; set; }
        [Column("remain_pattern_count")] public int RemainPatternCount { get; set; }
        /// <summary>
        /// An ordinary int column with no unique index; the schema enforces no uniqueness on it.
        /// </summary>
        [Column("check_unique_id")] public int CheckUniqueId { get; set; }
    }

    /// <summary>
    /// IndexCompanyId is caller-set. State and OwnedLotType are text rather than enums, so any
    /// string can be stored and read back unchanged.
    /// </summary>
    [Table("user_index_company")]
    public class UserIndexCompany
    {
        [PrimaryKey, Column("index_company_id")] public int IndexCompanyId { get; set; }
        [Column("is_unlocked")] public bool IsUnlocked { get; set; }
        [Column("state")] public string State { get; set; }
        [Column("current_index_recommendation_id")] public int CurrentIndexRecommendationId { get; set; }
        [Column("owned_lots")] public int OwnedLots { get; set; }
        [Column("remain_refresh_count")] public int RemainRefreshCount { get; set; }
        [Column("is_claimed")] public bool IsClaimed { get; set; }
        [Column("owned_lot_type")] public string OwnedLotType { get; set; }
        [Column("result_index_price")] public long ResultIndexPrice { get; set; }
        [Column("cooldown_remain_time")] public int CooldownRemainTime { get; set; }
        [Column("buy_price")] public long BuyPrice { get; set; }
    }

    /// <summary>
    /// AutoIncrement-keyed with StoreProductId as an ordinary column, the same shape as
    /// UserStoreProductBundle but without a purchase flag.
    /// </summary>
    [Table("user_store_product")]
    public class UserStoreProduct
    {
        [PrimaryKey, AutoIncrement, Column("user_store_product_id")] public int UserStoreProductId { get; set; }
        [Column("store_product_id")] public int StoreProductId { get; set; }
        [Column("remain_cooldown_time")] public int RemainCooldownTime { get; set; }
        [Column("last_update_time")] public float LastUpdateTime { get; set; }
    }

    /// <summary>
    /// Keyed by LenderClassType, so there is at most one record per class type. A new lend for a
    /// class that already has a row has to replace or update that row, because Insert would fail.
    /// </summary>
    [Table("user_lend_record")]
    public class UserLendRecord
    {
        [PrimaryKey, Column("lender_class_type")] public int LenderClassType { get; set; }
        [Column("cool_down")] public float CoolDown { get; set; }
        [Column("collect_amount")] public long CollectAmount { get; set; }
        [Column("collected_amount")] public long CollectedAmount { get; set; }
        [Column("next_collect_time")] public float NextCollectTime { get; set; }
        [Column("lender_id")] public int LenderId { get; set; }
        [Column("target_interest")] public int TargetInterest { get; set; }
        [Column("last_update")] public float LastUpdate { get; set; }
        [Column("lend_amount")] public long LendAmount { get; set; }
        [Column("lend_currency")] public string LendCurrency { get; set; }
        [Column("period_count")] public int PeriodCount { get; set; }
        [Column("interest_return_period")] public int InterestReturnPeriod { get; set; }
        [Column("default_rate")] public float DefaultRate { get; set; }
        [Column("result_fail")] public bool ResultFail { get; set; }
        [Column("return_period_reduce_rate")] public float ReturnPeriodReduceRate { get; set; }
        [Column("extra_interest_rate")] public int ExtraInterestRate { get; set; }
        /// <summary>
        /// sqlite-net stores enums as integers unless the enum type is marked for text storage, so
        /// renumbering or reordering LendRecordState members changes what stored rows mean.
        /// </summary>
        [Column("state")] public Business.UserLendRecord.LendRecordState State { get; set; }
    }

    /// <summary>
    /// LenderId is caller-set. The success and fail counts are the only per-lender state kept in
    /// this table.
    /// </summary>
    [Table("user_lender")]
    public class UserLender
    {
        [PrimaryKey, Column("lender_id")] public int LenderId { get; set; }
        [Column("success_return_count")] public int SuccessReturnCount { get; set; }
        [Column("fail_return_count")] public int FailReturnCount { get; set; }
    }

    /// <summary>
    /// Laid out like UserIndexChart, with nine past points, a current point and ten next points,
    /// but every point here is an int rather than a long.
    /// </summary>
    [Table("user_lend_chart")]
    public class UserLendChart
    {
        [PrimaryKey, AutoIncrement, Column("user_lend_chart_id")] public int UserLendChartId { get; set; }
        [Column("world_map_id")] public int WorldMapId { get; set; }
        [Column("remain_refresh_time")] public int RemainRefreshTime { get; set; }
        [Column("chart_index_1")] public int ChartIndex1 { get; set; }
        [Column("chart_index_2")] public int ChartIndex2 { get; set; }
        [Column("chart_index_3")] public int ChartIndex3 { get; set; }
        [Column("chart_index_4")] public int ChartIndex4 { get; set; }
        [Column("chart_index_5")] public int ChartIndex5 { get; set; }
        [Column("chart_index_6")] public int ChartIndex6 { get; set; }
        [Column("chart_index_7")] public int ChartIndex7 { get; set; }
        [Column("chart_index_8")] public int ChartIndex8 { get; set; }
        [Column("chart_index_9")] public int ChartIndex9 { get; set; }
        [Column("chart_index_current")] public int ChartIndexCurrent { get; set; }
        [Column("next_chart_index_1")] public int NextChartIndex1 { get; set; }
        [Column("next_chart_index_2")] public int NextChartIndex2 { get; set; }
        [Column("next_chart_index_3")] public int NextChartIndex3 { get; set; }
        [Column("next_chart_index_4")] public int NextChartIndex4 { get; set; }
        [Column("next_chart_index_5")] public int NextChartIndex5 { get; set; }
        [Column("next_chart_index_6")] public int NextChartIndex6 { get; set; }
        [Column("next_chart_index_7")] public int NextChartIndex7 { get; set; }
        [Column("next_chart_index_8")] public int NextChartIndex8 { get; set; }
        [Column("next_chart_index_9")] public int NextChartIndex9 { get; set; }
        [Column("next_chart_index_10")] public int NextChartIndex10 { get; set; }
        [Column("last_update_time")] public float LastUpdateTime { get; set; }
        [Column("current_pattern")] public int CurrentPattern { get; set; }
        [Column("remain_pattern_count")] public int RemainPatternCount { get; set; }
    }

    /// <summary>
    /// QuestId is caller-set. QuestType and QuestState are enums stored as integers, so their
    /// numeric values must stay stable once rows exist.
    /// </summary>
    [Table("user_quest")]
    public class UserQuest
    {
        [PrimaryKey, Column("quest_id")] public int QuestId { get; set; }
        [Column("quest_type")] public Business.QuestType QuestType { get; set; }
        [Column("quest_state")] public Business.QuestState QuestState { get; set; }
    }

    /// <summary>
    /// QuestId refers to UserQuest by value only, and TaskState is stored as an enum integer in the
    /// same way as UserQuest.QuestState.
    /// </summary>
    [Table("user_task")]
    public class UserTask
    {
        [PrimaryKey, AutoIncrement, Column("user_task_id")] public int UserTaskId { get; set; }
        [Column("task_id")] public int TaskId { get; set; }
        [Column("quest_type")] public Business.QuestType QuestType { get; set; }
        [Column("quest_id")] public int QuestId { get; set; }
        [Column("task_state")] public Business.TaskState TaskState { get; set; }
        /// <summary>
        /// The amounts are doubles and are stored as SQLite REAL values.
        /// </summary>
        [Column("total_amount")] public double TotalAmount { get; set; }
        [Column("type_id_1")] public int TypeId1 { get; set; }
        [Column("type_id_2")] public int TypeId2 { get; set; }
        [Column("task_amount")] public double TaskAmount { get; set; }
        [Column("target_amount")] public double TargetAmount { get; set; }
        [Column("ref_task_group_id")] public int RefTaskGroupId { get; set; }
    }

    [Table("user_facebook_invite")]
    public class UserFacebookInvite
    {
        /// <summary>
        /// InviteAmount is itself the key, so each amount can have at most one row. State is a
        /// plain int rather than an enum.
        /// </summary>
        [PrimaryKey, Column("invite_amount")] public int InviteAmount { get; set; }
        [Column("state")] public int State { get; set; }
    }
}
