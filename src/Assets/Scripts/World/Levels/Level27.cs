/*
 * Runs a timed level with a five-second countdown that the player must beat by dragging one of two
 * elements onto the other almost at once. Restart shows a tip and calls StartMatch one second
 * later; StartMatch hides the tip, shows the countdown and starts the looping countdown sound.
 * Update counts elapsed time while bIsNeedUpdateTime is set and calls Defeat when the shown number
 * reaches 0. Pressing the countdown element pauses the clock and releasing it resumes it. A drop
 * wins only if the two elements overlap while the countdown still shows 5; any other drop calls
 * Defeat.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 关卡27
///倒计时。和关卡34重复
/// </summary>
public class Level27 : LevelBase
{
    /// <summary>
    /// 拖拽蓝点的父物体
    /// </summary>
    [SerializeField] RectTransform m_ParentRect;

    [SerializeField] FControls m_LeftScore = new FControls();

    [SerializeField] FControls m_CountDown = new FControls();

    /// <summary>
    /// Countdown length in seconds.
    /// </summary>
    const int MAX_TIME = 5;
    [SerializeField] Text txt_LeftScore;
    [SerializeField] Text txt_CountDown;
    [SerializeField] Text txt_tip;
    /// <summary>
    /// Gates the clock in Update; StartMatch and pointer-up set it, while pointer-down on the
    /// countdown element and Defeat clear it.
    /// </summary>
    bool bIsNeedUpdateTime = false;
    /// <summary>
    /// Seconds counted since StartMatch, excluding any time the countdown element was held down.
    /// </summary>
    private float m_fElapsedTime;

    protected override void Start()
    {
        EventTriggerListener listener = null;

        if (m_LeftScore != null && m_LeftScore.rect != null)
        {
            m_LeftScore.initialPos = m_LeftScore.rect.anchoredPosition;

            listener = EventTriggerListener.Get(m_LeftScore.rect.gameObject);
            if (listener != null)
            {
                listener.onPointerClick.AddListener((eventData) => OnPointerClick(m_LeftScore.rect, eventData));
                listener.onDrag.AddListener((eventData) => OnDrag(m_LeftScore.rect, eventData));
                listener.onEndDrag.AddListener((eventData) => OnEndDrag(m_LeftScore.rect, eventData));
                m_Listeners.Add(listener);
            }
        }

        if (m_CountDown != null)
        {
            m_CountDown.initialPos = m_CountDown.rect.anchoredPosition;
            listener = EventTriggerListener.Get(m_CountDown.rect.gameObject);
            if (listener != null)
            {
                listener.onDrag.AddListener((eventData) => OnDrag(m_CountDown.rect, eventData));
                listener.onEndDrag.AddListener((eventData) => OnEndDrag(m_CountDown.rect, eventData));
                listener.onPointerDown.AddListener((eventData) => OnPointerDown(m_CountDown.rect, eventData));
                listener.onPointerUp.AddListener((eventData) => OnPointerUp(m_CountDown.rect, eventData));

                m_Listeners.Add(listener);
            }
        }

        base.Start();
    }

    protected override void Restart()
    {
        base.Restart();
        txt_CountDown.text = "";
        m_fElapsedTime = 0f;
        txt_tip.gameObject.SetActive(true);
        txt_CountDown.gameObject.SetActive(false);
        // Invoked by name, so renaming StartMatch breaks the delayed start; OnDestroy cancels the
        // pending call.
        Invoke("StartMatch", 1f);
    }

    void Update()
    {
        if (is_game_running == false)
            return;
        if (bIsNeedUpdateTime == true)
        {
            m_fElapsedTime += Time.deltaTime;
            // Rounded up, so the display shows 5 through the whole first second, e.g. 0.3 seconds
            // elapsed gives ceil(4.7) = 5.
            int num = Mathf.CeilToInt(MAX_TIME - m_fElapsedTime);

            if (num <= 0)
            {
                num = 0;
                Defeat();
                bIsNeedUpdateTime = false;
            }
            txt_CountDown.text = num.ToString();
        }
    }

    void StartMatch()
    {
        m_fElapsedTime = 0f;
        bIsNeedUpdateTime = true;
        txt_tip.gameObject.SetActive(false);
        txt_CountDown.gameObject.SetActive(true);

        txt_CountDown.text = MAX_TIME.ToString();
        m_CountDown.rect.gameObject.SetActive(true);

        SoundManager.PlaySound("daojishi27_28_34", true);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        CancelInvoke();
        SoundManager.StopSound("daojishi27_28_34");
    }

    protected override void Defeat()
    {
        base.Defeat();
        // Cleared here as well as in the base, which makes Update return early for the rest of the
        // round.
        is_game_running = false;

        // Both elements go back to where Start recorded them, undoing the failed drag.
        if (m_LeftScore != null && m_LeftScore.rect != null)
        {
            m_LeftScore.rect.anchoredPosition = m_LeftScore.initialPos;
        }

        if (m_CountDown != null && m_CountDown.rect != null)
        {
            m_CountDown.rect.anchoredPosition = m_CountDown.initialPos;
        }
        txt_CountDown.text = "";
        bIsNeedUpdateTime = false;
        SoundManager.StopSound("daojishi27_28_34");
    }

    protected override void Victory()
    {
        base.Victory();
        SoundManager.StopSound("daojishi27_28_34");
    }

    private void OnPointerClick(RectTransform rect, PointerEventData eventData)
    {

    }

    private void OnDrag(RectTransform rect, PointerEventData eventData)
    {
        Vector2 localpoint = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRect, eventData.position, eventData.enterEventCamera, out localpoint);
        rect.anchoredPosition = localpoint;
    }

    private void OnPointerDown(RectTransform rect, PointerEventData eventData)
    {
        bIsNeedUpdateTime = false;
    }

    private void OnPointerUp(RectTransform rect, PointerEventData eventData)
    {
        bIsNeedUpdateTime = true;
    }

    private void OnEndDrag(RectTransform rect, PointerEventData eventData)
    {
        Vector2 localpoint = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRect, eventData.position, eventData.enterEventCamera, out localpoint);
        rect.anchoredPosition = localpoint;
        // Whichever element was dragged is tested against the other one.
        RectTransform rectTest = rect == m_LeftScore.rect ? m_CountDown.rect : m_LeftScore.rect;
        // ceil(5 - elapsed) is at least 5 only while elapsed is below 1 second: 0.6 gives
        // ceil(4.4) = 5 and passes, 1.2 gives ceil(3.8) = 4 and fails.
        if (Util.RectOverlaps(rect, rectTest) && Mathf.CeilToInt(MAX_TIME - m_fElapsedTime) >= MAX_TIME)
        {
            // Writes fixed values into both texts when the win is shown.
            txt_LeftScore.text = "5";
            txt_CountDown.text = "2";
            m_CountDown.rect.gameObject.SetActive(false);

            Victory();
        }
        else
        {
            Defeat();
        }

    }
}
