/// <summary>
/// How an offerwall visit ended; with Success the callback also gets the currency amount spent.
/// </summary>
public enum TapjoyOfferwallResult
{
    Success,
    LoadWallFail,
    GetCurrencyFail,
    SpendCurrencyFail,
}
