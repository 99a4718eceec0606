/*
 * Keeps one shared instance, made on first use of Instance and then reused, whose public
 * UnityEvent<string> fields each carry one kind of SDK callback result as a string. Listeners
 * subscribe to a field, and ZeusCallbackWrapper invokes the field whose name matches its own
 * method.
 */
using UnityEngine.Events;

/// <summary>
/// sdk 回调事件
/// </summary>
public class ZeusCallback
{
    private static ZeusCallback _ins = null;
    public static ZeusCallback Instance
    {
        get
        {
            if (_ins == null)
            {
                _ins = new ZeusCallback();
            }
            return _ins;
        }
    }

    /// <summary>
    /// Each field is created along with the instance, so none is null, and invoking one with no
    /// listeners does nothing.
    /// </summary>
    public UnityEvent<string> onZeusInited = new UnityEvent<string>();
    public UnityEvent<string> onAresAdReward = new UnityEvent<string>();
    public UnityEvent<string> onAresPaySdkInited = new UnityEvent<string>();
    public UnityEvent<string> onAresPay = new UnityEvent<string>();
    public UnityEvent<string> onAresCheckPay = new UnityEvent<string>();
    public UnityEvent<string> onPlayerGotoMarket = new UnityEvent<string>();
    public UnityEvent<string> onPlayerUsedCDKey = new UnityEvent<string>();
    public UnityEvent<string> onAresAdClosed = new UnityEvent<string>();
    public UnityEvent<string> onAresAdOpened = new UnityEvent<string>();
}
