/*
 * Runs a hold-to-win level in which a rotating element keeps turning toward 70 degrees until the
 * player presses the helper element m_FuZhu. Pressing the helper records the press time and stops
 * the rotation, and Update grants Victory once it has been held for TouchLastTime seconds.
 * Releasing earlier, letting the angle reach 70, or clicking the rotating element itself calls
 * Defeat. Restart puts the rotation back to its starting angle and clears the touch flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 关卡26
/// 挥舞屏幕
/// </summary>
public class Level26 : LevelBase
{
    /// <summary>
    /// 拖拽蓝点的父物体
    /// </summary>
    [SerializeField] RectTransform m_ParentRect;
    /// <summary>
    /// The rotating element; its starting Euler angles are stored in m_BeginRot so Restart can undo
    /// the spin.
    /// </summary>
    [SerializeField] FControls m_Player = new FControls();
    /// <summary>
    /// The element that must be pressed and held.
    /// </summary>
    [SerializeField] FControls m_FuZhu = new FControls();

    /// <summary>
    /// Seconds the helper must be held to win.
    /// </summary>
    [SerializeField] int TouchLastTime = 3;
    Vector3 m_BeginRot = Vector3.zero;

    [SerializeField] int GAME_TIME = 3;
    private float m_fTouchBeginTime;
    /// <summary>
    /// True from the helper's pointer-down onward; it freezes the rotation and switches Update to
    /// the hold timer.
    /// </summary>
    private bool m_bIsTouchWords;

    /// <summary>
    /// Rotation speed in degrees per second; at the default 22 a spin from 0 reaches 70 in about
    /// 3.2 seconds.
    /// </summary>
    [SerializeField] float m_RotSpeed = 22;

    protected override void Start()
    {
        EventTriggerListener listener = null;
        if (m_Player != null && m_Player.rect != null)
        {
            m_Player.initialPos = m_Player.rect.anchoredPosition;
            m_BeginRot = m_Player.rect.rotation.eulerAngles;

            listener = EventTriggerListener.Get(m_Player.rect.gameObject);
            if (listener != null)
            {
                listener.onPointerClick.AddListener((eventData) => OnPointerClick(m_Player.rect, eventData));
                m_Listeners.Add(listener);
            }
        }

        if (m_FuZhu != null)
        {
            m_FuZhu.initialPos = m_FuZhu.rect.anchoredPosition;

            listener = EventTriggerListener.Get(m_FuZhu.rect.gameObject);
            if (listener != null)
            {
                listener.onPointerDown.AddListener((eventData) => OnPointerDown(m_FuZhu.rect, eventData));
                listener.onPointerUp.AddListener((eventData) => OnPointerUp(m_FuZhu.rect, eventData));
                m_Listeners.Add(listener);
            }
        }

        base.Start();
    }

    protected override void Restart()
    {
        base.Restart();
        if (m_Player != null && m_Player.rect != null)
        {
            m_Player.rect.rotation = Quaternion.Euler(m_BeginRot);
        }
        m_bIsTouchWords = false;
    }

    void Update()
    {
        if (is_game_running == true)
        {
            if (m_bIsTouchWords == false)
            {
                Vector3 angle = Vector3.zero;
                // eulerAngles reports z in 0 to 360, so a starting z just below zero reads as
                // nearly 360 and is clamped straight to 70.
                angle.z = Mathf.Clamp(m_Player.rect.rotation.eulerAngles.z + m_RotSpeed * Time.deltaTime, 0, 70);
                m_Player.rect.rotation = Quaternion.Euler(angle);

                if (angle.z >= 70)
                {
                    Defeat();
                    return;
                }
            }
            else
            {
                // Lets a hold that is still going end in a win without waiting for release.
                if (Time.time - m_fTouchBeginTime >= TouchLastTime)
                {
                    Victory();
                    return;
                }
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        CancelInvoke();
    }

    protected override void Defeat()
    {
        base.Defeat();
        m_fTouchBeginTime = 0f;
    }

    private void OnPointerDown(RectTransform rect, PointerEventData eventData)
    {
        m_fTouchBeginTime = Time.time;
        m_bIsTouchWords = true;

        Debug.Log(m_fTouchBeginTime);
    }

    private void OnPointerUp(RectTransform rect, PointerEventData eventData)
    {
        // The running check keeps a release after Update has already declared the result from
        // triggering a second outcome.
        if (is_game_running == true)
        {
            if (Time.time - m_fTouchBeginTime >= TouchLastTime)
            {
                Victory();
            }
            else
            {
                Defeat();
            }
        }

    }

    private void OnPointerClick(RectTransform rect, PointerEventData eventData)
    {
        Defeat();
    }
}
