/*
 * Runs the player side of a trader's investment deal. A UserTraderInvestment moves from
 * BUY_RECOMMEND to HOLDING on purchase, from HOLDING to SELL_RECOMMEND once a sell price is
 * computed, and then out through a sale or a gem-paid recovery. Meanwhile the UserTrader found by
 * Spot moves through return, transition, idle and disabled states. Buy, reject, recover and sell
 * take _traderInvestmentLock; all of these except recover first check the investment's ActionType,
 * so repeating a call does nothing once the investment has moved on. Buy, sell and recover clear
 * the matching pending recommendation in UserData and restart its timer from the current trader
 * config.
 */
using System;
using System.Linq;
using IXNETEC.Business;
using IXNETEC.Models;

namespace IXNETEC.Services
{
	public partial class UserService
	{
		/// <summary>
		/// Buy trader investment.
		/// </summary>
		/// <param name="userTraderInvestment">User trader investment.</param>
		public void BuyTraderInvestment(UserTraderInvestment userTraderInvestment)
		{
			lock (_traderInvestmentLock)
			{		
				// Only a pending buy offer can be bought; the price is charged in coins or gems,
				// according to the investment's currency, before any state changes.
				if (userTraderInvestment.ActionType == UserTraderInvestmentActionType.BUY_RECOMMEND)
				{
					//Charge the fee to buy the investment
					if (userTraderInvestment.TraderInvestment.CurrencyType == CurrencyType.COIN)
						SpendCoin(userTraderInvestment.TotalBuyPrice);
					else
						SpendGem(userTraderInvestment.TotalBuyPrice);
					

					// The trader owning the deal is looked up by the investment's spot and walks
					// back as BUY_RETURN.
					UserTrader userTrader = GetUserTraderBySpot(userTraderInvestment.Spot);
					userTraderInvestment.ActionType = UserTraderInvestmentActionType.HOLDING;
					// Until the buy-button tutorial stage is finished, the hold lasts a fixed 8
					// units instead of the configured InvestmentDuration.
					userTraderInvestment.RemainTime = !IsTutorialFinished(StoryStage.TraderInvestmentBuyButton.Id) ? 8 : userTraderInvestment.TraderInvestmentConfig.InvestmentDuration;
					UserTraderInvestmentDao.Save(userTraderInvestment);

					userTrader.ActionType = UserTraderActionType.BUY_RETURN;
					UserTraderDao.Save(userTrader);
					
					PushNews(NewsTypeId.BuyTraderInvestment, false, userTrader.TraderId, userTraderInvestment.TraderInvestmentId, userTraderInvestment.TotalBuyPrice, 0);

					// Drops the pending buy offer and restarts the countdown to the next one.
					UpdateBuyRecommendRemainTime();


					TriggerPlayerBubbleText(GetBubbleText(BubbleTextId.TraderInvestmentBuyAccept, BubbleTextType.PLAYER, 0));
					if (userTraderInvestment.InvestmentType == InvestmentType.MARGINAL_TRADING)
					{
						// Counts active traders with skill 228. The count selects a TraderConfig
						// whose MarginalTradeCoolDownTime is cut by the reduce fraction; for
						// example 100 with 0.2 gives 80. With no such trader, the cooldown is left
						// unchanged.
						int buffCount = GetActiveUserTraderList(0, false).Where(x => x.TraderSkill != null && x.TraderSkill.SkillId == 228).Count();
						if (buffCount > 0)
						{
							TraderConfig config = GetTraderConfigByTraderCount(buffCount);	
							float timeDelta = config.MarginalTradeCoolDownTime * (1f - GetMarginalTradingCooldownReduceAmount());
                            UserData.MarginalTraderCoolDownRemainTime = timeDelta;
						}
					}

					// Every completed buy restarts the trader sleep cooldown from the current
					// config.
					UserData.TraderSleepRemainTime = GetCurrentTraderConfig().TraderSleepCooldownTime;
					UserDataDao.Save(UserData);


					TaskFulfill(TaskId.InvestTraderInvestment, userTrader.TraderId, 1);
				}
			}  
		}

