/*
 * Shows one owned investment row: icon, type-coloured frame and banner, translated labels, a
 * current price coloured by gain or loss against the buy price, a refresh countdown and a share
 * count. Init stores the investment and subscribes to changes of its RemainRefreshTime,
 * CurrentPrice and LotCount, and each handler also runs once immediately. Price changes ask the
 * investment menu panel to recompute its total. GetChartData hands the chart the price range, the
 * step unit and five price points.
 */
using System;
using System.Linq.Expressions;
using Melsatra;
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
	public class PlayerInvestmentElementView : BaseView
	{
		public Image InvestmentIcon;
		public Image InvestmentTypeBg;
		public Image InvestmentTypeBar;
		public Text InvestmentNameText;
		public Text CurrentPriceText;
		public Text PercentageText;
		public Text RefreshTimeText;
		public Text ShareCountText;
		public Button SellButton;
		public Text SellCostText;
		public Image SellBackground;
		public Text SellButtonText;
		public Text SharesText;
		public Image ImageCurrentCoinIcon;
		public Image ImageSellCoinIcon;
		public Chart Chart;





		public UserPlayerInvestment UserPlayerInvestment{ get; set; }

		public void Init( UserPlayerInvestment userPlayerInvestment )
		{
			UserPlayerInvestment = userPlayerInvestment;

			// Val
			InvestmentIcon.sprite = ViewManager.IconAtlas.GetSprite( UserPlayerInvestment.PlayerInvestment.Icon );
			// Frame and banner sprite names end in the lower-cased investment type.
			InvestmentTypeBg.sprite = ViewManager.UIAtlas.GetSprite( "button_frame_bg_" + UserPlayerInvestment.PlayerInvestment.InvestmentType.ToLower() );
			InvestmentTypeBar.sprite = ViewManager.UIAtlas.GetSprite( "panel_menu_box_banner_" + UserPlayerInvestment.PlayerInvestment.InvestmentType.ToLower() );

			ImageSellCoinIcon.sprite = ImageCurrentCoinIcon.sprite = ViewManager.UIAtlas.GetSprite( UserService.GetCoinIconName( 0 ) );

			UpdateTranslateText();
			Resubscribe();
		}

		public void UpdateTranslateText()
		{
			UpdateTranslateFontSize();

			InvestmentNameText.text = UserService.GetTranslatedNewMessage( UserPlayerInvestment.PlayerInvestment.InvestmentName );
			SellButtonText.text = UserService.GetTranslatedNewMessage( "UI_PlayerInvestment_SellAll" );
			SharesText.text = UserService.GetTranslatedNewMessage( "UI_PlayerInvestment_Shares" );
		}

		public void Resubscribe()
		{
			// Subscriptions go through AddDisposable; each handler is then called once so the
			// texts show current values before any change fires.
			AddDisposable( PropertyWeakSubscription.Subscribe<UserPlayerInvestment, int>( UserPlayerInvestment, () => UserPlayerInvestment.RemainRefreshTime, OnRemainRefreshTimeChanged ) );
			AddDisposable( PropertyWeakSubscription.Subscribe<UserPlayerInvestment, float>( UserPlayerInvestment, () => UserPlayerInvestment.CurrentPrice, OnCurrentPriceChanged ) );
			AddDisposable( PropertyWeakSubscription.Subscribe<UserPlayerInvestment, int>( UserPlayerInvestment, () => UserPlayerInvestment.LotCount, OnLotCountChanged ) );
			OnRemainRefreshTimeChanged();
			OnCurrentPriceChanged();
			OnLotCountChanged();
		}

		public void OnRemainRefreshTimeChanged()
		{
			RefreshTimeText.text = Converters.UnitTimerText( UserPlayerInvestment.RemainRefreshTime, false, 1 );
		}

		public void OnCurrentPriceChanged()
		{
			// Change is measured against the buy price, e.g. buy 50 and current 60 give 20 and a
			// green (+20%), while current 45 gives -10 in red. The int cast drops fractions, so
			// 12.7 shows as 12.
			var changePercent = ( UserPlayerInvestment.CurrentPrice - UserPlayerInvestment.BuyPrice ) / UserPlayerInvestment.BuyPrice * 100f;
			string percentText = ( ( int )changePercent ).ToString();
			// Prices of 1000 or more are shortened as whole numbers; smaller ones go through
			// FloatText.
			string currentPrice = ( UserPlayerInvestment.CurrentPrice >= 1000f ) ? Converters.ShortenNumberText( ( int )UserPlayerInvestment.CurrentPrice ) : Converters.FloatText( UserPlayerInvestment.CurrentPrice );

			CurrentPriceText.text = ( changePercent >= 0 ) ? String.Format( "<color=green>{0}</color>", currentPrice ) : String.Format( "<color=red>{0}</color>", currentPrice );
			PercentageText.text = ( changePercent >= 0 ) ? String.Format( "<color=green>(+{0}%)</color>", percentText ) : String.Format( "<color=red>({0:0.0}%)</color>", percentText );

			SellCostText.text = Converters.ShortenNumberText( UserPlayerInvestment.TotalSellPrice );

			ViewManager.PlayerInvestmentMenuPanelView.RefreshTotalValue();
		}

		public void OnLotCountChanged()
		{
			// Shares are lots times lot size, e.g. 3 lots of 100 show 300.
			ShareCountText.text = Converters.ShortenNumberText( UserPlayerInvestment.LotCount * UserPlayerInvestment.PlayerInvestment.Lot );
			// A purchase also moves the buy price, so the change, sale value and total are redrawn.
			OnCurrentPriceChanged();
		}

		public void OnInvestmentButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			ViewManager.PlayerInvestmentPanelView.Show();
			ViewManager.PlayerInvestmentPanelView.Init( UserPlayerInvestment, PlayerInvestmentPanelView.InvestmentDetail.Sell, false );
		}

		public void OnSellButtonClick()
		{
			SoundManager.PlayButtonSell();
			EffectManager.MassiveCoinEffect( null );
			// Sells every held lot in one call.
			UserService.SellPlayerInvestment( UserPlayerInvestment, UserPlayerInvestment.LotCount );
		}



		/// <summary>
		/// Reused for every call; it is returned unchanged when no investment is set.
		/// </summary>
		private Chart.ChartData _chartData;
		public Chart.ChartData GetChartData()
		{
			if( UserPlayerInvestment != null )
			{
				_chartData.max = UserPlayerInvestment.PlayerInvestment.MaxPrice;
				_chartData.min = UserPlayerInvestment.PlayerInvestment.MinPrice;
				_chartData.unit = UserPlayerInvestment.PlayerInvestment.ChangePriceUnit;

				_chartData.point1 = UserPlayerInvestment.ChartPrice1;
				_chartData.point2 = UserPlayerInvestment.ChartPrice2;
				_chartData.point3 = UserPlayerInvestment.ChartPrice3;
				_chartData.point4 = UserPlayerInvestment.ChartPrice4;
				// point5 is the live price, and points 1 to 4 come from the stored chart prices.
				_chartData.point5 = UserPlayerInvestment.CurrentPrice;
			}
			return _chartData;
		}
	}
}
