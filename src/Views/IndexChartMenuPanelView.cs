/*
 * Shows one element per index company, together with a token reward counter. Show hides the
 * template, then creates and initialises a copy per company, wires up selection and starts a
 * one-second refresh. Close clears the copies, and selecting a company marks only that row as
 * selected.
 */
using System.Collections;
using System.Collections.Generic;
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// The index companies, one row each; the previewed row is marked selected. Offers move on
    /// with the chart, so the rows are refreshed every second while open.
    /// </summary>
    public class IndexChartMenuPanelView : BaseBottomPanelView
    {
        public Transform IndexChartContent;
        public IndexChartElementView IndexChartElementPrefab;
        public Text TokenRewardCountText;
        public Button TokenRewardButton;

        private List<IndexChartElementView> _list = new List<IndexChartElementView>();

        public override void Show(bool transition = true)
        {
            base.Show(transition);
            // The template stays hidden, so only the created copies appear in the list.
            IndexChartElementPrefab.gameObject.SetActive(false);
            foreach (var userIndexCompany in UserService.UserIndexCompanyList)
            {
                var elem = GameObject.Instantiate(IndexChartElementPrefab);
                elem.name = "IndexChartElementView" + userIndexCompany.IndexCompanyId;
                elem.transform.SetParent(IndexChartContent);
                elem.gameObject.SetActive(true);
                elem.Init(userIndexCompany);
                // Every element reports its selection back here, so only one row at a time is
                // marked.
                elem.OnElementSelected = OnIndexCompanySelected;
                _list.Add(elem);
            }
            UpdateTokenReward();
            // Each Show starts a new loop. The first refresh comes one second after opening, since
            // the elements were initialised just above.
            StartCoroutine(UpdateInfo());
        }

        public override void Close(bool transition = true)
        {
            // Show creates new rows each time it runs, so the rows made there are cleared when the
            // panel closes.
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

        IEnumerator UpdateInfo()
        {
            while (true)
            {
                yield return new WaitForSeconds(1f);
                foreach (var elem in _list)
                {
                    elem.UpdateElement();
                }
                UpdateTokenReward();
            }
        }

        /// <summary>
        /// The index wins counted toward the token reward, and its claim once they reach the count.
        /// </summary>
        private void UpdateTokenReward()
        {
            // Shows the user's success count against the configured count, for example 3/5.
            TokenRewardCountText.text = UserService.UserData.IndexTradingSuccessCount + "/" + UserService.GeneralConfig.IndexTradingSuccessCount;
            TokenRewardButton.gameObject.SetActive(UserService.CanClaimIndexTradeTokenReward());
        }

        public void OnTokenRewardButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UserService.ClaimIndexTradeTokenReward();
            // The reward is redrawn right after claiming, so the button and counter update without
            // waiting for the next tick.
            UpdateTokenReward();
        }

        public void OnIndexCompanySelected(UserIndexCompany userIndexCompany)
        {
            foreach (var elem in _list)
            {
                // Elements are compared by reference: exactly the element holding the chosen
                // company is selected, and all others are deselected.
                elem.SetSelected(elem.UserIndexCompany == userIndexCompany);
            }
        }
    }
}
