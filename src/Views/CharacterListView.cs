/*
 * Keeps the office characters of the current world moving through their states and sends taps on
 * them to panels, with UserService holding every character's action type as the shared state. Init
 * watches every trader's popped learning, builds the seat spots and trader buttons for the current
 * world and starts a half-second loop. Each pass of the loop moves any trader, police, decoration
 * trader, recommend trader or investor that is in a transition state to the state that follows it.
 * Tap handlers open a panel only while the tapped character is in its waiting state and otherwise
 * do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using Melsatra;
using IXNETEC.Business;
using UnityEngine;

namespace IXNETEC.Views
{
    /// <summary>
    /// The office characters of the current world: seats, traders and visitors. Nothing is drawn
    /// or walked here; a character in a transition arrives on the next check, as the end of its
    /// walk would report, and a tap on a waiting character opens its panel.
    /// </summary>
    public class CharacterListView : BaseView
    {
        public IsoSpot SeatSpotPrefab;
        public TraderButtonView TraderButtonPrefab;
        public Transform TraderButtonContainer;

        public Dictionary<int, IsoSpot> SeatSpotDictionary { get; private set; }

        private List<TraderButtonView> _traderButtonList = new List<TraderButtonView>();

        /// <summary>
        /// The prefabs are hidden so only their clones appear; the learning subscriptions cover the
        /// traders in UserTraderList at this call and are kept as disposables of this view.
        /// </summary>
        public void Init()
        {
            SeatSpotPrefab.gameObject.SetActive(false);
            TraderButtonPrefab.gameObject.SetActive(false);
            foreach (var userTrader in UserService.UserTraderList)
            {
                AddDisposable(PropertyWeakSubscription.Subscribe(userTrader, () => userTrader.TriggerPopLearning, OnTraderPopLearning));
            }
            OnWorldMapChanged();
            // The loop runs as a coroutine of this component, and its first check comes 0.5
            // seconds after Init.
            StartCoroutine(UpdateCharacters());
        }

        /// <summary>
        /// One seat spot and one wake-up button per trader spot of the current world.
        /// </summary>
        public void OnWorldMapChanged()
        {
            // Old buttons drop their subscriptions before they are destroyed, and old seat spots
            // are destroyed too, so a world change leaves no objects of the previous world; the
            // dictionary is null only before the first call.
            foreach (var traderButton in _traderButtonList)
            {
                traderButton.ClearDisposables();
                GameObject.Destroy(traderButton.gameObject);
            }
            _traderButtonList.Clear();
            if (SeatSpotDictionary != null)
            {
                foreach (var isoSpot in SeatSpotDictionary.Values)
                {
                    GameObject.Destroy(isoSpot.gameObject);
                }
            }
            SeatSpotDictionary = new Dictionary<int, IsoSpot>();

            foreach (var userTraderSpot in UserService.GetUserTraderSpotList())
            {
                var isoSpot = GameObject.Instantiate(SeatSpotPrefab);
                isoSpot.transform.SetParent(transform);
                // Keyed by spot number; a repeated spot number would overwrite the entry and leave
                // the earlier seat object outside the dictionary.
                SeatSpotDictionary[userTraderSpot.Spot] = isoSpot;

                var traderButton = GameObject.Instantiate(TraderButtonPrefab);
                traderButton.name = "TraderButtonView" + userTraderSpot.Spot;
                traderButton.transform.SetParent(TraderButtonContainer);
                traderButton.Init(userTraderSpot);
                _traderButtonList.Add(traderButton);
            }
        }

        /// <summary>
        /// Never ends by itself; it stops only when Unity stops the coroutine, such as when this
        /// object is disabled or destroyed.
        /// </summary>
        IEnumerator UpdateCharacters()
        {
            while (true)
            {
                yield return new WaitForSeconds(0.5f);
                ArriveCharacters();
            }
        }

        private void ArriveCharacters()
        {
            // Seats without a trader are skipped. Each transition moves one step per pass:
            // BuyTransition and SellTransition become arrivals at the buy or sell point, any of
            // the four return states seats the trader again, and other states are left as they
            // are.
            foreach (var userTraderSpot in UserService.GetUserTraderSpotList())
            {
                var userTrader = userTraderSpot.UserTrader;
                if (userTrader == null)
                {
                    continue;
                }
                switch (userTrader.ActionType)
                {
                    case "BuyTransition":
                        UserService.TraderArriveBuy(userTrader);
                        break;
                    case "SellTransition":
                        UserService.TraderArriveSell(userTrader);
                        break;
                    case "BuyReturn":
                    case "BuyReturnFail":
                    case "SellReturn":
                    case "SellReturnFail":
                        UserService.TraderArriveSeat(userTrader);
                        break;
                }
            }

            var userPolice = UserService.GetUserPolice();
            if (userPolice != null)
            {
                // A police officer coming in arrives as Standby or Active depending on which come
                // transition it was in, and both leave transitions end in Cooldown.
                switch (userPolice.ActionType)
                {
                    case "StandbyComeTransition":
                        UserService.UpdatePoliceAction("Standby");
                        break;
                    case "ComeTransition":
                        UserService.UpdatePoliceAction("Active");
                        break;
                    case "StandbyLeaveTransition":
                    case "LeaveTransition":
                        UserService.UpdatePoliceAction("Cooldown");
                        break;
                }
            }

            var userDecorationTrader = UserService.GetUserDecorationTrader();
            if (userDecorationTrader != null)
            {
                // Come and leave transitions end in Active and Cooldown; any other state is left
                // for a later pass.
                if (userDecorationTrader.ActionType == "ComeTransition")
                {
                    UserService.UpdateDecorationTraderAction("Active");
                }
                else if (userDecorationTrader.ActionType == "LeaveTransition")
                {
                    UserService.UpdateDecorationTraderAction("Cooldown");
                }
            }

            var userRecommendTrader = UserService.GetUserRecommendTrader();
            if (userRecommendTrader != null)
            {
                if (userRecommendTrader.ActionType == "ComeTransition")
                {
                    UserService.UpdateRecommendTraderAction("Active");
                }
                else if (userRecommendTrader.ActionType == "LeaveTransition")
                {
                    UserService.UpdateRecommendTraderAction("Cooldown");
                }
            }

            var userInvestor = UserService.CurrentUserInvestor.UserInvestor;
            if (userInvestor != null)
            {
                if (userInvestor.ActionType == "ComeTransition")
                {
                    UserService.UpdateUserInvestorAction(userInvestor, "Active");
                }
                else if (userInvestor.ActionType == "LeaveTransition")
                {
                    // The investor leaves the learning it brought before it goes away.
                    UserService.UserInvestorEarnLearning();
                    UserService.UpdateUserInvestorAction(userInvestor, "Cooldown");
                }
            }
        }

        /// <summary>
        /// A trader's popped learning is collected at once; clearing it notifies again with
        /// nothing left.
        /// </summary>
        public void OnTraderPopLearning()
        {
            foreach (var userTrader in UserService.UserTraderList)
            {
                int learning = userTrader.TriggerPopLearning;
                if (learning > 0)
                {
                    // The reset comes before EarnLearning, so a trader holding 30 is zeroed and 30
                    // is earned once; other traders with a pending pop are collected in the same
                    // pass.
                    userTrader.TriggerPopLearning = 0;
                    UserService.EarnLearning(learning);
                }
            }
        }

        public void OnBuyRecommendClick()
        {
            // A missing recommendation opens nothing, but the tutorial step below still finishes.
            ShowTraderInvestment(UserService.UserData.BuyRecommendInvestment);
            ViewManager.TutorialListView.FinishStep("BuyRecommendButton");
        }

        public void OnSellRecommendClick()
        {
            ShowTraderInvestment(UserService.UserData.SellRecommendInvestment);
            ViewManager.TutorialListView.FinishStep("SellRecommendButton");
        }

        private void ShowTraderInvestment(UserTraderInvestment userTraderInvestment)
        {
            if (userTraderInvestment != null)
            {
                SoundManager.PlayButtonGeneral();
                // Marginal investments open in their own panel; every other type uses the general
                // investment panel, which gets the record after it is shown.
                TraderInvestmentPanelView panel = userTraderInvestment.InvestmentType == TraderInvestmentType.Marginal ? ViewManager.TraderInvestmentMarginalPanelView : ViewManager.TraderInvestmentPanelView;
                panel.Show();
                panel.Init(userTraderInvestment);
            }
        }

        public void OnDecorationTraderClick()
        {
            var userDecorationTrader = UserService.GetUserDecorationTrader();
            // Taps count only while the visitor is Active; during a transition or cooldown the tap
            // is ignored without a sound.
            if (userDecorationTrader != null && userDecorationTrader.ActionType == "Active")
            {
                SoundManager.PlayButtonGeneral();
                ViewManager.BuyDecorationPanelView.Show();
                ViewManager.BuyDecorationPanelView.Init(userDecorationTrader.Decoration);
            }
        }

        public void OnPoliceClick()
        {
            var userPolice = UserService.GetUserPolice();
            // The police panel likewise opens only in the Active state.
            if (userPolice != null && userPolice.ActionType == "Active")
            {
                SoundManager.PlayButtonGeneral();
                ViewManager.PolicePanelView.Show();
                ViewManager.PolicePanelView.Init();
            }
        }

        public void OnMailmanClick()
        {
            var userMail = UserService.GetUserMail();
            // The mail panel opens only while the mail is Present.
            if (userMail != null && userMail.ActionType == "Present")
            {
                SoundManager.PlayButtonGeneral();
                ViewManager.MailRewardPanelView.Show();
                ViewManager.MailRewardPanelView.Init();
            }
        }

        public void OnRecommendTraderClick()
        {
            var userRecommendTrader = UserService.GetUserRecommendTrader();
            if (userRecommendTrader != null && userRecommendTrader.ActionType == "Active")
            {
                SoundManager.PlayButtonGeneral();
                ViewManager.RecommendTraderPanelView.Show();
                ViewManager.RecommendTraderPanelView.Init();
            }
        }

        /// <summary>
        /// Portraits are rendered from the office characters; nothing is rendered here.
        /// </summary>
        public void ShowRenderTrader(int traderId, string body, string animation, Vector3 facing)
        {
        }

        public void ShowRenderDecorationTrader()
        {
        }
    }
}
