/*
 * Runs the index-trading flow for each user company: picking a weighted-random recommendation,
 * buying lots, claiming the result with a cooldown, and the coin and bonus arithmetic behind the
 * payout. A company moves through the State strings "Idle", "Bought" and "Cooldown":
 * GenerateNextIndexRecommendation sets Idle, BuyIndexCompanyOffer sets Bought and
 * ClaimIndexCompanyOfferResult sets Cooldown, each saving through UserIndexCompanyDao.
 * InvestedIndexCompanyList is shared state that gains a company on its first buy and loses it on
 * claim. The payout methods read CurrentIndexRecommendation and IndexCompany, so the
 * recommendation must be resolved before they are used.
 */
using System.Collections.Generic;
using IXNETEC.Models;
using System.Linq;
using IXNETEC.Business;
using System;

namespace IXNETEC.Services
{
    public partial class UserService
    {
        #region Index
        #region Index Chart

        /// <summary>
        /// Chooses the next recommendation for a company at the given chart index price and resets
        /// the company to Idle with no lots, no buy price and no result. It is called on unlock and
        /// on cooldown refresh.
        /// </summary>
        private void GenerateNextIndexRecommendation(UserIndexCompany userIndexCompany, long indexTradingPrice)
        {
            List<IndexRecommendationConfig> indexRecommendationList = this.GetIndexRecommendationList(userIndexCompany.IndexCompanyId, indexTradingPrice);

            // With no candidates the company is reset to Idle with a zero recommendation id and
            // zero cooldown, saved, and left with a null CurrentIndexRecommendation, which makes
            // CanBuyLot and the payout getters return false or 0.
            if(indexRecommendationList == null || indexRecommendationList.Count == 0)
            {
                userIndexCompany.CurrentIndexRecommendationId = 0;
                userIndexCompany.RemainRefreshCount = 0;
                userIndexCompany.OwnedLots = 0;
                userIndexCompany.BuyPrice = 0;
                userIndexCompany.IsClaimed = false;
                userIndexCompany.ResultIndexPrice = 0;
                userIndexCompany.State = "Idle";
                userIndexCompany.CooldownRemainTime = 0;

                UserIndexCompanyDao.Save(userIndexCompany);

                userIndexCompany.CurrentIndexRecommendation = null;

                UnityEngine.Debug.LogError($"{userIndexCompany.IndexCompany.CompanyName} has no offers for IndexPrice: {indexTradingPrice}" +
                               $"(candidates == null ? {indexRecommendationList == null}");
                return;
            }

            // Weighted pick by cumulative AppearChance: with chances 1, 3 and 6 the total is 10,
            // and a roll of 2.5 fails against 1 but passes against 4, so the second entry is
            // chosen.
            var totalAppearChance = indexRecommendationList.Sum( x => x.AppearChance );
            var randomChance = UnityEngine.Random.Range(0f, totalAppearChance);
            var currentChance = 0f;
            IndexRecommendationConfig nextIndexRecommendation = null;

            foreach (var indexRecommendation in indexRecommendationList)
            {
                currentChance += indexRecommendation.AppearChance;

                if (randomChance <= currentChance)
                {
                    nextIndexRecommendation = indexRecommendation;
                    break;
                }
            }

            // If the cumulative loop chose nothing, one candidate is picked uniformly by sorting
            // on random keys.
            if( nextIndexRecommendation == null )
            {
                nextIndexRecommendation = indexRecommendationList.OrderBy( x => UnityEngine.Random.value ).First();
            }

            userIndexCompany.CurrentIndexRecommendationId = nextIndexRecommendation.IndexRecommendationConfigId;
            // RemainRefreshCount starts equal to TargetPriceRefreshCount; CanBuyLot compares the
            // two to allow buying more only while they are still equal.
            userIndexCompany.RemainRefreshCount = nextIndexRecommendation.TargetPriceRefreshCount;
            userIndexCompany.OwnedLots = 0;
            userIndexCompany.BuyPrice = 0;
            userIndexCompany.IsClaimed = false;
            userIndexCompany.ResultIndexPrice = 0;
            userIndexCompany.State = "Idle";
            

            UserIndexCompanyDao.Save(userIndexCompany);

            // The config object is looked up from the stored id after the save, so payout methods
            // can read prices and bonuses from it.
            userIndexCompany.CurrentIndexRecommendation = this.GetIndexRecommendationConfig(userIndexCompany.CurrentIndexRecommendationId);
           
        }

