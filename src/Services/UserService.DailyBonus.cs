using System.Collections.Generic;
using System.Linq;
using IXNETEC.Models;
using IXNETEC.Business;

namespace IXNETEC.Services
{
	public partial class UserService
	{
		#region Daily Bonus

		[Preload]
		public IEnumerable<DailyBonus> DailyBonusList
		{
			get
			{
				if (_dailyBonusList == null)
				{
					_dailyBonusList = DailyBonusDao.GetAll().OrderBy(x => x.GroupId).ThenBy(x => x.Day).ToList();
				}
				return _dailyBonusList;
			}
		}

		/// <summary>
		/// Seeds the daily bonus clock with the server's unix time in seconds.
		/// </summary>
		public void InitDailyBonusTimestamp(long serverTime)
		{
			_dailyBonustimestamp = serverTime;
		}

		/// <summary>
		/// Null until the server day is later than the day of the last claim. Otherwise the next day
		/// of the current group, else the first day of the next group, else the first group again.
		/// </summary>
		public DailyBonus GetNextClaimableDailyBonus()
		{
			if (_dailyBonustimestamp / OneDayInSecond <= UserData.DailyBonusLastCollectTimestamp / OneDayInSecond)
			{
				return null;
			}
			return DailyBonusList.FirstOrDefault(x => x.GroupId == UserData.DailyBonusCurrentGroupId && x.Day == UserData.DailyBonusLastCollectDay + 1)
				?? DailyBonusList.FirstOrDefault(x => x.GroupId > UserData.DailyBonusCurrentGroupId)
				?? DailyBonusList.FirstOrDefault();
		}

		/// <summary>
		/// Pays the bonus and records the day claimed. Returns true for an item already owned, which
		/// pays TokenGachaDuplicateGem instead.
		/// </summary>
		public bool ClaimDailyBonus(DailyBonus dailyBonus)
		{
			bool isAlreadyOwned = false;
			switch (dailyBonus.RewardType)
			{
				case "Skill":
					AddUserBuff(dailyBonus);
					break;
				case "Trader":
					isAlreadyOwned = GainTraderById(dailyBonus.RewardId);
					break;
				case "Decoration":
					isAlreadyOwned = GainDecorationById(dailyBonus.RewardId);
					break;
				case "PlayerCustom":
					isAlreadyOwned = GainPlayerCustomById(UserPlayer.IsMale() ? dailyBonus.RewardId : dailyBonus.RewardIdFemale);
					break;
				default:
					EarnCurrency(dailyBonus.RewardType, dailyBonus.RewardAmount);
					break;
			}
			UserData.DailyBonusCurrentGroupId = dailyBonus.GroupId;
			UserData.DailyBonusLastCollectDay = dailyBonus.Day;
			UserData.DailyBonusLastCollectTimestamp = _dailyBonustimestamp;
			UserDataDao.Save(UserData);
			return isAlreadyOwned;
		}

		/// <summary>
		/// The level 1 upgrade of the daily bonus skill (501 to 504): its Amount is the buff amount
		/// and its Duration the buff hours.
		/// </summary>
		public float GetDailyBonusSkillAmount(int skillId)
		{
			SkillUpgrade skillUpgrade = GetSkillUpgrade(skillId, 1);
			return skillUpgrade != null ? skillUpgrade.Amount : 0f;
		}

		public int GetDailyBonusSkillBuffHours(int skillId)
		{
			SkillUpgrade skillUpgrade = GetSkillUpgrade(skillId, 1);
			return skillUpgrade != null ? skillUpgrade.Duration : 0;
		}

		public bool IsDailyBonusTrader(int traderId)
		{
			return DailyBonusList.Any(x => x.RewardType == "Trader" && x.RewardId == traderId);
		}

		#endregion
	}
}
