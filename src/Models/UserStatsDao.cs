/*
 * Moves the UserStats counters between the business object and its DB.UserStats row. GetAll loads
 * every stored row, Create inserts a new one and copies its key back, and Save writes an object's
 * current values over its row. Every field is a plain assignment in both directions, with no
 * scaling, defaults or checks. Map and ToRow list the same 53 fields in the same order, and a
 * field added to the model has to be added to both.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    /// <summary>
    /// Keeps no state: every member is static, so each call works directly through Connection.
    /// </summary>
    public static class UserStatsDao
    {
        /// <summary>
        /// A field left out here would come back as its type's default after a load. For example,
        /// if TokenCount were missing, a stored 12 would load as 0, and the next Save would write
        /// that 0 over the 12.
        /// </summary>
        private static UserStats Map(DB.UserStats r)
        {
            // The Japan-prefixed fields are columns of their own, copied one by one like the rest;
            // none is derived from its unprefixed counterpart.
            return new UserStats
            {
                UserStatsId = r.UserStatsId,
                Tutorial = r.Tutorial,
                Retained = r.Retained,
                Paid = r.Paid,
                GemsBought = r.GemsBought,
                MailWithVideoGems = r.MailWithVideoGems,
                MailWithoutVideoGems = r.MailWithoutVideoGems,
                InvestorGems = r.InvestorGems,
                AchievementGems = r.AchievementGems,
                MakeItRainGemSpent = r.MakeItRainGemSpent,
                PowerOfHoldingGemSpent = r.PowerOfHoldingGemSpent,
                SkillRefreshGemSpent = r.SkillRefreshGemSpent,
                DecorationCoinSpent = r.DecorationCoinSpent,
                DecorationGemSpent = r.DecorationGemSpent,
                TraderCoinProfit = r.TraderCoinProfit,
                TraderCoinLoss = r.TraderCoinLoss,
                TraderGemProfit = r.TraderGemProfit,
                TraderGemLoss = r.TraderGemLoss,
                TraderUpgradeCoinsSpent = r.TraderUpgradeCoinsSpent,
                InvestorSuccessCount = r.InvestorSuccessCount,
                InvestorFailCount = r.InvestorFailCount,
                BondSellCount = r.BondSellCount,
                ArtifactSellCount = r.ArtifactSellCount,
                StockSellCount = r.StockSellCount,
                TraderCoinGetchaCount = r.TraderCoinGetchaCount,
                TraderGemGetchaCount = r.TraderGemGetchaCount,
                TraderCoinDuplicateCount = r.TraderCoinDuplicateCount,
                TraderGemDuplicateCount = r.TraderGemDuplicateCount,
                VideoViews = r.VideoViews,
                NoPayLeaveCount = r.NoPayLeaveCount,
                RecoverGemCount = r.RecoverGemCount,
                RecommendTraderGemCount = r.RecommendTraderGemCount,
                JapanTraderCoinProfit = r.JapanTraderCoinProfit,
                JapanTraderCoinLoss = r.JapanTraderCoinLoss,
                JapanTraderGemProfit = r.JapanTraderGemProfit,
                JapanTraderGemLoss = r.JapanTraderGemLoss,
                JapanTraderUpgradeCoinsSpent = r.JapanTraderUpgradeCoinsSpent,
                JapanInvestorSuccessCount = r.JapanInvestorSuccessCount,
                JapanInvestorFailCount = r.JapanInvestorFailCount,
                JapanBondSellCount = r.JapanBondSellCount,
                JapanArtifactSellCount = r.JapanArtifactSellCount,
                JapanStockSellCount = r.JapanStockSellCount,
                JapanDecorationCoinSpent = r.JapanDecorationCoinSpent,
                JapanDecorationGemSpent = r.JapanDecorationGemSpent,
                JapanInvestorGems = r.JapanInvestorGems,
                JapanMarginalTradeProfit = r.JapanMarginalTradeProfit,
                JapanMarginalTradeLoss = r.JapanMarginalTradeLoss,
                TokenCount = r.TokenCount,
                TokenBought = r.TokenBought,
                StarterPack = r.StarterPack,
                ShowRateUsPopup = r.ShowRateUsPopup,
                FBFollowGem = r.FBFollowGem,
                SuccessTrade = r.SuccessTrade
            };
        }

        /// <summary>
        /// Builds a brand-new row rather than updating one that was loaded, so UserStatsId is the
        /// only thing linking it to a stored record and must carry the id that Map or Create gave
        /// the object.
        /// </summary>
        private static DB.UserStats ToRow(UserStats x)
        {
            return new DB.UserStats
            {
                UserStatsId = x.UserStatsId,
                Tutorial = x.Tutorial,
                Retained = x.Retained,
                Paid = x.Paid,
                GemsBought = x.GemsBought,
                MailWithVideoGems = x.MailWithVideoGems,
                MailWithoutVideoGems = x.MailWithoutVideoGems,
                InvestorGems = x.InvestorGems,
                AchievementGems = x.AchievementGems,
                MakeItRainGemSpent = x.MakeItRainGemSpent,
                PowerOfHoldingGemSpent = x.PowerOfHoldingGemSpent,
                SkillRefreshGemSpent = x.SkillRefreshGemSpent,
                DecorationCoinSpent = x.DecorationCoinSpent,
                DecorationGemSpent = x.DecorationGemSpent,
                TraderCoinProfit = x.TraderCoinProfit,
                TraderCoinLoss = x.TraderCoinLoss,
                TraderGemProfit = x.TraderGemProfit,
                TraderGemLoss = x.TraderGemLoss,
                TraderUpgradeCoinsSpent = x.TraderUpgradeCoinsSpent,
                InvestorSuccessCount = x.InvestorSuccessCount,
                InvestorFailCount = x.InvestorFailCount,
                BondSellCount = x.BondSellCount,
                ArtifactSellCount = x.ArtifactSellCount,
                StockSellCount = x.StockSellCount,
                TraderCoinGetchaCount = x.TraderCoinGetchaCount,
                TraderGemGetchaCount = x.TraderGemGetchaCount,
                TraderCoinDuplicateCount = x.TraderCoinDuplicateCount,
                TraderGemDuplicateCount = x.TraderGemDuplicateCount,
                VideoViews = x.VideoViews,
                NoPayLeaveCount = x.NoPayLeaveCount,
                RecoverGemCount = x.RecoverGemCount,
                RecommendTraderGemCount = x.RecommendTraderGemCount,
                JapanTraderCoinProfit = x.JapanTraderCoinProfit,
                JapanTraderCoinLoss = x.JapanTraderCoinLoss,
                JapanTraderGemProfit = x.JapanTraderGemProfit,
                JapanTraderGemLoss = x.JapanTraderGemLoss,
                JapanTraderUpgradeCoinsSpent = x.JapanTraderUpgradeCoinsSpent,
                JapanInvestorSuccessCount = x.JapanInvestorSuccessCount,
                JapanInvestorFailCount = x.JapanInvestorFailCount,
                JapanBondSellCount = x.JapanBondSellCount,
                JapanArtifactSellCount = x.JapanArtifactSellCount,
                JapanStockSellCount = x.JapanStockSellCount,
                JapanDecorationCoinSpent = x.JapanDecorationCoinSpent,
                JapanDecorationGemSpent = x.JapanDecorationGemSpent,
                JapanInvestorGems = x.JapanInvestorGems,
                JapanMarginalTradeProfit = x.JapanMarginalTradeProfit,
                JapanMarginalTradeLoss = x.JapanMarginalTradeLoss,
                TokenCount = x.TokenCount,
                TokenBought = x.TokenBought,
                StarterPack = x.StarterPack,
                ShowRateUsPopup = x.ShowRateUsPopup,
                FBFollowGem = x.FBFollowGem,
                SuccessTrade = x.SuccessTrade
            };
        }

        public static IEnumerable<UserStats> GetAll()
        {
            // Reads the whole table at call time. Because Select is deferred, each pass over the
            // result calls Map again and yields new UserStats objects, so a caller that edits
            // objects and later saves them should enumerate once and keep those objects.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserStats>().ToList().Select(Map);
        }

        public static void Create(UserStats x)
        {
            DB.UserStats row = ToRow(x);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(row);
            // Insert gets the row, not x, so any key it assigns is on the row; copying it back
            // lets a later Save on x reach the inserted record instead of carrying the id x had
            // before.
            x.UserStatsId = row.UserStatsId;
        }

        public static void Save(this UserStats x)
        {
            // As an extension method this can be called as stats.Save(). It converts the values at
            // the moment of the call, so later edits need another Save to be stored.
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