        /// <summary>
        /// Marks the company unlocked and saved, credits the unlock task, and gives it a first
        /// recommendation only when a chart for world map id 0 exists.
        /// </summary>
        public void UnlockIndexCompany(UserIndexCompany userIndexCompany)
        {
            userIndexCompany.IsUnlocked = true;
            UserIndexCompanyDao.Save(userIndexCompany);

            TaskFulfill(TaskId.UnlockIndexCompany, userIndexCompany.IndexCompanyId, 1);

            var currentUserIndexChart = this.GetUserIndexChart(0);

            if (currentUserIndexChart != null)
            {
                GenerateNextIndexRecommendation( userIndexCompany, currentUserIndexChart.ChartIndexCurrent );
            }

        }

        /// <summary>
        /// Adds lots and buy price to any already held; the lot type is overwritten, so CanBuyLot
        /// requires a matching type for later buys. The Contains check keeps the company in
        /// InvestedIndexCompanyList only once.
        /// </summary>
        public void BuyIndexCompanyOffer(UserIndexCompany userIndexCompany, string lotType, int amount, long buyPrice)
        {
            userIndexCompany.OwnedLotType = lotType;
            userIndexCompany.OwnedLots += amount;
            userIndexCompany.State = "Bought";
            userIndexCompany.BuyPrice += buyPrice;
            UserIndexCompanyDao.Save(userIndexCompany);

            if (!this.InvestedIndexCompanyList.Contains(userIndexCompany))
            {
                this.InvestedIndexCompanyList.Add(userIndexCompany);
            }
            
        }

        /// <summary>
        /// Pays out a winning trade, then in every case clears the position, marks it claimed,
        /// starts the cooldown and removes the company from the invested list.
        /// </summary>
        public void ClaimIndexCompanyOfferResult(UserIndexCompany userIndexCompany)
        {
            if (userIndexCompany.IsWin)
            {
                // The coin payout is the invested amount plus profit from GetTotalClaimCoin; a
                // coin-type bonus is already inside that sum, so only other bonus currencies are
                // paid separately below.
                var gainCoin = this.GetTotalClaimCoin(userIndexCompany);
                this.EarnCoin(gainCoin);

                if(userIndexCompany.CurrentIndexRecommendation.BonusCurrencyType != "Coin")
                {
                    float bonus = 0;

                    if(userIndexCompany.CurrentIndexRecommendation.WinBonus > 0)
                    {
                        bonus = userIndexCompany.CurrentIndexRecommendation.WinBonus;
                    }
                    else
                    {
                        // Raw config bonuses are used here: WinBonus when positive, otherwise
                        // HighBonus for a "High" lot and LowBonus for any other lot type. The cast
                        // to int drops the fraction, so a bonus of 2.7 pays 2.
                        bonus = userIndexCompany.OwnedLotType == "High" ? userIndexCompany.CurrentIndexRecommendation.HighBonus : userIndexCompany.CurrentIndexRecommendation.LowBonus;
                    }
                
                    this.EarnCurrency(userIndexCompany.CurrentIndexRecommendation.BonusCurrencyType, (int)bonus );
                }
                this.CountIndexTradeSuccess();
                TaskFulfill(TaskId.ProfitIndexTrading, userIndexCompany.IndexCompanyId, 1);

            }

            userIndexCompany.BuyPrice = 0;
            userIndexCompany.OwnedLots = 0;
            userIndexCompany.IsClaimed = true;
            userIndexCompany.OwnedLotType = null;
            userIndexCompany.ResultIndexPrice = 0;

            // Cooldown example: a base of 300 with a skill duration of 120 gives 180; a duration
            // of 400 gives -100, which is raised to 1. The floor of 1 applies only when the
            // upgrade skill is found.
            var cooldownTime = userIndexCompany.IndexCompany.CooldownTime;
            if(userIndexCompany.IndexCompany.UpgradeSkillId > 0)
            {
                var skill = GetUserSkill( userIndexCompany.IndexCompany.UpgradeSkillId );

                if (skill != null && skill.CurrentSkillUpgrade != null)
                {
                    var skillReduceTime = skill.CurrentSkillUpgrade.Duration;

                    if(skillReduceTime < 0)
                    {
                        skillReduceTime = 0; // in case of json file has error
                    }

                    cooldownTime = cooldownTime - skillReduceTime;
                    if(cooldownTime < 1)
                    {
                        cooldownTime = 1;
                    }
                }
            }

            userIndexCompany.CooldownRemainTime = cooldownTime;
            userIndexCompany.State = "Cooldown";
            UserIndexCompanyDao.Save(userIndexCompany);

            if (this.InvestedIndexCompanyList.Contains(userIndexCompany))
            {
                this.InvestedIndexCompanyList.Remove(userIndexCompany);
            }
            
        }

