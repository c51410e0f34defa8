/*
 * Wraps an in-app purchase manager built from the store products whose PurchaseType is "IAP". It
 * also remembers purchased bundle SKUs in PlayerPrefs as one comma-joined string. Init must run
 * first, because the other members use the manager it creates. Every successful purchase passes
 * through RestoreAndroidPacket, which records bundle SKUs. A later Purchase of a recorded SKU then
 * skips the store and reports success straight to the registered action. Callers attach success,
 * fail and detail callbacks with the Add methods and detach them with ClearAllDelegate.
 */
using System;
using System.Collections.Generic;
using Melsatra;
using UnityEngine;
using UnityEngine.Purchasing;
using IXNETEC;
using IXNETEC.Business;
using IXNETEC.Models.DB;
using Assets.External.InAppPurchase;

namespace IXNETEC.Services
{
	public class IAPService
	{
		private IAPManager _iapManager;
		private UserService _userService;
		
		
		
		public bool IsPurchasing;
		
		/// <summary>
		/// Filled lazily from PlayerPrefs by BoughtBundleSet.
		/// </summary>
		private HashSet<String> _boughtBundleSet;
		private const string BundleKey = "stored_bundle";
		
		/// <summary>
		/// A second call returns at once, so the product list and the manager from the first call
		/// are kept.
		/// </summary>
		public void Init(UserService userService)
		{    
			if( _iapManager != null )
				return;
			
			_iapManager = new Assets.External.InAppPurchase.IAPManager();
			var bundleProductIds = new List<IAPManager.IAPItem>();
			foreach(var sp in userService.StoreProductList)
			{
				if( sp.PurchaseType == "IAP")
				{
					IAPManager.IAPItem item = new IAPManager.IAPItem();
					item.ProductId = sp.Sku;
					item.GoogleSku = sp.Sku;
					item.Type = sp.IsNonConsumable() ? IAPManager.IAPType.NON_CONSUMABLE : IAPManager.IAPType.CONSUMABLE;
					bundleProductIds.Add(item);
				}
			}
			
			_userService = userService;
			// Subscribed before any caller's action, so bundle recording happens on every success.
			_iapManager.PurchaseSuccessCB += RestoreAndroidPacket;
			
			_iapManager.Init(bundleProductIds, IXNETECApplicationDetails.CurrentDetails.AndroidIapKey );
		}
		
		private void RestoreAndroidPacket(string productId, string transactionId, string receipt, Action cb)
		{
			var sp = _userService.GetStoreProductByProductId(productId);
			// This checks ProductType, not the PurchaseType used in Init; only "Bundle" products
			// are recorded.
			if( sp.ProductType == "Bundle")
			{
				AddBundleIdToSet(sp.Sku);
			}
		}
		
		private HashSet<string> BoughtBundleSet
		{
			get
			{
				if( _boughtBundleSet == null)
				{
					_boughtBundleSet = new HashSet<string>();
					// The null default leaves the set empty when nothing was saved; a stored "a,b"
					// yields {a, b}.
					var str = PlayerPrefs.GetString(BundleKey, null);
					if( str != null)
					{
						var splits = str.Split(',');
						
						
						foreach(var s in splits)
						{
							_boughtBundleSet.Add(s);
						}
					}
				}
				
				return _boughtBundleSet;
			}
		}
		
		private bool HasBoughtBundle(string productId)
		{
			return BoughtBundleSet.Contains(productId);
		}
		
		private void AddBundleIdToSet(string productId)
		{
			// PlayerPrefs is rewritten only for a new SKU, and the whole set is saved; adding b to
			// {a} stores "a,b".
			if( !HasBoughtBundle(productId))
			{
				BoughtBundleSet.Add(productId);
				
				var strs = new string[BoughtBundleSet.Count];
				BoughtBundleSet.CopyTo( strs);
				
				var restoreStr = String.Join(",", strs);
				PlayerPrefs.SetString(BundleKey, restoreStr);
			}
		}
		
		public string GetIapLocalePriceString(string productId)
		{
			var p = _iapManager.GetProductByProductId(productId);
			// Returns null when the manager knows no product with this id.
			if( p == null)
				return null;
			
			return p.metadata.localizedPriceString;
		}
		
		public void Purchase( string productId)
		{
			// For a recorded bundle, the stored success action is invoked with "android_restore"
			// as transaction and receipt and a null callback. This relies on
			// AddPurchaseSuccessAction having been called.
			if( HasBoughtBundle( productId))
			{
				_purchaseSuccessAction.Invoke(productId, "android_restore", "android_restore", null);
				return;
			}
			
			_iapManager.Purchase(productId);
		}
		
		public void Restore(Action<bool> restoreCB)
		{
			_iapManager.RestorePurchases(restoreCB);
		}
		
		public void ContinuePromotionalPurchases()
		{
			_iapManager.ContinuePromotionalPurchases();
		}
		
		public void SetTriggerContinuePromotionalPurchase(Action cb)
		{
			_iapManager.SetTriggerPromotionCB(cb);
		}
		
		private Action<string, string, string,Action> _purchaseSuccessAction;
		/// <summary>
		/// The field holds only the latest action; that action is the one Purchase invokes and
		/// ClearAllDelegate unsubscribes.
		/// </summary>
		public void AddPurchaseSuccessAction(Action<string, string, string, Action> purchaseSuccessAction)
		{
			_purchaseSuccessAction = purchaseSuccessAction;
			_iapManager.PurchaseSuccessCB += _purchaseSuccessAction;
		}
		
		private Action<string, string, Action> _purchaseFailAction;
		public void AddPurchaseFailAction(Action<string, string, Action> purchaseFailAction)
		{
			_purchaseFailAction = purchaseFailAction;
			_iapManager.PurchaseFailCB += _purchaseFailAction;
		}
		
		
		private Action<Product> _purchaseSuccessDetailAction;
		public void AddPurchaseSuccessDetailAction(Action<Product> purchaseSuccessDetailAction)
		{
			_purchaseSuccessDetailAction = purchaseSuccessDetailAction;
			_iapManager.PurchaseSuccessDetailCB += _purchaseSuccessDetailAction;
		}
		
		/// <summary>
		/// RestoreAndroidPacket stays subscribed, so bundle recording continues after clearing.
		/// </summary>
		public void ClearAllDelegate()
		{
			if( _iapManager != null)
			{
				if( _purchaseSuccessAction != null)
					_iapManager.PurchaseSuccessCB -= _purchaseSuccessAction;
				
				if( _purchaseFailAction != null)
					_iapManager.PurchaseFailCB -= _purchaseFailAction;
				
				if( _purchaseSuccessDetailAction != null)
					_iapManager.PurchaseSuccessDetailCB -= _purchaseSuccessDetailAction;
			}
		}
	}
}
