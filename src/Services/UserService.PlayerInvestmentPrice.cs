/*
 * Manages the player's Stock, Artifact and Bond investments: lazily loaded config and user lists,
 * per-step price generation, prev/next browsing and value totals. UserPlayerInvestmentList links
 * each saved record to its config, pattern and news on first access, and OwnedPlayerInvestmentList
 * is built from it once. GetPlayerInvestmentPrice walks a price between MinPrice and MaxPrice in
 * ChangePriceUnit steps, consuming the current pattern's count and fetching a new pattern when it
 * runs out. The prev/next helpers cycle through a filtered list and wrap around at its ends.
 */
using System.Collections.Generic;
using IXNETEC.Models;
using System.Linq;
using IXNETEC.Business;
using System;
using System.Collections.ObjectModel;

namespace IXNETEC.Services
{
    public partial class UserService
    {
        #region InvestmentTrading

        [Preload]
        public List<PlayerInvestment> PlayerInvestmentList
        {
            get
            {
                // Loaded from the DAO on first access and cached; the getter never reloads it.
                if (this._PlayerInvestmentList == null)
                {
                    this._PlayerInvestmentList = PlayerInvestmentDao.GetAll().ToList();
                }

                return _PlayerInvestmentList;
            }
        }

        /// <summary>
        /// Scales MaxLot by the matching license upgrade as 1 + Amount/100, truncated: MaxLot 10
        /// with Amount 25 gives 12. Without an upgrade the base MaxLot is returned, and any other
        /// investment type gets 0.
        /// </summary>
        public int GetMaxLot(PlayerInvestment playerInvestment)
        {
            switch (playerInvestment.InvestmentType)
            {
                case "Stock":
                    return StockTradingLicense.CurrentSkillUpgrade != null
                    ? (int)(playerInvestment.MaxLot * (1f + (StockTradingLicense.CurrentSkillUpgrade.Amount / 100f)))
                    : playerInvestment.MaxLot;
                case "Artifact":
                    return ArtifactTradingLicense.CurrentSkillUpgrade != null
                    ? (int)(playerInvestment.MaxLot * (1f + (ArtifactTradingLicense.CurrentSkillUpgrade.Amount / 100f)))
                    : playerInvestment.MaxLot;
                case "Bond":
                    return BondTradingLicense.CurrentSkillUpgrade != null
                    ? (int)(playerInvestment.MaxLot * (1f + (BondTradingLicense.CurrentSkillUpgrade.Amount / 100f)))
                    : playerInvestment.MaxLot;
            }
            return 0;
        }

        public PlayerInvestment GetPlayerInvestment(int playerInvestmentId)
        {
            return PlayerInvestmentList.FirstOrDefault(x => x.PlayerInvestmentId == playerInvestmentId);
        }

        public PlayerInvestment GetRandomPlayerInvestment(string investmentType, int worldMapId)
        {
            return PlayerInvestmentList.Where(x => x.InvestmentType == investmentType && x.WorldMapId == worldMapId)
                                       .OrderBy(x => UnityEngine.Random.value)
                                       .FirstOrDefault();
        }

