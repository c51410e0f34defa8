/*
 * Maps the game's configuration tables onto plain classes for the sqlite-net library. Each [Table]
 * attribute names the SQLite table a class stands for, each [Column] names the snake_case column
 * behind a PascalCase property, and [PrimaryKey] marks the column sqlite-net uses for keyed Get,
 * Update and Delete. The classes hold no logic and share no state: sqlite-net builds instances
 * through their implicit parameterless constructors and fills the properties from matching column
 * names. Links between tables, such as trader, skill, world map, lender class and store product
 * ids, are plain column values compared on read, because no foreign keys are declared.
 */
using SQLite;

namespace IXNETEC.Models.DB
{
    // Read-only config tables, filled from the config data file when a save is created.

    [Table("achievement")]
    public class Achievement
    {
        /// <summary>
        /// An int [PrimaryKey] without AutoIncrement becomes an INTEGER PRIMARY KEY whose values
        /// come from the data. Inserting a second achievement with an existing id fails with a
        /// constraint error instead of replacing the first row. This holds for every int key in
        /// this file.
        /// </summary>
        [PrimaryKey, Column("achievement_id")] public int AchievementId { get; set; }
        /// <summary>
        /// The property name and the column name differ in this class and the others. A
        /// hand-written query must select the snake_case name in [Column], such as
        /// social_achievement_id, or sqlite-net leaves the property at its default.
        /// </summary>
        [Column("social_achievement_id")] public string SocialAchievementId { get; set; }
        [Column("title")] public string Title { get; set; }
        [Column("rating")] public int Rating { get; set; }
        [Column("achievement_type")] public string AchievementType { get; set; }
        [Column("icon")] public string Icon { get; set; }
        [Column("background_icon")] public string BackgroundIcon { get; set; }
        /// <summary>
        /// Stored as a 64-bit integer, so a target such as 3,000,000,000 reads back intact. The int
        /// reward_amount column beside it tops out at 2,147,483,647.
        /// </summary>
        [Column("amount")] public long Amount { get; set; }
        [Column("reward_type")] public string RewardType { get; set; }
        [Column("reward_amount")] public int RewardAmount { get; set; }
        /// <summary>
        /// sqlite-net stores bool properties as integer 0 or 1 in the column.
        /// </summary>
        [Column("new_player_only")] public bool NewPlayerOnly { get; set; }
        [Column("achievement_title_id")] public string AchievementTitleId { get; set; }
    }

    /// <summary>
    /// Only bubble_text_id is unique, so several rows can share a bubble_text_key, a type or a
    /// trader_id, and a query on any of those can return a list.
    /// </summary>
    [Table("bubble_text")]
    public class BubbleText
    {
        [PrimaryKey, Column("bubble_text_id")] public int BubbleTextId { get; set; }
        [Column("bubble_text_key")] public string BubbleTextKey { get; set; }
        [Column("bubble_text_type")] public string BubbleTextType { get; set; }
        [Column("bubble_character_type")] public string BubbleCharacterType { get; set; }
        /// <summary>
        /// A plain int that is compared with trader ids on read. A value that matches no trader row
        /// is stored without complaint, because this mapping declares no link to the trader table.
        /// </summary>
        [Column("trader_id")] public int TraderId { get; set; }
        [Column("text")] public string Text { get; set; }
    }

    /// <summary>
    /// Keyed by daily_bonus_id alone, so the pair of group_id and day is not unique at table level.
    /// A query on group and day returns every matching row if the data holds more than one.
    /// </summary>
    [Table("daily_bonus")]
    public class DailyBonus
    {
        [PrimaryKey, Column("daily_bonus_id")] public int DailyBonusId { get; set; }
        [Column("group_id")] public int GroupId { get; set; }
        [Column("day")] public int Day { get; set; }
        [Column("reward_type")] public string RewardType { get; set; }
        [Column("reward_id")] public int RewardId { get; set; }
        /// <summary>
        /// A second reward id kept as its own int column next to reward_id. This mapping fills both
        /// columns and does not choose between them.
        /// </summary>
        [Column("reward_id_female")] public int RewardIdFemale { get; set; }
        [Column("reward_amount")] public int RewardAmount { get; set; }
    }

    /// <summary>
    /// Prices, earnings, discounts and skill links for one decoration sit in a single row keyed by
    /// decoration_id.
    /// </summary>
    [Table("decoration")]
    public class Decoration
    {
        [PrimaryKey, Column("decoration_id")] public int DecorationId { get; set; }
        [Column("name")] public string Name { get; set; }
        [Column("sell_dialog")] public string SellDialog { get; set; }
        [Column("decoration_type")] public string DecorationType { get; set; }
        [Column("image")] public string Image { get; set; }
        [Column("currency_type")] public string CurrencyType { get; set; }
        /// <summary>
        /// currency_amount is long, while earn_currency_amount below is int, so only the price can
        /// exceed 2,147,483,647.
        /// </summary>
        [Column("currency_amount")] public long CurrencyAmount { get; set; }
        [Column("earn_currency_type")] public string EarnCurrencyType { get; set; }
        [Column("earn_currency_amount")] public int EarnCurrencyAmount { get; set; }
        [Column("earn_cooldown_time")] public int EarnCooldownTime { get; set; }
        /// <summary>
        /// float properties map to SQLite REAL and are read back through a double, then narrowed to
        /// float. A stored 0.15 comes back as the nearest float, about 0.150000006, which matters
        /// when comparing chances for equality.
        /// </summary>
        [Column("decoration_trader_chance")] public float DecorationTraderChance { get; set; }
        [Column("min_discount")] public float MinDiscount { get; set; }
        [Column("max_discount")] public float MaxDiscount { get; set; }
        [Column("trader_only")] public bool TraderOnly { get; set; }
        [Column("new_player_only")] public bool NewPlayerOnly { get; set; }
        /// <summary>
        /// default is a reserved SQL keyword. sqlite-net quotes identifiers in the SQL it
        /// generates, but a hand-written WHERE clause has to quote this column name to use it.
        /// </summary>
        [Column("default")] public bool Default { get; set; }
        [Column("world_map_id")] public int WorldMapId { get; set; }
        [Column("theme_id")] public int ThemeId { get; set; }
        /// <summary>
        /// skill_id, skill_amount and skill_rank appear again in PlayerCustom. skill_id is matched
        /// by value against the skill table's key.
        /// </summary>
        [Column("skill_id")] public int SkillId { get; set; }
        [Column("skill_amount")] public float SkillAmount { get; set; }
        [Column("skill_rank")] public int SkillRank { get; set; }
    }

