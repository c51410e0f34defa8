/*
 * Advances every saved timer in the game by the real seconds that passed since sign-out, and
 * manages the per-world-map state: world map data, coins and learning. ResumeUpdateGameTime works
 * out one elapsed value and applies the same rule to each kind of entity in turn. It subtracts the
 * time, truncates the result to whole seconds, caps it at the current config limit, and zeroes it
 * or calls the matching update method when it runs out, saving each entity as it goes. Its
 * fromPause flag chooses whether in-between animation or transition states are snapped to a
 * resting state. The world map members lazily build dictionaries from the DAOs, and the cached id
 * lists are built from the user world map dictionary's backing field, so UserWorldMapDictionary
 * must have been read before GetOwnedWorldMapIdList or GetOrderedUserWorldMapId is called.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using IXNETEC.Models;
using IXNETEC.Business;

namespace IXNETEC.Services
{
	public partial class UserService
	{
		/// <summary>
		/// When fromPause is false, traders, the player, investors, police, decoration traders and
		/// recommend traders that are caught mid-transition are moved to a settled state; when it
		/// is true, those states are left as they are and only the timers advance.
		/// </summary>
		public void ResumeUpdateGameTime(DateTime signOut, DateTime now, bool fromPause)
		{
			float diff = (float)(now - signOut).TotalSeconds;
			// The elapsed time is clamped so that a clock moved backwards never adds time to a
			// timer. For example, sign-out at 10:00:00 and now at 10:02:30 gives diff 150.
			if (diff < 0) diff = 0;

			int remainTime = 0;
			// Offline vault coin is only credited once the named tutorial step is finished.
			if (IsTutorialFinished("FinishDialog")) UpdateOfflineVaultCoin(diff);

			// Shared timer rule, repeated below: subtract diff, truncate to int, keep the result
			// if positive and cap it at the config maximum so a stored value above a lowered
			// config cannot outlast it; otherwise set it to 0. Example: 300 remaining with diff
			// 120.5 gives (int)179.5 = 179.
			remainTime = (int)(UserData.BuyRecommendRemainTime - diff);
			if (remainTime > 0)
			{
				UserData.BuyRecommendRemainTime = remainTime;
				if (UserData.BuyRecommendRemainTime > GetCurrentTraderConfig(). NextBuyRecommendTime)
				{
					UserData.BuyRecommendRemainTime = GetCurrentTraderConfig(). NextBuyRecommendTime;
				}
			}
			else
			{
				UserData.BuyRecommendRemainTime = 0;
			}

			remainTime = (int)(UserData.SellRecommendRemainTime - diff);
			if (remainTime > 0)
			{
				UserData.SellRecommendRemainTime = remainTime;
				if (UserData.SellRecommendRemainTime > GetCurrentTraderConfig().NextSellRecommendTime)
				{
					UserData.SellRecommendRemainTime = GetCurrentTraderConfig().NextSellRecommendTime;
				}
			}
			else
			{
				UserData.SellRecommendRemainTime = 0;
			}

			UserData.NewsRemainTime = GeneralConfig.NewsCooldownTime; // set newsRemain Time to GeneralConfig.NewsCooldown;
			remainTime = (int)(UserData.AdsGemRemainTime - diff);
			if(remainTime > 0)
			{
				UserData.AdsGemRemainTime = remainTime;
				if (UserData.AdsGemRemainTime > GeneralConfig.AdsGemCooldownTime)
				{
					UserData.AdsGemRemainTime = GeneralConfig.AdsGemCooldownTime;
				}
			}
			else
			{
				UserData.AdsGemRemainTime = 0;
			}

			UserDataDao.Save(UserData);

			// User Trader Investment
			var investments = GetUserTraderInvestmentList().Where(x => x.ActionType != "None");
			UserTraderInvestment tempInvestment;
			foreach(var investment in investments)
			{
				tempInvestment = investment;
				remainTime = (int)(tempInvestment.RemainTime - diff);
				if (remainTime > 0)
				{
					tempInvestment.RemainTime = remainTime;
					if (tempInvestment.RemainTime > tempInvestment.TraderInvestment.InvestmentRecommendTime)
					{
						tempInvestment.RemainTime = tempInvestment.TraderInvestment.InvestmentRecommendTime;
					}
					// if BuyRecommend --> cooldown CoolTime remain
					UserTrader userTrader = GetUserTraderBySpot(tempInvestment.Spot);
					if(userTrader != null)
					{
						if (tempInvestment.ActionType == "BuyRecommend" && IsTutorialFinished("PlayerInvestmentMenuButton"))
						{
							userTrader.ActionType = "BuyRecommend";
							userTrader.ActionRemainTime = 0;
						}
						userTrader.Save();
					}
				}
				else
				{
					tempInvestment.RemainTime = 0;
					// An expired buy recommendation is rejected only after the investment tutorial
					// step; before that step only its timer is zeroed. An expired sell
					// recommendation instead moves the trader at that spot into SellRecommend at
					// once.
					if (tempInvestment.ActionType == "BuyRecommend" && IsTutorialFinished("PlayerInvestmentMenuButton")) RejectBuyTraderInvestment(tempInvestment, true);
					else if (tempInvestment.ActionType == "SellRecommend")
					{
						UserTrader userTrader = GetUserTraderBySpot(tempInvestment.Spot);
						if (userTrader != null)
						{
							userTrader.ActionType = "SellRecommend";
							userTrader.ActionRemainTime = 0;
							userTrader.Save();
						}
					}
				}
				// The investment is saved in both branches, including the expired one.
				tempInvestment.Save();
			}
			// Second pass over the active traders, chosen by their current ActionType. It runs
			// after the investment loop, so traders that loop just set to BuyRecommend or
			// SellRecommend are handled by those cases here.
			foreach(var userTrader in AllActiveUserTraderList)
			{
				switch (userTrader.ActionType)
				{
					case "IdleFrenzy":
					case "IdleStop":
					case "IdleSleep":
					case "IdleAwake":
					case "BuyReturn":
					case "BuyReturnFail":
					case "SellReturnFail":
					case "PoliceSuccess":
						// The listed idle and return animation states are transient, so on a fresh
						// resume they restart as a plain Idle animation.
						if (!fromPause)
						{
							userTrader.ActionRemainTime = GetTraderAnimationTime("Idle");
							userTrader.ActionType = "Idle";
						}
						break;
					case "SellReturn":
						if (!fromPause) TraderArriveSeat(userTrader);
						break;
					case "PoliceActive":
						if (!fromPause)
						{ 
							// A trader bound to a police entry by TraderId is the one being
							// searched, so it stays where it is; any other PoliceActive trader is
							// sent back to its seat.
							bool isSearchable = true;
							foreach(KeyValuePair<int, UserPolice> policeInfo in UserPoliceDictionary)
							{
								UserPolice up = policeInfo.Value;
								if (up.TraderId == userTrader.TraderId)
								{
									// sitting down, do not return
									isSearchable = false;
									break;
								}
							}

							if (isSearchable) TraderArriveSeat(userTrader);
						}
						break;
					// The BuyRecommend timer is driven by the investment loop above, so the trader
					// itself is left untouched.
					case "BuyRecommend":
						break;
					case "SellRecommend":
						if (!fromPause)
						{
							// The trader is seated again only when its spot has no investment or
							// that investment has ActionType "None", which means the
							// recommendation is over.
							UserTraderSpot userTraderSpot = GetUserTraderSpot(userTrader, true);
							if (userTraderSpot != null)
							{
								UserTraderInvestment userTraderInvestment = GetUserTraderInvestmentBySpot(userTraderSpot.Spot, userTraderSpot.WorldMapId);
								if (userTraderInvestment == null || userTraderInvestment.ActionType == "None") TraderArriveSeat(userTrader);
							}
						}
						break;
					case "JailTransition":
						if (!fromPause)
						{
							int worldMapId = GetWorldMapIdByUserTrader(userTrader);
							UserPolice userPolice = GetUserPolice(worldMapId);
							// The jail period is the police AccusePeriod when ads were watched and
							// double it otherwise; for example AccusePeriod 60 gives 60 or 120.
							// The elapsed time is then taken from that fresh period, and if it
							// covers the whole period the trader goes straight to Idle.
							JailUserTrader(userTrader, userPolice.AdsWatched ? userPolice.AccusePeriod : userPolice.AccusePeriod*2);
							remainTime = (int)(userTrader.ActionRemainTime - diff);
							if (remainTime > 0)     // remain cooldowntime
							{
								userTrader.ActionRemainTime = remainTime;
							}
							else
							{
								userTrader.ActionRemainTime = GetTraderAnimationTime("Idle");
								userTrader.ActionType = "Idle";
							}
						}
						break;
					default:
						// Only traders with time left are advanced. Disabled traders are capped at
						// their trader's TradeFailDisablePeriod, and any state whose timer runs
						// out falls back to Idle.
						if (userTrader.ActionRemainTime > 0)
						{
							remainTime = (int)(userTrader.ActionRemainTime - diff);
							if (remainTime > 0)
							{
								userTrader.ActionRemainTime = remainTime;
								if (userTrader.ActionType == "Disabled" && userTrader.ActionRemainTime > userTrader.Trader.TradeFailDisablePeriod)
								{
									userTrader.ActionRemainTime = userTrader.Trader.TradeFailDisablePeriod;
								}
							}
							else
							{
								userTrader.ActionRemainTime = GetTraderAnimationTime("Idle");
								userTrader.ActionType = "Idle";
							}
						}
						break;
				}
				// Every active trader is saved on each pass, changed or not.
				UserTraderDao.Save(userTrader);
			}

			//User Trader Jail
			// Seated traders, a JailTransition one jailed just now among them, had the elapsed
			// time taken off in the pass above.
			var jailUserTrader = from x in UserTraderList where x.ActionType == "Jail" && !AllActiveUserTraderList.Contains(x) select x;
			foreach (var userTrader in jailUserTrader)
			{
				// A jailed trader is saved only when the truncated value actually drops. For
				// example, 10 remaining with diff 0 stays at 10 and is not saved, while 10.7 with
				// diff 0.3 becomes 10 and is saved. On expiry UpdateUserTraderAction decides the
				// next state.
				if (userTrader.ActionRemainTime > 0)
				{
					remainTime = (int)(userTrader.ActionRemainTime - diff);
					if (remainTime > 0)
					{
						if(remainTime < userTrader.ActionRemainTime)
						{
							userTrader.ActionRemainTime = remainTime;
							userTrader.Save();
						}
					}
					else
					{
						userTrader.ActionRemainTime = 0;
						UpdateUserTraderAction(userTrader);
					}
				}
			}

			// Player Investment
			var unlockedPlayerInvestments = from x in UserPlayerInvestmentList where x.Unlocked select x;
			foreach (var playerInvestment in unlockedPlayerInvestments)
			{
				if (playerInvestment.RemainRefreshTime > 0)
				{
					remainTime = (int)(playerInvestment.RemainRefreshTime - diff);
					if (remainTime > 0)
					{
						playerInvestment.RemainRefreshTime = remainTime;
						if (playerInvestment.RemainRefreshTime > playerInvestment.PlayerInvestment.InvestmentRefreshTime)
						{
							playerInvestment.RemainRefreshTime = playerInvestment.PlayerInvestment.InvestmentRefreshTime;
						}
					}
					else
					{
						// Missed refreshes are the overshoot divided by the interval, plus one,
						// capped at 5. Example: interval 60, 30 remaining, diff 200 gives
						// remainTime -170, so 170 / 60 = 2, plus 1 = 3 refreshes.
						int refreshTimes = Math.Min(5, (Math.Abs(remainTime) / playerInvestment.PlayerInvestment.InvestmentRefreshTime)+1 );
						RefreshPlayerInvestmentPrice(playerInvestment, refreshTimes);
					}
					playerInvestment.Save();
				}
				else
				{
					// A timer already at 0 gets one refresh; this branch does not call Save
					// itself.
					RefreshPlayerInvestmentPrice(playerInvestment, 1);
				}
			}

			// User Player
			if (!fromPause && UserPlayer.ActionType != "Idle")
			{
				UserPlayer.ActionRemainTime = 0;
				UserPlayer.ActionType = "Idle";
				UserPlayer.Save();
			}
			
			// User Investor
			if (!fromPause)
			{
				for (int i = 0; i < AvailUserInvestorIdList.Count; i++)
				{
					UserInvestor userInvestor = GetUserInvestor(AvailUserInvestorIdList[i]);
					// After the tutorial step, an investor that is not already cooling down is
					// reset to amount 0 and requirement 100 and goes through
					// UpdateUserInvestorAction. Before that step it is put into a 1-second
					// Cooldown directly.
					if (IsTutorialFinished("TapEventDialog"))
					{
						if (userInvestor.ActionType != "Cooldown")
						{
							userInvestor.Amount = 0;
							userInvestor.RequireAmount = 100;
							UpdateUserInvestorAction(userInvestor, "Cooldown");
						}
					}
					else
					{
						userInvestor.ActionRemainTime = 1f;
						userInvestor.ActionType = "Cooldown";
						userInvestor.Save();
					}
				}
			}
			// User Police
			if (!fromPause && GetCurrentPoliceConfig().PoliceStandbyCount > 0)
			{
				foreach (KeyValuePair<int, UserPolice> policeInfo in UserPoliceDictionary)
				{
					UserPolice up = policeInfo.Value;
					if (up.ActionType == "StandbyComeTransition")
					{
						UpdatePoliceAction("Standby", up.UserPoliceId);
					}
					else if (up.ActionType == "ComeTransition")
					{
						UpdatePoliceAction("Active", up.UserPoliceId);
						if (UserData.BuyRecommendInvestment != null) RejectBuyTraderInvestment(UserData.BuyRecommendInvestment, false);	// police come active, buy recommend disappear
					}
					else if (up.ActionType == "StandbyLeaveTransition" || up.ActionType == "LeaveTransition")
					{
						
						if (up.TraderId > 0)
						{
							DismissUserTrader(GetUserTraderByTraderId(up.TraderId), false, true);
						}
						up.TraderId = 0;
						up.Trader = null;
						UpdatePoliceAction("Cooldown", up.UserPoliceId);
					}
				}
			}
			// User Skill
			foreach (KeyValuePair<int, UserSkill> userSkillInfo in UserSkillDictionary)
			{
				UserSkill userSkill = userSkillInfo.Value;
				// Only active player skills have timers that this pass updates.
				if (!userSkill.IsActivePlayerSkill()) continue;
				remainTime = (int)(userSkill.ActionRemainTime - diff);
				if (remainTime > 0)
				{
					userSkill.ActionRemainTime = remainTime;
					// An Active skill whose remaining time exceeds its upgrade's Duration is ended
					// by setting it to 0 rather than capped. A Cooldown skill is capped at its
					// upgrade's CooldownTime.
					if (userSkill.ActionType == "Active" && userSkill.ActionRemainTime > userSkill.CurrentSkillUpgrade.Duration)
					{
						userSkill.ActionRemainTime = 0;
					}
					else if (userSkill.ActionType == "Cooldown" && userSkill.ActionRemainTime > userSkill.CurrentSkillUpgrade.CooldownTime)
					{
						userSkill.ActionRemainTime = userSkill.CurrentSkillUpgrade.CooldownTime;
					}

					// For this skill the holding interval is 1 / Amount, with a floor of 0.1 once
					// Amount is over 10. For example, Amount 4 gives 0.25 and Amount 20 gives 0.1.
					// The holding state is also reset.
					if (userSkill.SkillId == 111)
					{
						userSkill.HoldingLastUpdateTime = -1;
						userSkill.HoldingCoolDownRemainTime = 0;
						if(userSkill.CurrentSkillUpgrade.Amount > 10 )
						{
							userSkill.HoldingCoolDownTime = 0.1f;
						}
						else
						{
							userSkill.HoldingCoolDownTime = 1.0f / userSkill.CurrentSkillUpgrade.Amount;
						}
					}
				}
				else
				{
					userSkill.ActionRemainTime = 0;
				}
				// UpdatePlayerSkill runs for every active skill, whether its timer expired or not.
				UpdatePlayerSkill(userSkill);
				userSkill.Save();
			}

			// Mail
			foreach (KeyValuePair<int, UserMail> userMail in UserMailDictionary)
			{
				UserMail um = userMail.Value;
				// Each mail timer is capped at MailCooldownTime. Each mail that expires calls
				// UpdateMailRemainTime(true) once.
				if (um.ActionRemainTime > 0)
				{
					remainTime = (int)(um.ActionRemainTime - diff);
					if (remainTime > 0)
					{
						um.ActionRemainTime = remainTime;
						if (um.ActionRemainTime > GeneralConfig.MailCooldownTime)
						{
							um.ActionRemainTime = GeneralConfig.MailCooldownTime;
						}
					}
					else
					{
						um.ActionRemainTime = 0;
						UpdateMailRemainTime(true);
					}
					um.Save();
				}
			}

			foreach(UserBuff userBuff in UserBuffList)
			{
				// An expired buff is cleared by setting its type to "None" and its time to 0.
				if(userBuff.RemainTime > 0)
				{
					remainTime = (int)(userBuff.RemainTime - diff);
					if (remainTime > 0)
					{
						userBuff.RemainTime = remainTime;
					}
					else
					{
						userBuff.BuffType = "None";
						userBuff.RemainTime = 0;
					}
					userBuff.Save();
				}
			}

			//user decoration type cooldown
			UpdateCurrentEarnCoin();
			foreach (UserDecorationType userDecorationType in GetUserDecorationTypeList())
			{
				if(userDecorationType.EarnCurrencyRemainTime > 0)
				{
					remainTime = (int)(userDecorationType.EarnCurrencyRemainTime - diff);
					if(remainTime > 0)
					{
						userDecorationType.EarnCurrencyRemainTime = remainTime;
						if (userDecorationType.Decoration != null && userDecorationType.EarnCurrencyRemainTime > userDecorationType.Decoration.EarnCooldownTime)
						{
							userDecorationType.EarnCurrencyRemainTime = userDecorationType.Decoration.EarnCooldownTime;
						}
					}
					else
					{
						userDecorationType.EarnCurrencyRemainTime = 0;
					}
					userDecorationType.Save();
				}
			}

			// decoration trader
			foreach (KeyValuePair<int, UserDecorationTrader> userDecorationTrader in UserDecorationTraderDictionary)
			{
				UserDecorationTrader udt = userDecorationTrader.Value;
				// A decoration trader that is still arriving is sent to Cooldown only when no
				// unowned trader-only decoration remains to offer; otherwise it stays in
				// ComeTransition. Transition states never reach the timer branch, so elapsed time
				// does not count against them.
				if (udt.ActionType == "ComeTransition")
				{
					if (!fromPause)
					{
						if (!UserDecorationList.Any(x => !x.Owned && x.Decoration != null && x.Decoration.TraderOnly))
						{
							udt.ActionType = "Cooldown";
							udt.ActionRemainTime = GeneralConfig.DecorationTraderCooldownTime;
							udt.Save();
						}
					}
				}
				else if (udt.ActionType == "LeaveTransition")
				{
					if (!fromPause)
					{
						udt.ActionType = "Cooldown";
						udt.ActionRemainTime = GeneralConfig.DecorationTraderCooldownTime;
						udt.Save();
					}
				}
				else if (udt.ActionRemainTime > 0)
				{
					remainTime = (int)(udt.ActionRemainTime - diff);
					if (remainTime > 0)
					{
						udt.ActionRemainTime = remainTime;
						// Active is capped at DecorationTraderPeriod and Cooldown at
						// DecorationTraderCooldownTime. On expiry
						// UpdateUserDecorationTraderRemainTime decides the next state.
						if (udt.ActionType == "Active" && udt.ActionRemainTime > GeneralConfig.DecorationTraderPeriod)
						{
							udt.ActionRemainTime = GeneralConfig.DecorationTraderPeriod;
						}
						else if (udt.ActionType == "Cooldown" && udt.ActionRemainTime > GeneralConfig.DecorationTraderCooldownTime)
						{
							udt.ActionRemainTime = GeneralConfig.DecorationTraderCooldownTime;
						}
					}
					else
					{
						udt.ActionRemainTime = 0;
						UpdateUserDecorationTraderRemainTime(udt);
					}
					udt.Save();
				}
			}

			// recommend trader
			foreach (KeyValuePair<int, UserRecommendTrader> userRecommendTrader in UserRecommendTraderDictionary)
			{
				UserRecommendTrader urt = userRecommendTrader.Value;
				if (urt.ActionType == "ComeTransition")
				{
					if (!fromPause)
					{
						// The dictionary key UserRecommendTraderId is passed as the world map to
						// match, and a trader with UnlockWorldMapId 0 matches any map. The arrival
						// is cancelled when no unowned trader with a positive RecommendGem fits
						// that map.
						if (!UserTraderList.Any(x => !x.IsOwned && x.Trader.RecommendGem > 0 && IsMatchWorldMap(x.Trader.UnlockWorldMapId, urt.UserRecommendTraderId)))
						{
							urt.ActionType = "Cooldown";
							urt.ActionRemainTime = GeneralConfig.RecommendTraderCooldownTime;
							urt.Save();
						}
					}
				}
				else if (urt.ActionType == "LeaveTransition")
				{
					if (!fromPause)
					{
						urt.ActionType = "Cooldown";
						urt.ActionRemainTime = GeneralConfig.RecommendTraderCooldownTime;
						urt.Save();
					}
				}
				else if (urt.ActionRemainTime > 0)
				{
					remainTime = (int)(urt.ActionRemainTime - diff);
					if (remainTime > 0)
					{
						urt.ActionRemainTime = remainTime;
						if (urt.ActionType == "Active" && urt.ActionRemainTime > GeneralConfig.RecommendTraderPeriod)
						{
							urt.ActionRemainTime = GeneralConfig.RecommendTraderPeriod;
						}
						else if (urt.ActionType == "Cooldown" && urt.ActionRemainTime > GeneralConfig.RecommendTraderCooldownTime)
						{
							urt.ActionRemainTime = GeneralConfig.RecommendTraderCooldownTime;
						}
					}
					else
					{
						urt.ActionRemainTime = 0;
						UpdateUserRecommendTraderRemainTime(urt);
					}
					urt.Save();
				}
			}

			// bundle
			if(UserData.CurrentBundleId > 0)
            {
				UserStoreProductBundle userStoreProductBundle = GetUserStoreProductBundle(UserData.CurrentBundleId);
				// Only the current bundle counts down, and only while it is unpurchased and still
				// has time; the result never goes below 0.
				if (userStoreProductBundle != null && !userStoreProductBundle.Purchased && userStoreProductBundle.RemainTime > 0)
				{
					remainTime = (int)(userStoreProductBundle.RemainTime - diff);
					userStoreProductBundle.RemainTime = remainTime > 0 ? remainTime : 0;
					userStoreProductBundle.Save();
				}
			}

			// consumable
			foreach (UserStoreProduct userStoreProduct in UserStoreProductDict.Values)
			{
				// Consumable product cooldowns count down to 0 and are saved only when they were
				// running.
				if (userStoreProduct.RemainCooldownTime > 0)
				{
					remainTime = (int)(userStoreProduct.RemainCooldownTime - diff);
					if (remainTime > 0)
					{
						userStoreProduct.RemainCooldownTime = remainTime;
					}
					else
					{
						userStoreProduct.RemainCooldownTime = 0;
					}
					userStoreProduct.Save();
				}
			}

			//Index chart refresh update
			if (UserWorldMapDictionary.ContainsKey(WorldMap.Spooky) && UserWorldMapDictionary[WorldMap.Spooky].IsOwned)
			{
				foreach(UserIndexChart uic in UserIndexChartDict.Values)
				{
					// Missed refreshes are the overshoot divided by IndexChartRefreshInterval,
					// plus one, capped at 20 and then at NEWS_RECORD_COUNT. Example: interval 30,
					// 10 remaining, diff 100 gives -90, so 3 + 1 = 4. Each refresh also advances
					// the recommendations once; with no refresh they are still updated with a
					// count of 0.
					remainTime = uic.RemainRefreshTime - (int)diff;
					int refreshTimes = 0;
					if (remainTime <= 0)
					{
						refreshTimes = Math.Min(20, ((Math.Abs(remainTime) / GeneralConfig.IndexChartRefreshInterval) + 1));
					}
					if (refreshTimes > NEWS_RECORD_COUNT)
					{
						refreshTimes = NEWS_RECORD_COUNT;
					}
					for (int i = 0; i < refreshTimes; i++)
					{
						UpdateUserIndexChart(uic, 1, true);
						UpdateUserIndexRecommendations(1, uic);
					}
					if (refreshTimes == 0)
					{
						UpdateUserIndexRecommendations(refreshTimes, uic);
					}
					UpdateUserIndexRecommendationCooldowns((int) diff, uic);
					uic.TriggerRefreshOffer = true;
					// On resume from pause, LastUpdateTime is shifted forward by the whole elapsed
					// seconds.
					if (fromPause)
					{
						uic.LastUpdateTime += (int)diff;
					}
				}
			}

			//Lend chart refresh update
			if (UserWorldMapDictionary.ContainsKey(WorldMap.England) && UserWorldMapDictionary[WorldMap.England].IsOwned)
			{
				foreach (UserLendChart ulc in UserLendChartDictionary.Values)
				{
					remainTime = ulc.RemainRefreshTime - (int)diff;
					int refreshTimes = 0;
					if (remainTime <= 0)
					{
						refreshTimes = Math.Min(20, ((Math.Abs(remainTime) / GeneralConfig.IndexChartRefreshInterval) + 1));
					}
					if (refreshTimes > NEWS_RECORD_COUNT)
					{
						refreshTimes = NEWS_RECORD_COUNT;
					}
					for (int i = 0; i < refreshTimes; i++)
					{
						UpdateUserLendChart(ulc, 1, true);
					}
					UpdateUserLendRecordCooldowns(diff, ulc);
					if (fromPause)
					{
						ulc.LastUpdateTime += (int)diff;
					}
				}
			}

			//Dynamic Quest Cooldown
			if(UserData.DynamicQuestCooldown > 0)
            {
				// This cooldown takes the untruncated float diff and may go below zero;
				// CheckDynamicQuestCoolDown handles the result.
				UserData.DynamicQuestCooldown -= diff;
				CheckDynamicQuestCoolDown();
			}
		}
		#region WorldMap
		/// <summary>
		/// Loaded once per instance from WorldMapDao and keyed by WorldMapId; a repeated id keeps
		/// the last row read.
		/// </summary>
		[Preload]
		public Dictionary<int, WorldMap> WorldMapDictionary
		{
			get
			{
				if (_worldMapDictionary == null)
				{
					_worldMapDictionary = new Dictionary<int, WorldMap>();
					IEnumerable<WorldMap> worldMaps = WorldMapDao.GetAll();
					foreach (WorldMap worldMap in worldMaps)
					{
						_worldMapDictionary[worldMap.WorldMapId] = worldMap;
					}
				}
				return _worldMapDictionary;
			}
		}

		/// <summary>
		/// Loaded once per instance. Each row is linked to its WorldMap, and that lookup also
		/// triggers loading of WorldMapDictionary.
		/// </summary>
		[Preload]
		public Dictionary<int, UserWorldMap> UserWorldMapDictionary
		{
			get
			{
				if (_userWorldMapDictionary == null)
				{
					_userWorldMapDictionary = new Dictionary<int, UserWorldMap>();
					IEnumerable<UserWorldMap> userWorldMapResultList = UserWorldMapDao.GetAll();
					foreach (UserWorldMap userWorldMap in userWorldMapResultList)
					{
						_userWorldMapDictionary[userWorldMap.WorldMapId] = userWorldMap;
						userWorldMap.WorldMap = GetWorldMap(userWorldMap.WorldMapId);
					}
				}
				return _userWorldMapDictionary;
			}
		}
		/// <summary>
		/// The owned id list is cached until UnlockWorldMap sets it to null.
		/// </summary>
		public List<int> GetOwnedWorldMapIdList()
		{
			if (_ownedWorldMapIdList == null)
			{
				_ownedWorldMapIdList = _userWorldMapDictionary.Values.Where(x => x.IsOwned).Select(x => x.WorldMapId).ToList();
			}
			return _ownedWorldMapIdList;
		}
		/// <summary>
		/// Hidden maps are excluded and the rest are sorted by their Sequence; the list is cached
		/// after the first call.
		/// </summary>
		public List<int> GetOrderedUserWorldMapId()
		{
			if (_orderedWorldIdList == null)
			{
				_orderedWorldIdList = _userWorldMapDictionary.Values.Where(x => !x.WorldMap.IsHidden).OrderBy(x => x.WorldMap.Sequence).Select(x => x.WorldMapId).ToList();
			}
			return _orderedWorldIdList;
		}
		/// <summary>
		/// A worldMapId of 0 means the current map, and an unknown id returns null.
		/// </summary>
		public WorldMap GetWorldMap(int worldMapId = 0)
		{
			if (worldMapId == 0) worldMapId = GetCurrentWorldMapId();
			if (WorldMapDictionary.ContainsKey(worldMapId)) return WorldMapDictionary[worldMapId];
			return null;
		}
		public UserWorldMap GetUserWorldMap(int worldMapId)
		{
			if (UserWorldMapDictionary.ContainsKey(worldMapId))
			{
				return UserWorldMapDictionary[worldMapId];
			}
			return null;
		}
		/// <summary>
		/// Creates a user row for every world map that lacks one. Only the US map starts with the
		/// initial coin and learning, and ownership comes from the map's Default flag.
		/// </summary>
		public void InitAddUserWorldMap()
		{
			foreach (KeyValuePair<int, WorldMap> worldInfo in WorldMapDictionary)
			{
				UserWorldMap userWorldMap = GetUserWorldMap(worldInfo.Key);
				if (userWorldMap == null)
				{
					userWorldMap = new UserWorldMap
					{
						WorldMapId = worldInfo.Key,
						UserCoin = worldInfo.Value.IsUS() ? InitialConfig.InitialCoin : 0,
						UserLearning = worldInfo.Value.IsUS() ? InitialConfig.InitialLearning : 0,
						IsOwned = worldInfo.Value.Default,
						IsNew = false
					};
					UserWorldMapDao.Create(userWorldMap);
					userWorldMap.WorldMap = worldInfo.Value;
					UserWorldMapDictionary[userWorldMap.WorldMapId] = userWorldMap;
				}
				else if (userWorldMap.UserCoin < -9000000000000000000L)
				{
					userWorldMap.UserCoin = MaxLongValueInGameCoin;
					userWorldMap.Save();
				}
			}
		}
		/// <summary>
		/// The amount may be negative, and nothing is added once the coin reaches
		/// MaxLongValueInGameCoin. PlayerMaxCoin keeps the highest balance seen, for example 500
		/// plus 200 with a previous peak of 600 gives a peak of 700, and only gains feed the coin
		/// tasks.
		/// </summary>
		void UpdateCurrentCoin(long amount, int worldMapId = 0)
		{
			if (worldMapId == 0) worldMapId = GetCurrentWorldMapId();
			UserWorldMap userWorldMap = GetUserWorldMap(worldMapId);
			if (null != userWorldMap && userWorldMap.UserCoin < MaxLongValueInGameCoin)
			{
				userWorldMap.UserCoin += amount;
				if (userWorldMap.UserCoin > userWorldMap.PlayerMaxCoin)
				{
					userWorldMap.PlayerMaxCoin = userWorldMap.UserCoin;
					_playerMaxCoinUpdated = true;
				}
				if(amount > 0)
                {
					if (HaveTaskStarting(TaskId.MakeCoinsPercentage, worldMapId)) TaskFulfill(TaskId.MakeCoinsPercentage, worldMapId, amount);
					if (HaveTaskStarting(TaskId.HaveCoins, worldMapId)) TaskFulfill(TaskId.HaveCoins, worldMapId, amount);
				}
				userWorldMap.Save();
			}
		}
		public long GetPlayerMaxCoin(int worldMapId = 0)
		{
			if (worldMapId == 0) worldMapId = GetCurrentWorldMapId();
			UserWorldMap userWorldMap = GetUserWorldMap(worldMapId);
			if (null != userWorldMap) return userWorldMap.PlayerMaxCoin;
			return 0;
		}
		/// <summary>
		/// Learning has no cap, and only a change to the current map raises TriggerCurrentLearning.
		/// </summary>
		void UpdateCurrentLearning(long amount, int worldMapId = 0)
		{
			if (worldMapId == 0) worldMapId = GetCurrentWorldMapId();
			UserWorldMap userWorldMap = GetUserWorldMap(worldMapId);
			if (null != userWorldMap)
			{
				userWorldMap.UserLearning += amount;
				userWorldMap.Save();
				if (worldMapId == GetCurrentWorldMapId())
				{
					UserData.TriggerCurrentLearning = true;
				}
			}
		}
		public long GetCurrentCoin()
		{
			return GetUserCoinByWorldId(GetCurrentWorldMapId());
		}
		public long GetCurrentLearning()
		{
			UserWorldMap userWorldMap = GetUserWorldMap(GetCurrentWorldMapId());
			// A map that is not owned reports 0 learning even if a value is stored.
			if (userWorldMap != null && userWorldMap.IsOwned) return userWorldMap.UserLearning;
			return 0;
		}
		public long GetUserCoinByWorldId(int worldMapId)
		{
			UserWorldMap userWorldMap = GetUserWorldMap(worldMapId);
			// A map that is not owned reports 0 coin even if a value is stored.
			if (userWorldMap!= null && userWorldMap.IsOwned) return userWorldMap.UserCoin;
			return 0;
		}

		//included idle / buy / price of normal investments including player investments
		public long GetOfficeValue(int worldMapId)
        {
			long total = 0;

			total += GetUserCoinByWorldId(worldMapId);
			
			// Live trader investments are counted at their total buy price.
			var buyRecommendInvestments = GetUserTraderInvestmentList(worldMapId).Where(x =>x.ActionType != "None");
			foreach(var bri in buyRecommendInvestments)
			{
				total += bri.TotalBuyPrice;
			}

			if(worldMapId == WorldMap.US || worldMapId == WorldMap.Japan)
			{
				// For US and Japan, owned player investments with lots in that map are counted at
				// their sell price. For Spooky, every invested index company is counted at its buy
				// price. For England, coin loans that are collecting or awaiting a result are
				// counted at their lent amount.
				var ownedPlayerInvestment = OwnedPlayerInvestmentList.Where(x => x.PlayerInvestment.WorldMapId == worldMapId && x.LotCount > 0);

				foreach (var ownedInvestment in ownedPlayerInvestment)
				{
					total += ownedInvestment.TotalSellPrice;
				}
			}
			else if(worldMapId == WorldMap.Spooky)
			{
				foreach (var indexCompany in InvestedIndexCompanyList)
				{
					total += indexCompany.BuyPrice;
				}
			}
			else if(worldMapId == WorldMap.England)
			{
				var userLendRecords = UserLendRecordDictionary.Values.Where(x => x.LendCurrency == "Coin" && (x.State == UserLendRecord.LendRecordState.Collecting || x.State == UserLendRecord.LendRecordState.Result));
				foreach(var userLendRecord in userLendRecords)
				{
					total += userLendRecord.LendAmount;
				}
			}

			return total;
        }

		public int GetCurrentWorldMapId()
		{
			return UserData.WorldMapId;
		}
		public long GetTotalUserCoinInAllTheWorld()
		{
			long result = 0;
			List<int> list = GetOwnedWorldMapIdList();
			// The list count is read once, before the loop starts.
			for (int iter = list.Count, i = 0; i < iter; i++)
			{
				result += GetUserCoinByWorldId(list[i]);
			}
			return result;
		}
		public bool IsMatchWorldMap(int targetWorldMap, int inWorldMapId = 0)
		{
			if (inWorldMapId == 0) inWorldMapId = GetCurrentWorldMapId();
			// A target of 0 matches any map, and an inWorldMapId of 0 means the current map.
			return targetWorldMap == 0 || targetWorldMap == inWorldMapId;
		}
        public void UnlockWorldMap(UserWorldMap uwm)
        {
			// Nothing happens when the key cost cannot be paid.
			if(CanSpendKey(WorldMap.UnlockWorldKeyAmount))
            {
				SpendKey(WorldMap.UnlockWorldKeyAmount);
				uwm.IsOwned = true;
				uwm.Save();
				ResetGachaRankDictionary();
				TaskFulfill(TaskId.UnlockWorld,  uwm.WorldMapId, 1);
				// Unlocking England also sets lend popularity to its maximum, grants 1000 coin
				// there and resets the first default rate.
				if(uwm.WorldMapId == WorldMap.England)
				{
					UserData.LendPopularity = MaxLendPopularity;
					UpdateCurrentCoin(1000, WorldMap.England);
					ResetFirstDefaultRate();
                }
				TravelToNewMap(uwm);
				// The map's initial trader is created only if it exists and is not yet owned. The
				// map's default decorations are then granted.
				UserTrader ut = GetUserTraderByTraderId(uwm.WorldMap.InitialTraderId);
				if (ut != null && !ut.IsOwned)
				{
					CreateUserTrader(ut.Trader);
				}
				ShowAllSpot();
				var udList = UserDecorationList.Where(x => x.Decoration.WorldMapId == uwm.WorldMap.WorldMapId && x.Decoration.Default);
				foreach (var ud in udList)
				{
					GainDecoration(ud);
				}
				// Everything is committed in one go. The owned id cache is cleared afterwards, so
				// the next GetOwnedWorldMapIdList call rebuilds it with the new map.
				Connection.Commit();
				_ownedWorldMapIdList = null;
			}
        }
        #endregion
    }
}
