/*
 * Debug helpers for the player investment price simulation, each run under _playerInvestmentLock
 * so it serializes with any other code holding that lock. One forces a price pattern and one
 * refreshes the price once. The third feeds each generated price back into
 * GetPlayerInvestmentPrice, reseeding Unity's random generator at each step from an accumulated
 * refresh time, and writes the series to a text file.
 */
using System.IO;
using IXNETEC.Business;
using IXNETEC.Models;
using UnityEngine;

namespace IXNETEC.Services
{
	public partial class UserService
	{
		public void ConfigTest_ChangePattern(UserPlayerInvestment userPlayerInvestment, int pattern, int remainCount)
		{
			lock (_playerInvestmentLock)
			{
				PlayerInvestmentPattern playerInvestmentPattern = GetPlayerInvestmentPattern(userPlayerInvestment.InvestmentId, pattern);

				if (playerInvestmentPattern == null)
				{
					Debug.LogWarning("no such pattern");
					return;
				}

				userPlayerInvestment.PlayerInvestmentPattern = playerInvestmentPattern;
				userPlayerInvestment.CurrentPattern = pattern;
				// A remainCount of 0 means the pattern's own Count is used; any other value,
				// including a negative one, is stored as given.
				userPlayerInvestment.RemainPatternCount = remainCount == 0 ? playerInvestmentPattern.Count : remainCount;
				UserPlayerInvestmentDao.Save(userPlayerInvestment);
			}
		}
		
		public void ConfigTest_RefreshPrice(UserPlayerInvestment userPlayerInvestment)
		{
			lock (_playerInvestmentLock)
			{
				RefreshPlayerInvestmentPrice(userPlayerInvestment, 1);	
			}
		}

		public void ConfigTest_GenerateFile(UserPlayerInvestment userPlayerInvestment, int refreshCount)
		{
			if (userPlayerInvestment == null)
			{
				Debug.LogWarning("open PlayerInvestmentPanelView to use");
				return;
			}

			lock (_playerInvestmentLock)
			{
				// The path is relative, so the file lands in the process working directory, and an
				// existing file for this investment is replaced.
				string filePath = "investment_" + userPlayerInvestment.InvestmentId + ".txt";
				if (File.Exists(filePath))
					File.Delete(filePath);

				StreamWriter sw = File.CreateText(filePath);

				int testRefreshCount = refreshCount;
				float orgPrice = 0;
				float testPrice = GetPlayerInvestmentPrice(userPlayerInvestment, 0);
				// _initTime is shared service state; it restarts at 0 and grows by
				// InvestmentRefreshTime per step, so with a refresh time of 30 the seeds are 30,
				// 60, 90 and so on.
				_initTime = 0;
				while (testRefreshCount > 0)
				{
					testRefreshCount--;
					// Each row is the price, a tab, then the current pattern; a refreshCount of 0
					// or less leaves the file empty.
					sw.WriteLine(testPrice.ToString() + "\t" + userPlayerInvestment.CurrentPattern.ToString());
					_initTime += userPlayerInvestment.PlayerInvestment.InvestmentRefreshTime;
					UnityEngine.Random.seed = _initTime;
					orgPrice = testPrice;
					testPrice = GetPlayerInvestmentPrice(userPlayerInvestment, orgPrice);	
				}

				sw.Close();

				Debug.Log(filePath + " generated");
			}
		}
	}
}