        /// <summary>
        /// Any lot can be bought while Idle. While Bought, only the held lot type can be added,
        /// only below GetMaxLot, and only while the refresh count is unchanged since the
        /// recommendation was generated. Any other state, or a missing recommendation or company,
        /// returns false.
        /// </summary>
        public bool CanBuyLot(UserIndexCompany userIndexCompany, string lotType)
        {
            if ( userIndexCompany.CurrentIndexRecommendation == null || userIndexCompany.IndexCompany == null )
            {
                return false;
            }

            // buy first
            if ( userIndexCompany.State == "Idle" )
            {
                return true;
            }

            // buy more
            if (userIndexCompany.State == "Bought")
            {
                return lotType == userIndexCompany.OwnedLotType
                       && userIndexCompany.OwnedLots < this.GetMaxLot(userIndexCompany)
                       && userIndexCompany.CurrentIndexRecommendation.TargetPriceRefreshCount == userIndexCompany.RemainRefreshCount;
            }
            
            return false;
        }

        /// <summary>
        /// Seconds are rounded up to whole minutes before pricing: 61 seconds gives 2 minutes and
        /// 120 seconds also gives 2, each times the per-minute cost from GeneralConfig.
        /// </summary>
        public int GetIndexChartRefreshLearningCost(int remainTime)
        {
            var totalMinute = remainTime / 60d;
            var roundedTotalMinute = (int) Math.Ceiling(totalMinute);
            return roundedTotalMinute * this.GeneralConfig.IndexTradingRefreshLearningCostPerMinute;
        }
        
        /// <summary>
        /// Ends a cooldown early by generating a fresh recommendation at the current index of the
        /// chart for the given world map; unlike UnlockIndexCompany, the chart is not checked for
        /// null.
        /// </summary>
        public void RefreshIndexCompanyCooldown(UserIndexCompany userIndexCompany, int worldMapId = 0 )
        {
            var indexChart = GetUserIndexChart(worldMapId);
            GenerateNextIndexRecommendation( userIndexCompany, indexChart.ChartIndexCurrent );
        }

        /// <summary>
        /// Excludes up to two companies by reference, shuffles the rest with random sort keys and
        /// returns null when nothing is left.
        /// </summary>
        public IndexCompany GetRandomIndexCompany(IndexCompany notThis = null, IndexCompany notThisEither = null)
        {
            return IndexCompanyList.Where(x => (x != notThis) && (x != notThisEither))
                                   .OrderBy( x => UnityEngine.Random.value )
                                   .FirstOrDefault();
        }
        
        #endregion

        #region Index Trading

        public long GetTotalIndexInvestmentValue()
        {
            // Companies with no recommendation or company contribute 0 through GetInvestedAmount.
            return this.UserIndexCompanyList.Sum( x => this.GetInvestedAmount(x) );
        }