        /// <summary>
        /// return the next price of the investment
        /// if there is no pattern or the pattern is finished, generate new pattern
        /// </summary>
        public float GetPlayerInvestmentPrice(UserPlayerInvestment userPlayerInvestment, float previousPrice = 0)
        {
            var playerInvestment = userPlayerInvestment.PlayerInvestment;
            if (playerInvestment.MinPrice > playerInvestment.MaxPrice)
                UnityEngine.Debug.LogWarning("player investment price min > max!");
            // A new pattern is fetched when none is set or the current one has no steps left, and
            // its Pattern and Count are copied onto the user record. A null pattern yields price
            // 0.
            if (userPlayerInvestment.PlayerInvestmentPattern == null || userPlayerInvestment.RemainPatternCount == 0)
            {
                var newPattern = GetPlayerInvestmentPattern(playerInvestment, userPlayerInvestment.PlayerInvestmentPattern);
                if (newPattern == null)
                {
                    UnityEngine.Debug.Log("null");
                    return 0;
                }
                userPlayerInvestment.PlayerInvestmentPattern = newPattern;
                userPlayerInvestment.CurrentPattern = newPattern.Pattern;
                userPlayerInvestment.RemainPatternCount = newPattern.Count;
            }
            var price = 0f;
            var random = UnityEngine.Random.value;
            // A previousPrice of 0 means no history, so a random grid price is returned: with Min
            // 100, Max 200 and unit 10 the step index is 0 to 10, giving 100 to 200. This path
            // does not decrement the pattern count.
            if (previousPrice == 0)
                return UnityEngine.Random.Range(0, (int)((playerInvestment.MaxPrice - playerInvestment.MinPrice) / playerInvestment.ChangePriceUnit) + 1)
                       * playerInvestment.ChangePriceUnit + playerInvestment.MinPrice;
            // Accuracy is the chance of a non-falling move; a roll above it moves the price down
            // instead.
            if (random <= userPlayerInvestment.PlayerInvestmentPattern.Accuracy)
            {
                if (previousPrice == playerInvestment.MaxPrice)
                {
                    price = previousPrice;
                }
                else
                {
                    // Rise of 0 to ChangePriceBound units, capped by the room left below MaxPrice:
                    // previous 150, Max 200, unit 10, bound 3 gives min(50, 30) / 10 = 3, so
                    // Range(0, 4) picks 0 to 3 steps, ending at 150 to 180.
                    price = previousPrice + UnityEngine.Random.Range(0, (int)(UnityEngine.Mathf.Min(playerInvestment.MaxPrice - previousPrice, playerInvestment.ChangePriceUnit * userPlayerInvestment.PlayerInvestmentPattern.ChangePriceBound) / playerInvestment.ChangePriceUnit) + 1) * playerInvestment.ChangePriceUnit;
                }
                userPlayerInvestment.RemainPatternCount--;
            }
            else
            {
                if (previousPrice == playerInvestment.MinPrice)
                {
                    price = previousPrice;
                }
                else
                {
                    // The fall is at least one unit: previous 150, Min 100, unit 10, bound 3 gives
                    // Range(1, 4), so 1 to 3 steps and a price of 140 down to 120. At MinPrice the
                    // price holds but the step still counts.
                    price = previousPrice - UnityEngine.Random.Range(1, (int)(UnityEngine.Mathf.Min(previousPrice - playerInvestment.MinPrice, playerInvestment.ChangePriceUnit * userPlayerInvestment.PlayerInvestmentPattern.ChangePriceBound) / playerInvestment.ChangePriceUnit) + 1) * playerInvestment.ChangePriceUnit;
                }
                userPlayerInvestment.RemainPatternCount--;
            }
            return price;
        }

        [Preload]
        public List<UserPlayerInvestment> UserPlayerInvestmentList
        {
            get
            {
                if (this._UserPlayerInvestmentList == null)
                {
                    // Each saved record is linked to its config by InvestmentId; records whose
                    // config is missing are gathered in a set and removed after the loop, because
                    // removing from a list while enumerating it with foreach throws.
                    this._UserPlayerInvestmentList = UserPlayerInvestmentDao.GetAll().ToList();
                    HashSet<UserPlayerInvestment> removeSet = new HashSet<UserPlayerInvestment>();
                    foreach (var userInvestment in _UserPlayerInvestmentList)
                    {
                        userInvestment.PlayerInvestment = GetPlayerInvestment(userInvestment.InvestmentId);

                        if (userInvestment.PlayerInvestment == null)
                        {
                            removeSet.Add(userInvestment);
                            continue;
                        }

                        userInvestment.PlayerInvestmentPattern = GetPlayerInvestmentPattern(userInvestment.InvestmentId, userInvestment.CurrentPattern);
                        userInvestment.News = GetNews(userInvestment.NewsId);
                    }
                    foreach (var userInvestment in removeSet)
                    {
                        _UserPlayerInvestmentList.Remove(userInvestment);
                    }
                    removeSet.Clear();
                }

                return _UserPlayerInvestmentList;
            }
        }

        /// <summary>
        /// Unlocked investments of the same type in the current world, sorted by unlock cost. The
        /// first entry wraps to the last; otherwise the reversed sequence is skipped up to the
        /// given id and the one after it is returned. The given item must be in that list, or
        /// First() throws.
        /// </summary>
        public UserPlayerInvestment GetPrevUserPlayerInvestment(UserPlayerInvestment userPlayerInvestment)
        {
            var userInvestments = UserPlayerInvestmentList.Where(x => x.Unlocked && x.PlayerInvestment.InvestmentType == userPlayerInvestment.PlayerInvestment.InvestmentType && x.PlayerInvestment.WorldMapId == GetCurrentWorldMapId())
                                                          .OrderBy(x => x.PlayerInvestment.UnlockCurrencyAmount);
            return userPlayerInvestment == userInvestments.First() ? userInvestments.Last() : userInvestments.Reverse().SkipWhile(x => x.InvestmentId != userPlayerInvestment.InvestmentId).Skip(1).First();
        }

