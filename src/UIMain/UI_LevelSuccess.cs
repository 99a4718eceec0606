/*
 * Success popup whose next button plays the click sound and closes the popup before GameManager
 * loads the next level.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_LevelSuccess : UI_Base
{
    public override void OnOpen(object param = null)
    {
        base.OnOpen(param);

        // The button sits under a child named root.
        var button = transform.Find("root/btn_next").GetComponent<Button>();
        button.onClick.AddListener(OnClickNextBtn);
        m_Btns.Add(button);
    }

    void OnClickNextBtn()
    {
        SoundManager.PlayClickSound();
        UIManager.ins.Close<UI_LevelSuccess>();
        GameManager.Instance.LoadNextLevel();
    }
}