        /// <summary>
        /// Get Profit from IndexTrading AND Coin Bonus
        /// </summary>
        public long GetCoinProfit(UserIndexCompany userIndexCompany)
        {
            if (userIndexCompany.CurrentIndexRecommendation == null || userIndexCompany.IndexCompany == null)
            {
                return 0;
            }
            // Profit is the absolute distance between entry and result price, so a move in either
            // direction earns it: entry 1000, result 1040, 2 lots and multiplier 1.5 give 40 × 2 ×
            // 1.5 = 120.
            var profit = (long)( ( Math.Abs( userIndexCompany.CurrentIndexRecommendation.IndexTradingPrice - userIndexCompany.ResultIndexPrice ) * userIndexCompany.OwnedLots * userIndexCompany.IndexCompany.PriceMultiplier ) );

            if(userIndexCompany.CurrentIndexRecommendation.BonusCurrencyType == "Coin")
            {
                var coinBonus = GetCoinBonusAmount( userIndexCompany );
                profit = profit + coinBonus;
            }

            return profit;
        }

        /// <summary>
        /// Returns the invested amount times the bonus fraction when the bonus currency is "Coin":
        /// 3000 invested at 0.1 gives 300. CurrentIndexRecommendation is read without a null check,
        /// so callers must have resolved it. A lot type other than "High" or "Low" with no WinBonus
        /// yields 0.
        /// </summary>
        public long GetCoinBonusAmount(UserIndexCompany userIndexCompany )
        {
            var bonusCoin = (long)0;
            if (userIndexCompany.CurrentIndexRecommendation.BonusCurrencyType == "Coin")
            {
                var coinBonus = 0f;

                if (userIndexCompany.CurrentIndexRecommendation.WinBonus > 0)
                {
                    coinBonus = userIndexCompany.CurrentIndexRecommendation.WinBonus;
                }
                else if (userIndexCompany.OwnedLotType == "High")
                {
                    coinBonus = userIndexCompany.CurrentIndexRecommendation.HighBonus;
                }
                else if (userIndexCompany.OwnedLotType == "Low")
                {
                    coinBonus = userIndexCompany.CurrentIndexRecommendation.LowBonus;
                }

                
                bonusCoin = (long)(this.GetInvestedAmount(userIndexCompany) * coinBonus);
            }
            return bonusCoin;
        }

        /// <summary>
        /// With 3000 invested and a profit of 120, the claim pays back 3120 coins.
        /// </summary>
        public long GetTotalClaimCoin( UserIndexCompany userIndexCompany )
        {
            return this.GetInvestedAmount(userIndexCompany) + this.GetCoinProfit(userIndexCompany);
        }

        public long GetInvestedAmount(UserIndexCompany userIndexCompany)
        {
            if (userIndexCompany.CurrentIndexRecommendation == null || userIndexCompany.IndexCompany == null)
            {
                return 0;
            }
            // Invested value is lots × entry price × company multiplier: 2 lots at 1000 with
            // multiplier 1.5 give 3000, truncated to a whole long.
            return (long)(userIndexCompany.OwnedLots * userIndexCompany.CurrentIndexRecommendation.IndexTradingPrice * userIndexCompany.IndexCompany.PriceMultiplier);
        }
        
        public float GetLowBonus(UserIndexCompany userIndexCompany)
        {
            if (userIndexCompany.CurrentIndexRecommendation == null)
            {
                return 0;
            }

            var bonus = userIndexCompany.CurrentIndexRecommendation.LowBonus;

            // skill bonus
            var skill = this.GetUserSkill(116);
            if (skill != null && skill.CurrentSkillUpgrade != null)
            {
                // The skill with id 116 raises the bonus by its Amount as a percentage: a bonus of
                // 0.2 with Amount 50 becomes 0.3.
                bonus = bonus + (bonus * (skill.CurrentSkillUpgrade.Amount / 100f));
            }

            return bonus;
        }

