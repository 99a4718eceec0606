/*
 * Wraps static calls into an Android Java class for ads, payments, analytics events, store and
 * social links, remote switches and server time. Init must run first: it builds the Java class
 * name kept in JAVA_WECHAT_SDK_CLASS, which is empty before then, and asks ZeusCallbackWrapper to
 * create the callback manager. Every wrapper opens a fresh AndroidJavaClass in a using block,
 * makes one CallStatic and disposes the handle, so no Java handle is kept between calls. Purchases
 * share state through purchaseProduct and isPurchasing, and getStandardTime refreshes
 * currentDateTime.
 */
using System;
using LitJson;
using UnityEngine;

/// <summary>
/// 对接java代码说明
/// </summary>
public class ZeusSDK
{
    //监听时间的 callbak 名称
    public const string CB_CLICK_INTERSTITIAL_AD = "click_interstitial_ad";//点击插屏广告
    public const string CB_REWARD = "onreward";//获取奖励

    //开关
    public const string SWITCH_MARKET = "showMarket";
    /// <summary>
    /// Keys meant for switchState, which forwards the string unchanged to the Java switchState
    /// method.
    /// </summary>
    public const string SWITCH_ABOUT_US = "kefu";
    public const string SWITCH_QQ_GROUP = "qqgroup";
    public const string SWITCH_WECHAT = "wechat";
    public const string SWITCH_SHARE = "share";
    public const string SWITCH_PURCHASE = "pay_estimate";
    public const string SWITCH_NO_ADS = "removead";
    public const string SWITCH_REWARD_ADS = "incentive_ad";

    //sdk特别常量
    public const string WECHAT_DUBPLICATE = "LorroFen-Game";

    /// <summary>
    /// 广告错误类型
    /// </summary>
    public enum AdSdkErrorCode : int
    {
        init_success = 0,
        init_fail = 1101,
    };

    /// <summary>
    /// Explicit int values, so casting between this enum and int always yields exactly these
    /// numbers.
    /// </summary>
    public enum EAdType : int
    {
        /// <summary>
        /// 非广告类型
        /// </summary>
        NONE = 0,
        /// <summary>
        /// 开图(全屏)
        /// </summary>
        SPLASH = 1,
        /// <summary>
        /// Banner
        /// </summary>
        BANNER = 2,
        /// <summary>
        /// 插屏
        /// </summary>
        INTERSTITIAL = 3,
        /// <summary>
        /// 信息流
        /// </summary>
        NATIVE = 4,
        /// <summary>
        /// 视频
        /// </summary>
        VIDEO = 5, // 激励视频、全屏视频的广告类型
        /// <summary>
        /// 卡片ICON
        /// </summary>
        NATIVE_ICON = 6,
        /// <summary>
        /// 左上角退出
        /// </summary>
        EXIT = 7,
        /// <summary>
        /// 原生Banner
        /// </summary>
        NATIVE_BANNER = 8,
        /// <summary>
        /// 原生开屏
        /// </summary>
        NATIVE_SPLASH = 9,
        /// <summary>
        /// 原生插屏
        /// </summary>
        NATIVE_INTERSTITIAL = 10,
    }

    /// <summary>
    /// Serializable product description; purchase forwards num, price, productId, productName and
    /// productDesc to Java in that order.
    /// </summary>
    [System.Serializable]
    public class FProduct
    {
        public string productId;
        public string productName;
        public string productDesc;
        public int price;
        public int num;
        
        public FProduct(string id,string name,string desc,int p,int number)
        {
            productId = id;
            productName = name;
            productDesc = desc;
            price = p;
            num = number;
        }

        /// <summary>
        /// Leaves every string null and every number zero; purchase rejects only a null product,
        /// not empty fields.
        /// </summary>
        public FProduct()
        {

        }
    }

    /// <summary>
    /// Serializable payment fields matching FProduct, with buyNum in the place of num.
    /// </summary>
    [System.Serializable]
    public class FPay
    {
        public string productId;
        public string productName;

        public string productDesc;
        public int buyNum;
        public int price;
    }

    // 是否初始化
    static bool bIsInited = false;

    /// <summary>
    /// Private setter: inside this class it is set only by purchase and cleared only by
    /// ClearPurchaseProduct.
    /// </summary>
    public static FProduct purchaseProduct { get; private set; }

    public static void ClearPurchaseProduct()
    {
        purchaseProduct = null;
    }

    /// <summary>
    /// While true, purchase returns without doing anything; Init sets it back to false, and being
    /// public it can also be reset from outside.
    /// </summary>
    public static bool isPurchasing = false;

