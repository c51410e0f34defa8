/*
 * Advances one-second countdowns for traders, player skills, user data, investments, mail, buffs,
 * visiting traders, decorations, store products and charts. Most of them compare CurrentGameTime
 * with the entity's own LastUpdateTime, so calls made within the same second change nothing. When
 * a countdown reaches zero, the code either pays out (coin, learning, currency pops) and restarts
 * the countdown from a configured period, or hands off to an action method such as
 * UpdateUserTraderAction or RecommendBuyTraderInvestment. Most progress is saved through the
 * matching Dao only at intervals of 5, 10, 30 or 60 remaining seconds, and some paths take locks
 * around state shared with other UserService members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;
using IXNETEC.Models;

namespace IXNETEC.Services
{
	public partial class UserService
	{
		/// <summary>
		/// Runs two clocks for each active trader: a 0.2-second frenzy payout while the trader is
		/// in IdleFrenzy, and a one-second tick for the coin, learning and action timers. Jailed
		/// traders are taken from UserTraderList in a second loop, where only their action timer
		/// counts down.
		/// </summary>
		private void UpdateUserTraderRemainTime()
		{
			foreach (UserTrader userTrader in this.AllActiveUserTraderList)
			{
				if (userTrader.ActionType == "IdleFrenzy")
				{
					// Frenzy spreads the trader's earn over five payouts per animation cycle: the
					// earn is divided by 5 × the IdleFrenzy animation time and rounded up. For
					// example, an earn of 100 with an animation time of 2 gives 100 / 10 = 10
					// coins per frenzy tick.
					if (this.CurrentGameTime - userTrader.LastUpdateFrenzyTime > 0.2f)
					{
						userTrader.LastUpdateFrenzyTime = this.CurrentGameTime;
						int frenzyCoin = (int)Math.Ceiling((double)(this.GetTraderEarnCoin(userTrader, true) / (5 * this.GetTraderAnimationTime("IdleFrenzy"))));
						// Skill 212 scales the frenzy payout by its Amount as a percentage. With
						// Amount 50, 10 coins become (int)(10 × 1.5) = 15.
						if (userTrader.TraderSkill != null && userTrader.TraderSkill.SkillId == 212)
						{
							frenzyCoin = (int)(frenzyCoin * (1f + userTrader.TraderSkill.Amount / 100f));
						}
						this.TraderPassiveEarnCoin(userTrader, frenzyCoin);
					}
				}
				// The strict > 1f means a tick fires only after more than a full second has
				// passed. Resetting to CurrentGameTime, not adding 1, lets tick times drift with
				// the frame timing.
				if (this.CurrentGameTime - userTrader.LastUpdateTime > 1f)
				{
					userTrader.LastUpdateTime = this.CurrentGameTime;
					// Earn timers count down only while the trader is Idle or IdleFrenzy; in other
					// actions they hold their value. A timer at 0 or below skips this block
					// entirely.
					if (userTrader.EarnCoinRemainTime > 0)
					{
						if (userTrader.ActionType == "Idle" || userTrader.ActionType == "IdleFrenzy")
						{
							userTrader.EarnCoinRemainTime--;
						}
						if (userTrader.EarnCoinRemainTime == 0)
						{
							// Skills 214 and 212 shorten the coin period by Amount percent. With
							// EarnCoinPeriod 60 and Amount 25, the next wait is (int)(60 × 0.75) =
							// 45 seconds.
							if (userTrader.TraderSkill != null && (userTrader.TraderSkill.SkillId == 214 || userTrader.TraderSkill.SkillId == 212))
							{
								userTrader.EarnCoinRemainTime = (int)(userTrader.Trader.EarnCoinPeriod * (1f - userTrader.TraderSkill.Amount / 100f));
							}
							else
							{
								userTrader.EarnCoinRemainTime = userTrader.Trader.EarnCoinPeriod;
							}
							// The periodic payout is the full earn amount truncated to int,
							// whereas the frenzy tick pays a fraction of it.
							int earnCoin = (int)this.GetTraderEarnCoin(userTrader, true);
							this.TraderPassiveEarnCoin(userTrader, earnCoin);
						}
					}
					if (userTrader.EarnLearningRemainTime > 0)
					{
						if (userTrader.ActionType == "Idle" || userTrader.ActionType == "IdleFrenzy")
						{
							userTrader.EarnLearningRemainTime--;
						}
						if (userTrader.EarnLearningRemainTime == 0)
						{
							// Skills 213 and 212 shorten the learning period the same way, so
							// skill 212 affects both timers as well as the frenzy payout.
							if (userTrader.TraderSkill != null && (userTrader.TraderSkill.SkillId == 213 || userTrader.TraderSkill.SkillId == 212))
							{
								userTrader.EarnLearningRemainTime = (int)(userTrader.Trader.EarnLearningPeriod * (1f - userTrader.TraderSkill.Amount / 100f));
							}
							else
							{
								userTrader.EarnLearningRemainTime = userTrader.Trader.EarnLearningPeriod;
							}
							// The learning payout is PassiveLearningBuff truncated to int; a buff
							// of 2.7 pays 2.
							int earnLearning = (int)(1f * this.PassiveLearningBuff(userTrader));
							this.TraderPassiveEarnLearning(userTrader, earnLearning);
						}
					}
					// While the player's WalkUpFlag is set, any sleeping trader is woken on its
					// next one-second tick.
					if (this.UserPlayer.WalkUpFlag && userTrader.ActionType == "IdleSleep")
					{
						this.WakeUpTrader(userTrader);
					}
					// The action timer counts down on every tick whatever the action is. At zero
					// or below, UpdateUserTraderAction chooses what the trader does next.
					userTrader.ActionRemainTime--;
					if (userTrader.ActionRemainTime <= 0)
					{
						this.UpdateUserTraderAction(userTrader);
					}
				}
			}
			// The jail timer is saved at each nonzero multiple of 5. At exactly 0 it goes to
			// UpdateUserTraderAction instead of being saved here.
			foreach (UserTrader jailedTrader in this.UserTraderList.Where((UserTrader x) => x.ActionType == "Jail"))
			{
				if (this.CurrentGameTime - jailedTrader.LastUpdateTime > 1f)
				{
					jailedTrader.LastUpdateTime = this.CurrentGameTime;
					if (jailedTrader.ActionRemainTime > 0)
					{
						jailedTrader.ActionRemainTime--;
						if (jailedTrader.ActionRemainTime == 0)
						{
							this.UpdateUserTraderAction(jailedTrader);
						}
						else if (jailedTrader.ActionRemainTime % 5 == 0)
						{
							UserTraderDao.Save(jailedTrader);
						}
					}
				}
			}
		}

		/// <summary>
		/// Each active player skill loses one second per tick, and UpdatePlayerSkill runs after
		/// every decrement. The skill is saved whenever the remaining time is a multiple of 5,
		/// including the tick on which it reaches 0.
		/// </summary>
		private void UpdatePlayerSkillActionRemainTime()
		{
			foreach (KeyValuePair<int, UserSkill> keyValuePair in this.UserSkillDictionary)
			{
				UserSkill playerSkill = keyValuePair.Value;
				if (playerSkill.IsActivePlayerSkill() && (this.CurrentGameTime - playerSkill.LastUpdateTime) >= 1.0f)
				{
					playerSkill.LastUpdateTime = this.CurrentGameTime;
					if (playerSkill.ActionRemainTime > 0)
					{
						playerSkill.ActionRemainTime--;
						this.UpdatePlayerSkill(playerSkill);
						if (playerSkill.ActionRemainTime % 5 == 0)
						{
							UserSkillDao.Save(playerSkill);
						}
					}
				}
			}
		}

		/// <summary>
		/// Once per second of game time, drives the buy and sell recommendation timers, the news,
		/// ads-gem and cooldown counters, the trader sleep timer and the milestone flags. It then
		/// saves UserData and reports the current coin to TapjoyLogPlayerReachCoinCB when that
		/// callback is set.
		/// </summary>
		private void UpdateUserData()
		{
			// elapsedTime is kept because the marginal trader cooldown is reduced by the real
			// elapsed time, while the other counters drop by 1 per tick.
			float elapsedTime = this.CurrentGameTime - this.UserData.LastUpdateTime;
			if (elapsedTime >= 1f)
			{
				this.UserData.LastUpdateTime = this.CurrentGameTime;
				// Recommendations run only when enabled and no police is active in slot 0. The
				// lock keeps this whole check-then-recommend sequence from interleaving with other
				// holders of _traderInvestmentLock.
				if (this._enableTraderRecommend && !this.IsUserPoliceActive(0))
				{
					lock (this._traderInvestmentLock)
					{
						// The buy timer advances only when three things hold: no trader is already
						// in a buy flow, at least one idle trader holds no investment, and the
						// player has some coin.
						if (!this.GetActiveUserTraderList(0, false).Any((UserTrader x) => x.ActionType == "BuyTransition" || x.ActionType == "BuyRecommend" || x.ActionType == "BuyReturn" || x.ActionType == "BuyReturnFail") && this.GetActiveUserTraderList(0, false).Any((UserTrader x) => !this.IsHoldingTraderInvestment(x) && (x.ActionType == "Idle" || x.ActionType == "IdleFrenzy" || x.ActionType == "IdleStop")) && this.GetCurrentCoin() > 0L)
						{
							if (this.UserData.BuyRecommendRemainTime > 0)
							{
								this.UserData.BuyRecommendRemainTime--;
							}
							// Once at zero, the timer stays there until a recommendation is made
							// or a fallback sets it to 5. If no trader or no investment list is
							// found, the pick is retried on the very next tick.
							if (this.UserData.BuyRecommendRemainTime == 0)
							{
								UserTrader userTrader = null;
								IEnumerable<UserTrader> source = from x in this.GetActiveUserTraderList(0, false)
								                                 where !this.IsHoldingTraderInvestment(x) && (x.ActionType == "Idle" || x.ActionType == "IdleFrenzy" || x.ActionType == "IdleStop")
								                                 select x;
								// Outside the US map, while the marginal trader cooldown runs,
								// traders with skill 228 are dropped from the pool.
								if (this.UserData.MarginalTraderCoolDownRemainTime > 0f && this.GetCurrentWorldMapId() != WorldMap.US)
								{
									source = from x in source
									         where x.TraderSkill == null || x.TraderSkill.SkillId != 228
									         select x;
								}
								// With several candidates, the trader recommended last time is
								// excluded and the rest are shuffled on Random.value. A single
								// candidate is picked even if it was the last one recommended.
								if (source.Count<UserTrader>() > 1)
								{
									userTrader = source.Where((UserTrader x) => x.TraderId != this._lastBuyRecommendTraderId).OrderBy((UserTrader x) => UnityEngine.Random.value).FirstOrDefault<UserTrader>();
								}
								else
								{
									userTrader = source.FirstOrDefault<UserTrader>();
								}
								List<TraderInvestment> traderInvestmentList = this.GetTraderInvestmentList(0);
								if (userTrader != null && traderInvestmentList != null)
								{
									// offerGemInvestment is true with probability
									// GetGemTradingChance; a chance of 0.3 gives about 30%. When
									// it is true but no Gem investment can be bought,
									// pickedInvestment stays null and the timer is set to 5, with
									// no fallback to another currency.
									bool offerGemInvestment = UnityEngine.Random.Range(0f, 1f) <= this.GetGemTradingChance();
									TraderInvestment traderInvestment = null;
									if (offerGemInvestment)
									{
										traderInvestment = traderInvestmentList.Where((TraderInvestment x) => this.CanBuyTraderInvestment(x, 0) && x.CurrencyType == "Gem").OrderBy((TraderInvestment x) => UnityEngine.Random.value).FirstOrDefault<TraderInvestment>();
									}
									// On the US map, the non-gem pick is limited to investments
									// CanBuyTraderInvestment allows and goes through
									// RecommendBuyTraderInvestment. On other maps, any list entry
									// can be picked and is passed to
									// RecommendBuyTraderInvestmentNew.
									if (this.GetCurrentWorldMapId() == WorldMap.US)
									{
										TraderInvestment pickedInvestment;
										if (offerGemInvestment)
										{
											pickedInvestment = traderInvestment;
										}
										else
										{
											pickedInvestment = (from x in traderInvestmentList
											                     where this.CanBuyTraderInvestment(x, 0)
											                     select x).OrderBy((TraderInvestment x) => UnityEngine.Random.value).FirstOrDefault<TraderInvestment>();
										}
										if (pickedInvestment != null)
										{
											this._lastBuyRecommendTraderId = userTrader.TraderId;
											this.RecommendBuyTraderInvestment(pickedInvestment, userTrader);
										}
										else
										{
											this.UserData.BuyRecommendRemainTime = 5;
										}
									}
									else
									{
										TraderInvestment pickedInvestment;
										if (offerGemInvestment)
										{
											pickedInvestment = traderInvestment;
										}
										else
										{
											// The int overload of Random.Range excludes its upper
											// bound, so with 4 entries the index is 0 to 3.
											int index = UnityEngine.Random.Range(0, traderInvestmentList.Count);
											pickedInvestment = traderInvestmentList[index];
										}
										if (pickedInvestment != null)
										{
											this._lastBuyRecommendTraderId = userTrader.TraderId;
											this.RecommendBuyTraderInvestmentNew(pickedInvestment, userTrader);
										}
										else
										{
											this.UserData.BuyRecommendRemainTime = 5;
										}
									}
								}
							}
						}
						// The sell timer runs separately from the buy timer in the same tick. It
						// advances when no trader is in a sell flow and at least one idle trader
						// holds an investment.
						if (!this.GetActiveUserTraderList(0, false).Any((UserTrader x) => x.ActionType == "SellTransition" || x.ActionType == "SellRecommend" || x.ActionType == "SellReturn" || x.ActionType == "SellReturnFail") && this.GetActiveUserTraderList(0, false).Any((UserTrader x) => this.IsHoldingTraderInvestment(x) && (x.ActionType == "Idle" || x.ActionType == "IdleFrenzy" || x.ActionType == "IdleStop")))
						{
							if (this.UserData.SellRecommendRemainTime > 0)
							{
								this.UserData.SellRecommendRemainTime--;
							}
							if (this.UserData.SellRecommendRemainTime == 0)
							{
								// Only Holding entries whose RemainTime has run out, and whose
								// spot still has a trader, qualify. One is chosen at random; if
								// none qualifies, the timer waits 5 ticks.
								UserTraderInvestment userTraderInvestment = (from x in this.GetUserTraderInvestmentList(0)
								                                             where x.ActionType == "Holding" && x.RemainTime == 0 && this.GetUserTraderBySpot(x.Spot) != null
								                                             select x).OrderBy((UserTraderInvestment x) => UnityEngine.Random.value).FirstOrDefault<UserTraderInvestment>();
								if (userTraderInvestment != null)
								{
									this.RecommendSellTraderInvestment(userTraderInvestment);
								}
								else
								{
									this.UserData.SellRecommendRemainTime = 5;
								}
							}
						}
					}
				}
				// Recomputed every tick: true when any new-player-only achievement has reached its
				// target amount but its Rating is still below the achievement's Rating.
				this.UserData.HasAchievementReward = this.UserAchievementList.Any((UserAchievement x) => x.Amount >= x.Achievement.Amount && x.Rating < x.Achievement.Rating && x.Achievement.NewPlayerOnly);
				if (this.UserData.NewsRemainTime > 0)
				{
					this.UserData.NewsRemainTime--;
				}
				// At zero, an empty news record is pushed first when the queue holds none, and
				// then AssignCurrentNewsRecord runs.
				if (this._enableNews && this.UserData.NewsRemainTime == 0)
				{
					if (this.NewsRecordQueue.Count == 0)
					{
						this.PushNews(string.Empty, false, 0, 0, 0L, 0);
					}
					this.AssignCurrentNewsRecord();
				}
				if (this.UserData.AdsGemRemainTime > 0)
				{
					this.UserData.AdsGemRemainTime--;
				}
				if (this.UserData.MarginalTraderCoolDownRemainTime > 0f)
				{
					this.UserData.MarginalTraderCoolDownRemainTime -= elapsedTime;
				}
				// The dynamic quest cooldown drops by a flat 1 per tick rather than by
				// elapsedTime, and CheckDynamicQuestCoolDown runs after each drop.
				if (this.UserData.DynamicQuestCooldown > 0f)
				{
					this.UserData.DynamicQuestCooldown -= 1f;
					this.CheckDynamicQuestCoolDown();
				}
				if (!this._TraderNeverSleep)
				{
					lock (this._traderSleepLock)
					{
						// Any tap in the current second resets the sleep countdown to the
						// configured TraderSleepCooldownTime. Only seconds with no taps count it
						// down.
						if (this.UserPlayer.TapCountPerSecond == 0)
						{
							if (this.UserData.TraderSleepRemainTime > 0)
							{
								this.UserData.TraderSleepRemainTime--;
							}
						}
						else
						{
							this.UserData.TraderSleepRemainTime = this.GetCurrentTraderConfig(false).TraderSleepCooldownTime;
						}
					}
				}
				// Set once coin reaches 10^12 while neither world map tutorial has started. The
				// flag is never cleared in this method.
				if (!this.UserData.BecomeTrillionaire && this.GetCurrentCoin() >= 1000000000000L && !this.IsTutorialStarted("WorldMapDialog") && !this.IsTutorialStarted("WorldMapButton"))
				{
					this.UserData.BecomeTrillionaire = true;
				}
				// The first world key is earned once its coin target is met after the
				// WorldMapButton tutorial, and EarnKeyTrigger is raised with it.
				if (this.IsTutorialFinished("WorldMapButton") && !this.IsKeyEarned(0) && this.GetEarnKeyTarget(0) <= this.GetCurrentCoin())
				{
					this.EarnWorldKey(0);
					this.UserData.EarnKeyTrigger = true;
				}
				// All of these must hold: the UI has loaded, the map is US, FinishDialog is done
				// but WorldMapDialog is not, coin is at least 1,000,000, there is a cooldown
				// investor in slot 0, the ninth-trader tutorial is unfinished or
				// SwitchTraderButton is finished, and the police is absent or in Cooldown.
				if (this.UserData.LoadUIFinish && !this.UserData.WorldMapButtonActive && this.GetCurrentWorldMapId() == WorldMap.US && this.IsTutorialFinished("FinishDialog") && !this.IsTutorialFinished("WorldMapDialog") && this.GetCurrentCoin() >= 1000000L && this.HasCoolDownInvestor(0) && (!this.IsTutorialFinished("NinethTraderDialog") || this.IsTutorialFinished("SwitchTraderButton")) && (this.GetUserPolice(0) == null || this.GetUserPolice(0).ActionType == "Cooldown"))
				{
					this.UserData.WorldMapButtonActive = true;
				}
				UserDataDao.Save(this.UserData);
				if (this.TapjoyLogPlayerReachCoinCB != null)
				{
					this.TapjoyLogPlayerReachCoinCB(this.GetCurrentCoin(), this.GetCurrentWorldMapId());
				}
			}
		}

		/// <summary>
		/// Investments whose action is not None tick once per second. A BuyRecommend offer does not
		/// tick until the PlayerInvestmentMenuButton tutorial is finished.
		/// </summary>
		private void UpdateTraderInvestmentRemainTime()
		{
			using (List<UserTraderInvestment>.Enumerator enumerator = this.GetUserTraderInvestmentList(0).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					UserTraderInvestment userTraderInvestment = enumerator.Current;
					if (userTraderInvestment.ActionType != "None" && this.CurrentGameTime - userTraderInvestment.LastUpdateTime >= 1f)
					{
						userTraderInvestment.LastUpdateTime = this.CurrentGameTime;
						if (userTraderInvestment.ActionType != "BuyRecommend" || this.IsTutorialFinished("PlayerInvestmentMenuButton"))
						{
							UserTrader userTraderBySpot = this.GetUserTraderBySpot(userTraderInvestment.Spot);
							// Time runs only while a trader occupies the investment's spot and the
							// investment is not paused.
							if (userTraderBySpot != null && userTraderInvestment.RemainTime > 0 && !userTraderInvestment.Paused)
							{
								userTraderInvestment.RemainTime--;
							}
							// At zero, only a BuyRecommend offer is acted on, by rejecting it;
							// other action types stay at zero. Nonzero times are saved every 60
							// seconds.
							if (userTraderInvestment.RemainTime == 0)
							{
								if (userTraderInvestment.ActionType == "BuyRecommend")
								{
									this.RejectBuyTraderInvestment(userTraderInvestment, true);
								}
							}
							else if (userTraderInvestment.RemainTime % 60 == 0)
							{
								UserTraderInvestmentDao.Save(userTraderInvestment);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Unlocked player investments count down to a price refresh, and
		/// RefreshPlayerInvestmentPrice is called on the tick the timer reaches 0.
		/// </summary>
		private void UpdatePlayerInvestmentPrice()
		{
			IEnumerable<UserPlayerInvestment> unlockedInvestments = from x in this.UserPlayerInvestmentList
			                                               where x.Unlocked
			                                               select x;
			foreach (UserPlayerInvestment userPlayerInvestment in unlockedInvestments)
			{
				if (this.CurrentGameTime - userPlayerInvestment.LastUpdateTime >= 1f)
				{
					userPlayerInvestment.LastUpdateTime = this.CurrentGameTime;
					if (userPlayerInvestment.RemainRefreshTime > 0)
					{
						userPlayerInvestment.RemainRefreshTime--;
						if (userPlayerInvestment.RemainRefreshTime == 0)
						{
							this.RefreshPlayerInvestmentPrice(userPlayerInvestment, 1);
						}
					}
					// The multiple-of-10 test includes 0, so an investment whose timer stays at 0
					// is saved on every tick.
					if (userPlayerInvestment.RemainRefreshTime % 10 == 0)
					{
						UserPlayerInvestmentDao.Save(userPlayerInvestment);
					}
				}
			}
		}

		/// <summary>
		/// Mail countdowns run under _mailLock. When a Cooldown mail reaches 0, it is switched to
		/// Present through UpdateMailAction, with noAds passed along.
		/// </summary>
		private void UpdateMailRemainTime(bool noAds = false)
		{
			if (!this._enableMail)
			{
				return;
			}
			lock (this._mailLock)
			{
				foreach (KeyValuePair<int, UserMail> keyValuePair in this.UserMailDictionary)
				{
					UserMail userMail = keyValuePair.Value;
					if (this.CurrentGameTime - userMail.LastUpdateTime >= 1f)
					{
						userMail.LastUpdateTime = this.CurrentGameTime;
						if (userMail.ActionRemainTime > 0)
						{
							userMail.ActionRemainTime--;
						}
						if (userMail.ActionRemainTime == 0)
						{
							string actionType = userMail.ActionType;
							if (actionType != null)
							{
								if (actionType == "Cooldown")
								{
									this.UpdateMailAction("Present", userMail.UserMailId, noAds);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Applies hold-to-tap while a finger is down and the player is Idle. When skill 111 is
		/// active, it fires on its own cooldown measured in real elapsed time; otherwise any
		/// running CoinHold buff sets the tap rate on every call, with no one-second gate.
		/// </summary>
		public void UpdateCoinHoldBuffRemainTime()
		{
			if (this._fingerDown && this.UserPlayer.ActionType == "Idle")
			{
				UserSkill userSkill = this.GetUserSkill(111, 0);
				if (userSkill != null && userSkill.ActionType == "Active" && userSkill.ActionRemainTime > 0)
				{
					// When HoldingLastUpdateTime is negative, it is set to now first, so that call
					// counts 0 elapsed seconds.
					if (userSkill.HoldingLastUpdateTime < 0f)
					{
						userSkill.HoldingLastUpdateTime = this.CurrentGameTime;
					}
					float elapsedTime = this.CurrentGameTime - userSkill.HoldingLastUpdateTime;
					userSkill.HoldingLastUpdateTime = this.CurrentGameTime;
					userSkill.HoldingCoolDownRemainTime -= elapsedTime;
					// When the cooldown expires, it is refilled and the tap rate is taken from the
					// upgrade Amount; for example, Amount 8 sets TapCountPerSecond to 8. The
					// learning, gem and token tap counts are then updated.
					if (userSkill.HoldingCoolDownRemainTime < 0f)
					{
						userSkill.HoldingCoolDownRemainTime = userSkill.HoldingCoolDownTime;
						this.UserPlayer.PopEarnCoin = this._currentCoinHold;
						this.UserPlayer.TapCountPerSecond = (int)userSkill.CurrentSkillUpgrade.Amount;
						this.UpdateLearningTapCount();
						this.UpdateGemTapCount();
						this.UpdateTokenTapCount();
					}
				}
				else
				{
					UserBuff userBuff = this.UserBuffList.FirstOrDefault((UserBuff x) => x.BuffType == "CoinHold" && x.RemainTime > 0);
					if (userBuff != null)
					{
						lock (this._buffLock)
						{
							this.UserPlayer.PopEarnCoin = this._currentCoinHold;
							this.UserPlayer.TapCountPerSecond = (int)userBuff.Amount;
							this.UpdateLearningTapCount();
							this.UpdateGemTapCount();
							this.UpdateTokenTapCount();
						}
					}
				}
			}
		}

		/// <summary>
		/// Each running buff ticks under _buffLock. An AutomatedTrading buff pays Amount × the
		/// CoinTap upgrade Amount each second (3 × 20 = 60 coins), but only while its WorldMapId is
		/// the current map; its time runs down on any map.
		/// </summary>
		private void UpdateBuffRemainTime()
		{
			foreach (UserBuff userBuff in from x in this.UserBuffList
			                              where x.RemainTime > 0
			                              select x)
			{
				if (this.CurrentGameTime - userBuff.LastUpdateTime > 1f)
				{
					lock (this._buffLock)
					{
						userBuff.LastUpdateTime = this.CurrentGameTime;
						if (userBuff.RemainTime > 0)
						{
							userBuff.RemainTime--;
						}
						string buffType = userBuff.BuffType;
						if (buffType != null)
						{
							if (buffType == "AutomatedTrading")
							{
								if (userBuff.WorldMapId == this.GetCurrentWorldMapId())
								{
									int automatedCoin = (int)((float)userBuff.Amount * this.CoinTap.CurrentSkillUpgrade.Amount);
									this.EarnCoin(automatedCoin, true);
									this.UserPlayer.PopEarnCoin = automatedCoin;
								}
							}
						}
						// An expired buff is set to None and the earn rate is recalculated. Saving
						// at multiples of 5 includes this final 0.
						if (userBuff.RemainTime == 0)
						{
							userBuff.BuffType = "None";
							this.UpdateCurrentEarnCoin();
						}
						if (userBuff.RemainTime % 5 == 0)
						{
							UserBuffDao.Save(userBuff);
						}
					}
				}
			}
		}

		/// <summary>
		/// A Cooldown trader at zero comes in if some unowned, trader-only decoration has a
		/// WorldMapId equal to the trader's id; otherwise it waits another
		/// DecorationTraderCooldownTime. An Active trader at zero leaves. Zero is acted on only
		/// while the map-0 recommend trader is in Cooldown; otherwise the timer stays at 0 and is
		/// checked again each second.
		/// </summary>
		private void UpdateUserDecorationTraderRemainTime(UserDecorationTrader udt)
		{
			if (udt != null && this.CurrentGameTime - udt.LastUpdateTime >= 1f && !udt.Paused)
			{
				udt.LastUpdateTime = this.CurrentGameTime;
				if (udt.ActionRemainTime > 0)
				{
					udt.ActionRemainTime--;
				}
				if (udt.ActionRemainTime == 0)
				{
					if (this.GetUserRecommendTrader(0).ActionType == "Cooldown")
					{
						string actionType = udt.ActionType;
						if (actionType != null)
						{
							if (!(actionType == "Active"))
							{
								if (actionType == "Cooldown")
								{
									if (this.UserDecorationList.Any((UserDecoration x) => x.Decoration != null && !x.Owned && x.Decoration.TraderOnly && x.Decoration.WorldMapId == udt.UserDecorationTraderId))
									{
										this.UpdateDecorationTraderAction("ComeTransition", udt.UserDecorationTraderId);
									}
									else
									{
										udt.ActionRemainTime = this.GeneralConfig.DecorationTraderCooldownTime;
										UserDecorationTraderDao.Save(udt);
									}
								}
							}
							else
							{
								this.UpdateDecorationTraderAction("LeaveTransition", udt.UserDecorationTraderId);
							}
						}
					}
				}
				else if (udt.ActionRemainTime % 30 == 0)
				{
					// Nonzero times are saved every 30 seconds.
					UserDecorationTraderDao.Save(udt);
				}
			}
		}

		/// <summary>
		/// Ticks the decoration trader of each owned world map, and only when NPCs are enabled.
		/// </summary>
		private void UpdateUserDecorationTraderRemainTime()
		{
			if (this._enableNpc)
			{
				foreach (KeyValuePair<int, UserWorldMap> keyValuePair in this.UserWorldMapDictionary)
				{
					if (keyValuePair.Value.IsOwned)
					{
						int mapId = keyValuePair.Key;
						UserDecorationTrader udt = this.GetUserDecorationTrader(mapId);
						this.UpdateUserDecorationTraderRemainTime(udt);
					}
				}
			}
		}

		/// <summary>
		/// Works like the decoration trader tick, with one difference in the come-in test. A
		/// Cooldown recommend trader comes in at zero only if some unowned trader with a positive
		/// RecommendGem unlocks on a map that IsMatchWorldMap pairs with its id. Zero is acted on
		/// only while the map-0 decoration trader is in Cooldown.
		/// </summary>
		private void UpdateUserRecommendTraderRemainTime(UserRecommendTrader urt)
		{
			if (urt != null && this.CurrentGameTime - urt.LastUpdateTime >= 1f && !urt.Paused)
			{
				urt.LastUpdateTime = this.CurrentGameTime;
				if (urt.ActionRemainTime > 0)
				{
					urt.ActionRemainTime--;
				}
				if (urt.ActionRemainTime == 0)
				{
					if (this.GetUserDecorationTrader(0).ActionType == "Cooldown")
					{
						string actionType = urt.ActionType;
						if (actionType != null)
						{
							if (!(actionType == "Active"))
							{
								if (actionType == "Cooldown")
								{
									if (this.UserTraderList.Any((UserTrader x) => !x.IsOwned && x.Trader.RecommendGem > 0 && this.IsMatchWorldMap(x.Trader.UnlockWorldMapId, urt.UserRecommendTraderId)))
									{
										this.UpdateRecommendTraderAction("ComeTransition", urt.UserRecommendTraderId);
									}
									else
									{
										urt.ActionRemainTime = this.GeneralConfig.RecommendTraderCooldownTime;
										UserRecommendTraderDao.Save(urt);
									}
								}
							}
							else
							{
								this.UpdateRecommendTraderAction("LeaveTransition", urt.UserRecommendTraderId);
							}
						}
					}
				}
				else if (urt.ActionRemainTime % 30 == 0)
				{
					UserRecommendTraderDao.Save(urt);
				}
			}
		}

		/// <summary>
		/// Ticks the recommend trader of each owned world map, and only when NPCs are enabled.
		/// </summary>
		public void UpdateUserRecommendTraderRemainTime()
		{
			if (this._enableNpc)
			{
				foreach (KeyValuePair<int, UserWorldMap> keyValuePair in this.UserWorldMapDictionary)
				{
					if (keyValuePair.Value.IsOwned)
					{
						int mapId = keyValuePair.Key;
						UserRecommendTrader urt = this.GetUserRecommendTrader(mapId);
						this.UpdateUserRecommendTraderRemainTime(urt);
					}
				}
			}
		}

		/// <summary>
		/// Decorations that earn currency pay out when their timer reaches zero or below, then
		/// restart from EarnCooldownTime. Coin and Learning are credited through EarnCurrency and
		/// recorded in a trigger field. Gem and Token are not credited here; only TriggerPopGem or
		/// TriggerPopToken is set.
		/// </summary>
		public void UpdateUserDecorationTypeRemainTime()
		{
			using (List<UserDecorationType>.Enumerator enumerator = this.GetUserDecorationTypeList(0).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					UserDecorationType userDecorationType = enumerator.Current;
					if (userDecorationType.Decoration != null && userDecorationType.Decoration.EarnCurrencyAmount > 0 && this.CurrentGameTime - userDecorationType.LastUpdateTime >= 1f)
					{
						userDecorationType.LastUpdateTime = this.CurrentGameTime;
						if (userDecorationType.EarnCurrencyRemainTime > 0)
						{
							userDecorationType.EarnCurrencyRemainTime--;
						}
						if (userDecorationType.EarnCurrencyRemainTime <= 0)
						{
							if (userDecorationType.Decoration.EarnCurrencyType == "Coin" || userDecorationType.Decoration.EarnCurrencyType == "Learning")
							{
								this.EarnCurrency(userDecorationType.Decoration.EarnCurrencyType, userDecorationType.Decoration.EarnCurrencyAmount);
								if (userDecorationType.Decoration.EarnCurrencyType == "Coin")
								{
									userDecorationType.TriggerEarnCoin = userDecorationType.Decoration.EarnCurrencyAmount;
								}
								else
								{
									userDecorationType.TriggerEarnLearning = userDecorationType.Decoration.EarnCurrencyAmount;
								}
							}
							else if (userDecorationType.Decoration.EarnCurrencyType == "Gem")
							{
								userDecorationType.TriggerPopGem = userDecorationType.Decoration.EarnCurrencyAmount;
							}
							else if (userDecorationType.Decoration.EarnCurrencyType == "Token")
							{
								userDecorationType.TriggerPopToken = userDecorationType.Decoration.EarnCurrencyAmount;
							}
							userDecorationType.EarnCurrencyRemainTime = userDecorationType.Decoration.EarnCooldownTime;
						}
						// Because the timer restarts from EarnCooldownTime, a cooldown that is a
						// multiple of 10 is saved on the payout tick.
						if (userDecorationType.EarnCurrencyRemainTime % 10 == 0)
						{
							UserDecorationTypeDao.Save(userDecorationType);
						}
					}
				}
			}
		}

		/// <summary>
		/// Only the bundle named by UserData.CurrentBundleId counts down, and only while its store
		/// product is enabled. It is saved at multiples of 10, including the tick on which it
		/// reaches 0.
		/// </summary>
		public void UpdateUserStoreProductBundleRemainTime()
		{
			if (this.UserData.CurrentBundleId > 0)
			{
				UserStoreProductBundle userStoreProductBundle = this.GetUserStoreProductBundle(this.UserData.CurrentBundleId);
				if (userStoreProductBundle.StoreProduct != null)
				{
					if (userStoreProductBundle.StoreProduct.IsEnabled && userStoreProductBundle.RemainTime > 0 && this.CurrentGameTime - userStoreProductBundle.LastUpdateTime >= 1f)
					{
						userStoreProductBundle.LastUpdateTime = this.CurrentGameTime;
						if (userStoreProductBundle.RemainTime > 0)
						{
							userStoreProductBundle.RemainTime --;
						}
						if (userStoreProductBundle.RemainTime % 10 == 0)
						{
							UserStoreProductBundleDao.Save(userStoreProductBundle);
						}
					}
				}
			}
		}

		/// <summary>
		/// Store product cooldowns count down only while positive and are saved at multiples of 10,
		/// including the final 0.
		/// </summary>
		public void UpdateUserStoreProductCooldownRemainTime()
		{
			foreach (UserStoreProduct userStoreProduct in this.UserStoreProductDict.Values)
			{
				if (userStoreProduct.RemainCooldownTime > 0 && this.CurrentGameTime - userStoreProduct.LastUpdateTime >= 1f)
				{
					userStoreProduct.LastUpdateTime = this.CurrentGameTime;
					if (userStoreProduct.RemainCooldownTime > 0)
					{
						userStoreProduct.RemainCooldownTime --;
					}
					if (userStoreProduct.RemainCooldownTime % 10 == 0)
					{
						UserStoreProductDao.Save(userStoreProduct);
					}
				}
			}
		}

		/// <summary>
		/// LastUpdateTime advances even before the SpookyIndexBuyHighLowButton tutorial is
		/// finished, so no backlog builds up before then. At zero, the chart and its
		/// recommendations are updated with 1, and the recommendation cooldowns are updated with 1
		/// on every tick.
		/// </summary>
		private void UpdateIndexChart()
		{
			foreach (UserIndexChart userIndexChart in this.UserIndexChartDict.Values)
			{
				if (this.CurrentGameTime - userIndexChart.LastUpdateTime >= 1f)
				{
					userIndexChart.LastUpdateTime = this.CurrentGameTime;
					if (this.IsTutorialFinished("SpookyIndexBuyHighLowButton"))
					{
						if (userIndexChart.RemainRefreshTime > 0)
						{
							userIndexChart.RemainRefreshTime--;
						}
						if (userIndexChart.RemainRefreshTime <= 0)
						{
							this.UpdateUserIndexChart(userIndexChart, 1, true);
							this.UpdateUserIndexRecommendations(1, userIndexChart);
						}
						else if (userIndexChart.RemainRefreshTime % 10 == 0)
						{
							UserIndexChartDao.Save(userIndexChart);
						}
						this.UpdateUserIndexRecommendationCooldowns(1, userIndexChart);
					}
				}
			}
		}

		/// <summary>
		/// Works like the index chart tick without a tutorial gate. At zero the chart is updated
		/// with 1, nonzero times are saved every 10 seconds, and the lend record cooldowns receive
		/// 1f on every tick.
		/// </summary>
		private void UpdateLendChart()
		{
			foreach (UserLendChart userLendChart in this.UserLendChartDictionary.Values)
			{
				if (this.CurrentGameTime - userLendChart.LastUpdateTime >= 1f)
				{
					userLendChart.LastUpdateTime = this.CurrentGameTime;
					if (userLendChart.RemainRefreshTime > 0)
					{
						userLendChart.RemainRefreshTime--;
					}
					if (userLendChart.RemainRefreshTime <= 0)
					{
						this.UpdateUserLendChart(userLendChart, 1, true);
					}
					else if (userLendChart.RemainRefreshTime % 10 == 0)
					{
						UserLendChartDao.Save(userLendChart);
					}
					this.UpdateUserLendRecordCooldowns(1f, userLendChart);
				}
			}
		}
	}
}