    /// <summary>
    /// This class has no [PrimaryKey]. sqlite-net therefore cannot Get, Update or Delete its rows
    /// by key, and the table accepts identical rows side by side. Rows are read by enumerating the
    /// table or by a query.
    /// </summary>
    [Table("default_period_count")]
    public class DefaultPeriodCount
    {
        [Column("total_payment_count")] public int TotalPaymentCount { get; set; }
        [Column("payment_count")] public int PaymentCount { get; set; }
    }

    /// <summary>
    /// Keyless, so several rows can share an event_id, each with its own item and chance. Nothing
    /// in the mapping requires the chances for one event to add up to a fixed total.
    /// </summary>
    [Table("event_gacha")]
    public class EventGacha
    {
        [Column("event_id")] public int EventId { get; set; }
        [Column("item_id")] public int ItemId { get; set; }
        /// <summary>
        /// Item type and rarity are free text, matched as text on read. Spelling and case have to
        /// agree with the values other code compares them to.
        /// </summary>
        [Column("item_type")] public string ItemType { get; set; }
        [Column("item_rare_type")] public string ItemRareType { get; set; }
        [Column("chance")] public float Chance { get; set; }
    }

    /// <summary>
    /// A keyless link from event ids to store product ids, so the same pair can be stored twice.
    /// type is an int here, unlike the string type columns elsewhere in this file.
    /// </summary>
    [Table("event_store_product")]
    public class EventStoreProduct
    {
        [Column("event_id")] public int EventId { get; set; }
        [Column("type")] public int Type { get; set; }
        [Column("store_product_id")] public int StoreProductId { get; set; }
    }

    /// <summary>
    /// The only column is also the primary key. Each invite amount can appear at most once, and a
    /// row carries nothing beyond that amount.
    /// </summary>
    [Table("facebook_invite")]
    public class FacebookInvite
    {
        [PrimaryKey, Column("invite_amount")] public int InviteAmount { get; set; }
    }

    /// <summary>
    /// Keyless, so reading it yields a list. Nothing in the mapping limits the table to a single
    /// row of settings.
    /// </summary>
    [Table("general_config")]
    public class GeneralConfig
    {
        [Column("actual_buffer")] public float ActualBuffer { get; set; }
        [Column("ads_gem_cooldown_time")] public int AdsGemCooldownTime { get; set; }
        [Column("base_trader_gem_trade_chance")] public float BaseTraderGemTradeChance { get; set; }
        /// <summary>
        /// The spelling getcha here, and in the trader_getcha tables, has to match the stored
        /// column and table names exactly, because sqlite-net maps by the [Column] and [Table]
        /// text, not by the property or class name.
        /// </summary>
        [Column("coin_getcha_duplicate_learning")] public int CoinGetchaDuplicateLearning { get; set; }
        [Column("decoration_trader_cooldown_time")] public int DecorationTraderCooldownTime { get; set; }
        [Column("decoration_trader_max_coin_multiplier")] public float DecorationTraderMaxCoinMultiplier { get; set; }
        [Column("decoration_trader_period")] public int DecorationTraderPeriod { get; set; }
        [Column("distinct_trader_count")] public int DistinctTraderCount { get; set; }
        /// <summary>
        /// The unique min and max are separate ints. Nothing in this mapping keeps min at or below
        /// max; the same holds for every other min and max pair in this file.
        /// </summary>
        [Column("event_gacha_unique_min")] public int EventGachaUniqueMin { get; set; }
        [Column("event_gacha_unique_max")] public int EventGachaUniqueMax { get; set; }
        /// <summary>
        /// A long requirement, so values above the int range fit here even though most counts in
        /// this class are int.
        /// </summary>
        [Column("event_start_gacha_requirement")] public long EventStartGachaRequirement { get; set; }
        [Column("first_starter_bundle")] public int FirstStarterBundle { get; set; }
        [Column("five_star_gem_gacha_duplicate_token")] public int FiveStarGemGachaDuplicateToken { get; set; }
        [Column("four_star_gem_gacha_duplicate_token")] public int FourStarGemGachaDuplicateToken { get; set; }
        [Column("gem_getcha_duplicate_learning")] public int GemGetchaDuplicateLearning { get; set; }
        [Column("gem_tap_count_min")] public int GemTapCountMin { get; set; }
        [Column("gem_tap_count_max")] public int GemTapCountMax { get; set; }
        [Column("index_chart_refresh_interval")] public int IndexChartRefreshInterval { get; set; }
        [Column("index_trading_refresh_learning_cost_per_minute")] public int IndexTradingRefreshLearningCostPerMinute { get; set; }
        [Column("index_trading_success_count")] public int IndexTradingSuccessCount { get; set; }
        /// <summary>
        /// The reward is long, while the success count it pairs with is int.
        /// </summary>
        [Column("index_trading_success_token_reward")] public long IndexTradingSuccessTokenReward { get; set; }
        [Column("learning_tap_count_min")] public int LearningTapCountMin { get; set; }
        [Column("learning_tap_count_max")] public int LearningTapCountMax { get; set; }
        [Column("lend_chart_refresh_interval")] public int LendChartRefreshInterval { get; set; }
        [Column("lend_success_count")] public int LendSuccessCount { get; set; }
        [Column("lend_success_token_reward")] public long LendSuccessTokenReward { get; set; }
        /// <summary>
        /// Both mail coin limits are long, so caps past 2,147,483,647 are representable.
        /// </summary>
        [Column("mail_coin_cap")] public long MailCoinCap { get; set; }
        [Column("mail_coin_min_value")] public long MailCoinMinValue { get; set; }
        [Column("mail_cooldown_time")] public int MailCooldownTime { get; set; }
        [Column("min_default_rate")] public float MinDefaultRate { get; set; }
        [Column("max_default_rate")] public float MaxDefaultRate { get; set; }
        [Column("max_trade_chance")] public float MaxTradeChance { get; set; }
        [Column("max_trader_spot")] public int MaxTraderSpot { get; set; }
        [Column("news_cooldown_time")] public int NewsCooldownTime { get; set; }
        /// <summary>
        /// A float percentage read through REAL. How it scales a vault cap is decided by the code
        /// that reads it, not here.
        /// </summary>
        [Column("offline_vault_cap_percentage")] public float OfflineVaultCapPercentage { get; set; }
        [Column("player_disable_period")] public int PlayerDisablePeriod { get; set; }
        /// <summary>
        /// quest_refresh_time is float, while the other times and cooldowns in this class are int.
        /// Fractional values survive only here.
        /// </summary>
        [Column("quest_refresh_time")] public float QuestRefreshTime { get; set; }
        [Column("recommend_trader_cooldown_time")] public int RecommendTraderCooldownTime { get; set; }
        [Column("recommend_trader_period")] public int RecommendTraderPeriod { get; set; }
        [Column("tap_event_duration")] public int TapEventDuration { get; set; }
        [Column("tap_event_learning_multiplier")] public float TapEventLearningMultiplier { get; set; }
        [Column("token_gacha_duplicate_gem")] public int TokenGachaDuplicateGem { get; set; }
        [Column("token_tap_count_min")] public int TokenTapCountMin { get; set; }
        [Column("token_tap_count_max")] public int TokenTapCountMax { get; set; }
    }