    /// <summary>
    /// 支付错误类型
    /// </summary>
    public enum PaySdkErrorCode : int
    {
        /// <summary>
        /// Unlike AdSdkErrorCode, here init success is 1 and 0 means a CDKey use succeeded.
        /// </summary>
        useCDKeySuccess = 0,
        init_success = 1,
        init_fail = 2,

        //Purchase操作回调
        pay_success = 10,
        pay_fail = 11,
        pay_cancel = 33,
        pay_unknown = 34,

        json_error = -102,
    }

    /// <summary>
    /// Empty until Init runs; wrappers called earlier pass an empty class name to AndroidJavaClass.
    /// </summary>
    static string JAVA_WECHAT_SDK_CLASS = "";

    /// <summary>
    /// 初始化类
    /// </summary>
    public static void Init()
    {
        // Repeat calls return at once, so the class name and callback manager are set up only on
        // the first call.
        if (bIsInited)
            return;
        bIsInited = true;

        Debug.Log(Application.identifier);

        // Composes the fully qualified Java class name from a fixed package and the
        // AresAdInterface class name.
        JAVA_WECHAT_SDK_CLASS = string.Format("{0}.AresAdInterface", "com.valribex.sports");
        ZeusCallbackWrapper.CreateSdkManager();
        // Clears any purchase lock left over, so the first purchase after Init is accepted.
        isPurchasing = false;
    }

