/*
 * Wraps ZeusSDK analytics calls for level start, failure and completion, reported as "level_<id>".
 * It also sends fixed event names for continuing, declining, ad removal and ad displays, plus
 * custom counters and purchase reports. Each method forwards one call and keeps no local state.
 */
using UnityEngine;
using static ZeusSDK;

public class Submit
{

    const string EVENT_CONTINUE_LEVEL = "continue_level";
    const string EVENT_NO_THANKS = "no_thanks";
    const string EVENT_REMOVE_ADS = "remove_ads";
    const string EVENT_SEE_TIP = "reward_video";

    public const string EVENT_SEE_TIP_DETAIL = "reward_video_detail";

    public const string EVENT_SHOW_BANNER = "def_banner";
    public const string EVENT_SHOW_NATIVE = "def_native";
    public const string EVENT_SHOW_NO_ACTION_INTERSTITIAL = "def_interstitial_no_action";
    public const string EVENT_SHOW_FAIL_INTERSTITIAL = "def_interstitial_failure";
    public const string EVENT_SHOW_SUCCESS_INTERSTITIAL = "def_interstitial_success";
    public const string EVENT_SHOW_BACK_MAIN_INTERSTITIAL = "def_interstitial_back_main";

    public const string EVENT_SKIP_LEVEL = "skip_level";

    public static void StartLevel(int level_id)
    {
        Debug.LogWarningFormat("submit:: start level_{0}", level_id);
        // Example: level_id 12 is reported as "level_12"; fail and finish use the same prefix.
        ZeusSDK.startLevel(string.Format("level_{0}", level_id));
    }

    public static void FailLevel(int level_id)
    {
        Debug.LogWarningFormat("submit:: fail level_{0}", level_id);
        ZeusSDK.failLevel(string.Format("level_{0}", level_id));
    }

    public static void PassLevel(int level_id)
    {
        Debug.LogWarningFormat("submit:: finish level_{0}", level_id);
        ZeusSDK.finishLevel(string.Format("level_{0}", level_id));
    }

    /// <summary>
    /// The string overloads parse the id first. Text that is not a whole number becomes 0 and is
    /// reported as "level_0".
    /// </summary>
    public static void StartLevel(string level_id)
    {
        StartLevel(ParseLevelId(level_id));
    }

    public static void FailLevel(string level_id)
    {
        FailLevel(ParseLevelId(level_id));
    }

    public static void PassLevel(string level_id)
    {
        PassLevel(ParseLevelId(level_id));
    }

    public static void ContinueLevel()
    {
        Debug.LogWarning("continue:: continue level ");
        ZeusSDK.submit(EVENT_CONTINUE_LEVEL);
    }

    public static void NoThanks()
    {
        ZeusSDK.submit(EVENT_NO_THANKS);
    }

    public static void RemoveAds()
    {
        ZeusSDK.submit(EVENT_REMOVE_ADS);
    }

    public static void SubmitSeeTip()
    {
        ZeusSDK.submit(EVENT_SEE_TIP);
    }

    /// <summary>
    /// count defaults to 1 and is passed through unchanged along with event_id, key and value.
    /// </summary>
    public static void SubmitCustomCalcu(string event_id, string key, string value, int count = 1)
    {
        ZeusSDK.submitCustomCalcu(event_id, key, value, count);
    }

    public static void SubmitPay(FProduct product)
    {
        // Reports price, productId and num from the product, with a fixed 0 as the last argument.
        // product must not be null.
        ZeusSDK.purchaseCount(product.price, product.productId, product.num, 0d);
    }

    public static void SubmitBanner()
    {
        ZeusSDK.submit(EVENT_SHOW_BANNER);
    }

    public static void SubmitFailInterstitial()
    {
        ZeusSDK.submit(EVENT_SHOW_FAIL_INTERSTITIAL);
    }

    public static void SubmitSuccessInterstitial()
    {
        ZeusSDK.submit(EVENT_SHOW_SUCCESS_INTERSTITIAL);
    }

    public static void SubmitNative()
    {
        ZeusSDK.submit(EVENT_SHOW_NATIVE);
    }

    public static void SubmitNoAction()
    {
        ZeusSDK.submit(EVENT_SHOW_NO_ACTION_INTERSTITIAL);
    }

    public static void SubmitBackMain()
    {
        ZeusSDK.submit(EVENT_SHOW_BACK_MAIN_INTERSTITIAL);
    }

    // 等级转换成整数
    static int ParseLevelId(string level_id)
    {
        // TryParse leaves 0 in tmp on failure, so null, empty or "abc" all map to 0, while "7"
        // maps to 7.
        int tmp = 0;
        int.TryParse(level_id, out tmp);
        return tmp;
    }

}
