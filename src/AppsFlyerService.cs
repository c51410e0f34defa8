using System.Collections.Generic;
using Melsatra.MailService.MiniJSON;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Wraps the AppsFlyer SDK. It sets the SDK up, forwards named events, and sends store purchase
/// receipts for validation. Each submitted purchase stays in a list until a success callback
/// removes it.
/// </summary>
public class AppsFlyerService
{
    public const string REDTrackingLinkURL = "https://links.example/red";
    public const string MTDTrackingLinkURL = "https://links.example/mtd";
    public const string MCGTrackingLinkURL = "https://links.example/mcg";
    public const string TMTTrackingLinkURL = "https://links.example/tmt?pid=IXNETECXpromo";
    public static readonly string IXNETECTrackingLinkURL = "https://links.example/ixnetec";
    public static readonly string EVLTrackingLinkURL = "https://links.example/evl";

    /// <summary>
    /// Holds purchases submitted for receipt validation, in the order they were submitted. It is
    /// created lazily through IapTrackEventParamList.
    /// </summary>
    private List<TrackIapEventParams> _iapTrackEventParamList;
    
    public AppsFlyerService()
    {
    }
    
    /// <summary>
    /// Order matters here. The listener and conversion-data calls name the callback object
    /// "AppsFlyerTrackerCallbacks", and the lookup below uses that same name to find or create the
    /// object, so the results reach this instance. Calling Init again reuses the object and its
    /// component, and the delegates are replaced by the latest instance's handlers.
    /// </summary>
    public void Init()
    {
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID ("YOUR_APPSFLYER_APP_ID");

        AppsFlyer.createValidateInAppListener("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");
        AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");

        GameObject appsFlyerCallbackObject = GameObject.Find("AppsFlyerTrackerCallbacks");
        if (appsFlyerCallbackObject == null)
        {
            appsFlyerCallbackObject = new GameObject("AppsFlyerTrackerCallbacks");
        }
        
        // Adds the component only when it is missing, so the callback object keeps a single
        // component.
        AppsFlyerTrackerCallbacks callbacks = appsFlyerCallbackObject.GetComponent<AppsFlyerTrackerCallbacks>();
        if (callbacks == null)
        {
            callbacks = appsFlyerCallbackObject.AddComponent<AppsFlyerTrackerCallbacks>();
        }

        // Validation success and failure results come back to this service through these
        // delegates.
        callbacks.ValidateIapSuccessCB = OnValidateIapSuccess;
        callbacks.ValidateIapFailCB = OnValidateIapFail;
    }

    public void TrackEvent(string eventName, Dictionary<string, string> eventData)
    {
        AppsFlyer.trackRichEvent(eventName, eventData);
    }

    /// <summary>
    /// Creates the list on first access, so callers never see null.
    /// </summary>
    protected List<TrackIapEventParams> IapTrackEventParamList
    {
        get
        {
            if (_iapTrackEventParamList == null)
            {
                _iapTrackEventParamList = new List<TrackIapEventParams>();
            }

            return _iapTrackEventParamList;
        }
    }

    /// <summary>
    /// Carries one purchase's values. Revenue, sku and quantity are strings, so they go straight
    /// into the string-keyed event dictionary.
    /// </summary>
    public class TrackIapEventParams
    {
        public TrackIapEventParams()
        {
        }

        public Product Product { get; set; }
        public string Currency { get; set; }
        public string Revenue { get; set; }
        public string Sku { get; set; }
        public string Quantity { get; set; }
    }

    /// <summary>
    /// Builds a purchase event under the four af_ keys and sends it through TrackEvent. Null values
    /// are added unchanged, because a Dictionary accepts null values.
    /// </summary>
    private void TrackIapEvent(TrackIapEventParams parameters)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("af_currency", parameters.Currency);
        eventData.Add("af_revenue", parameters.Revenue);
        eventData.Add("af_sku", parameters.Sku);
        eventData.Add("af_quantity", parameters.Quantity);