    /// <summary>
    /// A keyless pair of rates, so two rows can carry the same historical_default_rate with
    /// different default_rate values.
    /// </summary>
    [Table("historical_default_config")]
    public class HistoricalDefaultConfig
    {
        [Column("historical_default_rate")] public float HistoricalDefaultRate { get; set; }
        [Column("default_rate")] public float DefaultRate { get; set; }
    }

    /// <summary>
    /// Has a pattern_id column but no [PrimaryKey], so sqlite-net treats pattern_id as ordinary
    /// data and several rows may share one id.
    /// </summary>
    [Table("index_chart_pattern")]
    public class IndexChartPattern
    {
        [Column("pattern_id")] public int PatternId { get; set; }
        [Column("pattern_type")] public string PatternType { get; set; }
        /// <summary>
        /// Price and step are long here. The same-named columns in LendChartPattern are int.
        /// </summary>
        [Column("index_price")] public long IndexPrice { get; set; }
        [Column("pattern_count")] public int PatternCount { get; set; }
        /// <summary>
        /// The flat and rise chances are separate floats. Any remaining share or normalisation is
        /// left to the code that reads them.
        /// </summary>
        [Column("price_flat_chance")] public float PriceFlatChance { get; set; }
        [Column("price_rise_chance")] public float PriceRiseChance { get; set; }
        [Column("change_price_unit")] public long ChangePriceUnit { get; set; }
        [Column("max_unit_change")] public int MaxUnitChange { get; set; }
    }

    /// <summary>
    /// One row per index company, keyed by index_company_id. IndexRecommendationConfig refers to it
    /// through its own index_company_id column.
    /// </summary>
    [Table("index_company")]
    public class IndexCompany
    {
        [PrimaryKey, Column("index_company_id")] public int IndexCompanyId { get; set; }
        [Column("company_name")] public string CompanyName { get; set; }
        [Column("company_description")] public string CompanyDescription { get; set; }
        [Column("icon")] public string Icon { get; set; }
        [Column("unlock_currency_type")] public string UnlockCurrencyType { get; set; }
        [Column("unlock_amount")] public long UnlockAmount { get; set; }
        [Column("price_multiplier")] public float PriceMultiplier { get; set; }
        [Column("max_lot")] public int MaxLot { get; set; }
        [Column("cooldown_time")] public int CooldownTime { get; set; }
        /// <summary>
        /// A skill id matched by value to the skill table.
        /// </summary>
        [Column("upgrade_skill_id")] public int UpgradeSkillId { get; set; }
    }

    /// <summary>
    /// Keyed by its own id, so one company can have several recommendation rows, each with its own
    /// prices, chance and bonuses.
    /// </summary>
    [Table("index_recommendation_config")]
    public class IndexRecommendationConfig
    {
        [PrimaryKey, Column("index_recommendation_config_id")] public int IndexRecommendationConfigId { get; set; }
        [Column("index_company_id")] public int IndexCompanyId { get; set; }
        [Column("index_trading_price")] public long IndexTradingPrice { get; set; }
        [Column("target_index_price")] public long TargetIndexPrice { get; set; }
        [Column("target_price_refresh_count")] public int TargetPriceRefreshCount { get; set; }
        [Column("appear_chance")] public float AppearChance { get; set; }
        [Column("win_bonus")] public float WinBonus { get; set; }
        [Column("high_bonus")] public float HighBonus { get; set; }
        [Column("low_bonus")] public float LowBonus { get; set; }
        /// <summary>
        /// Currency types across these tables are free-form strings. SQLite compares text
        /// case-sensitively by default, so "Gem" and "gem" would be different values.
        /// </summary>
        [Column("bonus_currency_type")] public string BonusCurrencyType { get; set; }
    }

    /// <summary>
    /// Keyless starting values. Reading the table returns a list, and the mapping does not enforce
    /// a single row.
    /// </summary>
    [Table("initial_config")]
    public class InitialConfig
    {
        [Column("first_getcha_trader_id")] public int FirstGetchaTraderId { get; set; }
        /// <summary>
        /// The starting currencies are long, so opening balances above the int range are
        /// representable.
        /// </summary>
        [Column("initial_coin")] public long InitialCoin { get; set; }
        [Column("initial_gem")] public long InitialGem { get; set; }
        [Column("initial_learning")] public long InitialLearning { get; set; }
        [Column("initial_tap_event_require_amount")] public long InitialTapEventRequireAmount { get; set; }
        [Column("initial_trader_investment_profit_count")] public long InitialTraderInvestmentProfitCount { get; set; }
        [Column("world_map_id")] public int WorldMapId { get; set; }
    }

