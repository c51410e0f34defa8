/*
 * Routes each menu button to TogglePanel with its panel and an optional tutorial step name.
 * TogglePanel asks the ViewManager to show the panel. On success it records the panel as
 * highlighted and finishes the tutorial step; otherwise it closes the panel and clears the
 * highlight. Init and UpdateTapMessage refresh the tap message text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// The bottom menu bar. Each button opens its bottom panel through the ViewManager, or closes
    /// it when it is already open, and remembers which one is highlighted.
    /// </summary>
    public class MenuButtonView : BaseView
    {
        public GameObject BgOverlay;
        public Text TapMessageText;

        /// <summary>
        /// Set only through ToggleHighlight; it holds the last panel opened from this bar, or null
        /// after a close.
        /// </summary>
        public BaseBottomPanelView HighlightPanel { get; private set; }

        public void Init()
        {
            UpdateTapMessage();
        }

        public void UpdateTapMessage()
        {
            // The font size is updated before the translated text is assigned.
            UpdateTranslateFontSize();
            TapMessageText.text = UserService.GetTranslatedNewMessage("UI_Menu_TapMessage");
        }

        /// <summary>
        /// Null clears the highlight.
        /// </summary>
        public void ToggleHighlight(BaseBottomPanelView panel)
        {
            HighlightPanel = panel;
        }

        public void ToggleBgOverlay(bool show)
        {
            BgOverlay.SetActive(show);
        }

        public void OnTraderMenuButtonClick()
        {
            TogglePanel(ViewManager.TraderMenuPanelView, "TraderMenuButton");
        }

        public void OnPlayerSkillMenuButtonClick()
        {
            TogglePanel(ViewManager.PlayerSkillMenuPanelView, "PlayerSkillMenuButton");
        }

        public void OnPlayerInvestmentMenuButtonClick()
        {
            TogglePanel(ViewManager.PlayerInvestmentMenuPanelView, "PlayerInvestmentMenuButton");
        }

        public void OnDecorationMenuButtonClick()
        {
            // A null step name means this button finishes no tutorial step.
            TogglePanel(ViewManager.DecorationMenuPanelView, null);
        }

        public void OnStoreButtonClick()
        {
            TogglePanel(ViewManager.StorePanelView, null);
        }

        public void OnNewsMenuButtonClick()
        {
            TogglePanel(ViewManager.NewsMenuPanelView, null);
        }

        public void OnEventMenuButtonClick()
        {
            TogglePanel(ViewManager.EventMenuPanelView, null);
        }

        public void OnIndexChartMenuButtonClick()
        {
            TogglePanel(ViewManager.IndexChartMenuPanelView, "SpookyIndexMenuButton");
        }

        public void OnLoanMenuButtonClick()
        {
            TogglePanel(ViewManager.LoanMenuPanelView, "EnglandMenuButton");
        }

        private void TogglePanel(BaseBottomPanelView panel, string tutorialName)
        {
            SoundManager.PlayButtonGeneral();
            // A true result means this click showed the panel; false leads to closing it instead.
            if (ViewManager.ToggleShow(panel))
            {
                ToggleHighlight(panel);
                // Buttons without a tutorial step pass null, so FinishStep is skipped.
                if (tutorialName != null)
                {
                    ViewManager.TutorialListView.FinishStep(tutorialName);
                }
            }
            else
            {
                ViewManager.ToggleClose(panel);
                ToggleHighlight(null);
            }
        }
    }
}