        TrackEvent("af_purchase", eventData);
        
        Debug.Log(string.Format("TrackIapEvent called [Currency: {0}, Revenue: {1}, Sku: {2}, Quantity: {3}]",
            parameters.Currency, parameters.Revenue, parameters.Sku, parameters.Quantity));
    }

    /// <summary>
    /// Walks a nested receipt. The outer JSON must hold TransactionID and Payload, and the Payload,
    /// parsed again, must hold json and signature, which are then passed to validateReceipt. Any
    /// missing piece logs a warning and returns before anything is queued. Example:
    /// {"TransactionID":"t1","Payload":"{\"json\":\"d\",\"signature\":\"s\"}"} passes every check
    /// and sends "d" and "s". A null param throws when Product is read.
    /// </summary>
    public void ValidateIap(TrackIapEventParams param)
    {
        if (param.Product == null)
        {
            Debug.LogWarning("Validate Iap failed: \"Product\" was null.");
            return;
        }

        if (param.Product.definition == null)
        {
            Debug.LogWarning("Validate Iap failed: \"Product.definition\" was null.");
            return;
        }

        if (param.Product.metadata == null)
        {
            Debug.LogWarning("Validate Iap failed: \"Product.metadata\" was null.");
            return;
        }

        // The as-cast yields null whenever the parsed result is not an object dictionary, so a
        // receipt that is an array or a bare value fails here.
        Dictionary<string, object> receiptObj = Json.Deserialize(param.Product.receipt) as Dictionary<string, object>;
        if (receiptObj == null)
        {
            Debug.LogWarning("Validate Iap failed: receipt deserialization failed.");
            return;
        }

        if (!receiptObj.ContainsKey("TransactionID"))
        {
            Debug.LogWarning("Validate Iap failed: \"TransactionID\" key not found in receipt.");
            return;
        }

        if (param.Product.metadata == null)
        {
            Debug.LogWarning("Validate Iap failed: \"metadata\" was null.");
            return;
        }

        string orderId = receiptObj["TransactionID"].ToString();
        string currency = param.Currency;
        string revenue = param.Revenue;

        if (!receiptObj.ContainsKey("Payload"))
        {
            Debug.LogWarning("Validate Iap failed: \"Payload\" key not found in receipt.");
            return;
        }

        // The Payload value is itself JSON text, so it is parsed a second time.
        Dictionary<string, object> payloadObj =
            Json.Deserialize(receiptObj["Payload"].ToString()) as Dictionary<string, object>;
        if (payloadObj == null)
        {
            Debug.LogWarning("Validate Iap failed: \"Payload\" deserialize failed.");
            return;
        }

        if (!payloadObj.ContainsKey("json"))
        {
            Debug.LogWarning("Validate Iap failed: \"json\" key not found in payload.");
            return;
        }

        if (!payloadObj.ContainsKey("signature"))
        {
            Debug.LogWarning("Validate Iap failed: \"signature\" key not found in payload.");
            return;
        }

        string purchaseData = payloadObj["json"].ToString();
        string signature = payloadObj["signature"].ToString();

        // Queued immediately before the validation request, so entries sit in request order and
        // the oldest is removed first in OnValidateIapSuccess.
        IapTrackEventParamList.Add(param);
        AppsFlyer.validateReceipt(IXNETECApplicationDetails.CurrentDetails.AndroidIapKey, purchaseData, signature, revenue,
            currency, new Dictionary<string, string>());
    }

    /// <summary>
    /// Drops the oldest queued purchase. The Count guard makes a success callback with an empty
    /// list do nothing, where RemoveAt(0) would otherwise throw.
    /// </summary>
    public void OnValidateIapSuccess(string message)
    {
        if (IapTrackEventParamList.Count > 0)
        {
            IapTrackEventParamList.RemoveAt(0);
        }
    }

    public void OnValidateIapFail(string error)
    {
    }
}
