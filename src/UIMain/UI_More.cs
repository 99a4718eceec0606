/*
 * Popup that shows the string passed to Open as its content and closes itself from its close
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_More : UI_Base
{
    public override void OnOpen(object param = null)
    {
        base.OnOpen(param);

        // A param that is not a string gives null here through the as cast.
        transform.Find("root/txt_content").GetComponent<Text>().text = param as string;

        var button = transform.Find("root/btn_close").GetComponent<Button>();
        button.onClick.AddListener(OnClickCloseBtn);
        m_Btns.Add(button);
    }

    void OnClickCloseBtn()
    {
        SoundManager.PlayClickSound();
        UIManager.ins.Close<UI_More>();
    }
}
