// Stand-in for the game's Unity IAP wrapper (Assets.External.InAppPurchase.IAPManager): no store here.
// Every purchase answers unpaid (PurchaseFailCB) in the next frame and restore finds nothing. Only a
// test may approve a purchase, through TestApprove, which nothing in the game or player sets.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.External.InAppPurchase
{
    public class IAPManager
    {
        public enum IAPType { CONSUMABLE, NON_CONSUMABLE }

        public class IAPItem
        {
            public string ProductId;
            public string GoogleSku;
            public IAPType Type;
        }

        /// <summary>For tests only: return true to have the purchase of that product id succeed.</summary>
        public static Func<string, bool> TestApprove;

        public event Action<string, string, string, Action> PurchaseSuccessCB;
        public event Action<string, string, Action> PurchaseFailCB;
        public event Action<Product> PurchaseSuccessDetailCB;

        private List<IAPItem> _items = new List<IAPItem>();

        public void Init(List<IAPItem> items, string androidKey) => _items = items;

        public Product GetProductByProductId(string productId) =>
            _items.Exists(i => i.ProductId == productId) ? new Product(productId, "--", null) : null;

        public void Purchase(string productId) => Engine.Post(() =>
        {
            if (TestApprove != null && TestApprove(productId))
            {
                var product = new Product(productId, "--", null);
                PurchaseSuccessCB?.Invoke(productId, "test-" + productId, product.receipt, null);
                PurchaseSuccessDetailCB?.Invoke(product);
                return;
            }
            Debug.Log("IAP: no store here, " + productId + " is not paid");
            PurchaseFailCB?.Invoke(productId, "Purchasing is not available", null);
        });

        public void RestorePurchases(Action<bool> cb) => Engine.Post(() => cb?.Invoke(false));
        public void ContinuePromotionalPurchases() { }
        public void SetTriggerPromotionCB(Action cb) { }
    }
}
