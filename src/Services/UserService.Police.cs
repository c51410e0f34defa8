using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Models;
using IXNETEC.Business;
using UnityEngine;
using SQLite4Unity3d;
using DG.Tweening;
using Serializable = System.SerializableAttribute;
#if UNITY_IOS
using forceTouchHandlerNamespace;
#endif

namespace IXNETEC.Services
{ 
	public partial class UserService
	{
		[Preload]
		public List<PoliceConfig> PoliceConfigList
		{
			get
			{
				if (_PoliceConfigList == null)
				{
					_PoliceConfigList = PoliceConfigDao.GetAll().ToList();
				}
				return _PoliceConfigList;
			}
		}

		public PoliceConfig GetCurrentPoliceConfig()
		{
			PoliceConfig pc = PoliceConfigList.FirstOrDefault(x => x.TraderCount == OwnedTraderCount);
			return pc != null ? pc : PoliceConfigList.Last(); // Maximum traders
		}

		[Preload]
		public Dictionary<int, UserPolice> UserPoliceDictionary
		{
			get
			{
				if (_userPoliceDictionary == null)
				{
					_userPoliceDictionary = new Dictionary<int, UserPolice>();
					IEnumerable<UserPolice> userPolices = UserPoliceDao.GetAll();
					foreach (UserPolice up in userPolices)
					{
						_userPoliceDictionary[up.UserPoliceId] = up;
					}
				}
				return _userPoliceDictionary;
			}
		}

		public UserPolice GetUserPolice(int worldMapId = 0)
		{
			if (worldMapId == 0)
			{
				worldMapId = GetCurrentWorldMapId();
			}

			if (UserPoliceDictionary.ContainsKey(worldMapId))
			{
				return UserPoliceDictionary[worldMapId];
			}
			return null;
		}

		public void InitAddUserPolice()
		{
			foreach (KeyValuePair<int, UserWorldMap> entry in UserWorldMapDictionary)
			{
				int worldMapId = entry.Key;
				UserWorldMap uwm = entry.Value;
				if (uwm.IsOwned)
				{
					UserPolice up = GetUserPolice(worldMapId);
					if (up == null)
					{
						up = new UserPolice()
						{
							UserPoliceId = worldMapId,
							TraderId = 0,
							ActionType = "Cooldown",
							ActionRemainTime = 0
						};
						// Init new
						UserPoliceDao.Create(up);
						UserPoliceDictionary[up.UserPoliceId] = up;
						RefreshPoliceCount(up.UserPoliceId);
					}
					else
					{
						up.Trader = GetTrader(up.TraderId);
						if (up.TraderId > 0 && up.Trader == null)
						{
							// Tampered
							RefreshPoliceCount(up.UserPoliceId);
						}
					}
				}
			}

		}

		public void RefreshPoliceCount(int worldMapId = 0)
		{
			UserPolice up = GetUserPolice(worldMapId);
			PoliceConfig pc = GetCurrentPoliceConfig();
			if (up != null)
			{
				up.EarnCount = 0;
				up.RejectCount = 0;
				up.AdsWatched = false;
				if (pc.PoliceStandbyCount > 0)
				{
					up.RequireActiveCount = UnityEngine.Random.Range(pc.PoliceActiveMinCount, pc.PoliceActiveMaxCount + 1);
					up.RequireLeaveCount = UnityEngine.Random.Range(pc.PoliceLeaveMinCount, pc.PoliceLeaveMaxCount + 1);
				}
				else
				{
					// Set required reset as 0
					up.RequireActiveCount = 0;
					up.RequireLeaveCount = 0;
				}
				up.ActionType = "Cooldown";
				up.TraderId = 0;
				up.Trader = null;
				UserPoliceDao.Save(up);
			}
		}

		public void UpdatePoliceEarnCount (UserTrader userTrader, int investmentId)
		{
			UserPolice up = GetUserPolice();

			if (up.RequireActiveCount > 0)
			{
				if (up.ActionType == "Cooldown")
				{
					// Increment count and only earn after threshold
					up.EarnCount++;
					if (up.EarnCount == GetCurrentPoliceConfig().PoliceStandbyCount)
					{
						// Counter active
						UpdatePoliceAction("StandbyComeTransition", up.UserPoliceId);
					}
					UserPoliceDao.Save(up);
				}
				else if (up.ActionType == "Standby")
				{
					up.EarnCount++;
					Debug.Log("police earn count: " + up.EarnCount + "/" + up.RequireActiveCount);
					if (up.EarnCount >= up.RequireActiveCount && up.TraderId == 0)
					{
						// Bribe police
						PoliceConfig pc = GetCurrentPoliceConfig();
						up.TraderId = userTrader.TraderId;
						up.Trader = userTrader.Trader;
						float bribePortion = UnityEngine.Random.Range((int)(pc.BriberyMinCoinPortion * 100), (int)(pc.BriberyMaxCoinPortion * 100) + 1) / 100f;
						up.BribeCoin = (long)(GetCurrentCoin() * bribePortion);
						up.Accuracy = UnityEngine.Random.Range((int)(pc.BriberyMinSuccessChance * 100), (int)(pc.BriberyMaxSuccessChance * 100) + 1) / 100f;
						up.AccusePeriod = pc.JailTime;
						up.PoliceIntroText = GetNpcText("PoliceIntro");
						up.TraderAccuseText = GetNpcText("TraderAccuse");
						up.TraderInvestmentId = investmentId;
					}
					UserPoliceDao.Save(up);
				}
			}
		}

