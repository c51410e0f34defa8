/// <summary>
/// Holds the analytics event names sent through the Tapjoy SDK and maps tutorial event names to
/// positions in a saved flag string. Most constants hold their own name as their value;
/// index_success_rate and the premium trader format template are the exceptions.
/// GetPrefIndexByTapEvent gives each tutorial step a fixed slot, which
/// TapjoyManager.TrackTutorialEventOnce uses to record which steps were already sent. The two quest
/// helpers build per-quest names at run time.
/// </summary>
public class TapjoyEvent
{
    #region Tutorial
    /// <summary>
    /// Tutorial names carry a three-digit step number, but four steps have two alternative events
    /// with the same number (004, 019, 028, 047). Each variant still needs its own slot in
    /// GetPrefIndexByTapEvent, so slot numbers run further ahead of step numbers after each such
    /// pair.
    /// </summary>
    public const string tutorial_step_001_imyourinvestor = "tutorial_step_001_imyourinvestor";
    public const string tutorial_step_002_tapnext = "tutorial_step_002_tapnext";
    public const string tutorial_step_003_name = "tutorial_step_003_name";
    public const string tutorial_step_004_male = "tutorial_step_004_male";
    /// <summary>
    /// Shares step 004 with the male variant and maps to slot 5, which puts every later tutorial
    /// slot at least one past its step number (005 maps to 6).
    /// </summary>
    public const string tutorial_step_004_female = "tutorial_step_004_female";
    public const string tutorial_step_005_tapstarttrading = "tutorial_step_005_tapstarttrading";
    public const string tutorial_step_006_okayname = "tutorial_step_006_okayname";
    public const string tutorial_step_007_tapnext = "tutorial_step_007_tapnext";
    public const string tutorial_step_008_justtapthescreen = "tutorial_step_008_justtapthescreen";
    public const string tutorial_step_009_tapokay = "tutorial_step_009_tapokay";
    public const string tutorial_step_010_taptoearn = "tutorial_step_010_taptoearn";
    public const string tutorial_step_011_nowyouhave = "tutorial_step_011_nowyouhave";
    public const string tutorial_step_012_tapokay = "tutorial_step_012_tapokay";
    public const string tutorial_step_013_pointplayerskillpanel = "tutorial_step_013_pointplayerskillpanel";
    public const string tutorial_step_014_tapplayerskillpanel = "tutorial_step_014_tapplayerskillpanel";
    public const string tutorial_step_015_taplevelup = "tutorial_step_015_taplevelup";
    public const string tutorial_step_016_tapcloseplayerskill = "tutorial_step_016_tapcloseplayerskill";
    public const string tutorial_step_017_greatnowlets = "tutorial_step_017_greatnowlets";
    public const string tutorial_step_018_tapokay = "tutorial_step_018_tapokay";
    public const string tutorial_step_019_success = "tutorial_step_019_success";
    /// <summary>
    /// The success and fail outcomes of step 019 map to slots 20 and 21, so from step 020 onward
    /// slots are two ahead (020 maps to 22).
    /// </summary>
    public const string tutorial_step_019_fail = "tutorial_step_019_fail";
    public const string tutorial_step_020_impressive = "tutorial_step_020_impressive";
    public const string tutorial_step_021_tapokay = "tutorial_step_021_tapokay";
    public const string tutorial_step_022_pointtrader = "tutorial_step_022_pointtrader";
    public const string tutorial_step_023_taptraderpanel = "tutorial_step_023_taptraderpanel";
    public const string tutorial_step_024_tapgettraders = "tutorial_step_024_tapgettraders";
    public const string tutorial_step_025_tapfreetrader = "tutorial_step_025_tapfreetrader";
    public const string tutorial_step_026_tapopendoor = "tutorial_step_026_tapopendoor";
    public const string tutorial_step_027_yougottrader = "tutorial_step_027_yougottrader";
    public const string tutorial_step_028_tapokay = "tutorial_step_028_tapokay";
    /// <summary>
    /// Second event for step 028, at slot 31; after it slots are three ahead (029 maps to 32).
    /// </summary>
    public const string tutorial_step_028_tapx = "tutorial_step_028_tapx";
    public const string tutorial_step_029_traderdetails = "tutorial_step_029_traderdetails";
    public const string tutorial_step_030_tapx = "tutorial_step_030_tapx";
    public const string tutorial_step_031_pointtraderbuy = "tutorial_step_031_pointtraderbuy";
    public const string tutorial_step_032_taptraderbuy = "tutorial_step_032_taptraderbuy";
    public const string tutorial_step_033_lookslike = "tutorial_step_033_lookslike";
    public const string tutorial_step_034_tapokay = "tutorial_step_034_tapokay";
    public const string tutorial_step_035_traderrecommend = "tutorial_step_035_traderrecommend";
    public const string tutorial_step_036_tapbuy = "tutorial_step_036_tapbuy";
    public const string tutorial_step_037_pointtradersell = "tutorial_step_037_pointtradersell";
    public const string tutorial_step_038_taptradersell = "tutorial_step_038_taptradersell";
    public const string tutorial_step_039_tapfbshare = "tutorial_step_039_tapfbshare";
    public const string tutorial_step_040_tapokay = "tutorial_step_040_tapokay";
    public const string tutorial_step_041_nowletssee = "tutorial_step_041_nowletssee";
    public const string tutorial_step_042_tapokay = "tutorial_step_042_tapokay";
    public const string tutorial_step_043_pointstockpanel = "tutorial_step_043_pointstockpanel";
    public const string tutorial_step_044_tapstockpanel = "tutorial_step_044_tapstockpanel";
    public const string tutorial_step_045_tapbuytrade = "tutorial_step_045_tapbuytrade";
    public const string tutorial_step_046_tapcrackacola = "tutorial_step_046_tapcrackacola";
    public const string tutorial_step_047_tapbuy = "tutorial_step_047_tapbuy";
    /// <summary>
    /// Alternative to the step 047 buy event, at slot 51; this region ends at step 049 with slot
    /// 53.
    /// </summary>
    public const string tutorial_step_047_tapx = "tutorial_step_047_tapx";
    public const string tutorial_step_048_goodchoice = "tutorial_step_048_goodchoice";
    public const string tutorial_step_049_tapokay = "tutorial_step_049_tapokay";
    #endregion