    /// <summary>
    /// Keyless. A lender class and lend period can appear in more than one row, with different
    /// rates.
    /// </summary>
    [Table("interest_default_config")]
    public class InterestDefaultConfig
    {
        [Column("lender_class_type")] public int LenderClassType { get; set; }
        /// <summary>
        /// The lend period is text here and in Lender and LenderConfig, so rows from the three
        /// tables match only when the strings are identical.
        /// </summary>
        [Column("lend_period")] public string LendPeriod { get; set; }
        /// <summary>
        /// The interest rate is an int, while the default rates beside it are float.
        /// </summary>
        [Column("interest_rate")] public int InterestRate { get; set; }
        [Column("min_default_rate")] public float MinDefaultRate { get; set; }
        [Column("max_default_rate")] public float MaxDefaultRate { get; set; }
    }

    /// <summary>
    /// One row per investor. The tap event jump range is held as two separate ints.
    /// </summary>
    [Table("investor")]
    public class Investor
    {
        [PrimaryKey, Column("investor_id")] public int InvestorId { get; set; }
        [Column("investor_name_key")] public string InvestorNameKey { get; set; }
        [Column("unlock_world_map_id")] public int UnlockWorldMapId { get; set; }
        [Column("min_tap_event_jump")] public int MinTapEventJump { get; set; }
        [Column("max_tap_event_jump")] public int MaxTapEventJump { get; set; }
    }

    /// <summary>
    /// Same columns as IndexChartPattern but read as 32-bit int, so stored prices and price units
    /// have to fit the int range here. Like IndexChartPattern, it has no key.
    /// </summary>
    [Table("lend_chart_pattern")]
    public class LendChartPattern
    {
        [Column("pattern_id")] public int PatternId { get; set; }
        [Column("pattern_type")] public string PatternType { get; set; }
        [Column("index_price")] public int IndexPrice { get; set; }
        [Column("pattern_count")] public int PatternCount { get; set; }
        [Column("price_flat_chance")] public float PriceFlatChance { get; set; }
        [Column("price_rise_chance")] public float PriceRiseChance { get; set; }
        [Column("change_price_unit")] public int ChangePriceUnit { get; set; }
        [Column("max_unit_change")] public int MaxUnitChange { get; set; }
    }

    /// <summary>
    /// Keyed by lender_id. lender_class_type is matched by value to LenderClassTypeUnlock.
    /// </summary>
    [Table("lender")]
    public class Lender
    {
        [PrimaryKey, Column("lender_id")] public int LenderId { get; set; }
        [Column("lender_name")] public string LenderName { get; set; }
        [Column("lender_class_type")] public int LenderClassType { get; set; }
        [Column("lend_period")] public string LendPeriod { get; set; }
        [Column("display_chance")] public float DisplayChance { get; set; }
    }

    /// <summary>
    /// lender_class_type is the key here, so each class has at most one unlock row, which Lender,
    /// LenderConfig and InterestDefaultConfig refer to by value.
    /// </summary>
    [Table("lender_class_type_unlock")]
    public class LenderClassTypeUnlock
    {
        [PrimaryKey, Column("lender_class_type")] public int LenderClassType { get; set; }
        [Column("lender_class_name")] public string LenderClassName { get; set; }
        [Column("lender_class_description")] public string LenderClassDescription { get; set; }
        [Column("requirement_type")] public string RequirementType { get; set; }
        /// <summary>
        /// A long requirement amount, paired with a requirement type held as text.
        /// </summary>
        [Column("requirement_amount")] public long RequirementAmount { get; set; }
    }

    /// <summary>
    /// Keyless. Several rows can share a class, period and currency, so a lookup on those three can
    /// return more than one row.
    /// </summary>
    [Table("lender_config")]
    public class LenderConfig
    {
        [Column("lender_class_type")] public int LenderClassType { get; set; }
        [Column("lend_period")] public string LendPeriod { get; set; }
        [Column("currency")] public string Currency { get; set; }
        [Column("investment_cap")] public long InvestmentCap { get; set; }
        [Column("min_lend_amount")] public long MinLendAmount { get; set; }
        [Column("min_period_count")] public int MinPeriodCount { get; set; }
        [Column("max_period_count")] public int MaxPeriodCount { get; set; }
        /// <summary>
        /// The lend portion bounds are floats read through REAL, so they carry the usual float
        /// rounding.
        /// </summary>
        [Column("min_lend_portion")] public float MinLendPortion { get; set; }
        [Column("max_lend_portion")] public float MaxLendPortion { get; set; }
        [Column("interest_return_period")] public int InterestReturnPeriod { get; set; }
    }

    /// <summary>
    /// Keyed by the exact popularity value, so there is one refresh time per value, and a
    /// popularity with no row has no stored refresh time.
    /// </summary>
    [Table("lender_refresh")]
    public class LenderRefresh
    {
        [PrimaryKey, Column("popularity")] public int Popularity { get; set; }
        [Column("refresh_time")] public float RefreshTime { get; set; }
    }

    /// <summary>
    /// One row per mail entry, with an amount held as float and flags stored as 0 or 1.
    /// </summary>
    [Table("mail")]
    public class Mail
    {
        [PrimaryKey, Column("mail_id")] public int MailId { get; set; }
        [Column("mail_type")] public string MailType { get; set; }
        [Column("amount")] public float Amount { get; set; }
        [Column("duration")] public int Duration { get; set; }
        [Column("chance")] public float Chance { get; set; }
        /// <summary>
        /// unique is a reserved SQL keyword, so a hand-written query has to quote this column name.
        /// sqlite-net's own generated SQL quotes it already.
        /// </summary>
        [Column("unique")] public bool Unique { get; set; }
        [Column("watch_ads")] public bool WatchAds { get; set; }
    }

