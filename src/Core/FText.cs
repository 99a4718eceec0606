/*
 * Text component whose LocalizeKey setter stores the key and at once replaces the shown text with
 * Localization's entry for that key.
 */
using UnityEngine.UI;

public class FText : Text
{
    private string m_LocalizeKey;

    /// <summary>
    /// 设置多语言的键，显示对应的文字
    /// </summary>
    public string LocalizeKey
    {
        get
        {
            return m_LocalizeKey;
        }
        set
        {
            m_LocalizeKey = value;
            text = Localization.Instance.Get(value);
        }
    }
}