        /// <summary>
        /// A null bubble text is ignored and the player's current bubble stays as it is.
        /// </summary>
        private void TriggerPlayerBubbleText(BubbleText bt)
        {
            if (bt!=null)
            {
                UserPlayer.TriggerBubbleText = GetTranslatedNewMessage(bt.BubbleTextKey);
            }
        }

        /// <summary>
        /// Reject buy trader investment.
        /// </summary>
        /// <param name="userTraderInvestment">User trader investment.</param>
        public void RejectBuyTraderInvestment(UserTraderInvestment userTraderInvestment, bool showBubble = true)
		{
			lock (_traderInvestmentLock)
			{
				// Rejecting resets the investment and sends the trader back as BUY_RETURN, the
				// same return state as a purchase. The buy timer restarts only when a trader is
				// found at the spot, but the police reject count is updated either way.
				if (userTraderInvestment.ActionType == UserTraderInvestmentActionType.BUY_RECOMMEND)
				{
					userTraderInvestment.Reset();
					UserTraderInvestmentDao.Save(userTraderInvestment);
					UserTrader userTrader = GetUserTraderBySpot(userTraderInvestment.Spot);
                    if (userTrader != null)
                    {
                        userTrader.ActionType = UserTraderActionType.BUY_RETURN;
                        UserTraderDao.Save(userTrader);

                        UpdateBuyRecommendRemainTime();
                    }
					
					if (showBubble)
						TriggerPlayerBubbleText(GetBubbleText(BubbleTextId.TraderInvestmentBuyReject, BubbleTextType.PLAYER, 0));

					UpdatePoliceRejectCount();
				}
			}
		}

		/// <summary>
		/// Updates the buy recommend remain time.
		/// </summary>
		public void UpdateBuyRecommendRemainTime()
		{	
			
			// Drops the current offer and restarts the countdown to the next one from
			// NextBuyRecommendTime.
			UserData.BuyRecommendInvestment = null;
			UserData.BuyRecommendRemainTime = GetCurrentTraderConfig().NextBuyRecommendTime;
			UserDataDao.Save(UserData);
		}

		/// <summary>
		/// Whether the player is within the intial profit count of sell investment.
		/// Used to approve every investment trade in the tutorial stage
		/// </summary>
		public bool IsWithinInitialProfitCount()
		{
			// From the start dialog until the margin-trade finish dialog, every trade counts as
			// within. After that, the stock, artifact and bond sell counts are summed, so with a
			// limit of 5 a player with 5 sales is still within and one with 6 is not. Marginal
			// trades are not part of the sum.
			if (IsTutorialFinished(StoryStage.JapanStartDialog.Id) && !IsTutorialFinished(StoryStage.JapanMargineTradeFinishDialog.Id))
				return true;

			long profitCount = GetUserAchievement(AchievementType.TraderSellStock).Amount + 
				GetUserAchievement(AchievementType.TraderSellArtifact).Amount + 
				GetUserAchievement(AchievementType.TraderSellBond).Amount;

			return profitCount <= InitialConfig.InitialTraderInvestmentProfitCount;
		}

        private void UpdateSellPriceByTraderSkill(UserTrader ut, UserTraderInvestment uti)
        {
            // Skill 239 sets a floor of BuyPrice times the skill amount: with buy 100 and amount
            // 0.9, a computed 80 becomes 90 while a computed 95 stays. It can only raise the
            // price.
            if (ut != null && uti != null && ut.TraderSkill != null && ut.TraderSkill.SkillId == 239)
            {
                float testSellPrice = uti.BuyPrice * ut.TraderSkill.Amount;
                if (testSellPrice > uti.SellPrice)
                    uti.SellPrice = testSellPrice;
            }
        }

