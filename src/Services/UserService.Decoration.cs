using System.Collections.Generic;
using System.Linq;
using IXNETEC.Models;
using IXNETEC.Business;
using UnityEngine;

namespace IXNETEC.Services
{
	public partial class UserService
	{
		#region Decoration

		[Preload]
		public Dictionary<int, Decoration> DecorationDictionary
		{
			get
			{
				if (_decorationDictionary == null)
				{
					_decorationDictionary = DecorationDao.GetAll().ToDictionary(x => x.DecorationId);
				}
				return _decorationDictionary;
			}
		}

		public Decoration GetDecoration(int decorationId)
		{
			return DecorationDictionary.ContainsKey(decorationId) ? DecorationDictionary[decorationId] : null;
		}

		/// <summary>
		/// One row per configured decoration; a decoration with no saved row gets an unowned one.
		/// </summary>
		[Preload]
		public List<UserDecoration> UserDecorationList
		{
			get
			{
				if (_UserDecorationList == null)
				{
					Dictionary<int, UserDecoration> saved = UserDecorationDao.GetAll().ToDictionary(x => x.DecorationId);
					_UserDecorationList = new List<UserDecoration>();
					foreach (Decoration decoration in DecorationDictionary.Values)
					{
						UserDecoration ud;
						if (!saved.TryGetValue(decoration.DecorationId, out ud))
						{
							ud = new UserDecoration() { DecorationId = decoration.DecorationId };
							UserDecorationDao.Create(ud);
						}
						ud.Decoration = decoration;
						_UserDecorationList.Add(ud);
					}
				}
				return _UserDecorationList;
			}
		}

		public UserDecoration GetUserDecoration(int decorationId)
		{
			return UserDecorationList.FirstOrDefault(x => x.DecorationId == decorationId);
		}

		/// <summary>
		/// The decoration slots of each world map, by world map id.
		/// </summary>
		[Preload]
		public Dictionary<int, List<UserDecorationType>> UserDecorationTypeDictionary
		{
			get
			{
				if (_userDecorationTypeDictionary == null)
				{
					_userDecorationTypeDictionary = new Dictionary<int, List<UserDecorationType>>();
					foreach (UserDecorationType udt in UserDecorationTypeDao.GetAll())
					{
						udt.Decoration = GetDecoration(udt.DecorationId);
						GetUserDecorationTypeList(udt.WorldMapId).Add(udt);
					}
				}
				return _userDecorationTypeDictionary;
			}
		}

		public List<UserDecorationType> GetUserDecorationTypeList(int worldMapId = 0)
		{
			if (worldMapId == 0)
			{
				worldMapId = GetCurrentWorldMapId();
			}
			if (!UserDecorationTypeDictionary.ContainsKey(worldMapId))
			{
				UserDecorationTypeDictionary[worldMapId] = new List<UserDecorationType>();
			}
			return UserDecorationTypeDictionary[worldMapId];
		}

		/// <summary>
		/// The slot of that type on the map (0: current); a decoration of map 0 goes on the current map.
		/// </summary>
		public UserDecorationType GetUserDecorationType(string decorationType, int worldMapId = 0)
		{
			return GetUserDecorationTypeList(worldMapId).FirstOrDefault(x => x.DecorationType == decorationType);
		}

		/// <summary>
		/// Makes a slot for every decoration type of the current map and owns and places the map's
		/// default decorations. Called on start and after travel.
		/// </summary>
		public void InitUserDecorationType()
		{
			int worldMapId = GetCurrentWorldMapId();
			foreach (UserDecoration ud in UserDecorationList.Where(x => IsMatchWorldMap(x.Decoration.WorldMapId, worldMapId)))
			{
				if (GetUserDecorationType(ud.Decoration.DecorationType, worldMapId) == null)
				{
					UserDecorationType udt = new UserDecorationType()
					{
						DecorationType = ud.Decoration.DecorationType,
						WorldMapId = worldMapId
					};
					UserDecorationTypeDao.Create(udt);
					GetUserDecorationTypeList(worldMapId).Add(udt);
				}
			}
			foreach (UserDecoration ud in UserDecorationList.Where(x => x.Decoration.Default && x.Decoration.WorldMapId == worldMapId))
			{
				GainDecoration(ud);
			}
		}

		/// <summary>
		/// Owns the decoration (once: task, theme achievement) and places it when its slot is empty.
		/// </summary>
		public void GainDecoration(UserDecoration ud)
		{
			if (!ud.Owned)
			{
				ud.Owned = true;
				UserDecorationDao.Save(ud);
				TaskFulfill(TaskId.HaveDecoration, ud.DecorationId, 1);
				if (ud.Decoration.ThemeId > 0)
				{
					UpdateAchievementAmount(string.Format("CollectTheme{0:00}", ud.Decoration.ThemeId), 1);
				}
			}
			UserDecorationType udt = GetUserDecorationType(ud.Decoration.DecorationType, ud.Decoration.WorldMapId);
			if (udt != null && udt.DecorationId == 0)
			{
				AssignUserDecoration(ud, udt);
			}
		}