    /// <summary>
    /// Keyed by news_id. investment_id and price_change_factor are plain ints read without range
    /// checks.
    /// </summary>
    [Table("news")]
    public class News
    {
        [PrimaryKey, Column("news_id")] public int NewsId { get; set; }
        [Column("news_type")] public string NewsType { get; set; }
        [Column("investment_id")] public int InvestmentId { get; set; }
        [Column("price_change_factor")] public int PriceChangeFactor { get; set; }
    }

    /// <summary>
    /// The key is text, so each distinct news_type string has one chance. Types that differ only in
    /// case are separate rows.
    /// </summary>
    [Table("news_config")]
    public class NewsConfig
    {
        [PrimaryKey, Column("news_type")] public string NewsType { get; set; }
        [Column("chance")] public float Chance { get; set; }
    }

    /// <summary>
    /// Keyed by player_custom_id. unlock_type and unlock_value are both stored as text.
    /// </summary>
    [Table("player_custom")]
    public class PlayerCustom
    {
        [PrimaryKey, Column("player_custom_id")] public int PlayerCustomId { get; set; }
        [Column("type")] public string Type { get; set; }
        [Column("gender")] public string Gender { get; set; }
        [Column("image_name")] public string ImageName { get; set; }
        [Column("item_name")] public string ItemName { get; set; }
        [Column("sequence")] public int Sequence { get; set; }
        [Column("skill_id")] public int SkillId { get; set; }
        [Column("skill_amount")] public float SkillAmount { get; set; }
        [Column("skill_rank")] public int SkillRank { get; set; }
        [Column("unlock_type")] public string UnlockType { get; set; }
        [Column("unlock_value")] public string UnlockValue { get; set; }
    }

    /// <summary>
    /// Prices and the price step are float here, while unlock_currency_amount is long.
    /// </summary>
    [Table("player_investment")]
    public class PlayerInvestment
    {
        [PrimaryKey, Column("player_investment_id")] public int PlayerInvestmentId { get; set; }
        [Column("investment_name")] public string InvestmentName { get; set; }
        [Column("icon")] public string Icon { get; set; }
        [Column("investment_type")] public string InvestmentType { get; set; }
        [Column("world_map_id")] public int WorldMapId { get; set; }
        [Column("min_price")] public float MinPrice { get; set; }
        [Column("max_price")] public float MaxPrice { get; set; }
        [Column("change_price_unit")] public float ChangePriceUnit { get; set; }
        [Column("lot")] public int Lot { get; set; }
        [Column("max_lot")] public int MaxLot { get; set; }
        [Column("investment_refresh_time")] public int InvestmentRefreshTime { get; set; }
        [Column("unlock_currency_type")] public string UnlockCurrencyType { get; set; }
        [Column("unlock_currency_amount")] public long UnlockCurrencyAmount { get; set; }
    }

    /// <summary>
    /// Keyed by its own id, so one investment_id can carry several pattern rows.
    /// </summary>
    [Table("player_investment_pattern")]
    public class PlayerInvestmentPattern
    {
        [PrimaryKey, Column("player_investment_pattern_id")] public int PlayerInvestmentPatternId { get; set; }
        [Column("investment_id")] public int InvestmentId { get; set; }
        [Column("pattern")] public int Pattern { get; set; }
        [Column("count")] public int Count { get; set; }
        [Column("accuracy")] public float Accuracy { get; set; }
        [Column("change_price_bound")] public int ChangePriceBound { get; set; }
    }

    /// <summary>
    /// Keyed by trader_count. Each exact count has one police row, and a count with no row has no
    /// stored values.
    /// </summary>
    [Table("police_config")]
    public class PoliceConfig
    {
        [PrimaryKey, Column("trader_count")] public int TraderCount { get; set; }
        [Column("police_standby_count")] public int PoliceStandbyCount { get; set; }
        [Column("police_active_min_count")] public int PoliceActiveMinCount { get; set; }
        [Column("police_active_max_count")] public int PoliceActiveMaxCount { get; set; }
        [Column("police_leave_min_count")] public int PoliceLeaveMinCount { get; set; }
        [Column("police_leave_max_count")] public int PoliceLeaveMaxCount { get; set; }
        /// <summary>
        /// The bribery bounds come in min and max float pairs, for both the coin portion and the
        /// success chance.
        /// </summary>
        [Column("bribery_min_coin_portion")] public float BriberyMinCoinPortion { get; set; }
        [Column("bribery_max_coin_portion")] public float BriberyMaxCoinPortion { get; set; }
        [Column("bribery_min_success_chance")] public float BriberyMinSuccessChance { get; set; }
        [Column("bribery_max_success_chance")] public float BriberyMaxSuccessChance { get; set; }
        [Column("jail_time")] public int JailTime { get; set; }
    }

    /// <summary>
    /// Keyed by quest_id. task_group_id and prerequisite_quest_id are plain ints matched by value.
    /// </summary>
    [Table("quest")]
    public class Quest
    {
        [PrimaryKey, Column("quest_id")] public int QuestId { get; set; }
        /// <summary>
        /// An enum property. sqlite-net stores it as its integer value unless the enum type carries
        /// StoreAsText, so renumbering QuestType members would change how existing rows read.
        /// </summary>
        [Column("quest_type")] public Business.QuestType QuestType { get; set; }
        [Column("task_group_id")] public int TaskGroupId { get; set; }
        /// <summary>
        /// Points at another quest's id by value. The mapping does not check that the quest exists.
        /// </summary>
        [Column("prerequisite_quest_id")] public int PrerequisiteQuestId { get; set; }
        [Column("location")] public int Location { get; set; }
        [Column("coin_unlock")] public long CoinUnlock { get; set; }
        [Column("reward_type")] public string RewardType { get; set; }
        [Column("reward_amount")] public long RewardAmount { get; set; }
        [Column("reward_amount_2")] public long RewardAmount2 { get; set; }
    }