        public float GetHighBonus(UserIndexCompany userIndexCompany)
        {
            if (userIndexCompany.CurrentIndexRecommendation == null)
            {
                return 0;
            }

            var bonus = userIndexCompany.CurrentIndexRecommendation.HighBonus;

            // skill bonus
            var skill = this.GetUserSkill(116);
            if (skill != null && skill.CurrentSkillUpgrade != null)
            {
                // Same percentage raise from the skill with id 116 as in GetLowBonus.
                bonus = bonus + (bonus * (skill.CurrentSkillUpgrade.Amount / 100f));
            }

            return bonus;
        }

        public float GetWinBonus( UserIndexCompany userIndexCompany )
        {
            if (userIndexCompany.CurrentIndexRecommendation == null)
            {
                return 0;
            }

            var bonus = userIndexCompany.CurrentIndexRecommendation.WinBonus;

            // skill bonus
            var skill = this.GetUserSkill(116);
            if (skill != null && skill.CurrentSkillUpgrade != null)
            {
                // Same percentage raise from the skill with id 116 as the low and high bonuses.
                bonus = bonus + ( bonus * ( skill.CurrentSkillUpgrade.Amount / 100f ) );
            }

            return bonus;
        }

        /// <summary>
        /// Raises the company's MaxLot by the percentage in the skill with id 115 and truncates:
        /// MaxLot 10 with Amount 25 gives 12. IndexCompany must be non-null.
        /// </summary>
        public int GetMaxLot( UserIndexCompany userIndexCompany )
        {
            float maxLot = userIndexCompany.IndexCompany.MaxLot;

            var skill = this.GetUserSkill(115);
            if (skill != null && skill.CurrentSkillUpgrade != null)
            {
                maxLot = maxLot + ( maxLot * ( skill.CurrentSkillUpgrade.Amount / 100f ) );
            }

            return (int)maxLot;
        }
        
        #endregion

        #region Reward First Time

        
        /// <summary>
        /// Grants the token reward only once the success count has reached the configured
        /// threshold, and restarts the count at 0.
        /// </summary>
        public void ClaimIndexTradeTokenReward()
        {
            if( this.CanClaimIndexTradeTokenReward() )
            {
                this.UserData.IndexTradingSuccessCount = 0;
                this.EarnToken( this.GeneralConfig.IndexTradingSuccessTokenReward );
            }
            
        }

        public bool CanClaimIndexTradeTokenReward()
        {
            return this.UserData.IndexTradingSuccessCount >= this.GeneralConfig.IndexTradingSuccessCount;
        }

        public void CountIndexTradeSuccess()
        {
            // The count is clamped at the threshold, so repeated successes past it do not bank
            // extra rewards.
            this.UserData.IndexTradingSuccessCount++;

            if( UserData.IndexTradingSuccessCount > GeneralConfig.IndexTradingSuccessCount )
            {
                UserData.IndexTradingSuccessCount = GeneralConfig.IndexTradingSuccessCount;
            }
            
            UserDataDao.Save(UserData);
                        
        }
        #endregion

        #region IndexChart Tutorial

        /// <summary>
        /// Tops up the coin balance of the current world so the first unlocked company's one-lot
        /// price (multiplier × entry price) is affordable; nothing is added if the balance already
        /// covers it. First() throws if no company is unlocked.
        /// </summary>
        public void GainIndexChartTutorialCoins()
        {
            var indexCompany = this.UserIndexCompanyList.Where( x => x.IsUnlocked ).First();
            var buyPrice = (long) ( indexCompany.IndexCompany.PriceMultiplier * indexCompany.CurrentIndexRecommendation.IndexTradingPrice );
            var coin = this.GetUserCoinByWorldId(this.GetCurrentWorldMapId());
            var coinToGain = buyPrice - coin;

            if( coinToGain > 0)
            {
                this.EarnCoin(coinToGain);
            }
        }

        /// <summary>
        /// Gems are spent first and the invested coin is then returned in full.
        /// </summary>
        public void RecoverIndexTrade(long investedCoin, int recoverGemAmount)
        {
            this.SpendGem(recoverGemAmount);
            this.EarnCoin(investedCoin);
        }


        #endregion
        #endregion

    }
}