        /// <summary>
        /// Recommends the sell trader investment.
        /// </summary>
        /// <param name="userTraderInvestment">User trader investment.</param>
        public void RecommendSellTraderInvestment(UserTraderInvestment userTraderInvestment)
		{
			// Acts only on a holding investment whose trader is in one of the idle states;
			// otherwise nothing happens and the investment stays HOLDING.
			if (userTraderInvestment.ActionType == UserTraderInvestmentActionType.HOLDING)
			{
				UserTrader userTrader = GetUserTraderBySpot(userTraderInvestment.Spot);
				if (userTrader.ActionType == UserTraderActionType.IDLE || userTrader.ActionType == UserTraderActionType.IDLE_FRENZY || userTrader.ActionType == UserTraderActionType.IDLE_STOP)
				{
					//Calculate the sell price
					float chance = UnityEngine.Random.value;
					// Accuracy is scaled by 1 + ActualBuffer and capped at MaxTradeChance, so 0.5
					// with a buffer of 0.1 gives 0.55. A roll at or under it, or being within the
					// initial profit count, makes the sale hit its target.
					float actualAccuracy = GetTraderAccuracy(userTrader) * (1 + GeneralConfig.ActualBuffer);
					if (actualAccuracy > GeneralConfig.MaxTradeChance)
						actualAccuracy = GeneralConfig.MaxTradeChance;
	
					if (chance <= actualAccuracy || IsWithinInitialProfitCount())
					{
						// A hit takes the precomputed target price and percentage; a marginal hit
						// also records the sell price as marginal profit.
						userTraderInvestment.SellPrice = userTraderInvestment.TargetPrice;
						userTraderInvestment.SellPercentage = userTraderInvestment.TargetPercentage;
						if (userTraderInvestment.InvestmentType == InvestmentType.MARGINAL_TRADING)
						{
							UpdateStatsAction(StatsType.JAPAN_MARGINAL_TRADE_PROFIT, (long)userTraderInvestment.SellPrice);
						}
					}
					else if (userTraderInvestment.WorldMapId == WorldMap.US)
					{
						//Get a random sell change unit multiplier
						TraderInvestmentConfig traderInvestmentConfig = TraderInvestmentConfigList.Where(x => x.InvestmentType == userTraderInvestment.TraderInvestment.InvestmentType && x.CurrencyType == userTraderInvestment.TraderInvestment.CurrencyType && x.TraderRank == userTrader.Trader.TraderRank && x.SellAccuracy <= GetTraderAccuracy(userTrader) && x.WorldMapId == userTraderInvestment.TraderInvestment.WorldMapId).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
						userTraderInvestment.SellPrice = Math.Max(0, userTraderInvestment.BuyPrice - traderInvestmentConfig.SellChangePriceUnitMultiplier * userTraderInvestment.TraderInvestment.ChangePriceUnit);
                        UpdateSellPriceByTraderSkill(userTrader, userTraderInvestment);
						userTraderInvestment.SellPercentage = (int)((userTraderInvestment.SellPrice - userTraderInvestment.BuyPrice) / userTraderInvestment.BuyPrice * 100);
					}
					else
					{
						// Outside the US, a miss uses the investment's own config.
						TraderInvestmentConfig traderInvestmentConfig = userTraderInvestment.TraderInvestmentConfig;

						if (userTraderInvestment.InvestmentType == InvestmentType.COIN_PORTION)
						{
							// For a coin portion, buy 100 with a multiplier of 0.8 sells at 80, or
							// -20 percent, before the skill floor is applied.
							userTraderInvestment.SellPrice = userTraderInvestment.BuyPrice * traderInvestmentConfig.CoinPortionSellMultiplier;
                            UpdateSellPriceByTraderSkill(userTrader, userTraderInvestment);
                            userTraderInvestment.SellPercentage = (int)((userTraderInvestment.SellPrice - userTraderInvestment.BuyPrice) / userTraderInvestment.BuyPrice * 100);
						}
						else
						{
							// Other types apply the multiplier to the buy price plus debit and
							// skip the skill floor: buy 100, debit 200 and multiplier 0.5 give 150
							// and -50 percent, recorded as marginal loss.
							float investedAmount = userTraderInvestment.BuyPrice + userTraderInvestment.Debit;
							userTraderInvestment.SellPrice = investedAmount * traderInvestmentConfig.CoinPortionSellMultiplier;
							userTraderInvestment.SellPercentage = (int)((userTraderInvestment.SellPrice - investedAmount) / investedAmount * 100);
							
							UpdateStatsAction(StatsType.JAPAN_MARGINAL_TRADE_LOSS, (long)userTraderInvestment.SellPrice);
						}
					}


					// The investment waits at zero remaining time while the trader walks in as
					// SELL_TRANSITION; TraderArriveSell then turns it into the pending sell offer.
					userTraderInvestment.ActionType = UserTraderInvestmentActionType.SELL_RECOMMEND;
					userTraderInvestment.RemainTime = 0;
					UserTraderInvestmentDao.Save(userTraderInvestment);

					userTrader.ActionType = UserTraderActionType.SELL_TRANSITION;
					UserTraderDao.Save(userTrader);
				}
			}
		}