    #region Gift

    /// <summary>
    /// Mail names are a prefix returned by TapjoyManager.GetMailEventPrefix (for example
    /// mail_watchvideogem_) followed by an action word, so these values must keep that prefix
    /// exactly.
    /// </summary>
    public const string mail_watchvideogem_show = "mail_watchvideogem_show";
    public const string mail_watchvideogem_tap = "mail_watchvideogem_tap";
    public const string mail_watchvideogem_tapnothanks = "mail_watchvideogem_tapnothanks";
    public const string mail_watchvideogem_tapx = "mail_watchvideogem_tapx";
    public const string mail_watchvideogem_tapclaim = "mail_watchvideogem_tapclaim";

    public const string mail_gem_show = "mail_gem_show";
    public const string mail_gem_tap = "mail_gem_tap";

    public const string mail_watchvideobonus_show = "mail_watchvideobonus_show";
    public const string mail_watchvideobonus_tap = "mail_watchvideobonus_tap";
    public const string mail_watchvideobonus_tapnothanks = "mail_watchvideobonus_tapnothanks";
    public const string mail_watchvideobonus_tapx = "mail_watchvideobonus_tapx";
    public const string mail_watchvideobonus_tapclaim = "mail_watchvideobonus_tapclaim";

    public const string get_trader_coin = "get_trader_coin";
    public const string get_trader_gem = "get_trader_gem";

    public const string makeitrain_tap = "makeitrain_tap";

    public const string traders_69 = "traders_69";
    public const string get_trader_duplicate = "get_trader_duplicate";
    /// <summary>
    /// A format template rather than a ready name: TrackPremiumUniqueTraderEvent fills {0} with the
    /// premium trader count padded to three digits, so a count of 4 gives
    /// get_premium_unique_trader_004.
    /// </summary>
    public const string get_premium_unique_trader_nnn = "get_premium_unique_trader_{0}";

    #endregion

    #region Path

    public const string mail_show = "mail_show";

    public const string investor_success = "investor_success";
    public const string investor_fail = "investor_fail";

    #endregion

    #region Index

    /// <summary>
    /// Index tutorial steps continue the step numbering from 050 and take slots 54 to 58, right
    /// after the last main tutorial slot, so both sets share one flag string without overlap.
    /// </summary>
    public const string tutorial_step_050_open_index = "tutorial_step_050_open_index";
    public const string tutorial_step_051_buy_low = "tutorial_step_051_buy_low";
    public const string tutorial_step_052_buy_high = "tutorial_step_052_buy_high";
    public const string tutorial_step_053_open_result = "tutorial_step_053_open_result";
    public const string tutorial_step_054_claim_reward = "tutorial_step_054_claim_reward";
    public const string get_trader_merdinus = "get_trader_merdinus";
    public const string index_trade_success = "index_trade_success";
    public const string index_trade_fail = "index_trade_fail";
    /// <summary>
    /// The value differs from the constant name; the string actually sent is
    /// index_trading_success_rate.
    /// </summary>
    public const string index_success_rate = "index_trading_success_rate";

    #endregion

    #region New Quest

    /// <summary>
    /// Quest tutorial steps take slots 59 and 60, the highest in the table, so the longest flag
    /// string TrackTutorialEventOnce builds is 61 characters.
    /// </summary>
    public const string tutorial_step_055_quest_open = "tutorial_step_055_quest_open";
    public const string tutorial_step_056_questcomplete_open = "tutorial_step_056_questcomplete_open";

    #endregion

