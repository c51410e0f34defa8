using System;
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Models;
using IXNETEC.Business;
using UnityEngine.UI;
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
		public Dictionary<int, UserRecommendTrader> UserRecommendTraderDictionary
		{
			get
			{
				if (_userRecommendTraderDictionary == null)
				{
					_userRecommendTraderDictionary = new Dictionary<int, UserRecommendTrader>();
					IEnumerable<UserRecommendTrader> userRecommendTraders = UserRecommendTraderDao.GetAll();
					foreach (UserRecommendTrader urt in userRecommendTraders)
					{
						_userRecommendTraderDictionary[urt.UserRecommendTraderId] = urt;
					}
				}
				return _userRecommendTraderDictionary;
			}
		}

		public UserRecommendTrader GetUserRecommendTrader(int worldMapId = 0)
		{
			if (worldMapId == 0)
			{
				worldMapId = GetCurrentWorldMapId();
			}

			if (UserRecommendTraderDictionary.ContainsKey(worldMapId))
			{
				return UserRecommendTraderDictionary[worldMapId];
			}
			return null;
		}

		public void InitUserRecommendTrader()
		{
			foreach (KeyValuePair<int, UserWorldMap> entry in UserWorldMapDictionary)
			{
				int worldMapId = entry.Key;
				UserWorldMap uwm = entry.Value;
				if (uwm.IsOwned)
				{
					UserRecommendTrader urt = GetUserRecommendTrader(worldMapId);
					if (urt == null)
					{
						urt = new UserRecommendTrader()
						{
							UserRecommendTraderId = worldMapId
						};
						urt.Reset(600);
						// Init new
						UserRecommendTraderDao.Create(urt);
						UserRecommendTraderDictionary[worldMapId] = urt;
					}
					else
					{
						urt.Trader = GetTrader(urt.TraderId);
						if (urt.TraderId > 0 && urt.Trader == null)
						{
							// Tampered
							urt.Reset(600);
							UserRecommendTraderDao.Save(urt);
						}
					}
				}
			}
		}

		public void UpdateRecommendTraderAction(string actionType, int worldMapId = 0)
		{
			UserRecommendTrader urt = GetUserRecommendTrader(worldMapId);

			if (urt == null)
			{
				return;
			}

			lock (_npcLock)
			{
				switch (actionType)
				{
					case "Cooldown":
						urt.Reset(GeneralConfig.RecommendTraderCooldownTime);
						UserRecommendTraderDao.Save(urt);
						break;
					case "Active":
						if (urt.ActionRemainTime == 0 && urt.Trader != null && !GetUserTraderByTraderId(urt.TraderId).IsOwned)
						{
							urt.ActionRemainTime = GeneralConfig.RecommendTraderPeriod;
							urt.ActionType = "Active";
							UserRecommendTraderDao.Save(urt);
						}
						else
						{
							urt.Reset(GeneralConfig.RecommendTraderCooldownTime);
							UserRecommendTraderDao.Save(urt);
						}
						break;
					case "ComeTransition":
						IEnumerable<UserTrader> notOwnedTraders = UserTraderList.Where(x => { return x.IsOwned == false && x.Trader.RecommendGem > 0 && IsMatchWorldMap(x.Trader.UnlockWorldMapId, urt.UserRecommendTraderId); });
						if (urt.ActionRemainTime == 0 && notOwnedTraders != null && notOwnedTraders.Count() > 0)
						{
							UserTrader rawUserTrader = notOwnedTraders.OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
							if (rawUserTrader != null)
							{
                                urt.Trader = rawUserTrader.Trader;
                                urt.TraderId = rawUserTrader.Trader.TraderId;
								urt.ActionType = actionType;
                            }
							else
							{
								urt.Reset(GeneralConfig.RecommendTraderCooldownTime);
							}
							UserRecommendTraderDao.Save(urt);
						}
						break;
					default:
						urt.ActionType = actionType;
						UserRecommendTraderDao.Save(urt);
						break;
				}
			}
		}
	}
}