		/// <summary>
		/// Traders the arrive sell.
		/// </summary>
		/// <param name="userTrader">User trader.</param>
		public void TraderArriveSell(UserTrader userTrader)
		{
			// On arrival, the trader shows SELL_RECOMMEND and its investment becomes the pending
			// sell offer in UserData.
			UserTraderInvestment userTraderInvestment = GetUserTraderInvestment(userTrader);

			userTrader.ActionType = UserTraderActionType.SELL_RECOMMEND;
			UserTraderDao.Save(userTrader);

			UserData.SellRecommendInvestment = userTraderInvestment;
			UserDataDao.Save(UserData);
		}

		/// <summary>
		/// Recover trader investment by gem.
		/// </summary>
		/// <param name="userTraderInvestment">User trader investment.</param>
		/// <param name="gemAmount">Gem amount.</param>
		public void RecoverTraderInvestment(UserTraderInvestment userTraderInvestment, int gemAmount)
		{
			// Recovery charges gemAmount, refunds the full buy price in the investment's currency,
			// marks the trader as a failed return if it was offering, and removes the investment.
			lock (_traderInvestmentLock)
			{

				SpendGem(gemAmount);				
				UpdateStatsAction(StatsType.RECOVER_GEM_COUNT, gemAmount);
				TaskFulfill(TaskId.RecoverTraderInvestment, 0, 1);
				
				if (userTraderInvestment.TraderInvestment.CurrencyType == CurrencyType.COIN)
					EarnCoin(userTraderInvestment.TotalBuyPrice, false);
				else
					EarnGem(userTraderInvestment.TotalBuyPrice);

				UserTrader userTrader = GetUserTraderBySpot(userTraderInvestment.Spot);
				if (userTrader.ActionType == UserTraderActionType.SELL_RECOMMEND)
				{
					userTrader.ActionType = UserTraderActionType.SELL_RETURN_FAIL;
					UserTraderDao.Save(userTrader);
				}
				
				TriggerPlayerBubbleText(GetBubbleText(BubbleTextId.TraderInvestmentSellRecover, BubbleTextType.PLAYER, 0));
			    

				UpdateSellRecommendRemainTime();
				RemoveUserTraderInvestment(userTraderInvestment);
			}
		}
		/// <summary>
		/// Sells the trader investment.
		/// </summary>
		/// <param name="userTraderInvestment">User trader investment.</param>
		public void SellTraderInvestment(UserTraderInvestment userTraderInvestment)
		{
			lock (_traderInvestmentLock)
			{
				if (userTraderInvestment.ActionType == UserTraderInvestmentActionType.SELL_RECOMMEND)
				{
					// totalAmount keeps the pre-debit TotalSellPrice for the payout at the end.
					long totalAmount = userTraderInvestment.TotalSellPrice;
					UserTrader userTrader = GetUserTraderBySpot(userTraderInvestment.Spot);
					PushNews(NewsTypeId.SellTraderInvestment, false, userTrader.TraderId, userTraderInvestment.TraderInvestmentId, userTraderInvestment.TotalSellPrice, 0);

					CheckUpdateMaxProfit(userTraderInvestment.TotalSellPrice);

					// Debit counts only for marginal trading; the profit and loss stats compare
					// the total sell price with the total buy price plus debit.
					float debit = userTraderInvestment.InvestmentType == InvestmentType.MARGINAL_TRADING ? userTraderInvestment.Debit : 0;

					if (userTraderInvestment.TotalSellPrice > userTraderInvestment.TotalBuyPrice + debit)
					{
						UpdateStatsAction(userTraderInvestment.TraderInvestment.CurrencyType == CurrencyType.COIN ? 
						                  StatsType.TRADER_COIN_PROFIT : StatsType.TRADER_GEM_PROFIT, 
						                  userTraderInvestment.TotalSellPrice - userTraderInvestment.TotalBuyPrice - (long)debit);
					}
					else
					{
						UpdateStatsAction(userTraderInvestment.TraderInvestment.CurrencyType == CurrencyType.COIN ? 
						                  StatsType.TRADER_COIN_LOSS : StatsType.TRADER_GEM_LOSS, 
						                  userTraderInvestment.TotalBuyPrice + (long)debit - userTraderInvestment.TotalSellPrice);
					}
					// Profit is judged on unit prices, SellPrice against BuyPrice plus debit, so a
					// sale equal to the invested amount counts as profit.
					float investedAmount = userTraderInvestment.BuyPrice + debit;
					bool isProfit = userTraderInvestment.SellPrice >= investedAmount;
					if (isProfit)
					{
						SoundManager.Play(SoundId.sfx_trader_sell_profit);

						// Learning is the gain percentage times TradeSuccessLearningMultiplier:
						// selling at 120 on 100 invested with a multiplier of 2 gives 40, which
						// TradingLearningBuff then scales. A result of zero or less sets nothing.
						int popLearningValue = (int)((userTraderInvestment.SellPrice - investedAmount) / investedAmount * 100 * userTrader.Trader.TradeSuccessLearningMultiplier);
						if (popLearningValue > 0)
							userTrader.TriggerPopLearning = (int)(popLearningValue * TradingLearningBuff(userTrader, userTraderInvestment.TraderInvestment));
						

						//Reward
						float chance = UnityEngine.Random.value;
						// A roll at or below TradeSuccessRewardChance pays the trader's extra
						// currency reward.
						if (chance <= userTrader.Trader.TradeSuccessRewardChance)
						{
							EarnCurrency(userTrader.Trader.TradeSuccessRewardCurrencyType, userTrader.Trader.TradeSuccessRewardCurrencyAmount);
						}

						if (userTrader.ActionType == UserTraderActionType.SELL_RECOMMEND)
						{
							userTrader.ActionType = UserTraderActionType.SELL_RETURN;
							UserTraderDao.Save(userTrader);
						}

						TriggerPlayerBubbleText(GetBubbleText(BubbleTextId.TraderInvestmentSellProfit, BubbleTextType.PLAYER, 0));

						// Trader skill 230 exempts the sale from the police earn count.
						if (userTrader.TraderSkill == null || userTrader.TraderSkill.SkillId != 230)
							UpdatePoliceEarnCount(userTrader, userTraderInvestment.TraderInvestmentId);
						
						TaskFulfill(TaskId.ProfitAllTraderInvestment, 0, 1);
						TaskFulfill(TaskId.ProfitTraderInvestment, userTrader.TraderId, 1);

						// Marginal profits also report the sell-to-invested ratio; for example 450
						// on 300 gives 1.5.
						if (debit > 0)
						{
							float ratio = userTraderInvestment.SellPrice / investedAmount;
							TaskFulfill(TaskId.ProfitMarginalTrading, 0, ratio);
						}

						TaskFulfill(TaskId.ProfitTraderInvestmentByRank, userTrader.Trader.TraderRank, 1);

						UpdateStatsAction(StatsType.SUCCESS_TRADE, 1);
					}
					else
					{
						SoundManager.Play(SoundId.sfx_trader_sell_lost);
						// Loss learning mirrors the profit case: selling at 80 on 100 invested
						// with a multiplier of 1 gives 20. Unlike the profit branch, it is set
						// even when the result is 0.
						int popLearningValue = (int)((investedAmount - userTraderInvestment.SellPrice) / investedAmount * 100 * userTrader.Trader.TradeFailLearningMultiplier);
						userTrader.TriggerPopLearning = (int)(popLearningValue * TradingLearningBuff(userTrader, userTraderInvestment.TraderInvestment));
						if (userTrader.ActionType == UserTraderActionType.SELL_RECOMMEND)
						{
							userTrader.ActionType = UserTraderActionType.SELL_RETURN_FAIL;
							UserTraderDao.Save(userTrader);
						}

						TriggerPlayerBubbleText(GetBubbleText(BubbleTextId.TraderInvestmentSellLoss, BubbleTextType.PLAYER, 0));
						
						// A losing sale feeds the police reject count, as a rejected buy does.
						UpdatePoliceRejectCount();
					}
					UpdateSellRecommendRemainTime();

                    // Only stock, bond and artifact sales feed the counts that
                    // IsWithinInitialProfitCount sums.
                    switch (userTraderInvestment.TraderInvestment.InvestmentType)
                    {
                    case InvestmentType.STOCK:
                        UpdateAchievementAmount(AchievementType.TraderSellStock, 1);
                        break;
                    case InvestmentType.BOND:
                        UpdateAchievementAmount(AchievementType.TraderSellBond, 1);
                        break;
                    case InvestmentType.ARTIFACT:
                        UpdateAchievementAmount(AchievementType.TraderSellArtifact, 1);
                        break;
                    }

					if (userTraderInvestment.InvestmentType == InvestmentType.MARGINAL_TRADING)
					{
						UpdateAchievementAmount(AchievementType.MarginalTradingCount, 1);
					}

					//Calculate the reward
					totalAmount -= (long)debit;
					// The payout has the debit subtracted: a TotalSellPrice of 150 with a debit of
					// 200 leaves -50, which is charged as 50 of the currency. A positive remainder
					// is earned as coins or gems.
					if (totalAmount < 0) //lose money
						SpendCurrency(userTraderInvestment.TraderInvestment.CurrencyType, -totalAmount);
					else if (userTraderInvestment.TraderInvestment.CurrencyType == CurrencyType.COIN)
						EarnCoin(totalAmount, false);
					else
						EarnGem(totalAmount);
					// The investment is removed last, after every value needed from it has been
					// read.
					RemoveUserTraderInvestment(userTraderInvestment);
				}
			}
		}
		
