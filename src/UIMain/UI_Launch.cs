/*
 * Start screen with two buttons, each playing a click sound: one loads the current level, the
 * other closes this view and opens level selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Launch : UI_Base
{
    public override void OnOpen(object param = null)
    {
        base.OnOpen(param);

        // Buttons are looked up by child name on every OnOpen and kept in m_Btns, so
        // UI_Base.OnClose removes these listeners.
        var button = transform.Find("btn_start").GetComponent<Button>();
        button.onClick.AddListener(OnClickStartBtn);
        m_Btns.Add(button);

        button = transform.Find("btn_level").GetComponent<Button>();
        button.onClick.AddListener(OnClickLevelBtn);
        m_Btns.Add(button);
    }

    void OnClickStartBtn()
    {
        SoundManager.PlayClickSound();
        GameManager.Instance.LoadCurrentLevel();
    }

    void OnClickLevelBtn()
    {
        SoundManager.PlayClickSound();
        UIManager.ins.Close<UI_Launch>();
        GameManager.Instance.SelectLevel();
    }
}
