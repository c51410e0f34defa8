/*
 * Runs one event's token gacha. Init stores the event and clears the last result.
 * UpdateTranslateText shows the price, the owned/total progress, the name of the last drawn or
 * bonus item, and the bonus button. Each gacha or bonus claim commits the database and redraws.
 */
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// The event gacha: draws an event item for tokens, and gives the bonus item once every item
    /// of the event is owned.
    /// </summary>
    public class EventStorePanelView : BasePanelView
    {
        public Text PriceText;
        public Text ProgressText;
        public Text ResultText;
        public Button BonusButton;

        private EventData _eventData;
        private EventGacha _result;

        public void Init(EventData eventData)
        {
            _eventData = eventData;
            _result = null;
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            // Before Init there is no event, and the base refresh leaves these texts as they are.
            if (_eventData == null)
            {
                return;
            }
            PriceText.text = Converters.ShortenNumberText(UserService.GeneralConfig.EventStartGachaRequirement);
            ProgressText.text = UserService.GetOwnedEventGachaCount(_eventData.EventId) + "/" + UserService.GetEventGachaCountByEventId(_eventData.EventId);
            ResultText.text = _result != null ? GetItemName(_result) : string.Empty;
            // The bonus button appears only if the event has a bonus item, the player does not own
            // it yet, and UserService allows taking it.
            BonusButton.gameObject.SetActive(_eventData.BonusItem != null && !UserService.IsOwnedGachaItem(_eventData.BonusItem) && UserService.CanGetBonusItem(_eventData));
        }

        private string GetItemName(EventGacha eventGacha)
        {
            switch (eventGacha.ItemType)
            {
                case "Trader":
                    return UserService.GetTranslatedNewMessage(UserService.GetTrader(eventGacha.ItemId).Name);
                case "Decoration":
                    return UserService.GetTranslatedNewMessage(UserService.GetDecoration(eventGacha.ItemId).Name);
                // Any item type other than Trader or Decoration is looked up as a player custom
                // item.
                default:
                    return UserService.GetTranslatedNewMessage(UserService.GetPlayerCustom(eventGacha.ItemId).ItemName);
            }
        }

        public void OnBtnGachaClick()
        {
            // Nothing happens when the tokens do not cover the configured price.
            if (UserService.CanSpendToken(UserService.GeneralConfig.EventStartGachaRequirement))
            {
                SoundManager.PlayButtonBuy();
                bool isAlreadyOwned;
                _result = UserService.EventDoGacha(_eventData, out isAlreadyOwned);
                InvokeCommitDatabase();
                UpdateTranslateText();
            }
        }

        public void OnBtnBonusClick()
        {
            // The button's visibility stands in for the bonus checks, so a claim is only taken
            // while those conditions held at the last redraw.
            if (BonusButton.gameObject.activeSelf)
            {
                SoundManager.PlayButtonGeneral();
                UserService.GetBonusItem(_eventData);
                _result = _eventData.BonusItem;
                InvokeCommitDatabase();
                UpdateTranslateText();
            }
        }

        public void OnBtnCloseClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }
    }
}