    /// <summary>
    /// Keyed by skill_id. require_skill_id points back into this same table by value.
    /// </summary>
    [Table("skill")]
    public class Skill
    {
        [PrimaryKey, Column("skill_id")] public int SkillId { get; set; }
        [Column("skill_type")] public string SkillType { get; set; }
        [Column("display_location")] public string DisplayLocation { get; set; }
        [Column("name")] public string Name { get; set; }
        [Column("description")] public string Description { get; set; }
        [Column("icon")] public string Icon { get; set; }
        [Column("require_skill_id")] public int RequireSkillId { get; set; }
        [Column("require_skill_level")] public int RequireSkillLevel { get; set; }
    }

    /// <summary>
    /// Keyed by skill_upgrade_id, so the pair of skill_id and level is not unique at table level.
    /// </summary>
    [Table("skill_upgrade")]
    public class SkillUpgrade
    {
        [PrimaryKey, Column("skill_upgrade_id")] public int SkillUpgradeId { get; set; }
        [Column("skill_id")] public int SkillId { get; set; }
        [Column("level")] public int Level { get; set; }
        [Column("currency_type")] public string CurrencyType { get; set; }
        /// <summary>
        /// The cost is long, while duration and cooldown_time are int.
        /// </summary>
        [Column("currency_cost")] public long CurrencyCost { get; set; }
        [Column("amount")] public float Amount { get; set; }
        [Column("duration")] public int Duration { get; set; }
        [Column("cooldown_time")] public int CooldownTime { get; set; }
    }

    /// <summary>
    /// Keyed by store_product_id, so each product has at most one row. That row holds two further
    /// ids and two type codes, all plain ints.
    /// </summary>
    [Table("start_bundle_seq")]
    public class StartBundleSeq
    {
        [PrimaryKey, Column("store_product_id")] public int StoreProductId { get; set; }
        [Column("next_buy_id")] public int NextBuyId { get; set; }
        [Column("next_not_buy_id")] public int NextNotBuyId { get; set; }
        [Column("bought_type")] public int BoughtType { get; set; }
        [Column("not_bought_type")] public int NotBoughtType { get; set; }
    }

    /// <summary>
    /// Keyed by store_product_id, with sku and bonus_sku stored as text.
    /// </summary>
    [Table("store_product")]
    public class StoreProduct
    {
        [PrimaryKey, Column("store_product_id")] public int StoreProductId { get; set; }
        [Column("product_type")] public string ProductType { get; set; }
        [Column("duration")] public int Duration { get; set; }
        [Column("amount")] public long Amount { get; set; }
        [Column("bonus")] public string Bonus { get; set; }
        [Column("sku")] public string Sku { get; set; }
        [Column("purchase_type")] public string PurchaseType { get; set; }
        [Column("purchase_cost")] public float PurchaseCost { get; set; }
        [Column("icon")] public string Icon { get; set; }
        [Column("bundle_duration")] public int BundleDuration { get; set; }
        [Column("bundle_value")] public string BundleValue { get; set; }
        [Column("sequence")] public int Sequence { get; set; }
        /// <summary>
        /// is_enabled and remove_ads are stored as 0 or 1.
        /// </summary>
        [Column("is_enabled")] public bool IsEnabled { get; set; }
        [Column("purchase_cooldown")] public int PurchaseCooldown { get; set; }
        [Column("tab")] public int Tab { get; set; }
        [Column("remove_ads")] public bool RemoveAds { get; set; }
        [Column("bonus_percentage")] public float BonusPercentage { get; set; }
        [Column("bonus_sku")] public string BonusSku { get; set; }
    }

    /// <summary>
    /// Keyed by its own id, so one store_product_id can have several bundle rows.
    /// </summary>
    [Table("store_product_bundle")]
    public class StoreProductBundle
    {
        [PrimaryKey, Column("store_product_bundle_id")] public int StoreProductBundleId { get; set; }
        [Column("store_product_id")] public int StoreProductId { get; set; }
        [Column("currency_type")] public string CurrencyType { get; set; }
        [Column("amount")] public long Amount { get; set; }
        [Column("trader_id")] public int TraderId { get; set; }
        [Column("decoration_id")] public int DecorationId { get; set; }
    }

    /// <summary>
    /// Keyed by tap_event_new_id. min_rand_cooldown_time is int and max_rand_cool_down_time is
    /// float, so only the upper bound keeps a fraction.
    /// </summary>
    [Table("tap_event_new")]
    public class TapEventNew
    {
        [PrimaryKey, Column("tap_event_new_id")] public int TapEventNewId { get; set; }
        [Column("coin_tap_requirement")] public int CoinTapRequirement { get; set; }
        [Column("max_jump_bound")] public int MaxJumpBound { get; set; }
        [Column("min_rand_cooldown_time")] public int MinRandCooldownTime { get; set; }
        [Column("max_rand_cool_down_time")] public float MaxRandCoolDownTime { get; set; }
    }

    /// <summary>
    /// Keyed by tap_sequence_id, while sequence is a separate int column with no uniqueness rule.
    /// </summary>
    [Table("tap_sequence")]
    public class TapSequence
    {
        [PrimaryKey, Column("tap_sequence_id")] public int TapSequenceId { get; set; }
        [Column("sequence")] public int Sequence { get; set; }
        [Column("gem_min_tap_count")] public int GemMinTapCount { get; set; }
        [Column("gem_max_tap_count")] public int GemMaxTapCount { get; set; }
        [Column("token_min_tap_count")] public int TokenMinTapCount { get; set; }
        [Column("token_max_tap_count")] public int TokenMaxTapCount { get; set; }
        [Column("gem_reward_amount")] public int GemRewardAmount { get; set; }
        [Column("token_reward_amount")] public int TokenRewardAmount { get; set; }
    }