    /// <summary>
    /// Returns the slot for a tutorial event name, used as a character position in the saved
    /// tutorial flag string. Because saved flags are read back by position, existing slots must not
    /// be renumbered or reused; a new step should take the next unused number. Names outside the
    /// table, including the gift, path and quest-helper names, return 0.
    /// </summary>
    public static int GetPrefIndexByTapEvent(string name)
    {
        switch (name)
        {
            // Case labels must be constants and distinct, so two event constants with the same
            // string value would stop this switch from compiling.
            case tutorial_step_001_imyourinvestor:
                return 1;
            case tutorial_step_002_tapnext:
                return 2;
            case tutorial_step_003_name:
                return 3;
            case tutorial_step_004_male:
                return 4;
            case tutorial_step_004_female:
                return 5;
            case tutorial_step_005_tapstarttrading:
                return 6;
            case tutorial_step_006_okayname:
                return 7;
            case tutorial_step_007_tapnext:
                return 8;
            case tutorial_step_008_justtapthescreen:
                return 9;
            case tutorial_step_009_tapokay:
                return 10;
            case tutorial_step_010_taptoearn:
                return 11;
            case tutorial_step_011_nowyouhave:
                return 12;
            case tutorial_step_012_tapokay:
                return 13;
            case tutorial_step_013_pointplayerskillpanel:
                return 14;
            case tutorial_step_014_tapplayerskillpanel:
                return 15;
            case tutorial_step_015_taplevelup:
                return 16;
            case tutorial_step_016_tapcloseplayerskill:
                return 17;
            case tutorial_step_017_greatnowlets:
                return 18;
            case tutorial_step_018_tapokay:
                return 19;
            case tutorial_step_019_success:
                return 20;
            case tutorial_step_019_fail:
                return 21;
            case tutorial_step_020_impressive:
                return 22;
            case tutorial_step_021_tapokay:
                return 23;
            case tutorial_step_022_pointtrader:
                return 24;
            case tutorial_step_023_taptraderpanel:
                return 25;
            case tutorial_step_024_tapgettraders:
                return 26;
            case tutorial_step_025_tapfreetrader:
                return 27;
            case tutorial_step_026_tapopendoor:
                return 28;
            case tutorial_step_027_yougottrader:
                return 29;
            case tutorial_step_028_tapokay:
                return 30;
            case tutorial_step_028_tapx:
                return 31;
            case tutorial_step_029_traderdetails:
                return 32;
            case tutorial_step_030_tapx:
                return 33;
            case tutorial_step_031_pointtraderbuy:
                return 34;
            case tutorial_step_032_taptraderbuy:
                return 35;
            case tutorial_step_033_lookslike:
                return 36;
            case tutorial_step_034_tapokay:
                return 37;
            case tutorial_step_035_traderrecommend:
                return 38;
            case tutorial_step_036_tapbuy:
                return 39;
            case tutorial_step_037_pointtradersell:
                return 40;
            case tutorial_step_038_taptradersell:
                return 41;
            case tutorial_step_039_tapfbshare:
                return 42;
            case tutorial_step_040_tapokay:
                return 43;
            case tutorial_step_041_nowletssee:
                return 44;
            case tutorial_step_042_tapokay:
                return 45;
            case tutorial_step_043_pointstockpanel:
                return 46;
            case tutorial_step_044_tapstockpanel:
                return 47;
            case tutorial_step_045_tapbuytrade:
                return 48;
            case tutorial_step_046_tapcrackacola:
                return 49;
            case tutorial_step_047_tapbuy:
                return 50;
            case tutorial_step_047_tapx:
                return 51;
            case tutorial_step_048_goodchoice:
                return 52;
            case tutorial_step_049_tapokay:
                return 53;
            case tutorial_step_050_open_index:
                return 54;
            case tutorial_step_051_buy_low:
                return 55;
            case tutorial_step_052_buy_high:
                return 56;
            case tutorial_step_053_open_result:
                return 57;
            case tutorial_step_054_claim_reward:
                return 58;
            case tutorial_step_055_quest_open:
                return 59;
            case tutorial_step_056_questcomplete_open:
                return 60;
            // Slot 0 is the seed character of the flag string, and every unmapped name lands on
            // it. Once any unmapped name has been flagged there, TrackTutorialEventOnce treats
            // every other unmapped name as already sent.
            default:
                return 0;
        }
    }

    /// <summary>
    /// Builds the name from the quest id with no padding, so quest 7 gives new_user_start_quest_7;
    /// these names have no slot in the table.
    /// </summary>
    public static string GetStartQuestEvent(int questId)
    {
        return string.Format("new_user_start_quest_{0}", questId);
    }

    /// <summary>
    /// Uses the same unpadded formatting as GetStartQuestEvent, so quest 12 gives
    /// new_user_finish_quest_12.
    /// </summary>
    public static string GetFinishQuestEvent(int questId)
    {
        return string.Format("new_user_finish_quest_{0}", questId);
    }
}
