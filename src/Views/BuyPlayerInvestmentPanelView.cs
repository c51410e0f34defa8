/*
 * Builds the investment market for the current world map as one row per matching player
 * investment, each row a clone of a hidden prefab placed in the scroll list. Each row's price is
 * watched so that a price change redraws every row's chart. Each subscription is registered as a
 * disposable, so ClearElements drops all of them together with the rows. Clearing happens before
 * each build, on close and on a world change, which leaves the list empty until Init runs again.
 */
using System.Collections.Generic;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// The investment market of the current world: one row per investment, to unlock, buy and open
    /// its detail.
    /// </summary>
    public class BuyPlayerInvestmentPanelView : BasePanelView
    {
        public ScrollRect InvestmentScrollRect;
        public BuyPlayerInvestmentElementView BuyPlayerInvestmentElementPrefab;

        private List<BuyPlayerInvestmentElementView> _list = new List<BuyPlayerInvestmentElementView>();

        /// <summary>
        /// Clears first, so calling Init again replaces the rows instead of adding a second set;
        /// the prefab itself is hidden so only its clones show.
        /// </summary>
        public void Init()
        {
            ClearElements();
            BuyPlayerInvestmentElementPrefab.gameObject.SetActive(false);
            foreach (var userPlayerInvestment in UserService.UserPlayerInvestmentList)
            {
                // Investments of other worlds get no row and no subscription.
                if (userPlayerInvestment.PlayerInvestment.WorldMapId == UserService.GetCurrentWorldMapId())
                {
                    var elem = GameObject.Instantiate(BuyPlayerInvestmentElementPrefab);
                    elem.name = "BuyPlayerInvestmentElementView" + userPlayerInvestment.InvestmentId;
                    elem.transform.SetParent(InvestmentScrollRect.transform);
                    elem.gameObject.SetActive(true);
                    elem.Init(userPlayerInvestment);
                    _list.Add(elem);
                    // A change to any one price refreshes all charts, not only that row's.
                    AddDisposable(PropertyWeakSubscription.Subscribe(userPlayerInvestment, () => userPlayerInvestment.CurrentPrice, UpdateCharts));
                }
            }
            UpdateCharts();
            UpdateEnableScrollRect();
        }

        /// <summary>
        /// Each row's chart takes the row's prices; runs when shown and when a price changes.
        /// </summary>
        private void UpdateCharts()
        {
            foreach (var elem in _list)
            {
                elem.Chart.SetChartData(elem.GetChartData());
            }
        }

        /// <summary>
        /// Only clears; the rows return on the next Init.
        /// </summary>
        public void OnWorldMapChanged()
        {
            ClearElements();
        }

        /// <summary>
        /// The list stays still until the investment detail tutorial step is done.
        /// </summary>
        public void UpdateEnableScrollRect()
        {
            InvestmentScrollRect.enabled = UserService.IsTutorialFinished("PlayerInvestmentDetail");
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            foreach (var elem in _list)
            {
                elem.UpdateTranslateText();
            }
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        public override void Close(bool transition = true)
        {
            ClearElements();
            base.Close(transition);
        }

        private void ClearElements()
        {
            ClearDisposables();
            CommonUIFunction.ClearElements(_list);
        }
    }
}
