// Stand-in for the Tapjoy SDK (TapjoyUnity): no Tapjoy service here. Nothing connects, placement
// requests fail through OnRequestFailure, currency calls fail, so no currency is ever granted;
// tracked events are only logged.
using System;
using UnityEngine;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public static event Action OnConnectSuccess;
        public static event Action OnConnectFailure;
        public static event Action<string, int> OnGetCurrencyBalanceResponse;
        public static event Action<string> OnGetCurrencyBalanceResponseFailure;
        public static event Action<string, int> OnSpendCurrencyResponse;
        public static event Action<string> OnSpendCurrencyResponseFailure;

        public static void GetCurrencyBalance() => OnGetCurrencyBalanceResponseFailure?.Invoke("Tapjoy is not available");
        public static void SpendCurrency(int amount) => OnSpendCurrencyResponseFailure?.Invoke("Tapjoy is not available");
        public static void TrackEvent(string name, long value) => Debug.Log("Tapjoy event (not sent): " + name + " " + value);
        public static void TrackEvent(string category, string name, string parameter1, string parameter2, long value) =>
            Debug.Log("Tapjoy event (not sent): " + category + " " + name + " " + parameter1 + " " + value);
    }

    public class TJPlacement
    {
        public static event Action<TJPlacement> OnRequestSuccess;
        public static event Action<TJPlacement, string> OnRequestFailure;
        public static event Action<TJPlacement> OnContentDismiss;

        private readonly string _name;
        private TJPlacement(string name) { _name = name; }

        public static TJPlacement CreatePlacement(string name) => new TJPlacement(name);
        public string GetName() => _name;
        public bool IsContentAvailable() => false;
        /// <summary>
        /// Fails at once, inside this call; the Tapjoy SDK answers a request later, after a network
        /// round trip.
        /// </summary>
        public void RequestContent() => OnRequestFailure?.Invoke(this, "Tapjoy offerwall is not available");
        /// <summary>
        /// Shows nothing and never raises OnContentDismiss.
        /// </summary>
        public void ShowContent() { }
    }
}
