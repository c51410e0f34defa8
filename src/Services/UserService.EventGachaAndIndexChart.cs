/*
 * Runs two game features on this user service: event gacha draws, and a simulated price chart with
 * per-company trade offers. For gacha, MakeEventGachaList filters an event's entries once into
 * CanGachaList with a total weight. GetEventGacha draws from that list, switching to a weighted
 * draw among unowned items once a PlayerPrefs duplicate counter for the event reaches zero.
 * EventDoGacha spends a token, grants the item and updates that counter. For the chart, pattern
 * rows are loaded lazily and cached; GenerateNextIndexPoint walks a clamped price through random
 * patterns, UpdateUserIndexChart seeds or shifts a 20-point window, and
 * UpdateUserIndexRecommendations advances each company's Idle, Bought, CanClaim and Cooldown
 * states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using UnityEngine;
using IXNETEC.Models;
using IXNETEC.Business;

namespace IXNETEC.Services
{
    public partial class UserService
    {
        #region EventGacha

        /// <summary>
        /// Counts duplicate draws per event. The first call for an event seeds the key with a
        /// random integer from EventGachaUniqueMin up to, but not including, EventGachaUniqueMax,
        /// then decrements it at once. For example, a seed of 3 becomes 2 after this duplicate and
        /// 0 after two more, at which point IsMeetDupLimit turns true. Once the value is at zero it
        /// is left there.
        /// </summary>
        private void AddDupEventGacha(int eventId)
        {
            string key = GetDupEventGachaKey(eventId);
            if (!PlayerPrefs.HasKey(key))
            {
                PlayerPrefs.SetInt(key, UnityEngine.Random.Range(GeneralConfig.EventGachaUniqueMin, GeneralConfig.EventGachaUniqueMax));
            }
            int count = PlayerPrefs.GetInt(key);
            if (count > 0)
            {
                count--;
                PlayerPrefs.SetInt(key, count);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Deleting the key means the next duplicate reseeds a fresh random count, so the
        /// unowned-only draw is used again only after a new run of duplicates.
        /// </summary>
        private void ResetDupEventGacha(int eventId)
        {
            string key = GetDupEventGachaKey(eventId);
            if (PlayerPrefs.HasKey(key))
            {
                PlayerPrefs.DeleteKey(key);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// An event with no stored key, such as one with no duplicates since the last reset, is
        /// never at the limit. Only a stored value of zero or less counts.
        /// </summary>
        private bool IsMeetDupLimit(int eventId)
        {
            string key = GetDupEventGachaKey(eventId);
            if (!PlayerPrefs.HasKey(key))
            {
                return false;
            }
            int count = PlayerPrefs.GetInt(key);
            return count <= 0;
        }

        /// <summary>
        /// The list is rebuilt only while InitedRandomList is false, so ownership changes after the
        /// first build do not alter it; ownership is filtered later, in GetEventGacha. Entries with
        /// ItemRareType "Bonus" are left out of both the list and the total.
        /// </summary>
        public void MakeEventGachaList(EventData currentEventData)
        {
            if (!currentEventData.InitedRandomList)
            {
                float totalChance = 0;
                List<EventGacha> newCanGachaList = new List<EventGacha>();
                
                for (int i = 0; i < currentEventData.EventGachaList.Count; ++i)
                {
                    EventGacha egc = currentEventData.EventGachaList[i];
                    
                    //if we got a bonus, ignore it for now.
                    if (egc.ItemRareType == "Bonus")
                    {
                        continue;
                    }

                    // Only PlayerCustom entries are checked, against the player's gender. Every
                    // other item type is kept whether or not it is owned.
                    if (egc.ItemType == "PlayerCustom")
                    {
                        UserPlayerCustom userCustom = GetUserPlayerCustom(egc.ItemId);
                        if (UserPlayer.IsMale())
                        {
                            if (!userCustom.PlayerCustom.ForMale())
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if (!userCustom.PlayerCustom.ForFemale())
                            {
                                continue;
                            }
                        }
                    }

                    // The total is the sum of the kept weights. For example, kept weights of 10,
                    // 30 and 60 give 100, which GetRandomEventGacha presumably rolls against.
                    totalChance += egc.Chance;
                    newCanGachaList.Add(egc);
                }
                
                currentEventData.AssignCanGachaListAndTotalChance(newCanGachaList, totalChance);
            }
        }
        
        /// <summary>
        /// Ensures the filtered list exists, then chooses between two draws. While the duplicate
        /// counter is above zero, or absent, it uses the event's own random draw. At the limit, it
        /// builds a narrower pool of items the user does not yet own and draws from that by weight.
        /// </summary>
        private EventGacha GetEventGacha(EventData currentEventData)
        {
            MakeEventGachaList(currentEventData);

            if (IsMeetDupLimit(currentEventData.EventId))
            {
                List<EventGacha> tradingPostTraderGachaList = new List<EventGacha>();
                float tradingPostChance = 0;

                for (int i = 0; i < currentEventData.CanGachaList.Count; ++i)
                {
                    EventGacha egc = currentEventData.CanGachaList[i];
                    
                    //don't add bonus items to this list
                    if (egc.ItemRareType == "Bonus")
                    {
                        continue;
                    }

                    // Decorations, traders and player customs are dropped when the user record is
                    // missing or already owned. Entries of any other item type enter the pool
                    // without an ownership check.
                    if (egc.ItemType == "Decoration")
                    {
                        UserDecoration userDecoration = GetUserDecoration(egc.ItemId);
                        if ((null == userDecoration) || userDecoration.Owned)
                        {
                            continue;
                        }
                    }
                    else if (egc.ItemType == "Trader")
                    {
                        UserTrader userTrader = GetUserTraderByTraderId(egc.ItemId);
                        if ((null == userTrader) || (userTrader.IsOwned))
                        {
                            continue;
                        }
                    }
                    else if (egc.ItemType == "PlayerCustom")
                    {
                        UserPlayerCustom userCustom = GetUserPlayerCustom(egc.ItemId);
                        if ((null == userCustom) || (userCustom.IsOwned()))
                        {
                            continue;
                        }

                        if (UserPlayer.IsMale())
                        {
                            if (!userCustom.PlayerCustom.ForMale())
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if (!userCustom.PlayerCustom.ForFemale())
                            {
                                continue;
                            }
                        }
                    }

                    tradingPostChance += egc.Chance;
                    tradingPostTraderGachaList.Add(egc);
                }

                // When every candidate is owned, the draw falls back to the normal random pick, so
                // a duplicate can still come out at the limit.
                if (tradingPostTraderGachaList.Count == 0)
                {
                    return currentEventData.GetRandomEventGacha();
                }

                // calculate which item will be the dup replacement
                float dupChance = UnityEngine.Random.Range(0f, tradingPostChance);

                // Weighted pick: the roll lies between 0 and the pool total, and each weight is
                // subtracted until the roll fits. For example, with weights 20 and 50 and a roll
                // of 35, 35 is above 20 and leaves 15; 15 is at most 50, so the second item wins.
                for (int i = 0; i < tradingPostTraderGachaList.Count; ++i)
                {
                    if (dupChance <= tradingPostTraderGachaList[i].Chance)
                    {
                        return tradingPostTraderGachaList[i];
                    }
                    dupChance -= tradingPostTraderGachaList[i].Chance;
                }
                // A uniform pick over the pool, used when the weighted loop matches no entry.
                return tradingPostTraderGachaList[UnityEngine.Random.Range(0, tradingPostTraderGachaList.Count)];
            }
            return currentEventData.GetRandomEventGacha();
        }

        /// <summary>
        /// The token is spent before the draw, so it is charged even when the result is a
        /// duplicate. isAlreadyOwned comes from the Gain method for the item's type. Any other type
        /// leaves it false, which resets the duplicate counter just as a new item does. A duplicate
        /// moves the event one step closer to the unowned-only draw.
        /// </summary>
        public EventGacha EventDoGacha(EventData currentEventData, out bool isAlreadyOwned)
        {
            // cost the token
            SpendToken(GeneralConfig.EventStartGachaRequirement);
            
            EventGacha eventGacha = GetEventGacha(currentEventData);
            isAlreadyOwned = false;
            if (eventGacha.ItemType == "Trader")
            {
                isAlreadyOwned = GainTraderById(eventGacha.ItemId);
            }
            else if (eventGacha.ItemType == "Decoration")
            {
                isAlreadyOwned = GainDecorationById(eventGacha.ItemId);
            }
            else if (eventGacha.ItemType == "PlayerCustom")
            {
                isAlreadyOwned = GainPlayerCustomById(eventGacha.ItemId);
            }

            if (isAlreadyOwned)
            {
                AddDupEventGacha(currentEventData.EventId);
            }
            else
            {
                ResetDupEventGacha(currentEventData.EventId);
            }

            return eventGacha;
        }

        /// <summary>
        /// Returns true only when every entry in CanGachaList is owned; an empty list also gives
        /// true. Bonus entries and opposite-gender customs are not in that list, so they never
        /// block the bonus. Entries of an unhandled item type count as unowned in IsOwnedGachaItem,
        /// so any such entry makes this false.
        /// </summary>
        public bool CanGetBonusItem(EventData currentEventData)
        {
            MakeEventGachaList(currentEventData);

            bool canGetBonus = true;

            for (int i = 0; i < currentEventData.CanGachaList.Count; ++i)
            {
                EventGacha egc = currentEventData.CanGachaList[i];

                if (!IsOwnedGachaItem(egc))
                {
                    canGetBonus = false;
                    break;
                }
            }

            return canGetBonus;
        }

        /// <summary>
        /// Grants BonusItem by its type. The owned flag returned by each Gain call is ignored, and
        /// the duplicate counter is not touched. This method does not check CanGetBonusItem itself.
        /// </summary>
        public void GetBonusItem(EventData currentEventData)
        {
            EventGacha egc = currentEventData.BonusItem;
            
            if (egc.ItemType == "Trader")
            {
                GainTraderById(egc.ItemId);
            }
            else if (egc.ItemType == "Decoration")
            {
                GainDecorationById(egc.ItemId);
            }
            else if (egc.ItemType == "PlayerCustom")
            {
                GainPlayerCustomById(egc.ItemId);
            }
        }

        /// <summary>
        /// A missing user record, or an item type other than the three handled here, reports the
        /// item as not owned.
        /// </summary>
        public bool IsOwnedGachaItem(EventGacha egc)
        {
            if (egc.ItemType == "Trader")
            {
                UserTrader trader = GetUserTraderByTraderId(egc.ItemId);
                if ((null != trader) && trader.IsOwned)
                {
                    return true;
                }
            }
            else if (egc.ItemType == "Decoration")
            {
                UserDecoration deco = GetUserDecoration(egc.ItemId);
                if ((null != deco) && deco.Owned)
                {
                    return true;
                }
            }
            else if (egc.ItemType == "PlayerCustom")
            {
                UserPlayerCustom playerCustom = GetUserPlayerCustom(egc.ItemId);
                if ((null != playerCustom) && playerCustom.IsOwned())
                {
                    return true;
                }
            }
            return false;
        }



        /// <summary>
        /// Counts over the full EventGachaList, which includes bonus entries and customs for both
        /// genders, unlike CanGachaList. The result is recomputed on each call. It returns -1 for
        /// an unknown event id or a null list.
        /// </summary>
        public int GetOwnedEventGachaCount(int eventId)
        {
            if (EventDataDictionary.ContainsKey(eventId))
            {
                var egcs = EventDataDictionary[eventId].EventGachaList;
                if (null != egcs)
                {
                    return (from x in egcs where IsOwnedGachaItem(x) == true select x).Count();
                }
            }

            return -1;
        }

        /// <summary>
        /// The count is stored per event, and later calls for the same event reuse it without
        /// recounting. A -1 result, for an unknown event or a null list, is not stored, so those
        /// cases are re-checked each call.
        /// </summary>
        public int GetEventGachaCountByEventId(int eventId)
        {
            if (null == _eventGachaItemCount)
            {
                _eventGachaItemCount = new Dictionary<int, int>();
            }

            if (!_eventGachaItemCount.ContainsKey(eventId))
            {
                if (EventDataDictionary.ContainsKey(eventId))
                {
                    int count = 0;
                    var egcs = EventDataDictionary[eventId].EventGachaList;                
                    if (null == egcs)
                    {
                        return -1;
                    }

                    // PlayerCustom entries count only when the custom exists and its Gender equals
                    // PlayerGender; every other type, bonus entries included, counts once. For
                    // example, 3 traders plus 4 customs, 2 of which match the gender, give 5.
                    foreach (EventGacha oneEgc in egcs)
                    {
                        switch (oneEgc.ItemType)
                        {
                            case "PlayerCustom":
                                var playerCustom = GetPlayerCustom(oneEgc.ItemId);
                                if (null != playerCustom && playerCustom.Gender == PlayerGender)
                                {
                                    count++;
                                }
                                break;
                            default:
                                count++;
                                break;
                        }
                    }
                    _eventGachaItemCount[eventId] = count;
                }
                else
                {
                    return -1;
                }
            }

            return _eventGachaItemCount[eventId];
        }
        #endregion

        #region SpookyIndex

        //cache values to speed up checks.
        public long IndexChartMax
        {
            get
            {
                // -1 marks "not computed yet". Both getters fill the max and the min together from
                // every pattern row, so the first access to either one sets up both.
                if (_indexChartMax == -1)
                {
                    var all = IndexChartPatternDao.GetAll();
                    _indexChartMax = all.Max(x => x.IndexPrice);
                    _indexChartMin = all.Min(x => x.IndexPrice);
                }
                return _indexChartMax;
            }
        }
        
        public long IndexChartMin
        {
            get
            {
                if (_indexChartMin == -1)
                {
                    var all = IndexChartPatternDao.GetAll();
                    _indexChartMax = all.Max(x => x.IndexPrice);
                    _indexChartMin = all.Min(x => x.IndexPrice);
                }
                return _indexChartMin;
            }
        }

        protected Dictionary<int, List<IndexChartPattern>> IndexChartPatternDict
        {
            get
            {
                // Groups every pattern row by PatternId. Each list is later searched by
                // IndexPrice, so a pattern is expected to hold one row per reachable price.
                if (null == _indexChartPatternDict)
                {
                    _indexChartPatternDict = new Dictionary<int, List<IndexChartPattern>>();
                    var all = IndexChartPatternDao.GetAll();
                    _indexChartPatternDict = all.GroupBy(x => x.PatternId).ToDictionary(x => x.Key, x => x.ToList());
                }
                return _indexChartPatternDict;
            }
        }

        public Dictionary<int, string> IndexChartPatternToTypeDict
        {
            get
            {
                // Each pattern's type is taken from its first row only, so the rows of one pattern
                // are treated as sharing a PatternType.
                if (null == _indexChartPatternToTypeDict)
                {
                    _indexChartPatternToTypeDict = new Dictionary<int, string>();
                    foreach (int key in IndexChartPatternDict.Keys)
                    {
                        _indexChartPatternToTypeDict.Add(key, IndexChartPatternDict[key].First().PatternType);
                    }
                }
                return _indexChartPatternToTypeDict;
            }
        }

        /// <summary>
        /// Finds the row in the current pattern whose IndexPrice equals currentValue. First throws
        /// when none matches, so every value this produces must exist as a row in every pattern.
        /// When the pattern's remaining count is used up, it switches pattern and reloads the row
        /// for the same price. It then either holds the price or moves it up or down by a whole
        /// number of ChangePriceUnit steps, clamped to the chart range.
        /// </summary>
        public long GenerateNextIndexPoint(long currentValue, UserIndexChart userIndexChart)
        {
            IndexChartPattern indexChartPattern = IndexChartPatternDict[userIndexChart.CurrentPattern].Where(x => x.IndexPrice == currentValue).First();
            if (userIndexChart.RemainPatternCount <= 0)
            {
                bool isStableTrend = (indexChartPattern.PatternType == "Stable");
                // Candidates are all other pattern ids, narrowed to non-Stable ones when the
                // current row is Stable, so two Stable patterns never follow each other. Ordering
                // by a random value and taking the first is a shuffle pick; First throws if no
                // candidate remains.
                userIndexChart.CurrentPattern = IndexChartPatternDict.Keys
                    .Where(x => x != userIndexChart.CurrentPattern)
                    .Where(x => !isStableTrend || IndexChartPatternToTypeDict[x] != "Stable")
                    .OrderBy(x => UnityEngine.Random.value)
                    .First();
                indexChartPattern = IndexChartPatternDict[userIndexChart.CurrentPattern].Where(x => x.IndexPrice == currentValue).First();
                userIndexChart.RemainPatternCount = indexChartPattern.PatternCount;
            }

            // A flat roll returns the same price, clamped, and still uses up one step of the
            // pattern.
            float roll = UnityEngine.Random.Range(0f, 1f);
            if (roll <= indexChartPattern.PriceFlatChance)
            {
                userIndexChart.RemainPatternCount--;
                return ClampIndexValue(currentValue);
            }

            bool isRising = UnityEngine.Random.Range(0f, 1f) <= indexChartPattern.PriceRiseChance;
            // The integer Random.Range excludes its upper bound, so the +1 lets MaxUnitChange
            // itself be chosen. For example, a unit of 100 and a max of 3 give a change of 100,
            // 200 or 300; rising from 5000 gives 5100 to 5300 before clamping.
            long changedAmount = indexChartPattern.ChangePriceUnit * UnityEngine.Random.Range(1, indexChartPattern.MaxUnitChange + 1);
            userIndexChart.RemainPatternCount--;
            return ClampIndexValue(currentValue + (isRising ? changedAmount : -changedAmount));
        }

        private long ClampIndexValue(long currentValue)
        {
            // Keeps every generated point between the highest and lowest IndexPrice found in any
            // pattern row.
            if (currentValue > IndexChartMax)
            {
                return IndexChartMax;
            }
            if (currentValue < IndexChartMin)
            {
                return IndexChartMin;
            }
            return currentValue;
        }

        public Dictionary<int, UserIndexChart> UserIndexChartDict
        {
            get
            {
                if (null == _UserIndexChartDict)
                {
                    // Charts are loaded once and keyed by WorldMapId. ToDictionary throws if two
                    // stored charts share a WorldMapId.
                    _UserIndexChartDict = UserIndexChartDao.GetAll().ToDictionary(x => x.WorldMapId, x => x);
                }
                return _UserIndexChartDict;
            }
        }

        public UserIndexChart GetUserIndexChart(int worldMapId = 0)
        {
            // 0 means the current world map.
            if (worldMapId == 0)
            {
                worldMapId = GetCurrentWorldMapId();
            }

            // A missing chart is seeded without saving, persisted with Create, cached, and only
            // then used to update offers once. Those offers are generated from the new chart's
            // ChartIndexCurrent.
            if (!UserIndexChartDict.ContainsKey(worldMapId))
            {
                UserIndexChart userIndexChart = new UserIndexChart();
                userIndexChart.WorldMapId = (worldMapId == 0) ? GetCurrentWorldMapId() : worldMapId;
                UpdateUserIndexChart(userIndexChart, 0, false);
                UserIndexChartDao.Create(userIndexChart);
                UserIndexChartDict.Add(worldMapId, userIndexChart);

                UpdateUserIndexRecommendations(1, userIndexChart);
            }

            return UserIndexChartDict[worldMapId];
        }

        /// <summary>
        /// Picks one of three paths. An unseeded chart, with CurrentPattern 0, is generated from
        /// scratch. During the tutorial window, the owned lot's direction is forced. Otherwise the
        /// window shifts by refreshCount. Every path then resets RemainRefreshTime. saveNow false
        /// lets GetUserIndexChart persist a new chart with Create instead of Save.
        /// </summary>
        public void UpdateUserIndexChart(UserIndexChart userIndexChart, int refreshCount = 1, bool saveNow = true)
        {
            if (userIndexChart.CurrentPattern == 0)
            {
                // Each attempt restarts from the first pattern row's price and regenerates all 20
                // points. Attempts repeat until ChartIndexCurrent lies at least 5000 inside the
                // range. For example, with a min of 0 and a max of 100000, only values from 5000
                // to 95000 are accepted.
                do
                {
                    IndexChartPattern indexChartPattern = IndexChartPatternDao.GetAll().First();
                    userIndexChart.CurrentPattern = indexChartPattern.PatternId;
                    for (int i = 0; i < 20; ++i)
                    {
                        if (i == 0)
                        {
                            userIndexChart.SetIndexPointValue(i, indexChartPattern.IndexPrice);
                        }
                        else
                        {
                            userIndexChart.SetIndexPointValue(i, GenerateNextIndexPoint(userIndexChart.GetIndexPointValue(i - 1), userIndexChart));
                        }
                    }
                } while ((userIndexChart.ChartIndexCurrent > (IndexChartMax - 5000)) || (userIndexChart.ChartIndexCurrent < (IndexChartMin + 5000)));
                //Make sure chart starts between 5k below max or 5k above min
            }
            else if (IsTutorialFinished("SpookyIndexBuyHighLowButton") && !IsTutorialFinished("SpookyIndexResultReadyButton"))
            {
                //during tutorial we're forcing a correction to make player win
                UserIndexCompany tutorialFakeFence = UserIndexCompanyList.Where(x => x.OwnedLots > 0).FirstOrDefault();
                // Uses the first company with owned lots. Each step moves the price only in the
                // lot's direction ("High" rises) and writes slots from NEWS_RECORD_COUNT onward.
                // Steps stop at whichever comes first: the lot's remaining refreshes,
                // refreshCount, or the end of the 20-slot window.
                if (tutorialFakeFence != null)
                { 
                    
                    long lastChartValue = userIndexChart.ChartIndexCurrent;
                    for (int i = 1; i <= tutorialFakeFence.RemainRefreshCount && i <= refreshCount && i + NEWS_RECORD_COUNT - 1 < 20; i++)
                    {
                        var current = IndexChartPatternDict[userIndexChart.CurrentPattern].Where(x => x.IndexPrice == lastChartValue).First();
                        bool isRising = tutorialFakeFence.OwnedLotType == "High";
                        long changedAmount = current.ChangePriceUnit * UnityEngine.Random.Range(1, current.MaxUnitChange + 1);
                        long valueWithoutCorrection = ClampIndexValue(lastChartValue + (isRising ? changedAmount : -changedAmount));
                        // On the lot's last refresh the value is forced past the target. Rising is
                        // raised to at least TargetIndexPrice; falling is set one ChangePriceUnit
                        // below it. For example, a target of 8000 with a unit of 100 yields 7900
                        // when falling. Earlier steps are stored as the company's recorded prices
                        // instead.
                        if ((tutorialFakeFence.RemainRefreshCount - i) == 0)
                        {
                            if (isRising && valueWithoutCorrection < tutorialFakeFence.CurrentIndexRecommendation.TargetIndexPrice)
                            {
                                valueWithoutCorrection = tutorialFakeFence.CurrentIndexRecommendation.TargetIndexPrice;
                            }
                            else if (!isRising && valueWithoutCorrection >= tutorialFakeFence.CurrentIndexRecommendation.TargetIndexPrice)
                            {
                                valueWithoutCorrection = tutorialFakeFence.CurrentIndexRecommendation.TargetIndexPrice - current.ChangePriceUnit;
                            }
                        }
                        else
                        {
                            tutorialFakeFence.SetRecordedIndexPrice(i - 1, valueWithoutCorrection);
                        }
                        userIndexChart.SetIndexPointValue(NEWS_RECORD_COUNT - 1 + i, valueWithoutCorrection);
                        lastChartValue = valueWithoutCorrection;
                    }

                    // After the forced writes, the window shifts exactly as in the normal path
                    // below.
                    lastChartValue = userIndexChart.NextChartIndex10;
                    for (int i = 0; i < 20; i++)
                    {
                        int nextIndex = i + refreshCount;
                        if (nextIndex < 20)
                        {
                            //get from previously generated list.
                            userIndexChart.SetIndexPointValue(i, userIndexChart.GetIndexPointValue(nextIndex));
                        }
                        else
                        {
                            userIndexChart.SetIndexPointValue(i, GenerateNextIndexPoint(lastChartValue, userIndexChart));
                            lastChartValue = userIndexChart.GetIndexPointValue(i);
                        }
                    }

                    // When this refresh uses up the lot's remaining refreshes, the tutorial moves
                    // on to the result dialog.
                    if (tutorialFakeFence.RemainRefreshCount - refreshCount <= 0)
                    {
                        CheckStartTutorial("SpookyIndexResultReadyDialog");
                        //completes to result dialog in tutorial
                    }
                }
                else
                {
                    //we don't need tutorial if no longer have spooky index lots active!
                    CheckFinishTutorial("SpookyIndexResultReadyButton");
                    // With no owned lots, these tutorial steps are marked done and the chart is
                    // not shifted on this call.
                    CheckFinishTutorial("SpookyIndexResultDialog");
                }
            }
            else
            {
                
                // The seed for new points is read before the shift. Each slot takes the value
                // refreshCount places ahead, and freed tail slots are generated in order, each
                // from the one before. For example, refreshCount 1 copies slots 1 to 19 down and
                // generates only slot 19. A refreshCount of 0 leaves the points unchanged, and 20
                // or more regenerates them all.
                long lastChartValue = userIndexChart.NextChartIndex10;
                for (int i = 0; i < 20; i++)
                {
                    int nextIndex = i + refreshCount;
                    if (nextIndex < 20)
                    {
                        //get from previously generated list.
                        userIndexChart.SetIndexPointValue(i, userIndexChart.GetIndexPointValue(nextIndex));
                    }
                    else
                    {
                        userIndexChart.SetIndexPointValue(i, GenerateNextIndexPoint(lastChartValue, userIndexChart));
                        lastChartValue = userIndexChart.GetIndexPointValue(i);
                    }
                }
            }

            int refreshTime = GeneralConfig.IndexChartRefreshInterval;
            userIndexChart.RemainRefreshTime = refreshTime;
            if (saveNow)
            {
                UserIndexChartDao.Save(userIndexChart);
            }
        }

        /// <summary>
        /// Logs the first NEWS_RECORD_COUNT values of both point arrays as one error-level entry,
        /// with the chart's CheckUniqueId.
        /// </summary>
        public void PrintUserIndexChart(UserIndexChart userIndexChart)
        {
            string printLog = "\nCurrent: ";
            for (int i = 0; i < NEWS_RECORD_COUNT; ++i)
            {
                printLog += userIndexChart.ChartIndexPoints[i] + " ";
            }
            printLog += "\nNext: ";
            for (int i = 0; i < NEWS_RECORD_COUNT; ++i)
            {
                printLog += userIndexChart.NextChartIndexPoints[i] + " ";
            }
            Debug.LogError("Updated UserIndexChart ID: " + userIndexChart.CheckUniqueId + printLog);
        }

        [IXNETEC.Models.Preload]
        public List<IndexCompany> IndexCompanyList
        {
            get
            {
                if (null == _indexCompanyList)
                {
                    // Company definitions are loaded once; GetIndexCompany and the per-company
                    // loops all read this list.
                    _indexCompanyList = IndexCompanyDao.GetAll().ToList();
                }
                return _indexCompanyList;
            }
        }

        [Models.Preload]
        public Dictionary<int, IndexRecommendationConfig> IndexRecommendationConfigDict
        {
            get
            {
                if (null == _indexRecommendationConfigDict)
                {
                    _indexRecommendationConfigDict = IndexRecommendationConfigDao.GetAll().ToDictionary(x => x.IndexRecommendationConfigId, x => x);
                }
                return _indexRecommendationConfigDict;
            }
        }

        [Models.Preload]
        public Dictionary<string, List<IndexRecommendationConfig>> IndexPriceToRecommendationDict
        {
            get
            {
                if (null == _indexPriceToRecommendationDict)
                {
                    // Keys are "companyId_price". For example, company 3 at a trading price of
                    // 12000 gives "3_12000". Each key lists every config for that pair.
                    _indexPriceToRecommendationDict = IndexRecommendationConfigDao.GetAll().GroupBy(x => GetIndexRecommendationDictKey(x.IndexCompanyId, x.IndexTradingPrice)).ToDictionary(x => x.Key, x => x.ToList());

                }
                return _indexPriceToRecommendationDict;
            }
        }

        [Models.Preload]
        public Dictionary<int, UserIndexCompany> UserIndexCompanyDict
        {
            get
            {
                if (null == _userIndexCompanyDict)
                {
                    // User records are keyed by IndexCompanyId. Each record is linked to its
                    // company definition, and to its current recommendation config only when its
                    // id is above 0.
                    _userIndexCompanyDict = UserIndexCompanyDao.GetAll().ToDictionary(x => x.IndexCompanyId, x => x);
                    foreach (var x in _userIndexCompanyDict.Values)
                    {
                        x.IndexCompany = GetIndexCompany(x.IndexCompanyId);
                        if (x.CurrentIndexRecommendationId > 0)
                        {
                            x.CurrentIndexRecommendation = GetIndexRecommendationConfig(x.CurrentIndexRecommendationId);
                        }
                    }
                }
                return _userIndexCompanyDict;
            }
        }

        /// <summary>
        /// A linear search that returns null when no company matches.
        /// </summary>
        public IndexCompany GetIndexCompany(int indexCompanyId)
        {
            return (from x in IndexCompanyList where x.IndexCompanyId == indexCompanyId select x).FirstOrDefault();
        }

        /// <summary>
        /// The argument is matched against IndexRecommendationConfigId keys, the same ids passed
        /// from CurrentIndexRecommendationId. It returns null when absent.
        /// </summary>
        public IndexRecommendationConfig GetIndexRecommendationConfig(int indexCompanyId)
        {
            if (IndexRecommendationConfigDict.ContainsKey(indexCompanyId))
            {
                return IndexRecommendationConfigDict[indexCompanyId];
            }
            return null;
        }

        public UserIndexCompany GetUserIndexCompany(int indexCompanyId)
        {
            // A missing record is created with zero lots and no recommendation, then persisted,
            // then cached. It starts unlocked in the Idle state only when the company's
            // UnlockAmount is 0; otherwise it stays locked with no State set here.
            if (!UserIndexCompanyDict.ContainsKey(indexCompanyId))
            {
                IndexCompany indexCompany = GetIndexCompany(indexCompanyId);
                UserIndexCompany userIndexCompany = new UserIndexCompany()
                {
                    IndexCompanyId = indexCompanyId,
                    CurrentIndexRecommendationId = 0,
                    OwnedLots = 0,
                    BuyPrice = 0,
                    RemainRefreshCount = 0,
                    IsUnlocked = false
                };
                if (indexCompany.UnlockAmount == 0)
                {
                    userIndexCompany.IsUnlocked = true;
                    userIndexCompany.State = "Idle";
                }
                UserIndexCompanyDao.Create(userIndexCompany);
                userIndexCompany.IndexCompany = indexCompany;
                UserIndexCompanyDict.Add(indexCompanyId, userIndexCompany);
            }
            return UserIndexCompanyDict[indexCompanyId];
        }

        private List<IndexRecommendationConfig> GetIndexRecommendationList(int indexCompanyId, long indexTradingPrice)
        {           
            string key = GetIndexRecommendationDictKey(indexCompanyId, indexTradingPrice);
            // Returns null and logs the key when no config exists for that company and price pair.
            if (IndexPriceToRecommendationDict.ContainsKey(key))
            {
                return IndexPriceToRecommendationDict[key];
            }

            Debug.LogError("Null Key: " + key);
            return null;
        }

        private string GetIndexRecommendationDictKey(int indexCompanyId, long indexTradingPrice)
        {
            return (indexCompanyId.ToString() + "_" + indexTradingPrice.ToString());
        }

        [Models.Preload]
        public List<UserIndexCompany> UserIndexCompanyList
        {
            get
            {
                if (null == _userIndexCompanyList)
                {
                    // Built in IndexCompanyList order through GetUserIndexCompany. Missing records
                    // are created on first access, and the entries are the same objects held in
                    // UserIndexCompanyDict.
                    _userIndexCompanyList = new List<UserIndexCompany>(IndexCompanyList.Select(x => GetUserIndexCompany(x.IndexCompanyId)));
                }
                return _userIndexCompanyList;
            }
        }

        public ObservableCollection<UserIndexCompany> InvestedIndexCompanyList
        {
            get
            {
                if (null == _investedIndexCompanyList)
                {
                    // A snapshot of the companies with lots at first access. This getter never
                    // refreshes it afterwards.
                    _investedIndexCompanyList = new ObservableCollection<UserIndexCompany>(UserIndexCompanyList.Where(x => x.OwnedLots > 0));
                }
                return _investedIndexCompanyList;
            }
        }

        /// <summary>
        /// Advances each unlocked company by refreshCount refreshes; locked companies are skipped.
        /// Idle companies get a new recommendation from the current chart value. Bought ones count
        /// down and become claimable once the count runs out. CanClaim and Cooldown are left
        /// unchanged here; cooldowns are handled by UpdateUserIndexRecommendationCooldowns.
        /// </summary>
        public void UpdateUserIndexRecommendations(int refreshCount, UserIndexChart userIndexChart)
        {
            bool triggerRefreshOffer = false;
            bool triggerRemainTime = false;
            foreach (var indexCompany in IndexCompanyList)
            {
                UserIndexCompany userIndexCompany = GetUserIndexCompany(indexCompany.IndexCompanyId);
                if (userIndexCompany.IsUnlocked)
                {
                    switch (userIndexCompany.State)
                    {
                        case "Idle":
                            GenerateNextIndexRecommendation(userIndexCompany, userIndexChart.ChartIndexCurrent);
                            triggerRefreshOffer = true;
                            break;
                        case "Bought":
                            if (userIndexCompany.RemainRefreshCount > 0)
                            {
                                userIndexCompany.RemainRefreshCount -= refreshCount;
                                triggerRemainTime = true;
                            }
                            // The result is taken only once, since a non-zero ResultIndexPrice
                            // blocks any repeat.
                            if (userIndexCompany.RemainRefreshCount <= 0 && userIndexCompany.ResultIndexPrice == 0)
                            {
                                // An overshoot makes RemainRefreshCount negative, which moves the
                                // result slot back. For example, 1 remaining with refreshCount 3
                                // gives -2, so the price is read two slots before
                                // NEWS_RECORD_COUNT - 1. Math.Max keeps the slot at 0 or above.
                                int chartIndexPointToSet = Math.Max(0, NEWS_RECORD_COUNT - 1 + userIndexCompany.RemainRefreshCount);
                                userIndexCompany.ResultIndexPrice = userIndexChart.ChartIndexPoints[chartIndexPointToSet];
                                userIndexCompany.RemainRefreshCount = 0;
                                userIndexCompany.State = "CanClaim";
                                int recordedToSet = chartIndexPointToSet-1;
                                // Copies the chart points before the result slot, walking
                                // backward, into recorded indices counting down from
                                // TargetPriceRefreshCount - 2. It stops when either index goes
                                // below 0. For example, a TargetPriceRefreshCount of 5 fills
                                // indices 3 down to 0 from the four points preceding the result.
                                int takeahead = userIndexCompany.CurrentIndexRecommendation.TargetPriceRefreshCount - 2;//subtract 2 because element 0 is rollover, and we record from second to last.
                                while (recordedToSet >= 0)
                                {
                                    if (takeahead < 0)
                                    {
                                        break;
                                    }
                                    userIndexCompany.SetRecordedIndexPrice(takeahead, userIndexChart.ChartIndexPoints[recordedToSet]);
                                    takeahead--;
                                    recordedToSet--;
                                }
                                UserIndexCompanyDao.Save(userIndexCompany);
                                triggerRefreshOffer = true;
                            }
                            break;
                        case "CanClaim":
                            break;
                        case "Cooldown":
                            break;
                    }
                }
            }
            // The remaining-time flag is raised only when no offer refresh was triggered, so at
            // most one of the two flags is set by a single call.
            if (triggerRefreshOffer)
            {
                userIndexChart.TriggerRefreshOffer = true;
            }
            if (triggerRemainTime && !triggerRefreshOffer)
            {
                userIndexChart.TriggerRefreshOfferRemainTime = true;
            }
        }

        /// <summary>
        /// Counts down each cooling company by elapsedOfflineGameTime. Once the time is at or below
        /// zero, it generates a new recommendation and flags an offer refresh. Otherwise it saves
        /// only when the remaining time is a multiple of 10, which limits writes.
        /// </summary>
        public void UpdateUserIndexRecommendationCooldowns(int elapsedOfflineGameTime, UserIndexChart userIndexChart)
        {
            foreach (var indexCompany in IndexCompanyList)
            {
                UserIndexCompany userIndexCompany = GetUserIndexCompany(indexCompany.IndexCompanyId);
                if (userIndexCompany.State == "Cooldown")
                {
                    if (userIndexCompany.CooldownRemainTime > 0)
                    {
                        userIndexCompany.CooldownRemainTime -= elapsedOfflineGameTime;
                    }
                    if (userIndexCompany.CooldownRemainTime <= 0)
                    {
                        GenerateNextIndexRecommendation(userIndexCompany, userIndexChart.ChartIndexCurrent);
                        userIndexChart.TriggerRefreshOffer = true;
                    }
                    else if (userIndexCompany.CooldownRemainTime % 10 == 0)
                    {
                        //Trigger save, but no need to save each int change.
                        UserIndexCompanyDao.Save(userIndexCompany);
                    }
                }
            }
        }
        #endregion

    }
}
