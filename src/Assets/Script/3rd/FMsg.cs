/// <summary>
/// sdk 回调消息
/// </summary>
public class FMsg
{
    /// <summary>
    /// The success code differs by callback: 0 for ad init and CD key, 1 for pay init.
    /// </summary>
    public int errcode;
    public string errmsg;
}
