/*
 * Shows a two-step level hint panel and pauses game time while it is open. OnOpen hides both hint
 * texts, wires the two reveal buttons and the close button, then calls ShowTips. ShowTips fills
 * the texts from an FGeneralTipParam and, for each step, shows the hint or its button depending on
 * what is saved for the current level. Clicking a reveal button logs analytics and starts a reward
 * video. NtfShowTip reveals and saves the first unseen step, so step 2 follows step 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_GeneralTip : UI_Base
{
    GameObject objSure;

    UnityEngine.UI.Text txt_content1;
    UnityEngine.UI.Text txt_content2;

    GameObject objBtn;
    GameObject objBtnTip1;

    /// <summary>
    /// Level key set in ShowTips from GameManager; the save lookups, analytics and NtfShowTip all
    /// use it, so ShowTips must run first.
    /// </summary>
    string lvl_id;
    public override void OnOpen(object param = null)
    {
        base.OnOpen(param);
        
        // Freezes scaled time while the panel is up; OnClose restores it to 1.
        Time.timeScale = 0;

        txt_content1 = transform.Find("root/tip1/txt_content").GetComponent<UnityEngine.UI.Text>();
        txt_content2 = transform.Find("root/tip2/txt_content").GetComponent<UnityEngine.UI.Text>();
        // Both hints start hidden so that only ShowTips decides what becomes visible.
        txt_content2.gameObject.SetActive(false);
        txt_content1.gameObject.SetActive(false);

        Button watchBtn = transform.Find("root/tip2/btn").GetComponent<Button>();
        if (watchBtn != null)
        {
            objBtn = watchBtn.gameObject;
            // The lambda passes the step, so one handler serves both buttons: tip2 passes 2 and
            // tip1 passes 1.
            watchBtn.onClick.AddListener(() => OnClickWatchVideoBtn(2));
            m_Btns.Add(watchBtn);
        }

        watchBtn = transform.Find("root/tip1/btn").GetComponent<Button>();
        if (watchBtn != null)
        {
            objBtnTip1 = watchBtn.gameObject;
            m_Btns.Add(watchBtn);
            watchBtn.onClick.AddListener(() => OnClickWatchVideoBtn(1));
        }

        Button closeBtn = transform.Find("root/btn_close").GetComponent<Button>();
        if (closeBtn != null)
        {
            closeBtn.onClick.AddListener(OnClickCloseBtn);
            m_Btns.Add(closeBtn);
        }
        ShowTips(param);
    }

    void SubmitCustomCalculate(int step = 1)
    {
        // Example: lvl_id "12" with step 2 gives "level_12" and "reward_video_2".
        string level = string.Format("level_{0}", lvl_id);
        string subtask = string.Format("reward_video_{0}", step);
        Submit.SubmitCustomCalcu(Submit.EVENT_SEE_TIP_DETAIL, level, subtask, 1);
    }

    public void ShowTips(object param = null)
    {
        // A null param or one of another type logs an error and leaves both hints hidden.
        FGeneralTipParam p = param as FGeneralTipParam;
        if (p == null)
        {
            Debug.LogError("Missed parameter. so will return");
            return;
        }
        txt_content1.text = p.title;
        txt_content2.text = p.content;
        lvl_id = GameManager.Instance.realLevelId;
        if (SaveLoadManager.hasSeeTipStep(lvl_id, 1))
        {
            txt_content1.gameObject.SetActive(true);
            objBtnTip1.SetActive(false);
        }
        else
        {
            txt_content1.gameObject.SetActive(false);
            objBtnTip1.SetActive(true);
            Submit.SubmitSeeTip();
            SubmitCustomCalculate(1);
            Debug.Log($"not show {p.levelId}  1");

            AdManager.instance.showRewardVideo();
        }
        if (SaveLoadManager.hasSeeTipStep(lvl_id, 2))
        {
            txt_content2.gameObject.SetActive(true);
            objBtn.SetActive(false);
        }
        else
        {
            txt_content2.gameObject.SetActive(false);
            objBtn.SetActive(true);
            Debug.Log($"not show {p.levelId}  2");
        }

        
        // Tells the fight view to refresh its skip button once the tip panel has been filled.
        UI_Fight fight = UIManager.ins.GetView<UI_Fight>();
        if (fight != null)
            fight.FreshSkipBtn();
    }

    private void OnClickWatchVideoBtn(int step)
    {
        SoundManager.PlayClickSound();

        if (step == 1)
        {
            Submit.SubmitSeeTip();
            SubmitCustomCalculate(1);
            AdManager.instance.showRewardVideo();

            return;
        }

        // Step 2 is refused while step 1 is unsaved; a UI_More panel shows the localized message
        // instead.
        if (!SaveLoadManager.hasSeeTipStep(lvl_id, 1))
        {
            UIManager.ins.Open<UI_More>(Localization.Instance.Get("unlock_first_tip"));
            return;
        }

        Submit.SubmitSeeTip();
        SubmitCustomCalculate(2);
        AdManager.instance.showRewardVideo();
    }

    public override void OnClose()
    {
        base.OnClose();
        Time.timeScale = 1;
    }

    void OnClickCloseBtn()
    {
        UIManager.ins.Close<UI_GeneralTip>();
    }
    public void NtfShowTip()
    {
        // Each call unlocks at most one step. A first call saves step 1, and a later call saves
        // step 2. Only the step 1 path refreshes the fight skip button.
        if (!SaveLoadManager.hasSeeTipStep(lvl_id, 1))
        {
            txt_content1.gameObject.SetActive(true);
            objBtnTip1.SetActive(false);
            SaveLoadManager.setTipStep(lvl_id, 1, 1);
            UI_Fight fight = UIManager.ins.GetView<UI_Fight>();
            if (fight != null)
                fight.FreshSkipBtn();

            return;
        }
        if (!SaveLoadManager.hasSeeTipStep(lvl_id, 2))
        {
            txt_content2.gameObject.SetActive(true);
            objBtn.SetActive(false);
            SaveLoadManager.setTipStep(lvl_id, 2, 1);
        }
    }

    public void ShowIntertitialClickTip()
    {
    }
}
