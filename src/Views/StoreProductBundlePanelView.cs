/*
 * Init loads the user's bundle for the current bundle id and subscribes to its remaining time, so
 * the countdown text follows it. It also shows the IAP service's locale price for the bundle's
 * SKU. The contents are listed one per line and rebuilt whenever the translation changes. Buying
 * only starts the IAP purchase for the SKU, and only when the offer is still open.
 */
using System.Linq;
using IXNETEC.Business;
using IXNETEC.Services;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// The starter or event bundle on offer: its contents, the time left and the store price.
    /// The purchase is granted by the store when billing reports success.
    /// </summary>
    public class StoreProductBundlePanelView : BasePanelView
    {
        public Text BundleNameText;
        public Text BundleContentText;
        public Text RemainTimeText;
        public Text PriceText;

        private UserStoreProductBundle _userStoreProductBundle;

        public void Init()
        {
            // Drops earlier subscriptions, so a repeated Init doesn't leave a previous bundle's
            // timer writing to the text.
            ClearDisposables();
            _userStoreProductBundle = UserService.GetUserStoreProductBundle(UserService.UserData.CurrentBundleId);
            // With no bundle for the id, the time, price and content texts keep whatever they
            // showed before.
            if (_userStoreProductBundle != null)
            {
                AddDisposable(PropertyWeakSubscription.Subscribe(_userStoreProductBundle, () => _userStoreProductBundle.RemainTime, OnRemainTimeChanged));
                OnRemainTimeChanged();
                PriceText.text = SC.Resolve<IAPService>().GetIapLocalePriceString(_userStoreProductBundle.StoreProduct.Sku);
            }
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            if (_userStoreProductBundle != null)
            {
                BundleNameText.text = UserService.GetTranslatedNewMessage(_userStoreProductBundle.StoreProduct.Name);
                // Each bundle item becomes one line. A positive TraderId gives the trader's name;
                // otherwise a positive DecorationId gives the decoration's name; otherwise the
                // line is the shortened amount followed by the translated currency name.
                BundleContentText.text = string.Join("\n", UserService.GetStoreProductBundleList(_userStoreProductBundle.StoreProductId).Select(x =>
                    x.TraderId > 0 ? UserService.GetTranslatedNewMessage(UserService.GetTrader(x.TraderId).Name)
                    : x.DecorationId > 0 ? UserService.GetTranslatedNewMessage(UserService.GetDecoration(x.DecorationId).Name)
                    : Converters.ShortenNumberText(x.Amount) + " " + UserService.GetTranslatedNewMessage(CurrencyType.GetKey(x.CurrencyType))).ToArray());
            }
        }

        public void OnRemainTimeChanged()
        {
            // Reached only once a bundle is loaded, either from Init or from the subscription.
            RemainTimeText.text = Converters.UnitTimerText(_userStoreProductBundle.RemainTime);
        }

        public void OnBtnBuyClick()
        {
            // Refuses the purchase when there is no bundle, when it is already purchased, or when
            // RemainTime is 0 or less.
            if (_userStoreProductBundle != null && !_userStoreProductBundle.Purchased && _userStoreProductBundle.RemainTime > 0)
            {
                SoundManager.PlayButtonBuy();
                SC.Resolve<IAPService>().Purchase(_userStoreProductBundle.StoreProduct.Sku);
            }
        }

        public void OnBtnCloseClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }
    }
}