		/// <summary>
		/// Returns true for a duplicate, which pays TokenGachaDuplicateGem instead. An unknown id
		/// returns false and changes nothing.
		/// </summary>
		public bool GainDecorationById(int decorationId)
		{
			UserDecoration ud = GetUserDecoration(decorationId);
			if (ud == null)
			{
				return false;
			}
			if (ud.Owned)
			{
				EarnGem(GeneralConfig.TokenGachaDuplicateGem);
				return true;
			}
			GainDecoration(ud);
			return false;
		}

		/// <summary>
		/// Puts the decoration in the slot; the slot's earning restarts and the skills are rebuilt.
		/// </summary>
		public void AssignUserDecoration(UserDecoration ud, UserDecorationType udt)
		{
			if (ud == null || udt == null)
			{
				return;
			}
			udt.Decoration = ud.Decoration;
			udt.DecorationId = ud.DecorationId;
			udt.Show = true;
			udt.EarnCurrencyRemainTime = ud.Decoration.EarnCooldownTime;
			UserDecorationTypeDao.Save(udt);
			InitDecorationSkill();
			UpdateCurrentEarnCoin();
		}

		/// <summary>
		/// Full price, or the decoration trader's price while it offers this decoration (Discount is
		/// the fraction kept).
		/// </summary>
		public long GetDecorationDiscountPrice(Decoration decoration)
		{
			UserDecorationTrader udt = GetUserDecorationTrader(0);
			if (udt != null && udt.DecorationId == decoration.DecorationId && udt.Discount > 0)
			{
				return (long)(decoration.CurrencyAmount * udt.Discount);
			}
			return decoration.CurrencyAmount;
		}

		/// <summary>
		/// Buys, owns and places the decoration; bought from the decoration trader, the trader leaves.
		/// </summary>
		public void BuyDecoration(Decoration decoration, bool fromDecorationTrader)
		{
			long price = GetDecorationDiscountPrice(decoration);
			if (!CanSpendCurrency(decoration.CurrencyType, price))
			{
				return;
			}
			SpendCurrency(decoration.CurrencyType, price);
			UpdateStatsAction("Decoration" + decoration.CurrencyType + "Spent", price);
			UserDecoration ud = GetUserDecoration(decoration.DecorationId);
			GainDecoration(ud);
			AssignUserDecoration(ud, GetUserDecorationType(decoration.DecorationType, decoration.WorldMapId));
			if (fromDecorationTrader)
			{
				UpdateDecorationTraderAction("LeaveTransition", 0);
			}
		}

		/// <summary>
		/// The skill's description with its [AMOUNT], else what the decoration earns, else empty.
		/// </summary>
		public string GetDecorationDescription(Decoration decoration)
		{
			Skill skill = GetSkill(decoration.SkillId);
			if (skill != null)
			{
				return GetTranslatedNewMessage(skill.Description).Replace("[AMOUNT]", Mathf.Abs(decoration.SkillAmount).ToString());
			}
			if (decoration.EarnCurrencyAmount > 0)
			{
				return GetTranslatedNewMessage("UI_Decoration_Earn_" + decoration.EarnCurrencyType)
					.Replace("[AMOUNT]", decoration.EarnCurrencyAmount.ToString())
					.Replace("[TIME]", decoration.EarnCooldownTime.ToString());
			}
			return string.Empty;
		}

		#endregion

		#region Decoration Theme

		public int GetOwnedDecorationTheme(int themeId)
		{
			return UserDecorationList.Count(x => x.Owned && x.Decoration.ThemeId == themeId);
		}

		public int GetDecorationCountByThemeId(int themeId)
		{
			if (_decorationThemeItemCountDictionary == null)
			{
				_decorationThemeItemCountDictionary = new Dictionary<int, int>();
			}
			if (!_decorationThemeItemCountDictionary.ContainsKey(themeId))
			{
				_decorationThemeItemCountDictionary[themeId] = DecorationDictionary.Values.Count(x => x.ThemeId == themeId);
			}
			return _decorationThemeItemCountDictionary[themeId];
		}

		#endregion

		#region Decoration Skill

		/// <summary>
		/// Sums the skills of the decorations shown on the current map.
		/// </summary>
		public void InitDecorationSkill()
		{
			_decorateSkillIdDictionary = new Dictionary<int, SkillData>();
			foreach (UserDecorationType udt in GetUserDecorationTypeList())
			{
				if (udt.Show && udt.Decoration != null && udt.Decoration.SkillId > 0)
				{
					if (!_decorateSkillIdDictionary.ContainsKey(udt.Decoration.SkillId))
					{
						_decorateSkillIdDictionary[udt.Decoration.SkillId] = new SkillData();
					}
					_decorateSkillIdDictionary[udt.Decoration.SkillId].AddAmount(udt.Decoration.SkillAmount, udt.Decoration.SkillRank);
				}
			}
		}

		public bool HasDecorationSkill(int skillId)
		{
			return _decorateSkillIdDictionary != null && _decorateSkillIdDictionary.ContainsKey(skillId) && _decorateSkillIdDictionary[skillId].Count > 0;
		}

		/// <summary>
		/// Stored amounts are in hundredths, as for player customs: 150 gives 1.5.
		/// </summary>
		public float GetDecorationSkillAmount(int skillId, int rank = 0)
		{
			return HasDecorationSkill(skillId) ? _decorateSkillIdDictionary[skillId].GetAmount(rank) / 100f : 0f;
		}

		#endregion
	}
}
