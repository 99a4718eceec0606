/*
 * Runs an eating race: the player clicks every bun in m_Baozi before a slider fills up. Each frame
 * the slider rises by m_CurrentSpeed times the frame time, and CheckMatch calls Defeat when it
 * reaches 1 or Victory when enough buns are eaten. Holding the joystick or pressing btn raises
 * m_CurrentSpeed, so both make the slider fill faster. Clicking a bun hides it and counts it, and
 * Restart shows all buns again and resets the speed and counters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 29点击包子
/// </summary>
public class Level29 : LevelBase
{
    /// <summary>
    /// 拖拽蓝点的父物体
    /// </summary>
    [SerializeField] RectTransform m_ParentRect;

    [SerializeField]
    private List<FControls> m_Baozi = new List<FControls>();

    /// <summary>
    /// Buns needed to win; the count is matched exactly, so it should not exceed the number of bun
    /// objects.
    /// </summary>
    [SerializeField] int MAX_BAOZI_COUNT = 7  ;

    [SerializeField] Button btn;

    private int m_nEatCount;

    [SerializeField] Slider slider;

    [SerializeField] JoystickController m_JoystickController;

    /// <summary>
    /// 摇杆增加的速度
    /// </summary>
    public float m_joystickIncreaseSpeed = 0.08f;

    /// <summary>
    /// 点击增加的速度
    /// </summary>
    public float m_ClickIncreaseSpeed = 0.04f;

    /// <summary>
    /// 当前速度
    /// </summary>
    private float m_CurrentSpeed;

    /// <summary>
    /// 默认增加的速度
    /// </summary>
    [SerializeField]
    private float m_DefaultSpeed = 0.15f;

    /// <summary>
    /// 0 means the joystick is not being held; otherwise the Time.time at which the current hold
    /// began.
    /// </summary>
    private float m_fTapJoystickStartTime;
    /// <summary>
    /// Hold time since the last speed step, carrying its remainder from step to step.
    /// </summary>
    private float elapse_time;

    protected override void Start()
    {
        EventTriggerListener listener = null;

        for (int i = 0; i < m_Baozi.Count; i++)
        {
            m_Baozi[i].initialPos = m_Baozi[i].rect.anchoredPosition;

            listener = EventTriggerListener.Get(m_Baozi[i].rect.gameObject);
            // Copied to a local so each click lambda captures its own bun.
            var rect = m_Baozi[i].rect;
            if (listener != null)
            {
                listener.onPointerClick.AddListener((eventData) => OnPointerClick(rect, eventData));
                m_Listeners.Add(listener);
            }
        }

        if (btn != null)
        {
            btn.onClick.AddListener(onClickRunBtn);
        }

        base.Start();
    }

    protected override void Restart()
    {
        base.Restart();
        slider.value = 0;

        if (m_Baozi != null)
        {
            for (int i = 0; i < m_Baozi.Count; i++)
            {
                if (m_Baozi[i] != null && m_Baozi[i].rect != null)
                {
                    m_Baozi[i].rect.gameObject.SetActive(true);
                }
            }
        }

        m_CurrentSpeed = m_DefaultSpeed;
        m_fTapJoystickStartTime = 0;
        elapse_time = 0;
        m_nEatCount = 0;
    }

    void CheckMatch()
    {
        // The slider is checked before the bun count, so a full slider loses even on a frame where
        // the last bun was counted.
        slider.value = Mathf.Clamp(slider.value, 0f, 1f);
        if (slider.value >= 1f)
        {
            Defeat();
        }
        else if (m_nEatCount == MAX_BAOZI_COUNT)
        {
            Victory();
        }
    }

    void Update()
    {
        if (is_game_running == false)
            return;
        slider.value += Time.deltaTime * m_CurrentSpeed;
        if (m_JoystickController != null)
        {
            if (m_JoystickController.isTapping == true)
            {
                // The first frame of a hold adds one speed step at once.
                if (m_fTapJoystickStartTime == 0)
                {
                    m_CurrentSpeed += m_joystickIncreaseSpeed;
                    m_fTapJoystickStartTime = Time.time;
                    elapse_time = Time.deltaTime;
                }
                else
                {
                    elapse_time += Time.deltaTime;
                    // Then one more step for every 0.4 seconds held; subtracting instead of
                    // zeroing keeps the leftover, e.g. 0.45 leaves 0.05 toward the next step.
                    if (elapse_time >= 0.4f)
                    {
                        elapse_time -= 0.4f;
                        m_CurrentSpeed += m_joystickIncreaseSpeed;
                    }
                }
            }
            else
            {
                m_fTapJoystickStartTime = 0;
                elapse_time = 0;
            }
        }

        CheckMatch();
    }
    protected override void OnDestroy() 
    {
        base.OnDestroy();
        CancelInvoke();
    }
    protected override void Defeat() 
    {
        base.Defeat();
    }

    private void OnPointerClick(RectTransform rect, PointerEventData eventData)
    {
        if (is_game_running == false)
        {
            return;
        }

        if (rect != null)
        {
            m_nEatCount++;
            // A hidden bun receives no further clicks, so each bun is counted once.
            rect.gameObject.SetActive(false);
        }

        if (m_nEatCount == MAX_BAOZI_COUNT)
        {
            Victory();
        }
    }

    private void onClickRunBtn()
    {
        if (is_game_running == false)
        {
            return;
        }

        // Each button press adds a step and checks the result at once rather than waiting for the
        // next frame.
        m_CurrentSpeed += m_ClickIncreaseSpeed;
        CheckMatch();
    }
}
