/*
 * Runs the lending, interest-chart, mail and news features of the user service. A finished loan
 * pays currency back, updates the lender's return history and the player's popularity, and returns
 * the record to waiting; the per-tick cooldown update accrues interest and moves records between
 * states. The interest chart keeps 20 points per world map, built from weighted random patterns
 * and clamped to the price range found in the pattern table. Mail for each owned world map
 * alternates between a cooldown and a present picked by weighted chance, with an ad-backed gem
 * mail when ads are available. Data tables are cached lazily on first access.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;
using IXNETEC.Models;
using Melsatra.AdsService;
using UnityEngine;

namespace IXNETEC.Services
{
    public partial class UserService 
    {
		#region Lend Record Method

		/// <summary>
		/// Pays back the principal plus all interest collected so far, then clears the collected
		/// amounts so the record can be reused. The work is committed once at the end.
		/// </summary>
		public void LendSuccessResult(UserLendRecord ulr)
		{
			EarnCurrency(ulr.LendCurrency, ulr.LendAmount + ulr.CollectAmount);
			ulr.CollectAmount = 0;
			ulr.CollectedAmount = 0;
			// The lifetime lend total only tracks coin loans.
			if (ulr.LendCurrency == "Coin")
			{
				UserData.TotalLendCollected += ulr.LendAmount;
				UserDataDao.Save(UserData);
			}
			var userLender = GetUserLender(ulr.LenderId);
			userLender.SuccessReturnCount++;
			UserLenderDao.Save(userLender);
			// Popularity rises by one per successful loan, up to MaxLendPopularity.
			if (UserData.LendPopularity < MaxLendPopularity)
			{
				UserData.LendPopularity++;
				UserDataDao.Save(UserData);
			}
			LendRecordChangeToWaiting(ulr);
			// The success counter stops rising once the token reward is claimable, so it sits at
			// the threshold until ClaimLoanTokenReward resets it.
			if (!CanClaimLendTokenReward())
			{
				UserData.LendSuccessCount++;
				UserDataDao.Save(UserData);
			}
			CommitUnitOfWork();
		}

		/// <summary>
		/// On a default only the interest collected so far is paid out; the principal is lost.
		/// Popularity drops by one but never below zero.
		/// </summary>
		public void LendFailResult(UserLendRecord ulr)
		{
			EarnCurrency(ulr.LendCurrency, ulr.CollectAmount);
			ulr.CollectAmount = 0;
			ulr.CollectedAmount = 0;
			var userLender = GetUserLender(ulr.LenderId);
			userLender.FailReturnCount++;
			UserLenderDao.Save(userLender);
			if (UserData.LendPopularity > 0)
			{
				UserData.LendPopularity--;
				UserDataDao.Save(UserData);
			}
			LendRecordChangeToWaiting(ulr);
			CommitUnitOfWork();
		}

		/// <summary>
		/// Resets the success counter and grants the configured tokens only when the threshold has
		/// been reached; otherwise it does nothing.
		/// </summary>
		public void ClaimLoanTokenReward()
		{
			if (CanClaimLendTokenReward())
			{
				UserData.LendSuccessCount = 0;
				EarnToken(GeneralConfig.LendSuccessTokenReward);
			}
		}

		public bool CanClaimLendTokenReward()
		{
			return UserData.LendSuccessCount >= GeneralConfig.LendSuccessCount;
		}

		/// <summary>
		/// The first default check returns 0 and a missing config returns 1. Otherwise a random
		/// rate from the config's range is raised by the first historical band whose threshold is
		/// at least the lender's fail ratio, then clamped to the global limits. Example: 1 failure
		/// in 4 returns gives 0.25, which picks the first band with a threshold of 0.25 or more.
		/// </summary>
		public float GetDefaultRate(int lenderId)
		{
			if (IsFirstDefaultRate())
			{
				return 0f;
			}
			var userLender = GetUserLender(lenderId);
			var interestRate = GetCurrentInterestRate();
			var config = GetInterestDefaultConfig(userLender.Lender.LenderClassType, userLender.Lender.LendPeriod, interestRate);
			if (config == null)
			{
				return 1f;
			}
			var defaultRate = Random.Range(config.MinDefaultRate, config.MaxDefaultRate);
			if (userLender.TotalReturnCount > 0)
			{
				// Both counts are cast to float so the ratio is not cut to 0 by integer division.
				var historicalRate = (float)userLender.FailReturnCount / (float)userLender.TotalReturnCount;
				for (var i = 0; i < HistoricalDefaultConfigList.Count; i++)
				{
					if (historicalRate <= HistoricalDefaultConfigList[i].HistoricalDefaultRate)
					{
						defaultRate += HistoricalDefaultConfigList[i].DefaultRate;
						break;
					}
				}
			}
			if (defaultRate < GeneralConfig.MinDefaultRate)
			{
				defaultRate = GeneralConfig.MinDefaultRate;
			}
			else if (defaultRate > GeneralConfig.MaxDefaultRate)
			{
				defaultRate = GeneralConfig.MaxDefaultRate;
			}
			return defaultRate;
		}

		/// <summary>
		/// Returns null when the lender class has no entry, which GetDefaultRate turns into a rate
		/// of 1.
		/// </summary>
		public InterestDefaultConfig GetInterestDefaultConfig(int lenderClassType, string lendPeriod, int interestRate)
		{
			InterestDefaultConfig config = null;
			if (InterestDefaultDictionary.ContainsKey(lenderClassType))
			{
				config = InterestDefaultDictionary[lenderClassType].GetInterestDefaultConfig(lendPeriod, interestRate);
			}
			return config;
		}

		/// <summary>
		/// The chart's current index value is used as the interest rate for the current world map.
		/// </summary>
		public int GetCurrentInterestRate()
		{
			var ulc = GetUserLendChart();
			return ulc.ChartIndexCurrent;
		}

		/// <summary>
		/// Returns the two animation frame names for a lender's head or body, built from the lender
		/// id.
		/// </summary>
		public string[] GetLenderAnimationSpriteName(int lenderId, bool isHead)
		{
			if (isHead)
			{
				return new string[]
				{
					string.Format("lend_character_{0}_head_front_2", lenderId),
					string.Format("lend_character_{0}_head_front_3", lenderId)
				};
			}
			return new string[]
			{
				string.Format("lend_character_{0}_stand_body_front_2", lenderId),
				string.Format("lend_character_{0}_stand_body_front_3", lenderId)
			};
		}

		public string[] GetDebtCollectorAnimationSpriteName(bool isHead)
		{
			if (isHead)
			{
				return new string[] { "debt_collector_head_front_2", "debt_collector_head_front_3" };
			}
			return new string[] { "debt_collector_stand_body_front_2", "debt_collector_stand_body_front_3" };
		}

		/// <summary>
		/// The key joins the text type and lender id, so type "Greet" and lender 3 look up
		/// "LenderGreet3".
		/// </summary>
		public string GetLenderDialogText(int lenderId, string textType)
		{
			var key = string.Format("Lender{0}{1}", textType, lenderId);
			return GetTranslatedNewMessage(key);
		}

		/// <summary>
		/// Locked records are skipped. A waiting record counts its cooldown down and gets a new
		/// lender once it drops below zero. A collecting record adds one interest payment each time
		/// its collect timer runs out, and moves to Result when its cooldown ends.
		/// </summary>
		public void UpdateUserLendRecordCooldowns(float time, UserLendChart ulc)
		{
			foreach (var item in UserLendRecordDictionary)
			{
				if (item.Value.IsLocked)
				{
					continue;
				}
				var ulr = item.Value;
				if (ulr.State == UserLendRecord.LendRecordState.WaitForNextLender)
				{
					ulr.CoolDown -= time;
					if (ulr.CoolDown < 0f)
					{
						LendRecordGenLender(ulr);
					}
					UserLendRecordDao.Save(ulr);
				}
				else if (ulr.State == UserLendRecord.LendRecordState.Collecting)
				{
					// When the elapsed time is longer than the wait for the next payment, several
					// payments are due at once. Only time up to the remaining cooldown counts, and
					// at most 100 payments are made in one call.
					if (time > ulr.NextCollectTime)
					{
						// Example: time 7, CoolDown 5 and NextCollectTime 2 gives remainTime 5.
						// After the first payment remainTime is 3, and payments continue while it
						// covers the next interval.
						var remainTime = time > ulr.CoolDown ? ulr.CoolDown : time;
						var maxCollectCount = 100;
						do
						{
							ulr.CollectAmount += ulr.Interest;
							remainTime -= ulr.NextCollectTime;
							ulr.UpdateNextCollectionTime(true);
							maxCollectCount--;
						} while (remainTime >= ulr.NextCollectTime && maxCollectCount > 0);
						// The time left over counts toward the next payment.
						ulr.NextCollectTime -= remainTime;
					}
					else
					{
						ulr.NextCollectTime -= time;
						if (ulr.NextCollectTime <= 0f)
						{
							ulr.CollectAmount += ulr.Interest;
							ulr.UpdateNextCollectionTime(false);
						}
					}
					// When the loan period ends, both timers are zeroed and the record waits in
					// Result for LendSuccessResult or LendFailResult.
					ulr.CoolDown -= time;
					if (ulr.CoolDown <= 0f)
					{
						ulr.CoolDown = 0f;
						ulr.NextCollectTime = 0f;
						ulr.State = UserLendRecord.LendRecordState.Result;
					}
					UserLendRecordDao.Save(ulr);
				}
			}
		}

		#endregion

		#region Lend LendChartPattern Method

		/// <summary>
		/// On first access, loads every pattern row and groups the rows by pattern id. The same
		/// pass records the lowest and highest index price and the first row read, which
		/// FirstPattern, MinInterestPrice and MaxInterestPrice depend on.
		/// </summary>
		[Preload]
		public Dictionary<int, LendChartPatternContainer> LendChartPatternDictionary
		{
			get
			{
				if (_lendChartPatternDictionary == null)
				{
					_lendChartPatternDictionary = new Dictionary<int, LendChartPatternContainer>();
					var dataList = LendChartPatternDao.GetAll();
					foreach (var data in dataList)
					{
						if (!_lendChartPatternDictionary.ContainsKey(data.PatternId))
						{
							_lendChartPatternDictionary[data.PatternId] = new LendChartPatternContainer(data.PatternId,data.PatternType);
						}
						_lendChartPatternDictionary[data.PatternId].AddLendChartPattern(data);

						if (_minInterestPrice > data.IndexPrice)
						{
							_minInterestPrice = data.IndexPrice;
						}

						if(_maxInterestPrice<data.IndexPrice)
						{
							_maxInterestPrice = data.IndexPrice;
						}

						if(_firstPattern==null)
						{
							_firstPattern = data;
						}

					}
				}
				return _lendChartPatternDictionary;
			}
		}

		/// <summary>
		/// Reading the dictionary's Count forces the lazy load, which fills _firstPattern as a side
		/// effect.
		/// </summary>
		LendChartPattern FirstPattern
		{
			get
			{
				if (_firstPattern == null)
				{
					var tCount = LendChartPatternDictionary.Count;
				}
				return _firstPattern;
			}
		}

		/// <summary>
		/// While the field still holds int.MaxValue the table has not been loaded, so reading Count
		/// loads it and sets the field.
		/// </summary>
		public int MinInterestPrice
		{
			get
			{
				if (_minInterestPrice >= int.MaxValue)
				{
					var t = LendChartPatternDictionary.Count;
				}
				return _minInterestPrice;
			}
		}

		/// <summary>
		/// A negative value means the table has not been loaded yet; reading Count fills it.
		/// </summary>
		public int MaxInterestPrice
		{
			get
			{
				if (_maxInterestPrice < 0)
				{
					var t = LendChartPatternDictionary.Count;
				}
				return _maxInterestPrice;
			}
		}

		private LendChartPattern GetLendChartPattern(int patternId, int price)
		{
			if (LendChartPatternDictionary.ContainsKey(patternId))
			{
				return LendChartPatternDictionary[patternId].GetLendChartPattern(price);
			}
			return null;
		}

		/// <summary>
		/// Picks a random pattern other than the current one, and never moves from a Stable pattern
		/// to another Stable one. With one candidate or none it falls back to pattern id 1.
		/// </summary>
		private int GetNextInterestPattern(UserLendChart userLendChart, LendChartPattern lcp)
		{
			var isStable = lcp.PatternType == "Stable";
			var patternIdList = new List<int>();
			foreach (var item in LendChartPatternDictionary)
			{
				if (item.Key != lcp.PatternId)
				{
					if (isStable && item.Value.PatternType == "Stable")
					{
						continue;
					}
					patternIdList.Add(item.Key);
				}
			}
			if (patternIdList.Count > 1)
			{
				return patternIdList[Random.Range(0, patternIdList.Count)];
			}
			return 1;
		}

		/// <summary>
		/// Each call uses up one step of the current pattern, and switches to a new pattern when
		/// none are left. The point stays flat with chance PriceFlatChance; otherwise it rises or
		/// falls by 1 to MaxUnitChange units. Example: unit 5 and MaxUnitChange 3 give an offset of
		/// 5, 10 or 15.
		/// </summary>
		public int GenerateNextInterestPoint(int currentValue, UserLendChart userLendChart)
		{
			var lcp = GetLendChartPattern(userLendChart.CurrentPattern, currentValue);
			if (userLendChart.RemainPatternCount <= 0)
			{
				userLendChart.CurrentPattern = GetNextInterestPattern(userLendChart, lcp);
				lcp = GetLendChartPattern(userLendChart.CurrentPattern, currentValue);
				userLendChart.RemainPatternCount = lcp.PatternCount;
			}
			if (Random.Range(0f, 1f) <= lcp.PriceFlatChance)
			{
				userLendChart.RemainPatternCount--;
				return ClampInterestValue(currentValue);
			}
			
			var rise = Random.Range(0f, 1f) <= lcp.PriceRiseChance;
			// The integer Random.Range excludes its upper bound, hence the + 1.
			var offset = lcp.ChangePriceUnit * Random.Range(1, lcp.MaxUnitChange + 1);
			userLendChart.RemainPatternCount--;
			return ClampInterestValue(currentValue + (rise ? offset : -offset));
		}

		/// <summary>
		/// Keeps chart values within the lowest and highest index price found across all pattern
		/// rows.
		/// </summary>
		private int ClampInterestValue(int currentValue)
		{
			if (currentValue > MaxInterestPrice)
			{
				return MaxInterestPrice;
			}
			if (currentValue < MinInterestPrice)
			{
				return MinInterestPrice;
			}
			return currentValue;
		}

		public Dictionary<int, UserLendChart> UserLendChartDictionary
		{
			get
			{
				if (_userLendChartDictionary == null)
				{
					_userLendChartDictionary = new Dictionary<int, UserLendChart>();
					var dataList = UserLendChartDao.GetAll();
					foreach (var data in dataList)
					{
						_userLendChartDictionary[data.WorldMapId] = data;
					}
				}
				return _userLendChartDictionary;
			}

		}

		/// <summary>
		/// World map id 0 means the current world map. A missing chart is built with all 20 points,
		/// stored and cached before it is returned.
		/// </summary>
		public UserLendChart GetUserLendChart(int worldMapId = 0)
		{
			if (worldMapId == 0)
			{
				worldMapId = GetCurrentWorldMapId();
			}
			if (!UserLendChartDictionary.ContainsKey(worldMapId))
			{
				var data = new UserLendChart();
				data.WorldMapId = worldMapId == 0 ?
					GetCurrentWorldMapId() : worldMapId;
				UpdateUserLendChart(data, 0, false);
				UserLendChartDao.Create(data);
				UserLendChartDictionary.Add(worldMapId, data);
			}
			return UserLendChartDictionary[worldMapId];
		}

		/// <summary>
		/// A chart with no pattern gets 20 fresh points starting at the first pattern's price.
		/// Otherwise the points shift left by refreshCount and new points fill the end. The refresh
		/// timer is reset and the trigger flag is set in both cases.
		/// </summary>
		public void UpdateUserLendChart(UserLendChart userLendChart
			, int refreshCount = 1, bool saveNow = true)
		{
			if (userLendChart.CurrentPattern == 0)
			{
				var lcp = FirstPattern;
				userLendChart.CurrentPattern = lcp.PatternId;
				for (var i = 0; i < 20; i++)
				{
					if (i == 0)
					{
						userLendChart.SetIndexPointValue(i, lcp.IndexPrice);
					}
					else
					{
						// Each new point grows from the point before it, so the chart forms a
						// continuous walk.
						userLendChart.SetIndexPointValue(i, GenerateNextInterestPoint(userLendChart.GetIndexPointValue(i - 1), userLendChart));
					}
				}
			}
			else
			{
				// Example: with refreshCount 2, points 2 to 19 move to 0 to 17. Points 18 and 19
				// are then generated in turn, the first from NextChartIndex10 and the second from
				// the point just made.
				var tempValue = userLendChart.NextChartIndex10;
				for (var i = 0; i < 20; i++)
				{
					var idx = i + refreshCount;
					if (idx < 20)
					{
						userLendChart.SetIndexPointValue(i, userLendChart.GetIndexPointValue(idx));
					}
					else
					{
						userLendChart.SetIndexPointValue(i, GenerateNextInterestPoint(tempValue, userLendChart));
						tempValue = userLendChart.GetIndexPointValue(i);
					}
				}
			}

			var refreshTime = GeneralConfig.LendChartRefreshInterval;
			userLendChart.RemainRefreshTime = refreshTime;
			if (saveNow)
			{
				UserLendChartDao.Save(userLendChart);
			}
			userLendChart.UpdateLendChartTrigger = true;
		}


		#endregion

		#region Mail

		/// <summary>
		/// The ads service is resolved on first use. If resolution fails, the field stays null and
		/// resolution is tried again on the next access.
		/// </summary>
		private IAdsService AdsService
		{
			get
			{
				if(_adsService==null)
				{
					Melsatra.SC.TryResolve(out _adsService);
				}
				return _adsService;
			}
		}

		/// <summary>
		/// Ads count as available only when a service resolved and it has an ad for the default
		/// zone.
		/// </summary>
		public bool AdsEnabled => AdsService != null && AdsService.HasAds( IXNETECApplicationDetails.CurrentDetails.DefaultAdZoneKey);

		[Preload]
		public List<Mail> MailList
		{
			get
			{
				if (_MailList == null)
				{
					_MailList = MailDao.GetAll().ToList();
				}
				return _MailList;
			}
		}
		public Mail GetMail(int mailId)
		{
			return MailList.FirstOrDefault(x => x.MailId == mailId);
		}

		[Preload]
		public Dictionary<int, UserMail> UserMailDictionary
		{
			get
			{
				if (_userMailDictionary == null)
				{
					_userMailDictionary = new Dictionary<int, UserMail>();
					var dataList = UserMailDao.GetAll();
					foreach (var data in dataList)
					{
						_userMailDictionary[data.UserMailId] = data;
					}
				}
				return _userMailDictionary;
			}

		}
		/// <summary>
		/// Mails are stored under their world map id, because InitUserMail sets UserMailId to the
		/// map key. Returns null when the map has no mail.
		/// </summary>
		public UserMail GetUserMail(int worldMapId = 0)
		{
			if (worldMapId == 0)
			{
				worldMapId = GetCurrentWorldMapId();
			}
			if (UserMailDictionary.ContainsKey(worldMapId))
			{
				return UserMailDictionary[worldMapId];
			}
			return null;
		}

		/// <summary>
		/// Gives each owned world map without mail a new mail in the cooldown state. For stored
		/// mails, it links the Mail object again from MailId.
		/// </summary>
		public void InitUserMail()
		{
			foreach (var item in UserWorldMapDictionary)
			{
				if (item.Value.IsOwned)
				{
					var um = GetUserMail(item.Key);
					if (um == null)
					{
						um = new UserMail()
						{
							UserMailId = item.Key,
							MailId = 0,
							Mail = null,
							ActionType = "Cooldown",
							ActionRemainTime = GeneralConfig.MailCooldownTime
						};
						UserMailDao.Create(um);
						UserMailDictionary[um.UserMailId] = um;
					}
					else
					{
						um.Mail = GetMail(um.MailId);
					}
				}
			}
		}

		/// <summary>
		/// The watch-ads gem mail with the largest amount, found once and cached.
		/// </summary>
		Mail AdsGemMail
		{
			get
			{
				if (_adsGemMail == null)
				{
					_adsGemMail = MailList.Where(x => (x.MailType == "GemDrop" && x.WatchAds)).OrderByDescending(x => x.Amount).FirstOrDefault();
				}
				return _adsGemMail;
			}
		}

		/// <summary>
		/// Checks every world map's mail, so a unique mail shown on one map is kept out of the pool
		/// on all maps. Id 0 means no mail.
		/// </summary>
		private bool HaveMailAlready(int mailId)
		{
			if (mailId == 0)
			{
				return false;
			}
			return UserMailDictionary.Values.Any(x => (x.MailId == mailId && x.ActionType ==
				"Present"));
		}

		/// <summary>
		/// Cooldown clears the mail and restarts the timer. Present chooses a mail by weighted
		/// chance, and leaves the record unchanged if nothing is chosen.
		/// </summary>
		public void UpdateMailAction(string actionType, int worldMapId = 0, bool noAds = false)
		{
			var um = GetUserMail(worldMapId);
			if (um == null)
			{
				return;
			}
			switch (actionType)
			{
				case "Cooldown":
					um.MailId = 0;
					um.Mail = null;
					um.ActionRemainTime = GeneralConfig.MailCooldownTime;
					um.ActionType = "Cooldown";
					UserMailDao.Save(um);
					break;
				case "Present":
					if (!AdsEnabled || noAds)
					{
						var resultPool = MailList.Where(x =>!x.WatchAds && 
						(!x.Unique || !HaveMailAlready(x.MailId)));
						// A weighted pick: with chances 2, 3 and 5 and Random.value 0.45, weight
						// is 4.5; it passes the first mail (4.5 > 2, leaving 2.5) and picks the
						// second (2.5 <= 3).
						var weight = Random.value * resultPool.Sum(x => x.Chance);
						foreach (var m in resultPool)
						{
							if (weight <= m.Chance)
							{
								um.ActionType = "Present";
								um.Mail = m;
								um.MailId = m.MailId;
								um.AdsWatched = false;
								UserMailDao.Save(um);
								break;
							}
							weight -= m.Chance;
						}
					}
					else
					{
						// The ad gem mail is offered only when its own cooldown has run out and no
						// map is already showing it. Offering it starts that cooldown.
						if (UserData.AdsGemRemainTime == 0 && !HaveMailAlready(AdsGemMail.MailId))
						{
							um.ActionType = "Present";
							um.Mail = AdsGemMail;
							um.MailId = AdsGemMail.MailId;
							um.AdsWatched = false;
							UserMailDao.Save(um);
							UserData.AdsGemRemainTime = GeneralConfig.AdsGemCooldownTime;
							UserDataDao.Save(UserData);
						}
						else
						{
							// Here ad mails other than the gem mail stay in the pool, while the
							// gem mail is always left out.
							var resultPool = MailList.Where(x =>(!(x.MailType == "GemDrop" && x.WatchAds) 
							&& (!x.Unique || !HaveMailAlready(x.MailId))));
							var totalChance = resultPool.Sum(x => x.Chance);
							var weight = UnityEngine.Random.value * totalChance;
							foreach (var m in resultPool)
							{
								if (weight <= m.Chance)
								{
									um.ActionType = "Present";
									um.Mail = m;
									um.MailId = m.MailId;
									um.AdsWatched = false;
									UserMailDao.Save(um);
									break;
								}
								weight -= m.Chance;
							}
						}
					}
					break;
			}
		}

		public void RejectUserMail(int worldMapId = 0)
		{
			// The mail lock serialises rejecting, watching and collecting, so they do not change
			// the same record at once.
			lock (_mailLock)
			{
				UpdateMailAction("Cooldown", worldMapId);
			}
		}

		public void WatchAdsUserMail()
		{
			lock (_mailLock)
			{
				var um = GetUserMail();
				if (um != null)
				{
					um.AdsWatched = true;
					UserMailDao.Save(um);
					UpdateStatsAction("VideoViews", 1);
				}
			}
		}
		/// <summary>
		/// Mails with a duration become a buff, and others pay out at once; both then return to
		/// cooldown. Expects the current map to have a mail presented.
		/// </summary>
		public void ActiveUserMail()
		{
			lock (_mailLock)
			{
				var um = GetUserMail();
				if (um.Mail.Duration > 0)
				{
					AddUserBuff(um.Mail);
					UpdateMailAction("Cooldown");
				}
				else
				{
					CollectMailReward(um);
					UpdateMailAction("Cooldown");
				}
				UpdateAchievementAmount("MailCollectCount", 1);
				UpdateAchievementAmount("MailCollectCount2", 1);
			}
		}

		/// <summary>
		/// Amount is treated as a percentage of the player's max coin, scaled by GiftBoxBuff and
		/// clamped. Example: Amount 5, max 200000 and buff 1 give 10000. Other mail types give 0.
		/// </summary>
		public long GetMailCoinReward(Mail m)
		{
			if (m.MailType == "CoinDrop")
			{
				var reward = (long)(m.Amount * 0.01f * GetPlayerMaxCoin(0) * GiftBoxBuff);
				if (reward < GeneralConfig.MailCoinMinValue)
				{
					reward = GeneralConfig.MailCoinMinValue;
				}
				else if (reward > GeneralConfig.MailCoinCap)
				{
					reward = GeneralConfig.MailCoinCap;
				}
				return reward;
			}
			return 0;
		}

		public void CollectMailReward(UserMail um)
		{
			switch (um.Mail.MailType)
			{
				case "CoinDrop":
					var reward = GetMailCoinReward(um.Mail);
					AddMassiveEarnCoin(reward);
					break;
				case "GemDrop":
					// Gems are not added here; the amount is left in TriggerPopGem and also
					// counted in the stats.
					UserPlayer.TriggerPopGem = (int)um.Mail.Amount;
					if(um.Mail.WatchAds)
					{
						UpdateStatsAction("MailWithVideoGems", UserPlayer.TriggerPopGem);
					}
					else
					{
						UpdateStatsAction("MailWithoutVideoGems", UserPlayer.TriggerPopGem);
					}
					break;
			}
		}

		#endregion

		#region News

		[Preload]
		public List<News> NewsList
		{
			get
			{
				if (_NewsList == null)
				{
					_NewsList = NewsDao.GetAll().ToList();
				}
				return _NewsList;
			}
		}

		public News GetNews(int newsId)
		{

			return NewsList.FirstOrDefault(x => x.NewsId == newsId);
		}

		[Preload]
		public List<NewsConfig> NewsConfigList
		{
			get
			{

				if (_NewsConfigList == null)
				{
					_NewsConfigList = NewsConfigDao.GetAll().ToList();
				}
				return _NewsConfigList;
			}
		}
		/// <summary>
		/// Each read links every record to its news again and drops records whose news id is set
		/// but no longer found. Records with id 0 are kept as empty slots.
		/// </summary>
		[Preload]
		public List<UserNewsRecord> UserNewsRecordList
		{
			get
			{
				if (_UserNewsRecordList == null)
				{
					_UserNewsRecordList = UserNewsRecordDao.GetAll().ToList();
				}
				List<UserNewsRecord> deleteRecordList = new List<UserNewsRecord>();
				foreach (var data in _UserNewsRecordList)
				{
					data.News = GetNews(data.NewsId);
					if (data.News == null && data.NewsId > 0)
					{
						deleteRecordList.Add(data);
					}
				}
				if (deleteRecordList.Count > 0)
				{
					for (var i = 0; i < deleteRecordList.Count; i++)
					{
						_UserNewsRecordList.Remove(deleteRecordList[i]);
					}
					deleteRecordList.Clear();
				}
				return _UserNewsRecordList;
			}
		}
		/// <summary>
		/// Adds empty records (NewsId 0) until the list reaches NEWS_RECORD_COUNT. Each one is
		/// stored and added to the cached list.
		/// </summary>
		public void InitAddAllNewsRecord()
		{
			for (var i = UserNewsRecordList.Count(); i < NEWS_RECORD_COUNT; i++)
			{
				var data = new UserNewsRecord() { NewsId = 0 };
				UserNewsRecordDao.Create(data);
				UserNewsRecordList.Add(data);
				data.News = GetNews(data.NewsId);
			}
		}

		/// <summary>
		/// An investment can get news only if it exists, is unlocked and is not yet tied to a news
		/// item.
		/// </summary>
		public bool UserPlayerInvestmentAvailableForNews(int investmentId)
		{
			var data = GetUserPlayerInvestment(investmentId);
			return data != null && data.Unlocked && data.NewsId == 0;
		}

		#endregion
    }
}