        public UserPlayerInvestment GetNextUserPlayerInvestment(UserPlayerInvestment userPlayerInvestment)
        {
            var userInvestments = UserPlayerInvestmentList.Where(x => x.Unlocked && x.PlayerInvestment.InvestmentType == userPlayerInvestment.PlayerInvestment.InvestmentType && x.PlayerInvestment.WorldMapId == GetCurrentWorldMapId())
                                                          .OrderBy(x => x.PlayerInvestment.UnlockCurrencyAmount);
            // Mirror of the previous-item lookup: the last entry wraps to the first, otherwise the
            // entry following the given id is returned.
            return userPlayerInvestment == userInvestments.Last() ? userInvestments.First() : userInvestments.SkipWhile(x => x.InvestmentId != userPlayerInvestment.InvestmentId).Skip(1).First();
        }

        public ObservableCollection<UserPlayerInvestment> OwnedPlayerInvestmentList
        {
            get
            {
                if (this._OwnedPlayerInvestmentList == null)
                {
                    // Built once from records holding at least one lot; this getter does not
                    // rebuild it afterwards.
                    this._OwnedPlayerInvestmentList = new ObservableCollection<UserPlayerInvestment>(UserPlayerInvestmentList.Where(x => x.LotCount > 0).ToList());
                }

                return _OwnedPlayerInvestmentList;
            }
        }

        public UserPlayerInvestment GetPrevOwnedPlayerInvestment(UserPlayerInvestment userPlayerInvestment)
        {
            var userInvestments = OwnedPlayerInvestmentList.Where(x => x.PlayerInvestment.WorldMapId == GetCurrentWorldMapId());
            // Wraps within owned investments of the current world, in collection order rather than
            // sorted by cost.
            return userPlayerInvestment == userInvestments.First() ? userInvestments.Last() : userInvestments.Reverse().SkipWhile(x => x.InvestmentId != userPlayerInvestment.InvestmentId).Skip(1).First();
        }

        public UserPlayerInvestment GetNextOwnedPlayerInvestment(UserPlayerInvestment userPlayerInvestment)
        {
            var userInvestments = OwnedPlayerInvestmentList.Where(x => x.PlayerInvestment.WorldMapId == GetCurrentWorldMapId());
            return userPlayerInvestment == userInvestments.Last() ? userInvestments.First() : userInvestments.SkipWhile(x => x.InvestmentId != userPlayerInvestment.InvestmentId).Skip(1).First();
        }

        /// <summary>
        /// Sum the value of owned investments per type, in total and for Japan
        /// </summary>
        public void UpdatePlayerInvestmentValue(ref long bondValue, ref long artifactValue, ref long stockValue,
                                                ref long jpBondValue, ref long jpArtifactValue, ref long jpStockValue)
        {
            // The lock on _playerInvestmentLock serializes totalling with any other code that
            // takes the same lock.
            lock(this._playerInvestmentLock)
            {
                // All six totals are zeroed first, so the ref arguments receive fresh sums rather
                // than accumulating across calls.
                bondValue = 0;
                artifactValue = 0;
                stockValue = 0;
                jpBondValue = 0;
                jpArtifactValue = 0;
                jpStockValue = 0;

                foreach (var playerInvestment in OwnedPlayerInvestmentList)
                {
                    // Value is price × units per lot × lots held: a price of 12.5 with Lot 100 and
                    // 3 lots gives 3750. Investment types outside the three cases are skipped.
                    var value = (long)(playerInvestment.CurrentPrice * playerInvestment.PlayerInvestment.Lot * playerInvestment.LotCount);
                    switch (playerInvestment.PlayerInvestment.InvestmentType)
                    {
                        case "Bond":
                            bondValue += value;
                            if (playerInvestment.PlayerInvestment.WorldMapId == WorldMap.Japan)
                                jpBondValue += value;
                            break;
                        case "Artifact":
                            artifactValue += value;
                            if (playerInvestment.PlayerInvestment.WorldMapId == WorldMap.Japan)
                                jpArtifactValue += value;
                            break;
                        case "Stock":
                            if (playerInvestment.PlayerInvestment.WorldMapId == WorldMap.Japan)
                                jpStockValue += value;
                            stockValue += value;
                            break;
                    }
                }
            }
            
        }

        public UserPlayerInvestment GetUserPlayerInvestment(int investmentId)
        {
            // Returns null when no loaded record has this id.
            return UserPlayerInvestmentList.FirstOrDefault(x => x.InvestmentId == investmentId);
        }

        #endregion
    }
}
