/*
 * Holds six investment value totals and passes them by reference to
 * UserService.UpdatePlayerInvestmentValue on each LogProgression call, so updated values carry
 * over between calls. The UserService is resolved from Melsatra.SC on first use and cached.
 */
using UnityEngine;

namespace IXNETEC.Services
{
	/// <summary>
	/// Statistics service.
	/// </summary>
	public class StatisticsService
	{
		private UserService _UserService;
		public UserService UserService
		{
			get
			{
				if( _UserService == null)
				{
					_UserService = Melsatra.SC.Resolve<UserService>();
				}
				
				return _UserService;
			}
		}
		
		public void Init()
		{
		
		}
		
		
		/// <summary>
		/// These start at zero and change only through the ref arguments in LogProgression.
		/// </summary>
		private long _bondValue;
        private long _artifactValue;
        private long _stockValue;
        private long _jpbondValue;
        private long _jpartifactValue;
        private long _jpstockValue;
	    public void LogProgression()
		{
            var userStat = UserService.UserStats;
            UserService.UpdatePlayerInvestmentValue(ref _bondValue, ref _artifactValue,
                ref _stockValue, ref _jpbondValue, ref _jpartifactValue, ref _jpstockValue);
		}
		
		public void LogInitGame()
		{
		}
		
	}
}
