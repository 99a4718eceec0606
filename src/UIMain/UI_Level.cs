/*
 * Level selection view that counts the defined levels and hands that count, with a click callback,
 * to the SwitchLevel pager at 20 levels per page.
 */
using UnityEngine;

public class UI_Level : UI_Base
{
    // 每页显示的关卡数
    private const int EACH_PAGE_LEVEL_COUNT = 20;

    public SwitchLevel switchLevel;

    public override void OnOpen(object param = null)
    {
        base.OnOpen(param);

        int count = 0;
        // Counts consecutive ids from "1" until Levels gives null. With levels 1 to 3 it stops at
        // "4" and gives 3; a gap ends the count.
        while (Levels.Instance.Get((count + 1).ToString()) != null)
        {
            count++;
        }
        switchLevel.SetOnClickLevel(OnClickLevel);
        switchLevel.Init(count, EACH_PAGE_LEVEL_COUNT);
    }

    void OnClickLevel(int levelId)
    {
        // A click on a locked level does nothing, not even the sound.
        if (SaveLoadManager.getLevelState(levelId) == ELevelState.locked)
            return;

        SoundManager.PlayClickSound();
        GameManager.Instance.LoadLevel(levelId);
    }

    public override void OnClose()
    {
        switchLevel.Clear();
        base.OnClose();
    }
}
