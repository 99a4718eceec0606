/*
 * In-game HUD. OnOpen looks up the level title and the tip, sound, skip and home buttons, then
 * subscribes to StartLevel and Defeat; OnClose removes both subscriptions. Each StartLevel
 * refreshes the title, picks one of two tip buttons according to the level's isUseProp, and
 * updates the skip button. A draggable magnifier is set up in Start and stays hidden until
 * InitialFDJ supplies a drag callback and shows it. Clicking the magnifier opens the tip only if
 * no drag began since the previous click.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_Fight : UI_Base
{
    [SerializeField]
    RectTransform m_FangDaJing;
    /// <summary>
    /// Set when a magnifier drag begins and cleared by the next click, so a click following a drag
    /// is swallowed once.
    /// </summary>
    bool b_FDJMoved = false;

    FText txt_LevelName;
    GameObject flag_sound;
    GameObject btn_tip;
    GameObject btn_tip1;

    GameObject btn_skip;

    private Vector2 m_InitialPos = Vector2.zero;
    /// <summary>
    /// Null until InitialFDJ is called, so drags before then do nothing beyond setting b_FDJMoved.
    /// </summary>
    private System.Action<PointerEventData, RectTransform, EDragState> callback;

    protected override void Start()
    {
        base.Start();

        if (m_FangDaJing != null)
        {
            m_InitialPos = m_FangDaJing.anchoredPosition;

            EventTriggerListener listener = EventTriggerListener.Get(m_FangDaJing);
            listener.onDrag.AddListener(OnDragFDJ);
            listener.onBeginDrag.AddListener(OnBeginDragFDJ);
            listener.onEndDrag.AddListener(OnEndDragFDJ);
            listener.onPointerClick.AddListener(OnClickFDJ);
            // Listeners are attached once here, while the magnifier stays inactive until
            // InitialFDJ.
            m_FangDaJing.gameObject.SetActive(false);
        }

        b_FDJMoved = false;
    }

    public override void OnOpen(object param = null)
    {
        // The open parameter is dropped; the base class always receives null.
        base.OnOpen(null);

        txt_LevelName = transform.Find("top/root/Level/Text").GetComponent<FText>();
        txt_LevelName.text = string.Format(Localization.Instance.Get("level_name"),  GameManager.Instance.CurrentLevel);

        var button = transform.Find("top/btn_tip").GetComponent<Button>();
        if (button != null)
        {
            btn_tip = button.gameObject;
            button.onClick.AddListener(OnClickTipBtn);
            m_Btns.Add(button);
        }

        button = transform.Find("top/btn_tip1").GetComponent<Button>();
        if (button != null)
        {
            btn_tip1 = button.gameObject;
            button.onClick.AddListener(OnClickTipBtn);
            m_Btns.Add(button);
        }

        button = transform.Find("top/btn_sound").GetComponent<Button>();
        if (button != null)
        {
            flag_sound = button.gameObject.transform.Find("disable").gameObject;
            if (flag_sound != null)
                flag_sound.SetActive(!SaveLoadManager.soundEnabled());
            button.onClick.AddListener(OnClickSound);
            m_Btns.Add(button);
        }

        button = transform.Find("top/root/btn_skip").GetComponent<Button>();
        if (button != null)
        {
            btn_skip = button.gameObject;
            button.onClick.AddListener(OnClickSkipBtn);
            m_Btns.Add(button);
        }

        button = transform.Find("top/Home").GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(OnClickHomeBtn);
            m_Btns.Add(button);
        }

        // Paired with the removals in OnClose, so one handler per event stays registered while the
        // panel is open.
        GameEvent.Add(eEventName.StartLevel, OnStartLevel);
        GameEvent.Add(eEventName.Defeat, OnPlayerDefeat);
    }

    void OnStartLevel(params object[] param)
    {
        txt_LevelName.text = string.Format(Localization.Instance.Get("level_name"), GameManager.Instance.CurrentLevel);
        FLevel f = Levels.Instance.Get(GameManager.Instance.CurrentLevel.ToString());
        // A level missing from Levels counts as not using props, so btn_tip is shown and btn_tip1
        // is hidden.
        bool useprop = f != null ? f.isUseProp : false;
        btn_tip.SetActive(!useprop);
        btn_tip1.SetActive(useprop);
        FreshSkipBtn();
    }

    public void FreshSkipBtn()
    {
        string key = GameManager.Instance.realLevelId;
        bool show = false;
        // The skip button appears only after tip step 1 has been seen for the current real level
        // id; otherwise it is hidden.
        if (SaveLoadManager.hasSeeTipStep(key, 1))
        {
            show = true;
        }
        if (btn_skip != null)
        {
            btn_skip.SetActive(show);
        }
    }

    void OnPlayerDefeat(params object[] param)
    {
    }

    public override void OnClose()
    {
        base.OnClose();

        GameEvent.Remove(eEventName.StartLevel, OnStartLevel);
        GameEvent.Remove(eEventName.Defeat, OnPlayerDefeat);
    }

    public void OnClickHomeBtn(){
        SoundManager.PlayClickSound();
        // The panel is not closed here; only an interstitial is shown before returning to level
        // selection.
        AdManager.instance.ShowBackMainMenuInterstitial();
        GameManager.Instance.SelectLevel();
    }
    void OnClickTipBtn()
    {
        SoundManager.PlayClickSound();
        GameEvent.Dispatch(eEventName.ShowGameTip);
    }

    void OnClickSound()
    {
        // state is the new setting, the opposite of the saved one. It is stored as 1 or 0 before
        // the click sound plays, and background music is started or stopped to match.
        bool state = !SaveLoadManager.soundEnabled();
        if (flag_sound != null)
        {
            flag_sound.SetActive(!state);
        }
        SaveLoadManager.setSoundState(state ? 1 : 0);
        SoundManager.PlayClickSound();

        if (state)
            SoundManager.PlayBg();
        else
            SoundManager.StopBg();
    }

    void OnClickRemoveAdsBtn()
    {
        SoundManager.PlayClickSound();
    }

    /// <summary>
    /// Replaces any earlier callback, shows the magnifier and returns its RectTransform so the
    /// caller can move it.
    /// </summary>
    public RectTransform InitialFDJ(System.Action<PointerEventData, RectTransform, EDragState> cb)
    {
        callback = cb;
        m_FangDaJing.gameObject.SetActive(true);
        return m_FangDaJing;
    }

    public void FreeFDJ()
    {
        // FreeFDJ resets position and hides; RestoreFDJ only resets the position.
        m_FangDaJing.anchoredPosition = m_InitialPos;
        m_FangDaJing.gameObject.SetActive(false);
    }

    public void RestoreFDJ()
    {
        m_FangDaJing.anchoredPosition = m_InitialPos;
    }

    void OnClickFDJ(PointerEventData data)
    {
        if (!b_FDJMoved)
        {
            OnClickTipBtn();
        }
        b_FDJMoved = false;
    }

    void OnDragFDJ(PointerEventData data)
    {
        if (callback != null)
            callback(data, m_FangDaJing, EDragState.Draging);
    }

    void OnBeginDragFDJ(PointerEventData data)
    {
        b_FDJMoved = true;
        if (callback != null)
            callback(data, m_FangDaJing, EDragState.Begin);
    }

    void OnEndDragFDJ(PointerEventData data)
    {
        if (callback != null)
            callback(data, m_FangDaJing, EDragState.Ended);
    }

	void OnClickSkipBtn()
    {
        // Skipping is handed off entirely to AdManager's skip-level video.
        AdManager.instance.skipLevelVideo();
    }
}
