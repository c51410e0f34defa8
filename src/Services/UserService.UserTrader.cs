/*
 * Handles the trader side of the user's state: hiring traders by weighted random draw, placing
 * them in numbered spots per world map, levelling them up, and running each trader's timed action
 * cycle. Master data and spot records are loaded lazily from DAOs into cached lists and
 * dictionaries, and later changes are written back through the same DAOs. Spot records link to
 * live UserTrader objects, which are set by InitUserTraderSpot and AssignUserTrader, and the
 * presence checks compare by reference. Placing, dismissing and action updates run under
 * _traderInvestmentLock, and changes to ownership need ResetOwnedList so the cached owned list is
 * rebuilt.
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
		#region TraderGetcha
		
		/// <summary>
		/// Loaded from TraderGetchaDao on first access and cached for later calls.
		/// </summary>
		[Preload]
		public List<TraderGetcha> TraderGetchaList
		{
			get
			{
				if (_TraderGetchaList == null)
				{
					_TraderGetchaList = TraderGetchaDao.GetAll().ToList();
				}
				return _TraderGetchaList;
			}
		}
		
		public Trader HireTrader(string currencyType, long currencyAmount, ref int duplicateLearning, ref int duplicateToken, int specificTraderId = 0)
		{
			// The currency is spent before any outcome is decided, so it is charged even when the
			// method returns null or logs a warning.
			SpendCurrency(currencyType, currencyAmount);
			
			Trader hire = null;
			// The very first hire always gives InitialConfig.FirstGetchaTraderId and records
			// TraderCoinGetchaCount whatever currency was used, which is what makes the count
			// equal 1 for the restricted coin draw below.
			if (OwnedTraderCount == 0) // first time use getcha
			{
				hire = GetTrader(InitialConfig.FirstGetchaTraderId);
				CreateUserTrader(hire);
				
				UpdateStatsAction("TraderCoinGetchaCount", 1);
				
				return hire;
			}
			
			// A specific id skips the random draw; an already owned or unknown trader is logged
			// and returned without creating a record.
			if (specificTraderId > 0)
			{
				hire = GetTrader(specificTraderId);
				if (hire != null && !GetUserTraderByTraderId(specificTraderId).IsOwned)
				{
					UpdateStatsAction("RecommendTraderGemCount", currencyAmount);
					CreateUserTrader(hire);
				}
				else if (hire == null)
				{
					Debug.LogWarning("specific trader with id " + specificTraderId + " does not exist");
				}
				else
				{
					Debug.LogWarning("already owned trader with id " + specificTraderId);
				}
				
				return hire;
			}
			
			// One roll in [0,1] is compared against each entry's chance in turn, and the entry's
			// chance is subtracted after each miss. Example: roll 0.35 with chances 0.1 then 0.3:
			// 0.35 > 0.1 leaves 0.25, and 0.25 <= 0.3 picks the second entry.
			var random = UnityEngine.Random.value;
			
			IEnumerable<TraderGetcha> traderGetchas = null;
			// The first coin draw after the opening hire only offers entries of rank 3 or lower.
			if (currencyType == "Coin" && UserStats.TraderCoinGetchaCount == 1) // first time use coin getcha
			{
				traderGetchas = TraderGetchaList.Where(x => x.CurrencyType == currencyType && x.TraderRank <= 3);
			}
			else
			{
				traderGetchas = TraderGetchaList.Where(x => x.CurrencyType == currencyType);
			}
			foreach (TraderGetcha tg in traderGetchas)
			{
				var chance = tg.Chance;
				
				// Rank 5 gem entries have their chance scaled by 1 plus the summed bonuses, e.g.
				// 0.02 with a bonus of 0.5 becomes 0.03; the subtraction after a miss still uses
				// the unscaled tg.Chance.
				if (tg.IsRank5() && currencyType == "Gem")
				{
					var traderChanceAddAmount = TraderChanceAddAmount;
					if (HasPlayerCustomSkill(302))
					{
						traderChanceAddAmount += GetPlayerCustomSkillAmount(302, tg.TraderRank);
					}
					if (HasDecorationSkill(407))
					{
						traderChanceAddAmount += GetDecorationSkillAmount(407, tg.TraderRank);
					}
					
					if (traderChanceAddAmount > 0f)
					{
						chance *= (1.0f + traderChanceAddAmount);
					}
				}
				
				if (random <= chance)
				{
					// The second argument tells GetGetchaTrader whether the owned count is still
					// below GeneralConfig.DistinctTraderCount.
					hire = GetGetchaTrader(tg.TraderRank, OwnedTraderCount < GeneralConfig.DistinctTraderCount);
					
					// A drawn trader that is already owned is converted into a reward instead of a
					// new record; the ref outputs are only written on this path and keep the
					// caller's values otherwise.
					if (UserTraderList.Any(x => x.TraderId == hire.TraderId && x.IsOwned))
					{
						if (currencyType == "Coin")
						{
							EarnCurrency("Learning", GeneralConfig.CoinGetchaDuplicateLearning);
							duplicateLearning = GeneralConfig.CoinGetchaDuplicateLearning;
							
							UpdateStatsAction("TraderCoinDuplicateCount", 1);
						}
						else if (currencyType == "Gem")
						{
							if (hire.TraderRank == 5)
							{
								EarnToken(GeneralConfig.FiveStarGemGachaDuplicateToken);
								duplicateToken = GeneralConfig.FiveStarGemGachaDuplicateToken;
							}
							else if (hire.TraderRank == 4)
							{
								EarnToken(GeneralConfig.FourStarGemGachaDuplicateToken);
								duplicateToken = GeneralConfig.FourStarGemGachaDuplicateToken;
							}
							else
							{
								EarnCurrency("Learning", GeneralConfig.GemGetchaDuplicateLearning);
								duplicateLearning = GeneralConfig.GemGetchaDuplicateLearning;
							}
							
							UpdateStatsAction("TraderGemDuplicateCount", 1);
						}
						
						if (hire.TraderGrade == "Premium")
						{
							TaskFulfill(TaskId.HirePremiumTrader, 0, 1);
						}
						
						TaskFulfill(TaskId.HireNewTrader, 0, 1);
						
						return hire;
					}
					
					if (currencyType == "Coin")
					{
						UpdateStatsAction("TraderCoinGetchaCount", 1);
					}
					else if (currencyType == "Gem")
					{
						UpdateStatsAction("TraderGemGetchaCount", 1);
					}
					
					CreateUserTrader(hire);
					return hire;
				}

				// If no entry matches, the loop ends and null is returned.
				random -= tg.Chance;
			}
			
			return null;
		}
		
		#endregion TraderGetcha

		#region TraderDialog
		
		/// <summary>
		/// Loaded from TraderDialogDao on first access and cached.
		/// </summary>
		[Preload]
		public List<TraderDialog> TraderDialogList
		{
			get
			{
				if (_TraderDialogList == null)
				{
					_TraderDialogList = TraderDialogDao.GetAll().ToList();
				}
				return _TraderDialogList;
			}
		}
		
		/// <summary>
		/// Ordering by a fresh random value picks one matching dialog at random, or null when none
		/// match.
		/// </summary>
		public TraderDialog GetTraderDialog(int traderId, string traderDialogType)
		{
			return TraderDialogList
				.Where(x => x.TraderId == traderId && x.TraderDialogType == traderDialogType)
				.OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
		}
		
		#endregion
		
		#region UserTraderSpot
		
		/// <summary>
		/// Groups every stored spot by WorldMapId on first access; later spot creation adds to both
		/// the DAO and these lists.
		/// </summary>
		[Preload]
		public Dictionary<int, List<UserTraderSpot>> WorldUserTraderSpotDictionary
		{
			get
			{
				if (_worldUserTraderSpotDictionary == null)
				{
					_worldUserTraderSpotDictionary = new Dictionary<int, List<UserTraderSpot>>();
					var models = UserTraderSpotDao.GetAll();
					foreach (var ut in models)
					{
						if (!_worldUserTraderSpotDictionary.ContainsKey(ut.WorldMapId))
						{
							_worldUserTraderSpotDictionary[ut.WorldMapId] = new List<UserTraderSpot>();
						}
						_worldUserTraderSpotDictionary[ut.WorldMapId].Add(ut);
					}
				}
				return _worldUserTraderSpotDictionary;
			}
		}
		
		/// <summary>
		/// A worldMapId of 0 means the current world map; null is returned when that map has no
		/// spots yet.
		/// </summary>
		public List<UserTraderSpot> GetUserTraderSpotList(int worldMapId = 0)
		{
			if (worldMapId == 0)
			{
				worldMapId = GetCurrentWorldMapId();
			}
			
			if (WorldUserTraderSpotDictionary.ContainsKey(worldMapId))
			{
				return WorldUserTraderSpotDictionary[worldMapId];
			}
			
			return null;
		}
		
		private bool IsCurrentUserTraderSpotListExist()
		{
			return WorldUserTraderSpotDictionary.ContainsKey(GetCurrentWorldMapId());
		}
		
		/// <summary>
		/// A fresh spot is one with no trader and Show still false; the first in list order is
		/// returned.
		/// </summary>
		public UserTraderSpot GetFreshTraderSpot()
		{
			if (IsCurrentUserTraderSpotListExist())
			{
				return GetUserTraderSpotList().FirstOrDefault(x => x.UserTraderId == 0 && !x.Show);
			}
			return null;
		}
		
		public UserTraderSpot GetUserTraderSpot(int spot, int worldMapId = 0)
		{
			if (worldMapId == 0)
			{
				worldMapId = GetCurrentWorldMapId();
			}
			
			if (WorldUserTraderSpotDictionary.ContainsKey(worldMapId))
			{
				return GetUserTraderSpotList(worldMapId).FirstOrDefault(x => x.Spot == spot);
			}
			return null;
		}
		
		/// <summary>
		/// With allTheWorld the maps are searched in dictionary order and the first match wins;
		/// otherwise only the current map is searched.
		/// </summary>
		public UserTraderSpot GetUserTraderSpot(UserTrader userTrader, bool allTheWorld = false)
		{
			if (userTrader == null)
			{
				return null;
			}
			
			if (allTheWorld)
			{
				foreach (var kp in WorldUserTraderSpotDictionary)
				{
					var utsList = kp.Value;
					var uts = utsList.FirstOrDefault(x => x.UserTraderId == userTrader.UserTraderId);
					if (uts != null)
					{
						return uts;
					}
				}
			}
			else if (IsCurrentUserTraderSpotListExist())
			{
				return GetUserTraderSpotList().FirstOrDefault(x => x.UserTraderId == userTrader.UserTraderId);
			}
			
			return null;
		}
		
		public void CreateUserTraderSpot(int spotIndex, int worldMapId)
		{
			if (!WorldUserTraderSpotDictionary.ContainsKey(worldMapId))
			{
				WorldUserTraderSpotDictionary[worldMapId] = new List<UserTraderSpot>();
			}
			
			UserTraderSpot uts = new UserTraderSpot
			{
				UserTraderId = 0,
				Spot = spotIndex,
				Show = false,
				WorldMapId = worldMapId,
			};
			
			// The record is persisted before it joins the cached list, so both stay in step.
			UserTraderSpotDao.Create(uts);
			
			WorldUserTraderSpotDictionary[worldMapId].Add(uts);
		}
		
		public void ShowAllSpot(int worldMapId = 0)
		{
			if (worldMapId == 0)
			{
				worldMapId = GetCurrentWorldMapId();
			}
			if (WorldUserTraderSpotDictionary.ContainsKey(worldMapId))
			{
				for(int i = 0; i < WorldUserTraderSpotDictionary[worldMapId].Count;i++)
				{
					WorldUserTraderSpotDictionary[worldMapId][i].Show = true;
					UserTraderSpotDao.Save(WorldUserTraderSpotDictionary[worldMapId][i]);
				}
			}
		}
		
		/// <summary>
		/// With init, each stored trader id is resolved to its UserTrader and its upgrade data is
		/// refreshed; ids that no longer resolve are cleared to 0 and saved.
		/// </summary>
		public void InitUserTraderSpot(bool init = false)
		{
			if (init)
			{
				foreach (var kp in WorldUserTraderSpotDictionary)
				{
					var utsList = kp.Value;
					for (int i = 0; i < utsList.Count; i++)
					{
						if (utsList[i].UserTraderId > 0)
						{
							utsList[i].UserTrader = GetUserTrader(utsList[i].UserTraderId);
							
							if (utsList[i].UserTrader != null)
							{
								utsList[i].UserTrader.CurrentWorldMapId = kp.Key;
								
								UpdateTraderInfo(utsList[i].UserTrader, utsList[i].UserTrader.Level);
							}
							else
							{
								utsList[i].UserTraderId = 0;
								UserTraderSpotDao.Save(utsList[i]);
							}
						}
					}
				}
			}
			
			// Spots 1 through GeneralConfig.MaxTraderSpot are made to exist on the current world
			// map, so calling this again only adds missing ones.
			for (int i = 1; i <= GeneralConfig.MaxTraderSpot; i++)
			{
				var uts = GetUserTraderSpot(i);
				
				if (uts == null)
				{
					CreateUserTraderSpot(i, GetCurrentWorldMapId());
				}
			}
		}
		
		public int GetCurrentActiveUserTraderCount()
		{
			return GetActiveUserTraderList(0, false).Count;
		}
		
		public bool IsUserTraderInWorldMap(UserTrader ut, int worldMapId = 0)
		{
			var utsList = GetUserTraderSpotList(worldMapId);
			if (utsList == null)
			{
				return false;
			}
			// Compares object references, so it only finds traders whose spot was linked by
			// InitUserTraderSpot or AssignUserTrader.
			return utsList.Any(x => x.UserTrader == ut);
		}
		
		/// <summary>
		/// Only owned world maps are checked; 0 means the trader sits on no owned map.
		/// </summary>
		public int GetWorldMapIdByUserTrader(UserTrader ut)
		{
			foreach (var kp in UserWorldMapDictionary)
			{
				if (kp.Value.IsOwned && IsUserTraderInWorldMap(ut, kp.Key))
				{
					return kp.Key;
				}
			}
			return 0;
		}
		
		/// <summary>
		/// A trader on the current map adds coin directly and sets TriggerEarnCoin; a trader on
		/// another owned map credits that map instead; a trader on no map earns nothing.
		/// </summary>
		public void TraderPassiveEarnCoin(UserTrader userTrader, int amount)
		{
			if (IsUserTraderInWorldMap(userTrader))
			{
				EarnCoin(amount, true);
				userTrader.TriggerEarnCoin = amount;
			}
			else
			{
				var worldMapId = GetWorldMapIdByUserTrader(userTrader);
				if (worldMapId > 0)
				{
					UpdateCurrentCoin(amount, worldMapId);
				}
			}
		}
		
		public void TraderPassiveEarnLearning(UserTrader userTrader, int amount)
		{
			if (IsUserTraderInWorldMap(userTrader))
			{
				EarnLearning(amount);
				userTrader.TriggerEarnLearning = amount;
			}
			else
			{
				var worldMapId = GetWorldMapIdByUserTrader(userTrader);
				if (worldMapId > 0)
				{
					UpdateCurrentLearning(amount, worldMapId);
				}
			}
		}
		
		#endregion UserTraderSpot
		
		#region GainTrader
		/// <summary>
		/// Returns true when the trader was already owned, which pays
		/// GeneralConfig.TokenGachaDuplicateGem instead; an unknown id returns false and changes
		/// nothing.
		/// </summary>
		public bool GainTraderById(int traderId)
		{
			bool isOwned = false;

			//get the user trader of this trader
			var trader = GetUserTraderByTraderId(traderId);
			
			//check if trader exists or not
			if (trader != null)
			{
				//if trader not owned yet, create new trader
				if (!trader.IsOwned)
				{
					CreateUserTrader(trader.Trader);
				}
				else //if trader owned, return true and give gem
				{
					isOwned = true;
					EarnGem(GeneralConfig.TokenGachaDuplicateGem);
				}
			}

			return isOwned;
		}
        #endregion
		#region UserTrader
		
		/// <summary>
		/// long.MaxValue stands for no next upgrade. The base cost is multiplied by the discount
		/// factor and truncated, with a floor of 1: 1000 × 0.85 gives 850, and 1 × 0.5 gives 0,
		/// which becomes 1.
		/// </summary>
		public long GetTraderNextUpgradeCost(UserTrader ut)
		{
			if (ut == null || ut.NextTraderUpgrade == null)
			{
				return long.MaxValue;
			}
			
			var discount = GetTraderUpgradeReduceBuff(ut);

			long amount = (long)(ut.NextTraderUpgrade.UpgradeCurrencyCost * discount);
			if (amount <= 0)
			{
				amount = 1;
			}
			return amount;
		}
		
		/// <summary>
		/// Only a single step is paid for; larger steps apply the levels without spending, and a
		/// step of 0 or less does nothing.
		/// </summary>
		public void UpgradeUserTrader(UserTrader userTrader, int step = 1)
		{
			int upgradeStepCount = step;
			long upgradeCost = GetTraderNextUpgradeCost(userTrader);
			if (upgradeStepCount == 1) //upgrade trader
			{
				if (!CanSpendCurrency(userTrader.NextTraderUpgrade?.UpgradeCurrencyType, upgradeCost))
				{
					return;
				}
				SpendCurrency(userTrader.NextTraderUpgrade.UpgradeCurrencyType, upgradeCost);
				
				UpdateStatsAction("TraderUpgradeCoinSpent", upgradeCost);
			}
			if (upgradeStepCount > 0)
			{
				UpdateTraderInfo(userTrader, userTrader.Level + upgradeStepCount);
				
				UpdateAchievementAmount("TraderLevelUpCount", upgradeStepCount);
				UpdateAchievementAmount("TraderLevelUpCount2", upgradeStepCount);
				
				// The stored level is taken from the upgrade row found for Level + step, so it
				// follows whatever GetTraderUpgrade returned.
				userTrader.Level = userTrader.CurrentTraderUpgrade.Level;
				UserTraderDao.Save(userTrader);
				UserTraderLevelDao.Save(userTrader.UserTraderLevel);
				
				TaskFulfill(TaskId.UpgradeTrader, userTrader.TraderId, userTrader.Level);
				TaskFulfill(TaskId.UpgradeAnyTrader, 0, userTrader.Level);
				TaskFulfill(TaskId.HaveLevelTraders10, 0, userTrader.Level);
				TaskFulfill(TaskId.HaveLevelTraders20, 0, userTrader.Level);
				TaskFulfill(TaskId.HaveLevelTraders30, 0, userTrader.Level);
				TaskFulfill(TaskId.HaveLevelTraders40, 0, userTrader.Level);
				TaskFulfill(TaskId.HaveLevelTraders50, 0, userTrader.Level);
				
				if (userTrader.Level >= userTrader.Trader.MaxLevel)
				{
					// Reports how many owned traders have reached their MaxLevel according to
					// GetMaxLevel().
					TaskFulfill(TaskId.UpgradeMaxTrader, 0, UserTraderList.Where(x => x.IsOwned && x.Trader != null && x.Trader.MaxLevel <= x.GetMaxLevel()).Count());
				}
			}
		}
		
		private void UpdateTraderInfo(UserTrader userTrader, int level)
		{
			// Levels of 0 or below are looked up as level 1.
			int modLevel = level > 0 ? level : 1;
			if (userTrader.Trader == null)
			{
				Debug.Log("trader id:" + userTrader.TraderId);
			}
			userTrader.CurrentTraderUpgrade = GetTraderUpgrade(userTrader.Trader.TraderRank, modLevel);
			userTrader.NextTraderUpgrade = GetNextTraderUpgrade(userTrader.Trader.TraderRank, modLevel);
		}
		
		/// <summary>
		/// Saves only when the IsNew flag actually changes.
		/// </summary>
		public void ReadUserTrader(UserTrader userTrader)
		{
			if (userTrader.IsNew)
			{
				userTrader.IsNew = false;
				UserTraderDao.Save(userTrader);
			}
		}
		
		public void DismissUserTrader(UserTrader userTrader, bool active = true, bool allTheWorld = false)
		{
			lock(_traderInvestmentLock)
			{
				// Nothing happens unless the trader is found in a spot; the spot is cleared and
				// saved, and the trader is removed from both active lists before skill, coin and
				// never-sleep totals are recomputed.
				var userTraderSpot = GetUserTraderSpot(userTrader, allTheWorld);
				if (userTraderSpot != null)
				{
					userTraderSpot.UserTrader = null;
					userTraderSpot.UserTraderId = 0;
				
					UserTraderSpotDao.Save(userTraderSpot);
					
					AllActiveUserTraderList.Remove(userTrader);
					GetActiveUserTraderList(0, false).Remove(userTrader);
					
					UpdateTraderSkillAmount();
					UpdateCurrentEarnCoin();
					
					UpdateTraderNeverSleep();
					
					// active marks a dismissal made by the player, which posts news and counts a
					// NoPayLeave stat.
					if (active)
					{
						PushNews("SendOnVacation", false, userTrader.Trader.TraderId);
						
						UpdateStatsAction("NoPayLeaveCount", 1);
					}
				}
			}
		}
		
		public void AssignUserTrader(UserTrader userTrader, UserTraderSpot userTraderSpot)
		{
			lock(_traderInvestmentLock)
			{
				// The trader restarts as Idle on the current map, and its upgrade data is
				// refreshed before it is saved and linked to the spot.
				userTrader.ActionType = "Idle";
				userTrader.CurrentWorldMapId = GetCurrentWorldMapId();
			
				UpdateTraderInfo(userTrader, userTrader.Level);
				UserTraderDao.Save(userTrader);
				
				userTraderSpot.UserTrader = userTrader;
				userTraderSpot.UserTraderId = userTrader.UserTraderId;
				UserTraderSpotDao.Save(userTraderSpot);
				
				AllActiveUserTraderList.Add(userTrader);
				GetActiveUserTraderList(0, false).Add(userTrader);
				
				UpdateTraderSkillAmount();
				UpdateCurrentEarnCoin();
				
				UpdateTraderNeverSleep();
				
				// The query runs lazily during the foreach; the newly assigned trader is Idle, so
				// it is never in it.
				var sleepTraderList = GetActiveUserTraderList(0, false).Where(x => x.ActionType == "IdleSleep");
				if (userTrader.TraderSkill != null && userTrader.TraderSkill.SkillId == 218) // 讓所有閒置中的夥伴睡醒
				{
					foreach (var ut in sleepTraderList)
					{
						WakeUpTrader(ut);
					}
				}
				
			}
		}
		#region jail 
		public float GetBuffJailTimeReduce(int targetTraderId)
		{
			var targetTrader = GetUserTraderByTraderId(targetTraderId);
			
			return GetBuffJailTimeReduce(targetTrader);
		}
		
		/// <summary>
		/// Returns a multiplier for jail time: 1 plus the group reduction plus skill 226's
		/// Amount/100. A group value of -0.2 and skill Amount 10 give 0.9; a negative sum is raised
		/// to 0.01.
		/// </summary>
		public float GetBuffJailTimeReduce(UserTrader userTrader)
		{
			var jailTimeReduce = GetGroupTraderJailTimeReduceSkillAmount();
			
			if (userTrader != null)
			{
				if (userTrader.TraderSkill != null && userTrader.TraderSkill.SkillId == 226)
				{
					jailTimeReduce += userTrader.TraderSkill.Amount / 100f;
				}
			}
			
			jailTimeReduce += 1f;
			
			if (jailTimeReduce < 0)
			{
				jailTimeReduce = 0.01f;
			}
			
			return jailTimeReduce;
		}
		
		public void JailUserTrader(UserTrader userTrader, int period)
		{
			var jailTimeReduce = GetBuffJailTimeReduce(userTrader);
			// Rounded up, so a period of 61 at 0.9 gives 54.9, which becomes 55.
			userTrader.ActionRemainTime = (int)Math.Ceiling(period * jailTimeReduce);
			userTrader.ActionType = "Jail";
			
			UserTraderDao.Save(userTrader);
		}
		
		/// <summary>
		/// The gem cost is only charged when the trader is jailed or force is set.
		/// </summary>
		public void RescueUserTrader(UserTrader userTrader, int rescueGem, bool force = false)
		{
			if (userTrader.ActionType == "Jail" || force)
			{
				SpendGem(rescueGem);
				
				userTrader.ActionRemainTime = GetTraderAnimationTime("Idle");
				userTrader.ActionType = "Idle";
				
				UserTraderDao.Save(userTrader);
			}
		}
		#endregion jail
		public void UpdateUserTraderAction(UserTrader userTrader)
		{
			// Acts only once the current action's timer has run out, then moves the trader to its
			// next action and saves it.
			if (userTrader == null || userTrader.ActionRemainTime > 0)
			{
				return;
			}
			
			lock(_traderInvestmentLock)
			{

			switch (userTrader.ActionType)
			{
				case "Disabled":
					userTrader.ActionRemainTime = GetTraderAnimationTime("Idle");
					userTrader.ActionType = "Idle";
					break;
				case "Idle":
					//when sleep trigger
					if (!_TraderNeverSleep && UserData.TraderSleepRemainTime == 0
						&& IsUserTraderInWorldMap(userTrader))
					{
						//if no one is sleeping, go to sleep
						lock(_traderSleepLock)
						{
						// Resetting the shared sleep timer here keeps other idle traders awake
						// until it counts down to 0 again.
						UserData.TraderSleepRemainTime = GetCurrentTraderConfig().TraderSleepCooldownTime;
						UserDataDao.Save(UserData);
						userTrader.ActionRemainTime = 0;
						userTrader.ActionType = "IdleSleep";
						
						UserPlayer.WalkUpFlag = false;
						}
					}
					else
					{
						// The base frenzy chance is scaled by 1 plus the group bonus plus skill
						// 216's Amount/100. A chance of 0.1 with a bonus of 0.5 gives 0.15.
						var frenzyChance = userTrader.Trader.TraderGrade == "Premium" ? GetCurrentTraderConfig().PremiumFrenzyChance : GetCurrentTraderConfig().NormalFrenzyChance;
						var groupFrenzyChance = GetGroupFrenzyChanceAmount();
						if (userTrader.TraderSkill != null && userTrader.TraderSkill.SkillId == 216)
						{
							groupFrenzyChance += userTrader.TraderSkill.Amount / 100f;
						}
						if (groupFrenzyChance > 0)
						{
							frenzyChance *= (1.0f + groupFrenzyChance);
						}
						
						if (UnityEngine.Random.value <= frenzyChance)
						{
							int animationTime = GetTraderAnimationTime("IdleFrenzy");
							if (userTrader.TraderSkill != null && userTrader.TraderSkill.SkillId == 215)
							{
								// Skill 215 lengthens the frenzy, e.g. 5 × (1 + 20/100) = 6.
								userTrader.ActionRemainTime = (int)(animationTime * (1.0f + (userTrader.TraderSkill.Amount / 100f)));
							}
							else
							{
								userTrader.ActionRemainTime = animationTime;
							}
							
							userTrader.ActionType = "IdleFrenzy";
						}
						else
						{
							userTrader.ActionRemainTime = GetTraderAnimationTime("IdleStop");
							userTrader.ActionType = "IdleStop";
						}
					}
					
					break;
				case "IdleAwake":
				case "IdleStop":
					userTrader.ActionRemainTime = GetTraderAnimationTime("Idle");
					userTrader.ActionType = "Idle";
					break;
				case "IdleFrenzy":
					//trigger bubble text at the end of frenzy
					TriggerTraderBubbleText(userTrader, GetBubbleText("FrenzyEnd", "Trader", userTrader.TraderId));
					
					userTrader.ActionRemainTime = GetTraderAnimationTime("Idle");
					userTrader.ActionType = "Idle";
					break;
				case "PoliceSuccess":
					userTrader.ActionRemainTime = GetTraderAnimationTime("Idle");
					userTrader.ActionType = "Idle";
					break;
				case "Jail":
					userTrader.ActionRemainTime = GetTraderAnimationTime("Idle");
					userTrader.ActionType = "Idle";
					break;
				// IdleSleep and unknown types keep their state here; a sleeping trader only leaves
				// it through WakeUpTrader.
				default:
					break;
			}
			UserTraderDao.Save(userTrader);
			
			}
		}
		
		private void TriggerTraderBubbleText(UserTrader ut, BubbleText bt)
		{
			if (bt != null && ut != null)
			{
				ut.TriggerBubbleText = GetTranslatedNewMessage(bt.BubbleTextKey);
			}
		}

		/// <summary>
		/// Unity's integer Random.Range excludes the maximum, so Idle lasts 6 or 7 and IdleStop
		/// always 3; unknown types return 0, which makes the next update act at once.
		/// </summary>
		public int GetTraderAnimationTime(string actionType)
		{
			switch (actionType)
			{
				case "Idle":
					return UnityEngine.Random.Range(6, 8);
				case "IdleStop":
					return UnityEngine.Random.Range(3, 4);
				case "IdleFrenzy":
					return 5;
				default:
					return 0;
			}
		}
		
		/// <summary>
		/// The sleep cooldown is reset even when the trader was not asleep.
		/// </summary>
		public void WakeUpTrader(UserTrader userTrader)
		{
			if (userTrader.ActionType == "IdleSleep")
			{
				userTrader.ActionType = "IdleAwake";
				userTrader.ActionRemainTime = 2;
				UserTraderDao.Save(userTrader);
			}
			
			//reset the sleep cooldown timer
			UserData.TraderSleepRemainTime = GetCurrentTraderConfig().TraderSleepCooldownTime;
			UserDataDao.Save(UserData);
		}
		
		public int OwnedNormalTraderCount
		{
			get
			{
				return OwnedUserTraderList.Where(x => x.Trader.TraderGrade == "Normal").Count();
			}
		}
		
		public int OwnedPremiumTraderCount
		{
			get
			{
				return OwnedUserTraderList.Where(x => x.Trader.TraderGrade == "Premium").Count();
			}
		}
		
		/// <summary>
		/// Must be called after any change to IsOwned, because OwnedUserTraderList and the counts
		/// built on it are cached until then.
		/// </summary>
		private void ResetOwnedList()
		{
			if (_ownedList != null)
			{
				_ownedList.Clear();
			}
			_ownedList = null;
		}
		
		public List<UserTrader> OwnedUserTraderList
		{
			get
			{
				if (_ownedList == null)
				{
					_ownedList = UserTraderDictionary.Values.Where(x => x.IsOwned).ToList();
				}
				return _ownedList;
			}
		}
		
		public int OwnedTraderCount
		{
			get
			{
				return OwnedUserTraderList.Count;
			}
		}
		
		/// <summary>
		/// Marks every unowned trader as owned at level 1, with fresh timers from its Trader data,
		/// and saves each one.
		/// </summary>
		public void UnlockAllTrader()
		{
			foreach (var userTrader in UserTraderList.Where(x => !x.IsOwned))
			{
				userTrader.ActionType = "Idle";
				userTrader.ActionRemainTime = GetTraderAnimationTime("Idle");
				userTrader.CurrentWorldMapId = 0;
				userTrader.Level = 1;
				userTrader.EarnCoinRemainTime = userTrader.Trader.EarnCoinPeriod;
				userTrader.EarnLearningRemainTime = userTrader.Trader.EarnLearningPeriod;
				userTrader.IsOwned = true;
				
				UserTraderDao.Save(userTrader);
				UserTraderLevelDao.Save(userTrader.UserTraderLevel);
			}
			ResetOwnedList();
		}
		
		public void UnlockAllTraderExceptEvent()
		{
			// Same as UnlockAllTrader, except that traders IsEventItem reports for the "Trader"
			// type are skipped.
			foreach (var userTrader in UserTraderList.Where(x => !x.IsOwned && !IsEventItem("Trader", x.Trader.TraderId)))
			{
				userTrader.ActionType = "Idle";
				userTrader.ActionRemainTime = GetTraderAnimationTime("Idle");
				userTrader.CurrentWorldMapId = 0;
				userTrader.Level = 1;
				userTrader.EarnCoinRemainTime = userTrader.Trader.EarnCoinPeriod;
				userTrader.EarnLearningRemainTime = userTrader.Trader.EarnLearningPeriod;
				userTrader.IsOwned = true;
				
				UserTraderDao.Save(userTrader);
				UserTraderLevelDao.Save(userTrader.UserTraderLevel);
			}
			ResetOwnedList();
		}
		#endregion UserTrader
		#region TranslationNew
		
		/// <summary>
		/// Groups every new-format translation row by key into one TranslationData, built on first
		/// access.
		/// </summary>
		[Preload]
		private Dictionary<string, TranslationData> TranslationNewDictionary
		{
			get
			{
				if (_translationNewDictionary == null)
				{
					_translationNewDictionary = new Dictionary<string, TranslationData>();
					var models = TranslationDao.GetAllNew();
					foreach (var t in models)
					{
						if (!_translationNewDictionary.ContainsKey(t.Key))
						{
							_translationNewDictionary[t.Key] = new TranslationData();
						}
						_translationNewDictionary[t.Key].AddTranslation(t);
					}
				}
				return _translationNewDictionary;
			}
		}
		
        #endregion
	}
}
