namespace IXNETEC
{
    /// <summary>
    /// Sound clips played by id; the name of each member is the clip name.
    /// </summary>
    public enum SoundId
    {
        sfx_button_general,
        sfx_button_buy,
        sfx_button_gem,
        sfx_button_sell,
        sfx_button_negative,
        sfx_trader_sell_profit,
        sfx_trader_sell_lost,
    }
}