    public static void setNativeAdSize(int width, int height)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            jc.CallStatic("setNativeAdSize", width, height);
        }
    }

    public static bool hasNativeAd(string eventType)
    {
        bool result = false;
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            result = jc.CallStatic<bool>("hasNativeAd", eventType);
        }
        return result;
    }

    public static void hideNativeAd()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            jc.CallStatic("hideNativeAd");
        }
    }

    public static void closeNativeAd()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            jc.CallStatic("closeNativeAd");
        }
    }

    public static void showNativeAd(string event_type, int pos_x, int pos_y, int width, int height)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            jc.CallStatic("showNativeAd", event_type, pos_x, pos_y, width, height);
        }
    }

    public static void purchase(FProduct product)
    {
        // A second purchase while one is pending is dropped without any message, and so is a null
        // product.
        if (isPurchasing)
        {
            return;            
        }
            

        if(product == null)
        {
            return;
        }



        Debug.Log("purchase ..."+product.productName);
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            // Stored before the Java pay call, so purchaseProduct is already set while that call
            // runs.
            purchaseProduct = product;
            jc.CallStatic("pay", product.num,product.price,product.productId,product.productName,product.productDesc);
        }

        // Stays true until Init or outside code resets it; ClearPurchaseProduct leaves this flag
        // unchanged.
        isPurchasing = true;
    }

    public static void checkPay()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            jc.CallStatic("checkPay");
        }
    }

    public static void showCustom()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            jc.CallStatic("showCustom");
        }
    }

    /// <summary>
    /// Turns milliseconds since the Unix epoch into a DateTime: 86,400,000 gives the epoch plus one
    /// day, with Kind left Unspecified and no time-zone shift.
    /// </summary>
    private static DateTime dtVal2Bcd(long dtVal)
    {
        DateTime result = new DateTime(1970, 1, 1);

        result = result.AddMilliseconds(dtVal);

        return result;
    }

    /// <summary>
    /// Device clock in local time, unlike currentDateTime, which comes from the Java
    /// getStandardTime call.
    /// </summary>
    public static DateTime NowTime()
    {
        return DateTime.Now;

    }

    /// <summary>
    /// Updated only by getStandardTime; holds the default DateTime until that has run once.
    /// </summary>
    public static DateTime currentDateTime { get; private set; }

    /// <summary>
    /// 从1970年1月1日至今的秒数
    /// </summary>
    /// <param name="dt"></param>
    /// <returns></returns>
    public static ulong GetDateTime(DateTime dt)
    {
        // Stays 0 if the subtraction or the conversion throws, since the catch swallows every
        // exception.
        ulong _returnValue = 0;
        try
        {
            DateTime StartTime = new DateTime(1970, 1, 1);
            TimeSpan toNow = new TimeSpan(dt.Ticks - StartTime.Ticks);
            // Fractions are cut off: a dt 90.9 seconds after the epoch gives 90.
            _returnValue = (ulong)toNow.TotalSeconds;
        }
        catch (System.Exception)
        {
        }
        return _returnValue;
    }
    /// <summary>
    /// 获取系统当前时间
    /// </summary>
    /// <returns></returns>
    public static long getStandardTime()
    {
        long standardTime = 0L;
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            // The Java value is read as epoch milliseconds and cached as a DateTime in
            // currentDateTime.
            standardTime = jc.CallStatic<long>("getStandardTime");
            currentDateTime = dtVal2Bcd(standardTime);
        }
        return standardTime;
    }

    /// <summary>
    /// 显示登录
    /// </summary>
    public static bool showLogin()
    {
        bool result = false;
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            result = jc.CallStatic<bool>("showLogin");
        }
        return result;
    }

    /// <summary>
    /// 兑换物品领取界面
    /// </summary>
    public static bool showGotAward()
    {
        bool result = false;
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            result = jc.CallStatic<bool>("showGotAward");
        }
        return result;
    }


    /// <summary>
    /// 显示市场入口
    /// </summary>
    public static bool showMarket()
    {
        bool result = false;
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            result = jc.CallStatic<bool>(SWITCH_MARKET);
        }
        return result;
    }

    public static bool isGotoMarket = false;
    /// <summary>
    /// 跳转市场、应用宝
    /// </summary>
    public static void gotoMarket()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            // Raised before the Java call; nothing in this class lowers it again, so callers own
            // resetting it.
            isGotoMarket = true;
            jc.CallStatic("gotoMarket");
        }
    }

    public static void useCDKEY()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            jc.CallStatic("useCDKEY");
        }
    }

    public static void skipQQChat()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            jc.CallStatic("skipQQChat");
        }
    }

    public static void joinQQGroup(string group)
    {
        // As in several wrappers below, null or empty input logs an error and makes no Java call.
        if(string.IsNullOrEmpty(group))
        {
            Debug.LogError("Please provide valid qq group name");
            return;
        }

        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            jc.CallStatic("joinQQGroup", group);
        }
    }

    /// <summary>
    /// 跳转应用宝
    /// </summary>
    public static bool showState()
    {
        bool result = false;
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            result = jc.CallStatic<bool>("showState");
        }
        return result;
    }

    /// <summary>
    /// 复制内容到剪贴
    /// </summary>
    public static bool copyContent(string content)
    {
        // Starts true, but the Java result replaces it whenever the call returns.
        bool result = true;
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            result = jc.CallStatic<bool>("copyContent", content);
        }
        return result;
    }

    /// <summary>
    /// 游戏论坛页
    /// </summary>
    public static void GameForum()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            jc.CallStatic("GameForum");
        }
    }

    /// <summary>
    /// 呼叫电话
    /// </summary>
    /// <param name="phoneNum"></param>
    public static void callPhone(string phoneNum)
    {
        if(string.IsNullOrEmpty(phoneNum))
        {
            Debug.LogError("Please provide valid phone number");
            return;
        }

        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            jc.CallStatic("callPhone", phoneNum);
        }
    }

    /// <summary>
    /// 购买数量统计接口
    /// </summary>
    /// <param name="productId">物品ID</param>
    /// <param name="num">数量</param>
    /// <param name="coin">设备币</param>
    public static void purchaseCount(double money, string productId, int num, double coin)
    {
        if (string.IsNullOrEmpty(productId))
        {
            Debug.LogError("Please provide valid product id");
            return;
        }

        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            // Arguments reach Java in the order money, productId, num, coin, unlike the order in
            // the parameter docs.
            jc.CallStatic("purchaseCount", money, productId, num, coin);
        }
    }

    /// <summary>
    /// 开始游戏关卡
    /// </summary>
    /// <param name="level">关卡名称</param>
    public static void startLevel(string level)
    {
        if (string.IsNullOrEmpty(level))
        {
            Debug.LogError("Please provide valid level name");
            return;
        }

        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            jc.CallStatic("startLevel", level);
        }
    }

    /// <summary>
    /// 进入游戏关卡失败
    /// </summary>
    /// <param name="level">关卡名称</param>
    public static void failLevel(string level)
    {
        if (string.IsNullOrEmpty(level))
        {
            Debug.LogError("Please provide valid level name");
            return;
        }

        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            jc.CallStatic("failLevel", level);
        }
    }

    /// <summary>
    /// 完成游戏关卡
    /// </summary>
    /// <param name="level">关卡名称</param>
    public static void finishLevel(string level)
    {
        if (string.IsNullOrEmpty(level))
        {
            Debug.LogError("Please provide valid level name");
            return;
        }

        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            jc.CallStatic("finishLevel", level);
        }
    }

    /// <summary>
    /// 提交
    /// </summary>
    /// <param name="eventId">事件类型</param>
    public static void submit(string eventId)
    {
        if (string.IsNullOrEmpty(eventId))
        {
            Debug.LogError("Please provide valid level name");
            return;
        }

        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            jc.CallStatic("submit", eventId);
        }
    }

    public static void submitThreeParam(string eventId, string section, string event_type)
    {
        // Unlike submit, no argument is checked before the Java call, so null or empty strings
        // pass through.
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            jc.CallStatic("submitThreeParam", eventId,section,event_type);
        }
    }

    public static void submitCustomCalcu(string eventId, string section, string value, int count)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            // Calls the Java method submitFourParam; this wrapper's name differs from the Java
            // one.
            jc.CallStatic("submitFourParam", eventId, section, value, count);
        }
    }

    /// <summary>
    /// 广告开关
    /// </summary>
    /// <returns>True 已开启</returns>
    public static bool includeAD()
    {
        bool result = false;
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            result = jc.CallStatic<bool>("includeAD");
        }
        return result;
    }

    public static bool showADTip()
    {
        bool result = false;
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            result = jc.CallStatic<bool>("showADTip");
        }
        return result;
    }

    /// <summary>
    /// 显示banner广告
    /// </summary>
    public static void showBannerAd(string eventtype = "main",bool isBottom = false)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            // isBottom picks which Java method runs: openBannerADBottom when true, openBannerADTop
            // otherwise, which is the default.
            if(isBottom)
            {
                jc.CallStatic("openBannerADBottom");
            }
            else
            {
                jc.CallStatic("openBannerADTop");
            }

        }        
    }

    /// <summary>
    /// 关闭Banner广告
    /// </summary>
    public static void closeBannerAD()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            jc.CallStatic("closeBannerAD");
        }
    }

    /// <summary>
    /// 打开插屏广告
    /// </summary>
    public static void openInterstitialAD(string eventtype)
    {
        if (string.IsNullOrEmpty(eventtype))
        {
            Debug.LogError("Please provide valid event type");
            return;
        }
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            jc.CallStatic("openInterstitialAD", eventtype);
        }
    }

    /// <summary>
    /// 关闭插屏广告
    /// </summary>
    public static void closeInterstitialAD()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            jc.CallStatic("closeInterstitialAD");
        }
    }    

    /// <summary>
    /// 是否有激励视频广告
    /// </summary>
    /// <returns>
    /// 0  没有激励视频广告，
    /// 1  有视频广告,
    /// 2  有激励视频广告
    /// </returns>        
    public static int hasAwardVideoAD(string eventtype)
    {
        // Null or empty eventtype returns 0, the same code as no video available, without calling
        // Java.
        int result = 0;
        if (string.IsNullOrEmpty(eventtype))
        {
            Debug.LogError("Please provide valid event type");
            return result;
        }
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            result = jc.CallStatic<int>("hasAwardVideoAD", eventtype);
        }
        return result;
    }

    /// <summary>
    /// 打开激励视频广告
    /// </summary>
    public static bool openAwardVideoAD(string eventtype)
    {
        // Null or empty input gives false without calling Java; otherwise Java's own result is
        // returned.
        bool result = false;
        if (string.IsNullOrEmpty(eventtype))
        {
            Debug.LogError("Please provide valid event type");
            return result;
        }
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            result = jc.CallStatic<bool>("openAwardVideoAD", eventtype);
        }

        return result;
    }

    /// <summary>
    /// 关闭激励视频广告
    /// </summary>
    public static void closeAwardVideoAD()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {           
            jc.CallStatic("closeAwardVideoAD");
        }
    }

    /// <summary>
    /// 应用内分享
    /// </summary>
    public static void share(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            Debug.LogError("Please provide valid url");
            return;
        }
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            // SWITCH_SHARE doubles as the Java method name, so changing that constant changes
            // which Java method is called.
            jc.CallStatic(SWITCH_SHARE, url);
        }
    }

    /// <summary>
    /// 游戏退出
    /// </summary>
    public static void exitSdk()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            jc.CallStatic("exit");
        }
    }

    

    /// <summary>
    /// 是否显示支付渠道的对应入口
    /// </summary>
    /// <returns></returns>
    public static bool showPurchaseButton()
    {
        bool result = false;
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            result = jc.CallStatic<bool>("showPurchaseButton");
        }
        return result;
    }

    /// <summary>
    /// 开关状态
    /// </summary>
    /// <param name="switchType">开关类型</param>
    /// <returns></returns>
    public static bool switchState(string switchType)
    {
        // Starts true, but the Java return value replaces it whenever the call completes.
        bool result = true;
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            result = jc.CallStatic<bool>("switchState", switchType);
        }
        return result;
    }

    // 是否有插屏广告
    public static bool hasInterstitialAd(string eventType)
    {
        bool result = false;
        // No check on eventType here; null or empty strings go straight to Java.
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            result = jc.CallStatic<bool>("hasInterstitialAd", eventType);
        }
        return result;
    }

    /// <summary>
    /// 打开插屏视频广告
    /// </summary>
    public static void showIntersitialVideoAD(string eventType)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(JAVA_WECHAT_SDK_CLASS))
        {
            // Calls the Java method openIntersitialVideoAD by name, spelled exactly as here;
            // CallStatic finds methods by exact name.
            jc.CallStatic("openIntersitialVideoAD", eventType);
        }
    }
}
