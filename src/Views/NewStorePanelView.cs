/*
 * Lists the enabled store products as text lines of id, translated name and price, and handles a
 * product tap by its purchase type. Real-money purchases go to the IAP service and come back
 * through OnPurchaseSuccess, which Init registers once. Gem, page-follow and offerwall types are
 * handled directly in the tap handler. EarnStoreProduct maps a product type to the matching grant
 * call for both paths.
 */
using System;
using System.Linq;
using Melsatra;
using IXNETEC.Business;
using IXNETEC.Services;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    /// <summary>
    /// The store: the enabled products with their prices. IAP products are bought through the
    /// IAPService and granted when it reports success; gem-priced products are paid and granted
    /// here.
    /// </summary>
    public class NewStorePanelView : BaseBottomPanelView
    {
        public Text ProductListText;

        private bool _inited = false;

        /// <summary>
        /// Resolved on first use through SC and cached in this field.
        /// </summary>
        private IAPService _iapService;
        private IAPService IapService
        {
            get
            {
                if (_iapService == null)
                {
                    _iapService = SC.Resolve<IAPService>();
                }
                return _iapService;
            }
        }

        /// <summary>
        /// Registers the purchase callback once, at load, so a purchase made from a bundle panel
        /// is granted before the store has been opened.
        /// </summary>
        public void Init()
        {
            // The flag keeps repeated Init calls from adding OnPurchaseSuccess again.
            if (!_inited)
            {
                _inited = true;
                IapService.AddPurchaseSuccessAction(OnPurchaseSuccess);
            }
        }

        public override void Show(bool transition = true)
        {
            base.Show(transition);
            UpdateProductList();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            UpdateProductList();
        }

        public void UpdateProductList()
        {
            // Writes one line per enabled product, for example "3 <name> 500" for a gem product
            // costing 500. IAP products show the store's locale price string for their Sku
            // instead.
            ProductListText.text = string.Join("\n", UserService.StoreProductList.Where(x => x.IsEnabled).Select(x => string.Format("{0} {1} {2}",
                x.StoreProductId, UserService.GetTranslatedNewMessage(x.Name), x.PurchaseType == "IAP" ? IapService.GetIapLocalePriceString(x.Sku) : x.PurchaseCost.ToString())).ToArray());
        }

        public void OnProductButtonClick(int storeProductId)
        {
            var storeProduct = UserService.GetStoreProduct(storeProductId);
            // A product still on cooldown ignores taps entirely.
            if (UserService.UserStoreProductDict.ContainsKey(storeProductId) && UserService.UserStoreProductDict[storeProductId].RemainCooldownTime > 0)
            {
                return;
            }
            if (storeProduct.PurchaseType == "IAP")
            {
                SoundManager.PlayButtonBuy();
                IapService.Purchase(storeProduct.Sku);
            }
            else if (storeProduct.PurchaseType == "Gem" && UserService.CanSpendGem((long)storeProduct.PurchaseCost))
            {
                // Reached only when the gem balance covers the cost; the gems are spent before the
                // product is granted.
                SoundManager.PlayButtonGem();
                UserService.SpendGem((long)storeProduct.PurchaseCost);
                EarnStoreProduct(storeProduct);
                InvokeCommitDatabase();
            }
            else if (storeProduct.PurchaseType == PurchaseType.FacebookShare && !UserService.HasGainFBFollowGem())
            {
                // Following the game's page pays its gems once.
                SoundManager.PlayButtonGem();
                // Skipped once HasGainFBFollowGem is true, so a later tap matches no branch and
                // does nothing.
                UserService.UpdateStatsAction(StatsAction.FBFollowGem, 1);
                UserService.EarnGem(storeProduct.Amount);
            }
            else if (storeProduct.PurchaseType == PurchaseType.TapjoyOfferwall)
            {
                // The offerwall is opened through the HUD's earn-currency button.
                ViewManager.HUDView.OnEarnCurrencyButtonClick();
            }
        }

        public void OnRestoreButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            IapService.Restore(delegate(bool success)
            {
                Debug.Log("restore purchases success:" + success);
            });
        }

        /// <summary>
        /// Grants the bought product, then lets the store finish the transaction.
        /// </summary>
        public void OnPurchaseSuccess(string productId, string transactionId, string receipt, Action cb)
        {
            // Looks up the product by the store's product id.
            EarnStoreProduct(UserService.GetStoreProductByProductId(productId));
            InvokeCommitDatabase();
            // The callback runs only after the grant and the commit request, and it may be null.
            if (cb != null)
            {
                cb();
            }
        }

        private void EarnStoreProduct(StoreProduct storeProduct)
        {
            // Buff products add a buff, and bundle types grant their bundle contents. Consumable
            // and package bundles also start their cooldown, and RefreshSkill resets player
            // skills. Any other ProductType is taken as a currency name and earns Amount of it,
            // for example "Gem" with Amount 100.
            switch (storeProduct.ProductType)
            {
                case "CoinHold":
                case "Overpowered":
                    UserService.AddUserBuff(storeProduct);
                    break;
                case "Bundle":
                case "StarterBundle":
                case "EventBundle":
                    UserService.EarnUserStoreProductBundle(storeProduct.StoreProductId);
                    break;
                case "ConsumableBundle":
                case "PackageBundle":
                    UserService.EarnUserStoreProductConsumableBundle(storeProduct.StoreProductId);
                    UserService.SetConsumableBundleCooldown(storeProduct.StoreProductId);
                    break;
                case "RefreshSkill":
                    UserService.RefreshAllPlayerSkill();
                    break;
                default:
                    UserService.EarnCurrency(storeProduct.ProductType, storeProduct.Amount);
                    break;
            }
            // Ad removal applies on top of whatever the product type granted.
            if (storeProduct.RemoveAds)
            {
                UserService.RemoveAds();
            }
        }
    }
}
