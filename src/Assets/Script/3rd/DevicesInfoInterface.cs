using UnityEngine;

public class DevicesInfoInterface : MonoBehaviour
{
    private static DevicesInfoInterface _ins;

    public static DevicesInfoInterface ins
    {
        get
        {
            return _ins;
        }
    }

    private AndroidJavaObject Activity;
    private AndroidJavaObject ContentResolver;
    private AndroidJavaClass SystemSetting;

    void Awake()
    {
        Init();
        _ins = this;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        Activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        ContentResolver = Activity.Call<AndroidJavaObject>("getContentResolver");
        SystemSetting = new AndroidJavaClass("android.provider.Settings$System");
    }

    /// <summary>
    /// 当前屏幕亮度模式是否自动模式
    /// </summary>
    /// <returns></returns>
    public bool IsAutoBrightness()
    {
        int modeInt = SystemSetting.CallStatic<int>
            ("getInt", ContentResolver, "screen_brightness_mode");
        return modeInt == 1;
    }

    /// <summary>
    /// 获取当前屏幕亮度
    /// </summary>
    /// <returns></returns>
    public int GetScreenBrightness()
    {
        int brightnessInt = SystemSetting.CallStatic<int>
        ("getInt", ContentResolver, "screen_brightness");
        return brightnessInt;
    }

    /// <summary>
    /// 设置系统亮度
    /// 0-255
    /// </summary>
    /// <param name="Value">亮度值</param>
    public void SetSystemBrightness(int Value)
    {
#if UNITY_ANDROID
        AndroidJavaClass sysclass = new AndroidJavaClass("android.os.Build$VERSION");
        int SDKInt = sysclass.GetStatic<int>("SDK_INT");

        if (SDKInt >= 23 && !SystemSetting.CallStatic<bool>("canWrite", Activity))
        {
            if (SDKInt >= 23)
            {
                AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
                intent = intent.Call<AndroidJavaObject>("setAction", "android.settings.action.MANAGE_WRITE_SETTINGS");
                intent = intent.Call<AndroidJavaObject>("setData", new AndroidJavaClass("android.net.Uri").CallStatic<AndroidJavaObject>("parse", "package:" + Activity.Call<string>("getPackageName")));
                intent = intent.Call<AndroidJavaObject>("addFlags", 0x10000000);
                Activity.Call("startActivity", intent);
            }
        }
        else
        {
            SystemSetting.CallStatic<bool>
                ("putInt", ContentResolver, "screen_brightness", Value);
        }
#endif
    }

    /// <summary>
    /// 获取麦克风状态
    /// </summary>
    public EMicrophoneStatus GetMicrophoneStatus()
    {
        EMicrophoneStatus status = EMicrophoneStatus.not_asked;
        if (Activity.Call<bool>("CheckPermission"))
        {
            status = EMicrophoneStatus.authorized;
        }
        else
        {
            status = EMicrophoneStatus.not_asked;
        }
        return status;
    }

    /// <summary>
    /// 打开麦克风权限请求
    /// </summary>
    public void RequestOpenMicrophone()
    {
        Activity.Call("RequestPermission", name, "OnRequestPermissionsResult");
    }

    /// <summary>
    /// 安卓调用U3D反射方法
    /// </summary>
    /// <param name="state"></param>
    private void OnRequestPermissionsResult(string state)
    {
        if (state == "0")
        {//申请权限成功
        }
        if (state == "1")
        {//申请权限弹框被禁止了，无法再次显示
        }
        if (state == "2")
        {//正在申请权限
        }
    }
}