    /// <summary>
    /// Keyed by task_group_id. group_id and task_id are ordinary ints, so several rows can share a
    /// group_id.
    /// </summary>
    [Table("task_group")]
    public class TaskGroup
    {
        [PrimaryKey, Column("task_group_id")] public int TaskGroupId { get; set; }
        [Column("group_id")] public int GroupId { get; set; }
        [Column("task_id")] public int TaskId { get; set; }
        [Column("type")] public string Type { get; set; }
        [Column("type_id_1")] public int TypeId1 { get; set; }
        [Column("type_id_2")] public int TypeId2 { get; set; }
        [Column("task_amount")] public float TaskAmount { get; set; }
    }

    /// <summary>
    /// One row per trader, holding its base stats, periods, rewards and flags.
    /// </summary>
    [Table("trader")]
    public class Trader
    {
        [PrimaryKey, Column("trader_id")] public int TraderId { get; set; }
        [Column("trader_type")] public string TraderType { get; set; }
        [Column("trader_grade")] public string TraderGrade { get; set; }
        [Column("trader_rank")] public int TraderRank { get; set; }
        [Column("platform")] public string Platform { get; set; }
        [Column("body")] public string Body { get; set; }
        [Column("max_level")] public int MaxLevel { get; set; }
        [Column("base_accuracy")] public float BaseAccuracy { get; set; }
        /// <summary>
        /// Base earnings and frenzy rate are int, while accuracy and the learning multipliers are
        /// float.
        /// </summary>
        [Column("base_earn_coin")] public int BaseEarnCoin { get; set; }
        [Column("earn_coin_period")] public int EarnCoinPeriod { get; set; }
        [Column("earn_learning_period")] public int EarnLearningPeriod { get; set; }
        [Column("frenzy_coin_per_second")] public int FrenzyCoinPerSecond { get; set; }
        [Column("getcha_chance")] public float GetchaChance { get; set; }
        [Column("trade_success_reward_chance")] public float TradeSuccessRewardChance { get; set; }
        [Column("trade_success_reward_currency_type")] public string TradeSuccessRewardCurrencyType { get; set; }
        [Column("trade_success_reward_currency_amount")] public int TradeSuccessRewardCurrencyAmount { get; set; }
        [Column("trade_success_learning_multiplier")] public float TradeSuccessLearningMultiplier { get; set; }
        [Column("trade_fail_learning_multiplier")] public float TradeFailLearningMultiplier { get; set; }
        [Column("trade_fail_disable_period")] public int TradeFailDisablePeriod { get; set; }
        [Column("movement_speed")] public float MovementSpeed { get; set; }
        [Column("teleport")] public bool Teleport { get; set; }
        [Column("recommend_gem")] public int RecommendGem { get; set; }
        [Column("unlock_world_map_id")] public int UnlockWorldMapId { get; set; }
    }

    /// <summary>
    /// Keyed by trader_config_id. Trader counts and times are int, and the frenzy chances and the
    /// marginal trade cooldown are float.
    /// </summary>
    [Table("trader_config")]
    public class TraderConfig
    {
        [PrimaryKey, Column("trader_config_id")] public int TraderConfigId { get; set; }
        [Column("active_trader_count")] public int ActiveTraderCount { get; set; }
        [Column("next_buy_recommend_time")] public int NextBuyRecommendTime { get; set; }
        [Column("next_sell_recommend_time")] public int NextSellRecommendTime { get; set; }
        [Column("trader_sleep_cooldown_time")] public int TraderSleepCooldownTime { get; set; }
        [Column("premium_frenzy_chance")] public float PremiumFrenzyChance { get; set; }
        [Column("normal_frenzy_chance")] public float NormalFrenzyChance { get; set; }
        [Column("investor_tap_event_add")] public int InvestorTapEventAdd { get; set; }
        [Column("marginal_trade_cool_down_time")] public float MarginalTradeCoolDownTime { get; set; }
    }

    /// <summary>
    /// Keyed by trader_dialog_id, so one trader can have many dialog rows.
    /// </summary>
    [Table("trader_dialog")]
    public class TraderDialog
    {
        [PrimaryKey, Column("trader_dialog_id")] public int TraderDialogId { get; set; }
        [Column("trader_id")] public int TraderId { get; set; }
        [Column("trader_dialog_type")] public string TraderDialogType { get; set; }
        [Column("dialog")] public string Dialog { get; set; }
    }

    /// <summary>
    /// Keyed by its own id. A currency type and trader rank pair can repeat with different chances.
    /// </summary>
    [Table("trader_getcha")]
    public class TraderGetcha
    {
        [PrimaryKey, Column("trader_getcha_id")] public int TraderGetchaId { get; set; }
        [Column("currency_type")] public string CurrencyType { get; set; }
        [Column("trader_rank")] public int TraderRank { get; set; }
        [Column("chance")] public float Chance { get; set; }
    }

    /// <summary>
    /// Keyed by its own id. world_map_id links it to WorldMap by value.
    /// </summary>
    [Table("trader_getcha_config")]
    public class TraderGetchaConfig
    {
        [PrimaryKey, Column("trader_getcha_config_id")] public int TraderGetchaConfigId { get; set; }
        [Column("coin_getcha_count")] public int CoinGetchaCount { get; set; }
        [Column("trader_getcha_coin")] public long TraderGetchaCoin { get; set; }
        [Column("world_map_id")] public int WorldMapId { get; set; }
    }

    /// <summary>
    /// Keyed by trader_investment_id. Prices and the price step are float, and max_total_price is
    /// long.
    /// </summary>
    [Table("trader_investment")]
    public class TraderInvestment
    {
        [PrimaryKey, Column("trader_investment_id")] public int TraderInvestmentId { get; set; }
        [Column("icon")] public string Icon { get; set; }
        [Column("investment_type")] public string InvestmentType { get; set; }
        [Column("currency_type")] public string CurrencyType { get; set; }
        /// <summary>
        /// max_price comes before min_price in this class. sqlite-net maps by column name, so the
        /// order of properties has no effect on reads.
        /// </summary>
        [Column("max_price")] public float MaxPrice { get; set; }
        [Column("min_price")] public float MinPrice { get; set; }
        [Column("change_price_unit")] public float ChangePriceUnit { get; set; }
        [Column("lot")] public int Lot { get; set; }
        [Column("max_total_price")] public long MaxTotalPrice { get; set; }
        [Column("max_total_price_reduce_portion")] public float MaxTotalPriceReducePortion { get; set; }
        [Column("investment_recommend_time")] public int InvestmentRecommendTime { get; set; }
        [Column("world_map_id")] public int WorldMapId { get; set; }
        [Column("tid")] public string Tid { get; set; }
    }

