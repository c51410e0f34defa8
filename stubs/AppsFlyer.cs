// Stand-in for the AppsFlyer Unity plugin (v4 style, global namespace): no tracking service here;
// every call is only logged and no callback ever arrives.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
    public static void init(string devKey) => Debug.Log("AppsFlyer (not tracking): init");
    public static void setAppID(string appleAppId) { }
    public static void createValidateInAppListener(string aObject, string callbackMethod, string callbackFailedMethod) { }
    public static void loadConversionData(string callbackObject, string callbackMethod, string callbackFailedMethod) { }
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) => Debug.Log("AppsFlyer event (not sent): " + eventName);
    public static void validateReceipt(string publicKey, string purchaseData, string signature, string price, string currency, Dictionary<string, string> extraParams) =>
        Debug.Log("AppsFlyer receipt validation (not sent)");
}

public class AppsFlyerTrackerCallbacks : MonoBehaviour
{
    public Action<string> ValidateIapSuccessCB;
    public Action<string> ValidateIapFailCB;
}
