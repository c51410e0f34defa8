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
		public Dictionary<int, UserDecorationTrader> UserDecorationTraderDictionary
		{
			get
			{
				if (_userDecorationTraderDictionary == null)
				{
					_userDecorationTraderDictionary = new Dictionary<int, UserDecorationTrader>();
					IEnumerable<UserDecorationTrader> userDecorationTraders = UserDecorationTraderDao.GetAll();
					foreach (UserDecorationTrader udt in userDecorationTraders)
					{
						_userDecorationTraderDictionary[udt.UserDecorationTraderId] = udt;
					}
				}
				return _userDecorationTraderDictionary;
			}
		}

		public UserDecorationTrader GetUserDecorationTrader(int worldMapId = 0)
		{
			if (worldMapId == 0)
			{
				worldMapId = GetCurrentWorldMapId();
			}

			if (UserDecorationTraderDictionary.ContainsKey(worldMapId))
			{
				return UserDecorationTraderDictionary[worldMapId];
			}
			return null;
		}

		public void InitUserDecorationTrader()
		{
			foreach (KeyValuePair<int, UserWorldMap> entry in UserWorldMapDictionary)
			{
				int worldMapId = entry.Key;
				UserWorldMap uwm = entry.Value;
				if (uwm.IsOwned)
				{
					UserDecorationTrader udt = GetUserDecorationTrader(worldMapId);
					if (udt == null)
					{
						udt = new UserDecorationTrader()
						{
							UserDecorationTraderId = worldMapId
						};
						udt.Reset(GeneralConfig.DecorationTraderCooldownTime);
						// Init new
						UserDecorationTraderDao.Create(udt);
						UserDecorationTraderDictionary[udt.UserDecorationTraderId] = udt;
					}
					else
					{
						udt.Decoration = GetDecoration(udt.DecorationId);
						if (udt.DecorationId > 0 && udt.Decoration == null)
						{
							// Tampered
							udt.Reset(GeneralConfig.DecorationTraderCooldownTime);
							UserDecorationTraderDao.Save(udt);
						}
					}
				}
			}
		}

		private bool IsDecorationOnDecorationTrader(int decorationId)
		{
			foreach (KeyValuePair<int, UserDecorationTrader> entry in UserDecorationTraderDictionary)
			{
				UserDecorationTrader udt = entry.Value;
				if (udt.ActionType == "Active" && udt.DecorationId == decorationId)
				{
					return true;
				}
			}
			return false;
		}

		public void UpdateDecorationTraderAction(string actionType, int worldMapId = 0)
		{
			if (worldMapId == 0)
			{
				worldMapId = GetCurrentWorldMapId();
			}
			UserDecorationTrader udt = GetUserDecorationTrader(worldMapId);
			if (udt == null)
			{
				return;
			}

			lock (_npcLock)
			{
				switch (actionType)
				{
					case "Cooldown":
						udt.Reset(GeneralConfig.DecorationTraderCooldownTime);
						UserDecorationTraderDao.Save(udt);
						break;
					case "Active":
						// Do not show sold decorations
						if (udt.ActionRemainTime == 0 && UserDecorationList.Any(x => x.Owned == false && x.Decoration.TraderOnly && IsMatchWorldMap(x.Decoration.WorldMapId, 0) && !IsDecorationOnDecorationTrader(x.DecorationId)))
						{
							long maxCoin = (long)(GetPlayerMaxCoin() * GeneralConfig.DecorationTraderMaxCoinMultiplier);
							IEnumerable<UserDecoration> udList = UserDecorationList.Where(x => (x.Owned == false && 
								x.Decoration != null && x.Decoration.TraderOnly && x.Decoration.DecorationTraderChance > 0 && 
								IsMatchWorldMap(x.Decoration.WorldMapId, 0) && !IsDecorationOnDecorationTrader(x.DecorationId) &&
                                ("Gem" == x.Decoration.CurrencyType || maxCoin >= x.Decoration.CurrencyAmount)));
							
							// Random decoration out of available
							float totalChance = udList.Sum(x => x.Decoration.DecorationTraderChance);
							float randomPoint = UnityEngine.Random.value * totalChance;
							UserDecoration targetUser = null;
							foreach (UserDecoration userDecoration in udList)
							{
								if (randomPoint <= userDecoration.Decoration.DecorationTraderChance)
								{
									targetUser = userDecoration;
									break;
								}
								randomPoint -= userDecoration.Decoration.DecorationTraderChance;
							}
							if (targetUser != null)
							{
								udt.Decoration = targetUser.Decoration;
								udt.DecorationId = targetUser.Decoration.DecorationId;
								// Random discount
								int minDiscount = (int)Mathf.Round(udt.Decoration.MinDiscount * 10);
								int maxDiscount = (int)Mathf.Round(udt.Decoration.MaxDiscount * 10);
								udt.Discount = UnityEngine.Random.Range(minDiscount, maxDiscount + 1) * 0.1f;
								udt.ActionRemainTime = GeneralConfig.DecorationTraderPeriod;
								udt.ActionType = "Active";
								UserDecorationTraderDao.Save(udt);
							}
							else
							{
								udt.Reset(GeneralConfig.DecorationTraderCooldownTime);
								UserDecorationTraderDao.Save(udt);
							}
						}
						break;
					default:
						udt.ActionType = actionType;
						UserDecorationTraderDao.Save(udt);
						break;
				}
			}
		}
	}
}