    /// <summary>
    /// Keyed by its own id, so one investment type, currency and rank can appear in several rows.
    /// </summary>
    [Table("trader_investment_config")]
    public class TraderInvestmentConfig
    {
        [PrimaryKey, Column("trader_investment_config_id")] public int TraderInvestmentConfigId { get; set; }
        [Column("investment_type")] public string InvestmentType { get; set; }
        [Column("currency_type")] public string CurrencyType { get; set; }
        [Column("trader_rank")] public int TraderRank { get; set; }
        [Column("buy_accuracy")] public float BuyAccuracy { get; set; }
        [Column("buy_change_price_unit_multiplier")] public int BuyChangePriceUnitMultiplier { get; set; }
        [Column("sell_accuracy")] public float SellAccuracy { get; set; }
        [Column("sell_change_price_unit_multiplier")] public int SellChangePriceUnitMultiplier { get; set; }
        [Column("investment_duration")] public int InvestmentDuration { get; set; }
        [Column("min_portion")] public float MinPortion { get; set; }
        [Column("max_portion")] public float MaxPortion { get; set; }
        [Column("min_marginal_portion")] public float MinMarginalPortion { get; set; }
        [Column("max_marginal_portion")] public float MaxMarginalPortion { get; set; }
        [Column("recover_gem")] public int RecoverGem { get; set; }
        [Column("world_map_id")] public int WorldMapId { get; set; }
        [Column("coin_portion_buy_multiplier")] public float CoinPortionBuyMultiplier { get; set; }
        [Column("coin_portion_sell_multiplier")] public float CoinPortionSellMultiplier { get; set; }
    }

    /// <summary>
    /// Keyed by trader_skill_id. A trader can hold several skills, each with its own unlock level.
    /// </summary>
    [Table("trader_skill")]
    public class TraderSkill
    {
        [PrimaryKey, Column("trader_skill_id")] public int TraderSkillId { get; set; }
        [Column("trader_id")] public int TraderId { get; set; }
        [Column("skill_id")] public int SkillId { get; set; }
        [Column("skill_unlock_level")] public int SkillUnlockLevel { get; set; }
        [Column("amount")] public float Amount { get; set; }
    }

    /// <summary>
    /// Keyed by its own id, so trader_rank and level together are not unique at table level.
    /// </summary>
    [Table("trader_upgrade")]
    public class TraderUpgrade
    {
        [PrimaryKey, Column("trader_upgrade_id")] public int TraderUpgradeId { get; set; }
        [Column("trader_rank")] public int TraderRank { get; set; }
        [Column("level")] public int Level { get; set; }
        [Column("earn_coin")] public int EarnCoin { get; set; }
        [Column("accuracy")] public float Accuracy { get; set; }
        [Column("upgrade_currency_type")] public string UpgradeCurrencyType { get; set; }
        [Column("upgrade_currency_cost")] public long UpgradeCurrencyCost { get; set; }
        [Column("world_map_id")] public int WorldMapId { get; set; }
    }

    /// <summary>
    /// Each row holds one string for each of the columns eng through kr, under a text key. A new
    /// text column needs both a table column and a property here, since sqlite-net maps only
    /// declared properties.
    /// </summary>
    [Table("translation_new")]
    public class TranslationNew
    {
        [PrimaryKey, Column("translation_id")] public int TranslationId { get; set; }
        /// <summary>
        /// key is an SQL keyword, so a hand-written lookup on this column has to quote its name.
        /// </summary>
        [Column("key")] public string Key { get; set; }
        [Column("eng")] public string Eng { get; set; }
        [Column("cn")] public string Cn { get; set; }
        [Column("zh")] public string Zh { get; set; }
        [Column("jp")] public string Jp { get; set; }
        [Column("fr")] public string Fr { get; set; }
        [Column("ptbr")] public string Ptbr { get; set; }
        [Column("kr")] public string Kr { get; set; }
    }

    /// <summary>
    /// Keyed by world_map_id. Many other tables refer to it through their own world_map_id columns.
    /// </summary>
    [Table("world_map")]
    public class WorldMap
    {
        [PrimaryKey, Column("world_map_id")] public int WorldMapId { get; set; }
        [Column("sequence")] public int Sequence { get; set; }
        [Column("location")] public string Location { get; set; }
        [Column("unlock_by_world_map_id_currency")] public int UnlockByWorldMapIdCurrency { get; set; }
        [Column("unlock_currency")] public string UnlockCurrency { get; set; }
        [Column("unlock_requirement")] public string UnlockRequirement { get; set; }
        [Column("unlock_amount")] public long UnlockAmount { get; set; }
        /// <summary>
        /// The unlock amount and gain key target are long, as are the min and max investment caps
        /// below.
        /// </summary>
        [Column("gain_key_target")] public long GainKeyTarget { get; set; }
        [Column("icon_name")] public string IconName { get; set; }
        [Column("difficulty")] public string Difficulty { get; set; }
        [Column("min_gem_investment_cap")] public long MinGemInvestmentCap { get; set; }
        [Column("max_gem_investment_cap")] public long MaxGemInvestmentCap { get; set; }
        [Column("min_trader_investment_cap")] public long MinTraderInvestmentCap { get; set; }
        [Column("max_trader_investment_cap")] public long MaxTraderInvestmentCap { get; set; }
        [Column("initial_trader_id")] public int InitialTraderId { get; set; }
        /// <summary>
        /// default is a reserved SQL keyword, so it needs quoting in a hand-written query.
        /// is_hidden is stored as 0 or 1.
        /// </summary>
        [Column("default")] public bool Default { get; set; }
        [Column("is_hidden")] public bool IsHidden { get; set; }
    }
}