		/// <summary>
		/// Traders the arrive seat.
		/// </summary>
		/// <param name="userTrader">User trader.</param>
		public void TraderArriveSeat(UserTrader userTrader)
		{
			// A null trader is ignored.
			if (userTrader == null)
				return;
			
			// A trader returning from a failed deal is disabled for its TradeFailDisablePeriod.
			// The trader matching GetUserPolice goes POLICE_ACTIVE with no timer and an accusation
			// bubble, and any other trader goes IDLE for its idle animation time. The failure
			// check comes first, so a failing police trader is disabled, not accused.
			if (userTrader.ActionType == UserTraderActionType.BUY_RETURN_FAIL || userTrader.ActionType == UserTraderActionType.SELL_RETURN_FAIL)
			{
				userTrader.ActionRemainTime = userTrader.Trader.TradeFailDisablePeriod;
				userTrader.ActionType = UserTraderActionType.DISABLED;
			}
			else if (userTrader.TraderId == GetUserPolice().TraderId)
			{
				userTrader.ActionRemainTime = 0;
				userTrader.ActionType = UserTraderActionType.POLICE_ACTIVE;
				userTrader.TriggerBubbleText = GetTranslatedNewMessage(GetBubbleText(BubbleTextId.TraderAccused, BubbleTextType.TRADER, userTrader.TraderId).BubbleTextKey);
			}
			else
			{
				userTrader.ActionRemainTime = GetTraderAnimationTime(UserTraderActionType.IDLE);	
				userTrader.ActionType = UserTraderActionType.IDLE;
			}


			UserTraderDao.Save(userTrader);
		}

		/// <summary>
		/// Updates the sell recommend remain time.
		/// </summary>
		public void UpdateSellRecommendRemainTime()
		{
			// Drops the pending sell offer and restarts its countdown from NextSellRecommendTime,
			// the sell counterpart of UpdateBuyRecommendRemainTime.
			UserData.SellRecommendInvestment = null;
			UserData.SellRecommendRemainTime = GetCurrentTraderConfig().NextSellRecommendTime;
			UserDataDao.Save(UserData);
		}
	}
}
