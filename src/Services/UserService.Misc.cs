using System;
using IXNETEC.Models;
using IXNETEC.Business;
using UnityEngine;

namespace IXNETEC.Services
{
	public partial class UserService
	{
		const string DontShowMarginalAlertKey = "dont_show_marginal_alert";

		#region Easter Egg

		/// <summary>
		/// Naming the player "king arthur" (any case) hires the reward trader once; onGained then runs.
		/// </summary>
		public void CheckAndClaimEasterEgg(string playerName, Action<Trader> onGained)
		{
			if (playerName.ToLower() == EasterEggKingArthur)
			{
				UserTrader ut = GetUserTraderByTraderId(KingArthurRewardTraderId);
				if (ut != null && !ut.IsOwned)
				{
					CreateUserTrader(ut.Trader);
					onGained(ut.Trader);
				}
			}
		}

		public bool IsEasterEggTrader(int traderId)
		{
			return traderId == KingArthurRewardTraderId;
		}

		#endregion

		public bool IsDontShowMarginalAlert()
		{
			return PlayerPrefs.GetInt(DontShowMarginalAlertKey, 0) == 1;
		}

		public void SetDontShowMarginalAlert()
		{
			PlayerPrefs.SetInt(DontShowMarginalAlertKey, 1);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// True when the save was first launched with a version before 1.3.0.
		/// </summary>
		public bool IsOldUserBefore1_3_0()
		{
			Version version;
			return Version.TryParse(UserData.LaunchVersion, out version) && version < new Version(1, 3, 0);
		}

		public bool IsNewUser()
		{
			return !IsOldUserBefore1_3_0();
		}

		/// <summary>
		/// A negative gem, token or key balance cannot be reached by play, only by editing the save.
		/// </summary>
		public bool HasCheated()
		{
			return UserData.UserGem < 0 || UserData.UserToken < 0 || UserData.UserKey < 0;
		}

		public void RemoveAds()
		{
			UserData.RemoveAds = true;
			UserDataDao.Save(UserData);
		}
	}
}
