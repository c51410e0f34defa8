using System.Linq;
using IXNETEC.Models;
using IXNETEC.Business;
using UnityEngine.UI;
using SQLite4Unity3d;
using DG.Tweening;
using Serializable = System.SerializableAttribute;
#if UNITY_IOS
using forceTouchHandlerNamespace;
#endif

namespace IXNETEC.Services
{
	public partial class UserService
	{
		public void PushNews(string newsType = "", bool forced = false, int traderId = 0, int investmentId = 0, long investmentAmount = 0, int decorationId = 0)
		{
			// Limit NoEffect for non English language
			if (!IsEnglish() && newsType == "NoEffect")
			{
				return;
			}

			// Select type
			string targetNewsType = newsType;
			int newsTraderId = traderId;
			int newsInvestmentId = investmentId;
			long indexPricePoint = 0;
			int indexPredictPoint = 0;
			long currentIndexPrice = 0;
			if (string.IsNullOrEmpty(targetNewsType))
			{
				float randomPoint = UnityEngine.Random.value;
				foreach (NewsConfig newsConfig in NewsConfigList)
				{
					// Secondary world map is not ready for index trading
					if (newsConfig.NewsType == "IndexTrading" && GetCurrentWorldMapId() != WorldMap.Spooky)
					{
						continue;
					}
					if (newsConfig.NewsType == "OwnedPlayerInvestment" && GetCurrentWorldMapId() == WorldMap.Spooky)
					{
						continue;
					}

					if (newsConfig.Chance > 0 && randomPoint <= newsConfig.Chance)
					{
						targetNewsType = newsConfig.NewsType;
						break;
					}
					randomPoint -= newsConfig.Chance;
				}
			}

			News n = null;
			switch (targetNewsType)
			{
				case "OwnedPlayerInvestment":
					n = NewsList.Where(x => x.NewsType == "OwnedPlayerInvestment" && UserPlayerInvestmentAvailableForNews(x.InvestmentId)).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
					if (n != null)
					{
						newsInvestmentId = n.InvestmentId;
						// Investment echo will assigned after fulfil
					}
					break;

				case "InactiveTrader":
					UserTrader ut = UserTraderList.Where(x => GetUserTraderSpot(x, false) == null && x.IsOwned == true).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
					// If no spot trader, do not assign inactive news
					if (ut == null) 
					{
						return;
					}
					newsTraderId = ut.TraderId;
					n = NewsList.Where(x => x.NewsType == "InactiveTrader").OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
					break;

				case "IndexTrading":
					n = NewsList.Where(x => x.NewsType == targetNewsType).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
					UserIndexChart indexChart = GetUserIndexChart(0);
					if (indexChart != null)
					{
						indexPredictPoint = UnityEngine.Random.Range(0, NEWS_RECORD_COUNT);
						indexPricePoint = indexChart.NextChartIndexPoints[indexPredictPoint];
						currentIndexPrice = indexChart.ChartIndexCurrent;
					}
					break;
				default:
					if (IsEnglish() || targetNewsType != "NoEffect")
					{
						n = NewsList.Where(x => x.NewsType == targetNewsType).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
					}
					break;
			}
			

			if (n != null)
			{
				if (NewsRecordQueue.Count == 0 || NewsRecordQueue.Last().News.NewsId != n.NewsId)
				{
					UserNewsRecord unr = UserNewsRecordList.FirstOrDefault(x => x.NewsId == 0);
					if (unr == null)
					{
						unr = UserNewsRecordList.OrderBy(x => x.PublishGameTime).First();
					}

					unr.NewsId = n.NewsId;
					unr.News = n;
					unr.TraderId = newsTraderId;
					unr.InvestmentId = newsInvestmentId;
					unr.InvestmentAmount = investmentAmount;
					unr.DecorationId = decorationId;
					unr.PublishGameTime = CurrentGameTime;
					unr.IndexPredictPoint = indexPredictPoint;
					unr.IndexPrice = indexPricePoint;
					unr.CurrentIndexPrice = currentIndexPrice;
					UserNewsRecordDao.Save(unr);

					if (!forced)
					{
						EnqueueNews(unr);
					}
					else
					{
						ForceAssignCurrentNewsRecord(unr);
					}

				}
			}
		}

		public void AssignGameStartNews()
		{
			// Force set start game news
			News startGame = NewsList.Where(x => x.NewsType == "StartGame").OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
			UserNewsRecord startGameNewsRecord = new UserNewsRecord()
			{
				News = startGame,
				NewsId = startGame.NewsId
			};
			UserData.CurrentNewsRecord = startGameNewsRecord;
		}

		public void ClearCurrentNewsRecord()
		{
			UserData.CurrentNewsRecord = null;
		}

		public void ForceAssignCurrentNewsRecord(UserNewsRecord userNewsRecord)
		{
			UserData.CurrentNewsRecord = userNewsRecord;
			UserData.NewsRemainTime = GeneralConfig.NewsCooldownTime;
		}

		public void AssignCurrentNewsRecord()
		{
			if (UserData.CurrentNewsRecord != null)
			{
				return;
			}

			UserData.CurrentNewsRecord = DequeueNews();
			if (UserData.CurrentNewsRecord != null)
			{				
				if (UserData.CurrentNewsRecord.News.NewsType == "OwnedPlayerInvestment")
				{
					// Refresh owned player investment to be entitled
					lock (_playerInvestmentLock)
					{
						UserPlayerInvestment userPlayerInvestment = GetUserPlayerInvestment(UserData.CurrentNewsRecord.News.InvestmentId);
						int refreshAmount = userPlayerInvestment.PlayerInvestment.InvestmentRefreshTime;
						if (IsUserBuffExist("GrpPlayerInvestRefreshReduce"))
						{
							refreshAmount = GetBuffReducedRefreshAmount(refreshAmount);
						}
						userPlayerInvestment.RemainRefreshTime = refreshAmount;
						userPlayerInvestment.News = UserData.CurrentNewsRecord.News;
						userPlayerInvestment.NewsId = UserData.CurrentNewsRecord.News.NewsId;
						UserPlayerInvestmentDao.Save(userPlayerInvestment);
					}
				}
				UserData.NewsRemainTime = GeneralConfig.NewsCooldownTime;
			}
		}

		public void EnqueueNews(UserNewsRecord userNewsRecord)
		{
			NewsRecordQueue.Enqueue(userNewsRecord);
		}

		public UserNewsRecord DequeueNews()
		{
			if (NewsRecordQueue.Count > 0)
			{
				return NewsRecordQueue.Dequeue();
			}
			return null;
		}

		public bool IsCorrectWorldMapNews(News n)
		{
			if (n == null)
			{
				return false;
			}
			if (n.InvestmentId > 0)
			{
				PlayerInvestment playerInvestment = GetPlayerInvestment(n.InvestmentId);
				if (playerInvestment != null && playerInvestment.WorldMapId != GetCurrentWorldMapId())
				{
					return false;
				}
			}
			return true;
		}
	}
}
