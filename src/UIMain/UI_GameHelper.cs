/*
 * Help popup. OnOpen wires "btn_sure" to the more-help handler, routes both "btn_cancel" and
 * "btn_close" to the cancel handler, adds all three to m_Btns, and empties the content text. Both
 * handlers only play the click sound; neither closes the panel.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_GameHelper : UI_Base
{
    private FText m_Content;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    public override void OnOpen(object param=null)
    {
        base.OnOpen(param);

        var root = transform.Find("root");
        // If "root" is missing, no buttons are wired and the content text is left untouched.
        if (root == null)
            return;

        var button = root.Find("btns/btn_sure").GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(OnClickMoreHelpBtn);
            m_Btns.Add(button);
        }

        button = root.Find("btns/btn_cancel").GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(OnClickCancelBtn);
            m_Btns.Add(button);
        }

        // The close button shares the cancel handler, so both behave the same.
        button = root.Find("btn_close").GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(OnClickCancelBtn);
            m_Btns.Add(button);
        }

        m_Content = root.Find("txt_content").GetComponent<FText>();
        // The content text is cleared on every open.
        m_Content.text = "";
    }

    public override void OnClose()
    {
        base.OnClose();
    }

    void OnClickCancelBtn()
    {
        SoundManager.PlayClickSound();
    }

    void OnClickMoreHelpBtn()
    {
        SoundManager.PlayClickSound();
    }
}
