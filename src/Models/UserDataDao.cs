/*
 * Loads and stores the player's saved state: currencies, world map, countdown timers, tap
 * counters, daily bonus progress, lending totals and purchase flags. GetAll maps each stored row
 * to a UserData, Create inserts a new record and copies its UserId back, and Save writes an object
 * through a new row built by ToRow. Map and ToRow carry the same forty-six fields in the same
 * order, and that pairing is what lets a record go out and come back unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;

namespace IXNETEC.Models
{
    /// <summary>
    /// Save is declared as an extension method, so callers write data.Save() on a UserData.
    /// </summary>
    public static class UserDataDao
    {
        private static UserData Map(DB.UserData r)
        {
            // Copies every stored column unchanged. Remaining-time values and timestamps such as
            // SignOutTime and LastUpdateTime come back as raw stored values, and no elapsed time
            // is applied here.
            return new UserData
            {
                UserId = r.UserId,
                PlayerName = r.PlayerName,
                UserCoin = r.UserCoin,
                UserGem = r.UserGem,
                UserLearning = r.UserLearning,
                WorldMapId = r.WorldMapId,
                UserToken = r.UserToken,
                Inited = r.Inited,
                LaunchTime = r.LaunchTime,
                LaunchVersion = r.LaunchVersion,
                GameTime = r.GameTime,
                SignOutTime = r.SignOutTime,
                BuyRecommendRemainTime = r.BuyRecommendRemainTime,
                SellRecommendRemainTime = r.SellRecommendRemainTime,
                NewsRemainTime = r.NewsRemainTime,
                TraderSleepRemainTime = r.TraderSleepRemainTime,
                AdsGemRemainTime = r.AdsGemRemainTime,
                MarginalTraderCoolDownRemainTime = r.MarginalTraderCoolDownRemainTime,
                MaxProfit = r.MaxProfit,
                BecomeTrillionaire = r.BecomeTrillionaire,
                WorldMapButtonActive = r.WorldMapButtonActive,
                DynamicQuestCooldown = r.DynamicQuestCooldown,
                LastQuestId = r.LastQuestId,
                LastUpdateTime = r.LastUpdateTime,
                OfflineVaultCoin = r.OfflineVaultCoin,
                CurrentLearningTapCount = r.CurrentLearningTapCount,
                RewardLearningTapCount = r.RewardLearningTapCount,
                CurrentGemTapCount = r.CurrentGemTapCount,
                RewardGemTapCount = r.RewardGemTapCount,
                RewardGemSeq = r.RewardGemSeq,
                CurrentTokenTapCount = r.CurrentTokenTapCount,
                RewardTokenTapCount = r.RewardTokenTapCount,
                RewardTokenSeq = r.RewardTokenSeq,
                UserKey = r.UserKey,
                HasAchievementReward = r.HasAchievementReward,
                DailyBonusCurrentGroupId = r.DailyBonusCurrentGroupId,
                DailyBonusLastCollectDay = r.DailyBonusLastCollectDay,
                DailyBonusLastCollectTimestamp = r.DailyBonusLastCollectTimestamp,
                IndexTradingSuccessCount = r.IndexTradingSuccessCount,
                LendSuccessCount = r.LendSuccessCount,
                TotalLendCollected = r.TotalLendCollected,
                TotalLended = r.TotalLended,
                LendPopularity = r.LendPopularity,
                RemoveAds = r.RemoveAds,
                StartBundleFinalType = r.StartBundleFinalType,
                CurrentBundleId = r.CurrentBundleId
            };
        }

        private static DB.UserData ToRow(UserData x)
        {
            // Field-for-field mirror of Map. When adding a column, add it to both: a field missing
            // here is never written, and a field missing from Map reads back as the default, so
            // progress kept in it would reset after a reload.
            return new DB.UserData
            {
                UserId = x.UserId,
                PlayerName = x.PlayerName,
                UserCoin = x.UserCoin,
                UserGem = x.UserGem,
                UserLearning = x.UserLearning,
                WorldMapId = x.WorldMapId,
                UserToken = x.UserToken,
                Inited = x.Inited,
                LaunchTime = x.LaunchTime,
                LaunchVersion = x.LaunchVersion,
                GameTime = x.GameTime,
                SignOutTime = x.SignOutTime,
                BuyRecommendRemainTime = x.BuyRecommendRemainTime,
                SellRecommendRemainTime = x.SellRecommendRemainTime,
                NewsRemainTime = x.NewsRemainTime,
                TraderSleepRemainTime = x.TraderSleepRemainTime,
                AdsGemRemainTime = x.AdsGemRemainTime,
                MarginalTraderCoolDownRemainTime = x.MarginalTraderCoolDownRemainTime,
                MaxProfit = x.MaxProfit,
                BecomeTrillionaire = x.BecomeTrillionaire,
                WorldMapButtonActive = x.WorldMapButtonActive,
                DynamicQuestCooldown = x.DynamicQuestCooldown,
                LastQuestId = x.LastQuestId,
                LastUpdateTime = x.LastUpdateTime,
                OfflineVaultCoin = x.OfflineVaultCoin,
                CurrentLearningTapCount = x.CurrentLearningTapCount,
                RewardLearningTapCount = x.RewardLearningTapCount,
                CurrentGemTapCount = x.CurrentGemTapCount,
                RewardGemTapCount = x.RewardGemTapCount,
                RewardGemSeq = x.RewardGemSeq,
                CurrentTokenTapCount = x.CurrentTokenTapCount,
                RewardTokenTapCount = x.RewardTokenTapCount,
                RewardTokenSeq = x.RewardTokenSeq,
                UserKey = x.UserKey,
                HasAchievementReward = x.HasAchievementReward,
                DailyBonusCurrentGroupId = x.DailyBonusCurrentGroupId,
                DailyBonusLastCollectDay = x.DailyBonusLastCollectDay,
                DailyBonusLastCollectTimestamp = x.DailyBonusLastCollectTimestamp,
                IndexTradingSuccessCount = x.IndexTradingSuccessCount,
                LendSuccessCount = x.LendSuccessCount,
                TotalLendCollected = x.TotalLendCollected,
                TotalLended = x.TotalLended,
                LendPopularity = x.LendPopularity,
                RemoveAds = x.RemoveAds,
                StartBundleFinalType = x.StartBundleFinalType,
                CurrentBundleId = x.CurrentBundleId
            };
        }

        public static IEnumerable<UserData> GetAll()
        {
            // Returns every row rather than a single record. A caller expecting one player picks
            // from the sequence, and an empty table gives an empty sequence, not null.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserData>().ToList().Select(Map);
        }

        public static void Create(UserData x)
        {
            DB.UserData row = ToRow(x);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Insert(row);
            // Takes UserId from the row after Insert, so x picks up whatever key the insert leaves
            // there; for example, if Insert sets row.UserId to 1, x.UserId becomes 1.
            x.UserId = row.UserId;
        }

        public static void Save(this UserData x)
        {
            // Builds a fresh DB.UserData from x. Unlike Create, Save copies nothing back from the
            // row into x.
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(ToRow(x));
        }
    }
}
