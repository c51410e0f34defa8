/*
 * Show builds a row for every user investment whose world map matches the current one.
 * RefreshTotalValue then sets the total, hides rows holding no lots and updates each row's chart.
 * Close destroys the rows, so the next Show rebuilds them. The buy button opens the buy panel and
 * finishes its tutorial step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// The player's portfolio in the current world: one row per investment, shown while it holds
    /// lots, and the total value.
    /// </summary>
    public class PlayerInvestmentMenuPanelView : BaseBottomPanelView
    {
        public Transform InvestmentContent;
        public PlayerInvestmentElementView PlayerInvestmentElementPrefab;
        public Text TotalValueText;

        /// <summary>
        /// Holds rows of the current world only; Show builds them and Close clears them.
        /// </summary>
        private List<PlayerInvestmentElementView> _list = new List<PlayerInvestmentElementView>();

        public override void Show(bool transition = true)
        {
            base.Show(transition);
            PlayerInvestmentElementPrefab.gameObject.SetActive(false);
            foreach (var userPlayerInvestment in UserService.UserPlayerInvestmentList)
            {
                if (userPlayerInvestment.PlayerInvestment.WorldMapId == UserService.GetCurrentWorldMapId())
                {
                    var elem = GameObject.Instantiate(PlayerInvestmentElementPrefab);
                    elem.name = "PlayerInvestmentElementView" + userPlayerInvestment.InvestmentId;
                    elem.transform.SetParent(InvestmentContent);
                    elem.gameObject.SetActive(true);
                    elem.Init(userPlayerInvestment);
                    // Rows are kept even at zero lots, so a later refresh can show them once lots
                    // are bought.
                    _list.Add(elem);
                }
            }
            RefreshTotalValue();
        }

        public override void Close(bool transition = true)
        {
            CommonUIFunction.ClearElements(_list);
            base.Close(transition);
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            foreach (var elem in _list)
            {
                elem.UpdateTranslateText();
            }
        }

        public void RefreshTotalValue()
        {
            TotalValueText.text = Converters.ShortenNumberText(UserService.GetTotalPlayerInvestmentValue());
            foreach (var elem in _list)
            {
                // Visibility is recomputed on every refresh; for example, a row whose last lot was
                // sold is hidden.
                elem.gameObject.SetActive(elem.UserPlayerInvestment.LotCount > 0);
                elem.Chart.SetChartData(elem.GetChartData());
            }
        }

        public void OnBuyButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // The buy panel is shown first and then initialised.
            ViewManager.BuyPlayerInvestmentPanelView.Show();
            ViewManager.BuyPlayerInvestmentPanelView.Init();
            ViewManager.TutorialListView.FinishStep("BuyPlayerInvestmentButton");
        }
    }
}
