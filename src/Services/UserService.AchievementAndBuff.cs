/*
 * Keeps the player's achievement progress, trader skill bonuses and timed buffs in memory, loading
 * each list from its DAO on first access. When the achievement rows are first loaded, each row is
 * joined to its matching definition, and rows with no definition are dropped. Progress updates
 * then move amounts forward, save them, and report completed achievements to the social service
 * when it is ready. UpdateTraderSkillAmount rebuilds all trader-skill totals, and the buff getters
 * add those totals to player, decoration and daily-bonus skills. Buffs live in a fixed pool of
 * slots, where a slot of type "None" is free.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;
using IXNETEC.Models;
using UnityEngine;

namespace IXNETEC.Services
{
    public partial class UserService
    {
        #region Achievement

        /// <summary>
        /// Taken by UpdateAchievementAmount and CollectUserAchievementReward, so an amount update
        /// and a tier change to a row cannot run at the same time.
        /// </summary>
        private object _achievementLock = new object();

        /// <summary>
        /// Loaded from the DAO on the first read and cached afterwards. It holds every tier of
        /// every achievement type, so one type can appear several times with different Ratings.
        /// </summary>
        [Preload]
        public List<Achievement> AchievementList
        {
            get
            {
                if (_AchievementList == null)
                {
                    _AchievementList = AchievementDao.GetAll().ToList();
                }
                return _AchievementList;
            }
        }

        /// <summary>
        /// Returns the first definition in list order for the type whose Rating is above the given
        /// rating. If there is none, it returns the one with exactly that rating, or null. With
        /// tiers 1, 2 and 3: rating 0 gives tier 1, rating 1 gives tier 2, and rating 3 finds
        /// nothing higher and falls back to tier 3.
        /// </summary>
        public Achievement GetAchievement(string achievementType, int rating)
        {
            Achievement achievement = AchievementList.FirstOrDefault(x => x.AchievementType == achievementType && x.Rating > rating);
            if (achievement != null)
            {
                return achievement;
            }
            return AchievementList.FirstOrDefault(x => x.AchievementType == achievementType && x.Rating == rating);
        }

        /// <summary>
        /// Matches on Title, not on AchievementType. Returns null when no title matches.
        /// </summary>
        public Achievement GetAchievementByName(string name)
        {
            Achievement achievement = AchievementList.FirstOrDefault(x => x.Title == name);
            if (achievement != null)
            {
                return achievement;
            }

            return null;
        }

        #endregion

        #region UserAchievement

        /// <summary>
        /// On first load, each saved row gets its Achievement by type and current Rating.
        /// </summary>
        [Preload]
        public List<UserAchievement> UserAchievementList
        {
            get
            {
                if (_UserAchievementList == null)
                {
                    _UserAchievementList = UserAchievementDao.GetAll().ToList();
                    List<UserAchievement> deleteUserAchievementList = new List<UserAchievement>();
                    foreach (UserAchievement userAchievement in _UserAchievementList)
                    {
                        // A row whose type has no definition at any usable rating gets null here
                        // and is dropped below.
                        userAchievement.Achievement = GetAchievement(userAchievement.AchievementType, userAchievement.Rating);
                        if (userAchievement.Achievement == null)
                        {
                            deleteUserAchievementList.Add(userAchievement);
                        }
                    }

                    // Rows are collected first and removed after the loop, because removing from a
                    // List inside its own foreach throws InvalidOperationException.
                    if (deleteUserAchievementList.Count > 0)
                    {
                        for (int i = 0; i < deleteUserAchievementList.Count; i++)
                        {
                            _UserAchievementList.Remove(deleteUserAchievementList[i]);
                        }
                        deleteUserAchievementList.Clear();
                    }
                }
                return _UserAchievementList;
            }
        }

        /// <summary>
        /// Makes sure each achievement type has exactly one row, starting at Rating 0 and Amount 0.
        /// The list holds several tiers per type, so only the first tier of a type creates a row;
        /// the Any check skips later tiers because the row now exists.
        /// </summary>
        public void InitAddAllUserAchievement()
        {
            foreach (Achievement achievement in AchievementList)
            {
                if (!UserAchievementList.Any(x => x.AchievementType == achievement.AchievementType))
                {
                    UserAchievement userAchievement = new UserAchievement()
                    {
                        AchievementType = achievement.AchievementType,
                        Rating = 0,
                        Amount = 0
                    };
                    // The row is saved through the DAO and added to the cached list before its
                    // definition is attached. Adding it to the list is what stops the next tier of
                    // the same type from adding a second row.
                    UserAchievementDao.Create(userAchievement);
                    UserAchievementList.Add(userAchievement);
                    userAchievement.Achievement = GetAchievement(userAchievement.AchievementType, userAchievement.Rating);
                }
            }
        }

        /// <summary>
        /// Builds a map from mapped social id to a completion fraction for each row that has a
        /// social id. For example, Amount 30 against a target of 120 gives 0.25. If two rows map to
        /// the same id, the later row overwrites the earlier one.
        /// </summary>
        public Dictionary<string, float> GetSocialAchievementProgress()
        {
            Dictionary<string, float> dictProgress = new Dictionary<string, float>();
            foreach(UserAchievement userAchievement in UserAchievementList)
            {
                if (userAchievement != null && userAchievement.Achievement != null && !string.IsNullOrEmpty(userAchievement.Achievement.SocialAchievementId))
                {
                    string socialAchievementId = GetGooglePlayAchievementId(userAchievement.Achievement.SocialAchievementId);
                    // Both values are cast to double before dividing, so the result is a fraction
                    // and not an integer division.
                    float progress = (float)((double)userAchievement.Amount / (double)userAchievement.Achievement.Amount);
                    dictProgress[socialAchievementId] = progress;
                }
            }
            return dictProgress;
        }

        /// <summary>
        /// Brings the stored amounts for this fixed set of achievement types in line with what the
        /// player owns now. Rows that are missing or have no definition are skipped. A report is
        /// sent only when a count has gone up to or past its target in this pass.
        /// </summary>
        public void InitCheckingAchievement()
        {
            string[] achievementIdList = new string[] { "CollectTheme01", "CollectTheme02", "CollectTheme03",
            "CollectTheme04", "CollectTheme06", "EventId1", "EventId4",
            "CollectPlayerCustomization", "MaxCoinUS", "MaxCoinJapan", "MaxCoinSpooky", "MaxCoinEngland"};
            foreach (string achievementId in achievementIdList)
            {
                UserAchievement userAchievement = GetUserAchievement(achievementId);
                if (userAchievement != null && userAchievement.Achievement != null)
                {
                    bool isReport = false;
                    // Collection and event types compare the stored amount with a freshly counted
                    // owned total. Work is done only when the owned total is above the stored
                    // amount, so running this again without new items changes nothing.
                    if (AchievementType.IsCollectThemeType(achievementId))
                    {
                         int themeId = AchievementType.GetCollectThemeId(achievementId);
                        if (themeId > 0)
                        {
                            int myCount = GetOwnedDecorationTheme(themeId);
                            if (userAchievement.Amount < myCount)
                            {
                                // The achievement completes when the owned count reaches the total
                                // number of decorations in that theme. The owned count is stored
                                // whether or not the theme is complete.
                                if (GetDecorationCountByThemeId(themeId) <= myCount)
                                {
                                    isReport = true;
                                    CheckAchievementUnlock(userAchievement.Achievement.Title, userAchievement.Achievement.Rating);
                                }
                                userAchievement.Amount = myCount;
                                UserAchievementDao.Save(userAchievement);
                            }
                        }
                    }
                    else if (AchievementType.IsEventType(achievementId))
                    {
                        int eventId = AchievementType.GetEventId(achievementId);
                        if (eventId > 0)
                        {
                            int myCount = GetOwnedEventGachaCount(eventId);
                            if (userAchievement.Amount < myCount)
                            {
                                // Same pattern as the theme branch, but counting event gacha items
                                // against the event's total.
                                if (GetEventGachaCountByEventId(eventId) <= myCount)
                                {
                                    isReport = true;
                                    CheckAchievementUnlock(userAchievement.Achievement.Title, userAchievement.Achievement.Rating);
                                }
                                userAchievement.Amount = myCount;
                                UserAchievementDao.Save(userAchievement);
                            }
                        }
                    }
                    else if (achievementId == "CollectPlayerCustomization")
                    {
                        int myCount = GetOwnedPlayerCustom();
                        if (userAchievement.Amount < myCount)
                        {
                            // Clamped to the target, so the stored amount never exceeds
                            // Achievement.Amount. Only reaching the target reports.
                            if (userAchievement.Achievement.Amount <= myCount)
                            {
                                userAchievement.Amount = userAchievement.Achievement.Amount;
                                isReport = true;
                            }
                            else
                            {
                                userAchievement.Amount = myCount;
                            }
                            UserAchievementDao.Save(userAchievement);
                        }
                    }
                    else if (AchievementType.IsMaxCoinType(achievementId))
                    {
                        // Each max-coin type counts only when its world map is unlocked. The map
                        // ids written here, 1, 2, 3 and 5, are the ones passed to
                        // GetPlayerMaxCoin.
                        int worldMapId = 0;
                        if (achievementId == "MaxCoinUS" && IsUnlockedWorldMap(WorldMap.US))
                        {
                            worldMapId = 1;
                        }
                        else if (achievementId == "MaxCoinJapan" && IsUnlockedWorldMap(WorldMap.Japan))
                        {
                            worldMapId = 2;
                        }
                        else if(achievementId == "MaxCoinSpooky" && IsUnlockedWorldMap(WorldMap.Spooky))
                        {
                            worldMapId = 3;
                        }
                        else if (achievementId == "MaxCoinEngland" && IsUnlockedWorldMap(WorldMap.England))
                        {
                            worldMapId = 5;
                        }
                        // Only checked while the row is still at Rating 0. When the best coin
                        // total for that map reaches the target, the amount is set exactly to the
                        // target.
                        if (worldMapId != 0 && userAchievement.Rating == 0 && userAchievement.Achievement.Amount <= GetPlayerMaxCoin(worldMapId))
                        {
                            userAchievement.Amount = userAchievement.Achievement.Amount;
                            isReport = true;
                            UserAchievementDao.Save(userAchievement);
                        }
                    }
                    
                    // The log line runs whenever a report is due. The report itself is sent at
                    // progress 100 only when the social service is initialised, so a report due
                    // before then is not sent by this call.
                    if (isReport && SocialService != null && !string.IsNullOrEmpty(userAchievement.Achievement.SocialAchievementId))
                    {
                        string socialAchievementId = GetGooglePlayAchievementId(userAchievement.Achievement.SocialAchievementId);
                        Debug.Log("report achievement - " + socialAchievementId);
                        if (SocialService.Inited)
                        {
                            SocialService.ReportAchievementProgress(socialAchievementId, 100);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the single row for the type, or null. InitAddAllUserAchievement keeps to one row
        /// per type.
        /// </summary>
        public UserAchievement GetUserAchievement(string achievementType)
        {
            return UserAchievementList.FirstOrDefault(x => x.AchievementType == achievementType);
        }

        /// <summary>
        /// Records progress for one achievement type under _achievementLock. Work happens when the
        /// user is old, or when the user is not old and the achievement is marked new-player-only.
        /// How the amount argument is used depends on the type.
        /// </summary>
        public void UpdateAchievementAmount(string achievementType, long amount)
        {
            lock (_achievementLock)
            {
                UserAchievement userAchievement = GetUserAchievement(achievementType);
                if ((userAchievement.Achievement.NewPlayerOnly && !IsOldUserBefore1_3_0()) || IsOldUserBefore1_3_0())
                {
                    bool isReport = false;
                    if (achievementType == "CoinPerSecond" || achievementType == "CoinPerSecond2" ||
                    AchievementType.IsMaxCoinType(achievementType))
                    {
                        // For coin-rate and max-coin types, the amount is an absolute best value:
                        // it is stored only if it is higher. A report is sent only when the value
                        // crosses the target. With a target of 1000, stored 800 and amount 1200,
                        // it reports and stores 1200; a later 1500 is stored without a report.
                        if (userAchievement.Amount < amount)
                        {
                            if (userAchievement.Amount < userAchievement.Achievement.Amount && amount >= userAchievement.Achievement.Amount)
                            {
                                isReport = true;
                            }
                            userAchievement.Amount = amount;
                        }
                    }	

                    else if (AchievementType.IsCollectThemeType(achievementType))
                    {
                        int themeId = AchievementType.GetCollectThemeId(achievementType);
                        if (userAchievement.Achievement != null && themeId > 0)
                        {
                            int myCount = GetOwnedDecorationTheme(themeId);
                            if (GetDecorationCountByThemeId(themeId) <= myCount)
                            {
                                isReport = true;
                                CheckAchievementUnlock(userAchievement.Achievement.Title, userAchievement.Achievement.Rating);
                            }
                            userAchievement.Amount = myCount;
                        }
                    }
                    else if (AchievementType.IsEventType(achievementType))
                    {
                        int eventId = AchievementType.GetEventId(achievementType);
                        if (userAchievement.Achievement != null && eventId > 0)
                        {
                            int myCount = GetOwnedEventGachaCount(eventId);
                            if (GetEventGachaCountByEventId(eventId) <= myCount)
                            {
                                isReport = true;
                                CheckAchievementUnlock(userAchievement.Achievement.Title, userAchievement.Achievement.Rating);
                            }
                            userAchievement.Amount = myCount;
                        }
                    }
                    else
                    {
                        // Every other type adds the amount. A report is sent when the sum first
                        // reaches the target: with a target of 100, stored 95 and amount 10, it
                        // reports and stores 105. A later call from 105 does not report again.
                        if (userAchievement.Amount < userAchievement.Achievement.Amount && userAchievement.Amount + amount >= userAchievement.Achievement.Amount)
                        {
                            isReport = true;
                            if (userAchievement.Achievement.AchievementType == "CollectPlayerCustomization")
                            {
                                CheckAchievementUnlock(userAchievement.Achievement.Title, userAchievement.Achievement.Rating);
                            }
                        }
                        userAchievement.Amount += amount;
                    }                    

                    if (isReport && SocialService != null && !string.IsNullOrEmpty(userAchievement.Achievement.SocialAchievementId))
                    {
                        string socialAchievementId = GetGooglePlayAchievementId(userAchievement.Achievement.SocialAchievementId);
                        Debug.Log("report achievement - " + socialAchievementId);
                        if (SocialService.Inited)
                        {
                            SocialService.ReportAchievementProgress(socialAchievementId, 100);
                        }
                    }
                    // The row is saved for every type branch once the user check passes, even if
                    // no value changed.
                    UserAchievementDao.Save(userAchievement);
                }
            }
        }

        /// <summary>
        /// A reward is due when the attached definition is a tier above the row's Rating and the
        /// amount has reached that tier's target. At the last tier, GetAchievement falls back to
        /// the definition with the same rating, so this returns false once all tiers are collected.
        /// </summary>
        public bool CanCollectUserAchievementReward(UserAchievement userAchievement)
        {
            return userAchievement.Rating < userAchievement.Achievement.Rating && userAchievement.Amount >= userAchievement.Achievement.Amount;
        }

        /// <summary>
        /// Moves the row up one tier. The lookup uses Rating + 1 before Rating is incremented, so
        /// it picks the tier above the new rating. With tiers 1, 2 and 3, collecting at rating 0
        /// attaches tier 2 and sets Rating to 1. Collecting at rating 2 finds nothing above 3,
        /// falls back to tier 3, and sets Rating to 3.
        /// </summary>
        public void CollectUserAchievementReward(UserAchievement userAchievement)
        {
            lock (_achievementLock)
            {
                userAchievement.Achievement = GetAchievement(userAchievement.AchievementType, userAchievement.Rating + 1);
                userAchievement.Rating++;
                UserAchievementDao.Save(userAchievement);
                // The flag is computed again over all rows, but only new-player-only achievements
                // count toward it.
                UserData.HasAchievementReward = UserAchievementList.Any(x => x.Amount >= x.Achievement.Amount && x.Rating < x.Achievement.Rating && x.Achievement.NewPlayerOnly);
            }
        }

        /// <summary>
        /// Maps an internal social achievement key to its platform constant name. Any key not in
        /// the switch returns an empty string, and that empty string then becomes the key or id
        /// used by the callers.
        /// </summary>
        public string GetGooglePlayAchievementId(string socialAchievementId)
        {
            switch (socialAchievementId)
            {
                case "artifact_trade":
                    return "GOOGLE_PLAY_ACHIEVEMENT_ID_ARTIFACT_TRADE";
                case "bonds_trade":
                    return "GOOGLE_PLAY_ACHIEVEMENT_ID_BONDS_TRADE";
                case "stock_trade":
                    return "GOOGLE_PLAY_ACHIEVEMENT_ID_STOCK_TRADE";
                case "coin_second_breakthrough":
                    return "GOOGLE_PLAY_ACHIEVEMENT_ID_COIN_SECOND_BREAKTHROUGH";
                case "collect_coins":
                    return "GOOGLE_PLAY_ACHIEVEMENT_ID_COLLECT_COINS";
                case "funiture_collector":
                    return "GOOGLE_PLAY_ACHIEVEMENT_ID_FUNITURE_COLLECTOR";
                case "impress_investors":
                    return "GOOGLE_PLAY_ACHIEVEMENT_ID_IMPRESS_INVESTORS";
                case "level_up_traders":
                    return "GOOGLE_PLAY_ACHIEVEMENT_ID_LEVEL_UP_TRADERS";
                case "open_gift_mails":
                    return "GOOGLE_PLAY_ACHIEVEMENT_ID_OPEN_GIFT_MAILS";
            }
            return string.Empty;
        }

        /// <summary>
        /// Only event ids 1 and 4 have achievements. Any other event, or a null event, does
        /// nothing.
        /// </summary>
        public void UpdateEventAchievement(EventData activeEventData)
        {
            if (activeEventData != null)
            {
                switch (activeEventData.EventId)
                {
                    case 1:
                        UpdateAchievementAmount("EventId1", 1);
                        break;
                    case 4:
                        UpdateAchievementAmount("EventId4", 1);
                        break;
                }
            }
        }

        #endregion

        #region BubbleText

        /// <summary>
        /// Loaded from the DAO on first access and cached for later reads.
        /// </summary>
        [Preload]
        public List<BubbleText> BubbleTextList
        {
            get
            {
                if (_BubbleTextList == null)
                {
                    _BubbleTextList = BubbleTextDao.GetAll().ToList();
                }
                return _BubbleTextList;
            }
        }

        /// <summary>
        /// Picks a random line for the text and character type. It prefers lines tied to the given
        /// trader, then falls back to lines with TraderId 0, and returns null if neither set has a
        /// match. Ordering by UnityEngine.Random.value shuffles the matches, so FirstOrDefault
        /// returns a random one.
        /// </summary>
        public BubbleText GetBubbleText(string bubbleTextType, string bubbleCharacterType, int traderId = 0)
        {
            BubbleText bubbleText = BubbleTextList.Where(x => x.BubbleTextType == bubbleTextType && x.BubbleCharacterType == bubbleCharacterType && x.TraderId == traderId).OrderBy(x=> UnityEngine.Random.value).FirstOrDefault();
            if (bubbleText != null)
            {
                return bubbleText;
            }
            return BubbleTextList.Where(x => x.BubbleTextType == bubbleTextType && x.BubbleCharacterType == bubbleCharacterType && x.TraderId == 0).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
        }

        #endregion

        #region UserSkill

        /// <summary>
        /// Rebuilds every trader-skill total from the currently active traders. It resets the
        /// totals, adds each trader's skill into the total for its skill id, and then publishes the
        /// totals to the underscore fields that the buff getters read. It must run again whenever
        /// the active traders or their skills change, or the getters keep returning old totals.
        /// </summary>
        public void UpdateTraderSkillAmount()
        {
            giftBoxAddAmount = 0;
            coinTapAddAmount = 0;
            tapEventCooldownReduceAmount = 0;
            tapEventDurationAddAmount = 0;
            grpPoliceBribeChanceAmount = 0;
            traderChanceAddAmount = 0;
            grpFrenzyChanceAddAmount = 0;
            grpTraderJailTimeReduce = 0;
            playerSkillTimeReduceAmount = 0;
            grpMarginalBorrowAddAmount = 0;
            grpMarginalTradeCooldownReduceAmount = 0;
            gemTradingChanceIncrease = 0;

            // These are cleared rather than replaced, and the underscore fields below point to the
            // same dictionary objects. Any later rebuild therefore also changes what those fields
            // see.
            earningAddAmount.Clear();
            groupEarningAddAmount.Clear();
            accuracyAddAmount.Clear();
            groupAccuracyAddAmount.Clear();
            learningAddAmount.Clear();
            tradingLearningAddAmount.Clear();
            groupTradingLearningAddAmount.Clear();

            groupTraderUpgradeCoinReduce = 0;

            // Ranks 1 to 5 are seeded with 0 so that group bonuses can add with +=, and the buff
            // getters can index by TraderRank without a missing key. A rank outside 1 to 5 would
            // throw KeyNotFoundException here and in the getters.
            for (int i = 1; i <= 5; i++)
            {
                groupEarningAddAmount.Add(i, 0);
                groupAccuracyAddAmount.Add(i, 0);
                groupTradingLearningAddAmount.Add(i, 0);
            }

            List<UserTrader> activeTraderList = GetActiveUserTraderList();
            foreach (UserTrader userTrader in activeTraderList)
            {
                TraderSkill traderSkill = userTrader.TraderSkill;
                if (traderSkill != null)
                {
                    switch (traderSkill.SkillId)
                    {
                        // Per-trader bonuses are keyed by UserTraderId. Most amounts are
                        // percentages turned into fractions, so an Amount of 25 adds 0.25.
                        case 201://Stock trading Coin per second bonus
                            if (earningAddAmount.ContainsKey(userTrader.UserTraderId))
                            {
                                earningAddAmount[userTrader.UserTraderId] += (float)traderSkill.Amount / 100f;
                            }
                            else
                            {
                                earningAddAmount.Add(userTrader.UserTraderId, (float)traderSkill.Amount / 100f);
                            }
                            break;
                        case 202://Gift Box bonus
                            giftBoxAddAmount += (float)traderSkill.Amount / 100f;
                            break;
                        case 203://Each tap bonus
                            coinTapAddAmount += (float)traderSkill.Amount / 100f;
                            break;
                        case 204://X-rank coin per second bonus
                            groupEarningAddAmount[userTrader.Trader.TraderRank] += (float)traderSkill.Amount / 100f;
                            break;
                        case 205://Stock trading accuracy bonus
                            if (accuracyAddAmount.ContainsKey(userTrader.UserTraderId))
                            {
                                accuracyAddAmount[userTrader.UserTraderId] += (float)traderSkill.Amount / 100f;
                            }
                            else
                            {
                                accuracyAddAmount.Add(userTrader.UserTraderId, (float)traderSkill.Amount / 100f);
                            }
                            break;
                        case 206://X-rank accuracy bonus
                            groupAccuracyAddAmount[userTrader.Trader.TraderRank] += (float)traderSkill.Amount / 100f;
                            break;
                        case 208://Artifact Launch passive experience gain
                            if (learningAddAmount.ContainsKey(userTrader.UserTraderId))
                            {
                                learningAddAmount[userTrader.UserTraderId] += (float)traderSkill.Amount / 100f;
                            }
                            else
                            {
                                learningAddAmount.Add(userTrader.UserTraderId, (float)traderSkill.Amount / 100f);
                            }
                            break;
                        case 209:
                            groupTradingLearningAddAmount[userTrader.Trader.TraderRank] += (float)traderSkill.Amount / 100f;
                            break;
                        case 210:
                            if (tradingLearningAddAmount.ContainsKey(userTrader.UserTraderId))
                            {
                                tradingLearningAddAmount[userTrader.UserTraderId] += (float)traderSkill.Amount / 100f;
                            }
                            else
                            {
                                tradingLearningAddAmount.Add(userTrader.UserTraderId, (float)traderSkill.Amount / 100f);
                            }
                            break;
                        case 219://Reduces Tap Event Cooldown
                            // The absolute value is taken, so the stored amount counts as a
                            // reduction whether it is written as positive or negative.
                            tapEventCooldownReduceAmount += Math.Abs((int)traderSkill.Amount);
                            break;
                        case 220:
                            // Stored as a whole-number count, not divided by 100.
                            tapEventDurationAddAmount += (int)traderSkill.Amount;
                            break;
                        case 221:
                            grpPoliceBribeChanceAmount += (float)traderSkill.Amount / 100f;
                            break;
                        case 223://Increase Trader Chance
                            traderChanceAddAmount += (float)traderSkill.Amount / 100f;
                            break;
                        case 224:
                            grpFrenzyChanceAddAmount += (float)traderSkill.Amount / 100f;
                            break;
                        case 225:
                            grpTraderJailTimeReduce += (float)traderSkill.Amount / 100f;
                            break;
                        case 227:
                            playerSkillTimeReduceAmount += (float)traderSkill.Amount / 100f;
                            break;
                        case 234:
                            grpMarginalBorrowAddAmount += (float)traderSkill.Amount / 100f;
                            break;
                        case 235:
                            grpMarginalTradeCooldownReduceAmount += (float)traderSkill.Amount / 100f;
                            break;
                        case 236:
                            gemTradingChanceIncrease += (float)traderSkill.Amount / 100f;
                            break;
                        case 241:
                            // Added at its raw value, not divided by 100.
                            // GetTraderUpgradeReduceBuff subtracts it directly from a multiplier
                            // of 1.
                            groupTraderUpgradeCoinReduce += userTrader.TraderSkill.Amount;
                            break;
                    }
                }
            }

            _giftBoxAddAmount = giftBoxAddAmount;
            _coinTapAddAmount = coinTapAddAmount;
            _earningAddAmount = earningAddAmount;
            _groupEarningAddAmount = groupEarningAddAmount;
            _accuracyAddAmount = accuracyAddAmount;
            _groupAccuracyAddAmount = groupAccuracyAddAmount;
            _learningAddAmount = learningAddAmount;
            _tradingLearningAddAmount = tradingLearningAddAmount;
            _groupTradingLearningAddAmount = groupTradingLearningAddAmount;
            _tapEventCooldownReduceAmount = tapEventCooldownReduceAmount;
            _tapEventDurationAddAmount = tapEventDurationAddAmount;
            _grpPoliceBribeChanceAmount = grpPoliceBribeChanceAmount;
            _traderChanceAddAmount = traderChanceAddAmount;
            _grpFrenzyChanceAddAmount = grpFrenzyChanceAddAmount;
            _grpTraderJailTimeReduce = grpTraderJailTimeReduce;
            _playerSkillTimeReduceAmount = playerSkillTimeReduceAmount;
            _grpMarginalBorrowAddAmount = grpMarginalBorrowAddAmount;
            _grpMarginalTradeCooldownReduceAmount = grpMarginalTradeCooldownReduceAmount;
            _gemTradingChanceIncrease = gemTradingChanceIncrease;
            _groupTraderUpgradeCoinReduce = groupTraderUpgradeCoinReduce;
        }

        /// <summary>
        /// A multiplier that starts at 1 and adds the major-trade player skill, the trader tap
        /// bonus, and the decoration and player-custom skills. For example, a trader bonus of 0.2
        /// plus a decoration bonus of 0.5 gives 1.7.
        /// </summary>
        public float CoinTapBuff
        {
            get
            {
                float coinTapBuff = 1;
                coinTapBuff += GetMajorTradeBuffAmount();
                coinTapBuff += _coinTapAddAmount;
                if (HasDecorationSkill(402))
                {
                    coinTapBuff += GetDecorationSkillAmount(402);
                }
                if (HasPlayerCustomSkill(308))
                {
                    coinTapBuff += GetPlayerCustomSkillAmount(308);
                }
                return coinTapBuff;
            }
        }

        /// <summary>
        /// Looks up the player skill whose id is the value held in KingArthurRewardTraderId. It
        /// uses the percentage form of that skill.
        /// </summary>
        private float GetMajorTradeBuffAmount()
        {
            return GetUserSkillBuffAmount(KingArthurRewardTraderId, false);
        }

        /// <summary>
        /// Returns 0 unless the skill exists, has a current upgrade and its ActionType is "Active".
        /// With secValue, only skills 109 and 110 return fixed values (1 and 0.05), and any other
        /// id returns 0. Without it, the upgrade Amount is read as a percentage, so 50 gives 0.5.
        /// </summary>
        private float GetUserSkillBuffAmount(int skillId, bool secValue = false)
        {
            float amount = 0;
            UserSkill userSkill = GetUserSkill(skillId);
            if (userSkill != null && userSkill.CurrentSkillUpgrade != null && userSkill.ActionType == "Active")
            {
                if (secValue)
                {
                    if (skillId == 109)
                    {
                        amount = 1f;
                    }
                    else if (skillId == 110)
                    {
                        amount = 0.05f;
                    }
                }
                else
                {
                    amount = userSkill.CurrentSkillUpgrade.Amount * 0.01f;
                }
            }
            return amount;

        }
        /// <summary>
        /// A multiplier of 1 plus the major-trade skill, so it is 1 when that skill is not active.
        /// </summary>
        public float KatchingMomentBuff
        {
            get
            {
                float katchingMomentBuff = 1;
                katchingMomentBuff += GetMajorTradeBuffAmount();
                return katchingMomentBuff;
            }
        }

        /// <summary>
        /// Working dictionaries filled by UpdateTraderSkillAmount. The per-trader ones are keyed by
        /// UserTraderId and the group ones by trader rank 1 to 5.
        /// </summary>
        private Dictionary<int, float> earningAddAmount = new Dictionary<int, float>();
        private Dictionary<int, float> groupEarningAddAmount = new Dictionary<int, float>();
        private Dictionary<int, float> accuracyAddAmount = new Dictionary<int, float>();
        private Dictionary<int, float> groupAccuracyAddAmount = new Dictionary<int, float>();
        private Dictionary<int, float> learningAddAmount = new Dictionary<int, float>();
        private Dictionary<int, float> tradingLearningAddAmount = new Dictionary<int, float>();
        private Dictionary<int, float> groupTradingLearningAddAmount = new Dictionary<int, float>();
        /// <summary>
        /// An additive bonus that starts at 0, not a multiplier. It adds skills 108 and 110, the
        /// trader's own earning bonus if it has one, the bonus for its rank, and player-custom
        /// skill 305.
        /// </summary>
        public float TraderEarnCoinBuff(UserTrader userTrader)
        {
            float buff = 0;
            buff += GetUserSkillBuffAmount(108);
            buff += GetUserSkillBuffAmount(110);
            buff += (_earningAddAmount.ContainsKey(userTrader.UserTraderId) ? _earningAddAmount[userTrader.UserTraderId] : 0);
            buff += _groupEarningAddAmount[userTrader.Trader.TraderRank];
            if (HasPlayerCustomSkill(305))
            {
                buff += GetPlayerCustomSkillAmount(305);
            }
            return buff;
        }

        /// <summary>
        /// Adds the trader's own accuracy bonus, its rank bonus, decoration skill 405 for that
        /// rank, the fixed 0.05 from skill 110 while that skill is active, and daily-bonus skill
        /// 503 while the GrpTraderAccuracyIncrease buff exists.
        /// </summary>
        public float TraderAccuracyBuff(UserTrader userTrader)
        {
            float buff = 0;
            buff += (_accuracyAddAmount.ContainsKey(userTrader.UserTraderId) ? _accuracyAddAmount[userTrader.UserTraderId] : 0);
            buff += _groupAccuracyAddAmount[userTrader.Trader.TraderRank];
            buff += GetDecorationSkillAmount(405, userTrader.Trader.TraderRank);
            buff += GetUserSkillBuffAmount(110, true);
            if (IsUserBuffExist("GrpTraderAccuracyIncrease"))
            {
                buff += GetDailyBonusSkillAmount(503);
            }
            return buff;
        }

        /// <summary>
        /// A multiplier that starts at 1. Active skill 109 adds a fixed 1, which doubles the base
        /// rate before the trader's own learning bonus is added.
        /// </summary>
        public float PassiveLearningBuff(UserTrader userTrader)
        {
            float buff = 1;
            buff += (_learningAddAmount.ContainsKey(userTrader.UserTraderId) ? _learningAddAmount[userTrader.UserTraderId] : 0);
            buff += GetUserSkillBuffAmount(109, true);
            return buff;
        }

        /// <summary>
        /// Like PassiveLearningBuff, but it also adds the group bonus for the trader's rank.
        /// </summary>
        public float TradingLearningBuff(UserTrader userTrader, TraderInvestment traderInvestment)
        {
            float buff = 1;
            buff += (_tradingLearningAddAmount.ContainsKey(userTrader.UserTraderId) ? _tradingLearningAddAmount[userTrader.UserTraderId] : 0);
            buff += _groupTradingLearningAddAmount[userTrader.Trader.TraderRank];
            buff += GetUserSkillBuffAmount(109, true);
            return buff;
        }

        /// <summary>
        /// A cost multiplier: 1 minus the trader's own skill 240 amount and the summed skill-241
        /// total, with both used at their raw values, and never below 0. For example, 0.1 and 0.2
        /// give 0.7, and a total over 1 gives 0.
        /// </summary>
        public float GetTraderUpgradeReduceBuff(UserTrader ut)
        {
            float reduceBuff = 1;
            if (ut.TraderSkill != null && ut.TraderSkill.SkillId == 240)
            {
                reduceBuff -= ut.TraderSkill.Amount;
            }
            reduceBuff -= _groupTraderUpgradeCoinReduce;
            if (reduceBuff < 0)
            {
                reduceBuff = 0;
            }
            return reduceBuff;
        }

        /// <summary>
        /// Returns the summed trader gift-box bonus itself when it is positive, and 1 when no
        /// active trader has that skill.
        /// </summary>
        public float GiftBoxBuff
        {
            get
            {
                if (_giftBoxAddAmount > 0)
                {
                    return _giftBoxAddAmount;
                }
                return 1;
            }
        }

        /// <summary>
        /// Adds the trader cooldown reduction to the absolute value of decoration skill 406 and
        /// truncates the result. For example, 3 + 2.7 becomes 5.
        /// </summary>
        public int TapEventCooldownReduceAmount
        {
            get
            {
                float decorationAmount = System.Math.Abs(GetDecorationSkillAmount(406));
                float amount = _tapEventCooldownReduceAmount + decorationAmount;
                return (int)amount;
            }
        }

        /// <summary>
        /// The remaining getters return totals from the last UpdateTraderSkillAmount call, and are
        /// 0 until it has run.
        /// </summary>
        public int TapEventDurationAddAmount
        {
            get
            {
                return _tapEventDurationAddAmount;
            }
        }

        public float GrpPoliceBribeChanceAmount
        {
            get
            {
                return _grpPoliceBribeChanceAmount;
            }
        }

        public float TraderChanceAddAmount
        {
            get
            {
                return _traderChanceAddAmount;
            }
        }

        public float GrpFrenzyChanceAddAmount
        {
            get
            {
                return _grpFrenzyChanceAddAmount;
            }
        }

        public float GrpTraderJailTimeReduce
        {
            get
            {
                return _grpTraderJailTimeReduce;
            }
        }

        public float PlayerSkillTimeReduceAmount
        {
            get
            {
                return _playerSkillTimeReduceAmount;
            }
        }

        #endregion

        #region UserBuff

        /// <summary>
        /// Taken by the Mail and StoreProduct overloads of AddUserBuff while they claim a free
        /// slot.
        /// </summary>
        private object _buffLock = new object();
        /// <summary>
        /// The fixed number of buff slots. InitAddAllUserBuff tops the saved list up to this size.
        /// </summary>
        private int BUFF_COUNT = 10;

        /// <summary>
        /// Loaded from the DAO on first access. Each entry is a slot, and BuffType "None" marks it
        /// as free.
        /// </summary>
        [Preload]
        public List<UserBuff> UserBuffList
        {
            get
            {
                if (_UserBuffList == null)
                {
                    _UserBuffList = UserBuffDao.GetAll().ToList();
                }
                return _UserBuffList;
            }
        }

        /// <summary>
        /// Creates and saves "None" slots until there are BUFF_COUNT of them. When the list already
        /// holds BUFF_COUNT or more, the count is zero or negative and nothing is added.
        /// </summary>
        public void InitAddAllUserBuff()
        {
            int addUserBuffCount = BUFF_COUNT - UserBuffList.Count();
            for (int i = 1; i <= addUserBuffCount; i++)
            {
                UserBuff userBuff = new UserBuff()
                {
                    BuffType = "None"
                };
                UserBuffDao.Create(userBuff);
                UserBuffList.Add(userBuff);
            }
        }

        /// <summary>
        /// When a buff of this type exists on the current map, or is global (WorldMapId 0), its
        /// duration is extended and its Amount is left as it is. Otherwise a free slot is filled. A
        /// buff of the same type on another map is not renewed, so the type can take a second slot.
        /// </summary>
        public void AddUserBuff(string buffType, float amount, int duration)
        {
            UserBuff userBuff = UserBuffList.FirstOrDefault(x => x.BuffType == buffType);
            if (userBuff != null)//might renew buff
            {
                if (userBuff.WorldMapId == GetCurrentWorldMapId() || userBuff.WorldMapId == 0)
                {
                    userBuff.RemainTime += duration;
                    UserBuffDao.Save(userBuff);
                    UpdateCurrentEarnCoin();
                    return;
                }
            }

            //get available slot to add new buff
            userBuff = UserBuffList.FirstOrDefault(x => x.BuffType == "None");
            // When there is no free slot the buff is silently dropped and the earn rate is not
            // updated.
            if (userBuff != null)
            {
                userBuff.RemainTime = duration;
                userBuff.Amount = amount;
                userBuff.BuffType = buffType;
                // CoinHold and Overpowered apply on every map; other types are bound to the
                // current world map.
                if (buffType == "CoinHold" || buffType == "Overpowered")
                {
                    userBuff.WorldMapId = 0;
                }
                else
                {
                    userBuff.WorldMapId = GetCurrentWorldMapId();
                }
                UserBuffDao.Save(userBuff);
                UpdateCurrentEarnCoin();
            }
        }
        /// <summary>
        /// Fills the first free slot from a mail. Only MajorTrade and AutomatedTrading set a type.
        /// For any other mail type the slot is saved with its new time and amount but keeps
        /// BuffType "None", so later calls still see it as free.
        /// </summary>
        public void AddUserBuff(Mail mail)
        {
            lock (_buffLock)
            {
                UserBuff userBuff = UserBuffList.FirstOrDefault(x => x.BuffType == "None");
                if (userBuff != null)
                {
                    userBuff.RemainTime = mail.Duration;
                    userBuff.Amount = mail.Amount;
                    switch (mail.MailType)
                    {
                        case "MajorTrade":
                            userBuff.BuffType = "MajorTrade";
                            break;
                        case "AutomatedTrading":
                            userBuff.BuffType = "AutomatedTrading";
                            break;
                    }
                    userBuff.WorldMapId = GetCurrentWorldMapId();
                    UserBuffDao.Save(userBuff);
                    UpdateCurrentEarnCoin();
                }
            }
        }

        /// <summary>
        /// Store buffs are always global (WorldMapId 0). As with mail, a product type other than
        /// CoinHold or Overpowered leaves the slot typed "None".
        /// </summary>
        public void AddUserBuff(StoreProduct storeProduct)
        {
            lock (_buffLock)
            {
                UserBuff userBuff = UserBuffList.FirstOrDefault(x => x.BuffType == "None");
                if (userBuff != null)
                {
                    userBuff.RemainTime = storeProduct.Duration;
                    userBuff.Amount = storeProduct.Amount;
                    switch (storeProduct.ProductType)
                    {
                        case "CoinHold":
                            userBuff.BuffType = "CoinHold";
                            break;
                        case "Overpowered":
                            userBuff.BuffType = "Overpowered";
                            break;
                    }
                    userBuff.WorldMapId = 0;
                    UserBuffDao.Save(userBuff);
                    UpdateCurrentEarnCoin();
                }
            }
        }

        #endregion

        private object _dbLock = new object();
        private object _statsLock = new object();
        private object _currencyLock = new object();
        private object _playerLock = new object();

        #region Easter Egg
        /// <summary>
        /// Holds one name, compared in lowercase.
        /// </summary>
        private readonly string[] EasterEggNameList = new string[] { "king arthur" };
        #endregion

        #region Tutorial
        private object _tutorialLock = new object();
        #endregion

        #region GameProgress
        private object gameProgressLock = new object();
        #endregion

        #region TraderSleep
        private object _traderSleepLock = new object();
        #endregion

        /// <summary>
        /// These start at -1, and the minimum interest price at int.MaxValue.
        /// </summary>
        private long _indexChartMax = -1;
        private long _indexChartMin = -1;
        private object _playerInvestmentLock = new object();
        private object _traderInvestmentLock = new object();
        private int _maxLendPopularity = -1;
        private int _startRandomLenderIndex = -1;
        private int _minInterestPrice = int.MaxValue;
        private int _maxInterestPrice = -1;
        private object _mailLock = new object();
        /// <summary>
        /// A public queue, so other code can add or take news records directly.
        /// </summary>
        public Queue<UserNewsRecord> NewsRecordQueue = new Queue<UserNewsRecord>();

        private object _npcLock = new object();

        private object _playerSkillLock = new object();
        private int _minTapSequence = -1;
        private int _maxTapSequence = -1;
        private int _startRandomIndex = -1;

        /// <summary>
        /// The language starts as zhtw until it is changed.
        /// </summary>
        private Business.Translation.Language _currentLang = Business.Translation.Language.zhtw;

    }
}