		public void UpdatePoliceRejectCount ()
		{
			UserPolice up = GetUserPolice();

			if (up.ActionType == "Standby" && up.TraderId == 0)
			{
				// Initiatve reject counted when no following trader
				up.RejectCount++;
				Debug.Log("police reject count: " + up.RejectCount + "/" + up.RequireLeaveCount);
				if (up.RejectCount >= up.RequireLeaveCount)
				{
					// No more standby trader, can forced cool down down
					UpdatePoliceAction("StandbyLeaveTransition", up.UserPoliceId);
				}
				UserPoliceDao.Save(up);
			}
		}

		public void UpdatePoliceAction(string actionType, int worldMapId = 0)
		{
			UserPolice up = GetUserPolice(worldMapId);
			if (up == null)
			{
				return;
			}

			lock (_npcLock)
			{
				switch (actionType)
				{
					case "Cooldown":
						if (up.TraderId > 0)
						{
							JailUserTrader(GetUserTraderByTraderId(up.TraderId), up.AdsWatched ? up.AccusePeriod : up.AccusePeriod * 2);
						}
						up.ActionType = "Cooldown";
						up.ActionRemainTime = 0;
						RefreshPoliceCount(up.UserPoliceId);
						break;
					default:
						up.ActionType = actionType;
						UserPoliceDao.Save(up);
						break;
				}
			}
		}

		public bool IsUserPoliceActive(int worldMapId = 0)
		{
			UserPolice up = GetUserPolice(worldMapId);
			return up != null && (up.ActionType == "Active" || up.ActionType == "ComeTransition" || up.ActionType == "LeaveTransition" || up.ActionType == "BribeSuccess" || up.ActionType == "BribeFail");
		}

		public float GetBuffPoliceBribeChanceRatio(int targetTraderId)
		{
			float buffedAmount = 0;
			if (HasPlayerCustomSkill(301))
			{
				buffedAmount += GetPlayerCustomSkillAmount(301);
			}

			UserTrader ut = GetUserTraderByTraderId(targetTraderId);
			if (ut != null && ut.TraderSkill != null)
			{
				if (ut.TraderSkill.SkillId == 222)
				{
					buffedAmount += ut.TraderSkill.Amount / 100f;
				}
			}

			buffedAmount += GrpPoliceBribeChanceAmount;
			return buffedAmount;
		}

		public bool BribePolice()
		{
			UserPolice up = GetUserPolice();
			
			// No matter police is success or fail, there will always deduct that amount
			SpendCoin(up.BribeCoin, 0);

			float randomPoint = UnityEngine.Random.value;
			float accuracy = up.Accuracy;
			float buffedAmount = GetBuffPoliceBribeChanceRatio(up.TraderId);
			if (buffedAmount > 0)
			{
				accuracy += buffedAmount;
			}
			if (randomPoint <= accuracy)
			{
				UpdatePoliceAction("BribeSuccess", up.UserPoliceId);
				return true;
			}
			else
			{
				UpdatePoliceAction("BribeFail", up.UserPoliceId);
				return false;
			}
		}

		public void RejectBribePolice()
		{
			UserPolice up = GetUserPolice();
			up.AdsWatched = true;
			ConfirmPolice();
		}

		public void WatchAdsUserPolice()
		{
			UserPolice up = GetUserPolice();
			lock (_npcLock)
			{
				up.AdsWatched = true;
				UserPoliceDao.Save(up);
				UpdateStatsAction("VideoViews", 1);
			}
		}

		public void ConfirmPolice()
		{
			UserPolice up = GetUserPolice();
			UserTrader ut = GetUserTraderByTraderId(up.TraderId);
			if (up.ActionType == "BribeSuccess")
			{
				// Police success, show success message
				ut.ActionType = "PoliceSuccess";
				ut.ActionRemainTime = 2;
				up.TraderId = 0;
				up.Trader = null;
			}
			else
			{
				// Police fail, jail the trader
				ut.ActionType = "JailTransition";
				ut.ActionRemainTime = 0;
			}
			UserTraderDao.Save(ut);
			UpdatePoliceAction("LeaveTransition", up.UserPoliceId);
		}

		public string GetNpcText(string npcTextType)
		{
			string textKey = string.Format("NpcText{0}", npcTextType);
			return GetTranslatedNewMessage(textKey);
		}

		public void CheatRefreshPoliceCount(int worldMapId = 0)
		{
			UserPolice up = GetUserPolice(worldMapId);
			PoliceConfig pc = GetCurrentPoliceConfig();
			if (up == null)
			{
				return;
			}
            if (up.ActionType == "Cooldown") {
				if (pc.PoliceStandbyCount > 0 && up != null)
				{
					// Quick ready to standby
					up.RejectCount = 0;
					up.AdsWatched = false;
					up.RequireActiveCount = UnityEngine.Random.Range(pc.PoliceActiveMinCount, pc.PoliceActiveMaxCount + 1);
					up.RequireLeaveCount = UnityEngine.Random.Range(pc.PoliceLeaveMinCount, pc.PoliceLeaveMaxCount + 1);
					up.EarnCount = up.RequireActiveCount - 1;
					up.TraderId = 0;
					up.Trader = null;
					up.ActionType = "StandbyComeTransition";
					UserPoliceDao.Save(up);
				}
			} else if (up.ActionType == "Standby" && up.TraderId == 0) {
                // Initiatve reject counted when no following trader
                up.RejectCount++;
                Debug.Log("police reject count: " + up.RejectCount + "/" + up.RequireLeaveCount);
                if (up.RejectCount >= up.RequireLeaveCount)
                {
                    // No more standby trader, can forced cool down down
                    UpdatePoliceAction("StandbyLeaveTransition", up.UserPoliceId);
                }
                UserPoliceDao.Save(up);
            }
		}
	}
}
