/*
 * Creates a persistent object named ZeusSdkManager that carries this component, unless an active
 * one already exists. Each of its methods takes one result string and invokes the ZeusCallback
 * event of the same name. Method names must therefore match the names the sender calls, just as
 * the object's name must match the one it addresses.
 */
using UnityEngine;

/// <summary>
/// 接收安卓 sdk 按名字发来的回调，转发给 ZeusCallback
/// </summary>
public class ZeusCallbackWrapper : MonoBehaviour
{
    public const string SDK_MANAGER_NAME = "ZeusSdkManager";

    public static void CreateSdkManager()
    {
        // GameObject.Find sees only active objects, so a repeat call returns early only while the
        // existing manager is active.
        if (GameObject.Find(SDK_MANAGER_NAME) != null)
            return;
        GameObject obj = new GameObject(SDK_MANAGER_NAME);
        obj.AddComponent<ZeusCallbackWrapper>();
        DontDestroyOnLoad(obj);
    }

    void onZeusInited(string result) { ZeusCallback.Instance.onZeusInited.Invoke(result); }
    void onAresAdReward(string result) { ZeusCallback.Instance.onAresAdReward.Invoke(result); }
    void onAresPaySdkInited(string result) { ZeusCallback.Instance.onAresPaySdkInited.Invoke(result); }
    void onAresPay(string result) { ZeusCallback.Instance.onAresPay.Invoke(result); }
    void onAresCheckPay(string result) { ZeusCallback.Instance.onAresCheckPay.Invoke(result); }
    void onPlayerGotoMarket(string result) { ZeusCallback.Instance.onPlayerGotoMarket.Invoke(result); }
    void onPlayerUsedCDKey(string result) { ZeusCallback.Instance.onPlayerUsedCDKey.Invoke(result); }
    void onAresAdClosed(string result) { ZeusCallback.Instance.onAresAdClosed.Invoke(result); }
    void onAresAdOpened(string result) { ZeusCallback.Instance.onAresAdOpened.Invoke(result); }
}
