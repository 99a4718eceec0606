/*
 * Runs a five-second race in which tapping btn speeds up the player element along x toward
 * m_Desitination. Restart resets position and speed, sets the deadline m_MatchEndTime and starts
 * the looping countdown sound. Each Update reads the device orientation to choose the direction,
 * moves the player, shows the seconds left, and calls Victory on overlap with the destination or
 * Defeat when time runs out. Dragging the player moves it by hand, but ending a drag always calls
 * Defeat, and the overlap check is skipped during a drag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 关卡28
///失重追钟。和关卡34重复
/// </summary>
public class Level28 : LevelBase
{
    /// <summary>
    /// 拖拽蓝点的父物体
    /// </summary>
    [SerializeField] RectTransform m_ParentRect;

    [SerializeField] FControls m_Player = new FControls();

    [SerializeField] RectTransform m_Desitination;

    [SerializeField] Button btn;

    /// <summary>
    /// Current speed in canvas units per second; it only grows by taps and returns to 0 on Restart
    /// or Defeat.
    /// </summary>
    private float speed;

    const int MAX_TIME = 5;
    /// <summary>
    /// Absolute deadline; a value of 0 or less also marks the race as inactive for Update and the
    /// run button.
    /// </summary>
    private float m_MatchEndTime;
    [SerializeField] FText txt_tip;


    /// <summary>
    /// Speed added per button tap; at the default 5, three taps give 15 units per second.
    /// </summary>
    [SerializeField] float acc_per_tap = 5;

    /// <summary>
    /// +1 moves right and -1 moves left, as set by CalculateMoveDir.
    /// </summary>
    int move_dir = 1;

    private int m_nStartMatchInvoke;

    private float m_TotalDistance;
    private float m_MovedDistance;
    private bool bIsDraging;

    [SerializeField]
    [Tooltip("pre condition of this level")]
    DeviceOrientation m_DefaultDeviceOrientation = DeviceOrientation.PortraitUpsideDown;

    protected override void Start()
    {
        EventTriggerListener listener = null;

        if (m_Player != null && m_Player.rect != null)
        {
            m_Player.initialPos = m_Player.rect.anchoredPosition;

            listener = EventTriggerListener.Get(m_Player.rect.gameObject);
            if (listener != null)
            {
                listener.onDrag.AddListener((eventData) => OnDrag(m_Player.rect, eventData));
                listener.onEndDrag.AddListener((eventData) => OnEndDrag(m_Player.rect, eventData));

                m_Listeners.Add(listener);
            }
        }

        if (btn != null)
        {
            btn.onClick.AddListener(onClickRunBtn);
        }

        // Measured from the positions at Start, so it assumes the destination lies to the right of
        // the player's start.
        m_TotalDistance = m_Desitination.anchoredPosition.x - m_Player.rect.anchoredPosition.x;

        base.Start();
    }

    /// <summary>
    /// Portrait moves right with no flip, upside-down portrait moves left and mirrors the sprite by
    /// a 180-degree Y rotation; any other orientation leaves the previous direction and rotation in
    /// place.
    /// </summary>
    private void CalculateMoveDir()
    {
        if (Input.deviceOrientation == DeviceOrientation.Portrait)
        {
            move_dir = 1;
            m_Player.rect.rotation = Quaternion.Euler(0, 0, 0);
        }
        else if (Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
        {
            move_dir = -1;
            m_Player.rect.rotation = Quaternion.Euler(0, 180, 0);
        }
    }

    protected override void Restart()
    {
        base.Restart();
        m_MatchEndTime = 0;
        m_MovedDistance = 0f;
        speed = 0;
        bIsDraging = false;

        if (m_Player != null)
        {
            m_Player.rect.anchoredPosition = m_Player.initialPos;
            m_Player.rect.rotation = Quaternion.Euler(0, 0, 0);
        }
        m_MatchEndTime = Time.time + MAX_TIME;

        SoundManager.PlaySound("daojishi27_28_34", true);
    }

    /// <summary>
    /// A drag that happens to cross the destination never counts as arriving.
    /// </summary>
    private bool CheckMatch()
    {
        if (bIsDraging)
            return false;
        return Util.RectOverlaps(m_Desitination, m_Player.rect);
    }

    void Update()
    {
        if (m_MatchEndTime > 0f)
        {
            if (is_game_running == true)
            {
                CalculateMoveDir();
                var dx = Time.deltaTime * speed * move_dir;
                var pos = m_Player.rect.anchoredPosition;
                pos.x += dx;
                m_Player.rect.anchoredPosition = pos;
                // Accumulates travelled distance clamped between 0 and the start-to-destination
                // gap.
                m_MovedDistance = Mathf.Clamp(m_MovedDistance + dx, 0f, m_TotalDistance);
                // Moving left, once the player has gone one full width past its start, it jumps to
                // a fixed x so the run comes round from the other side.
                if (move_dir == -1 && m_Player.rect.anchoredPosition.x <= m_Player.initialPos.x - m_Player.rect.rect.size.x)
                {
                    pos = m_Player.rect.anchoredPosition;
                    pos.x = 386;
                    m_Player.rect.anchoredPosition = pos;
                }

                // Seconds left, rounded up, e.g. 3.2 seconds remaining shows "4S".
                int i = Mathf.CeilToInt(m_MatchEndTime - Time.time);
                if (i <= 0)
                {
                    txt_tip.text = string.Format("{0}S", i);
                    m_MatchEndTime = 0;
                    i = 0;
                }

                txt_tip.text = string.Format("{0}S", i);

                // Checked before the timeout branch, so arriving on the final frame still wins.
                if (CheckMatch() == true)
                {
                    Victory();
                }
                else if (i <= 0)
                {
                    Defeat();
                }
            }
        }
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
        m_MatchEndTime = 0;
        m_MovedDistance = 0f;
        speed = 0;
        SoundManager.StopSound("daojishi27_28_34");
    }

    protected override void Victory()
    {
        base.Victory();
        SoundManager.StopSound("daojishi27_28_34");
    }

    private void OnDrag(RectTransform rect, PointerEventData eventData)
    {
        bIsDraging = true;
        Vector2 localpoint = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRect, eventData.position, eventData.enterEventCamera, out localpoint);
        // Only x follows the pointer; y stays on the track.
        localpoint.y = rect.anchoredPosition.y;
        rect.anchoredPosition = localpoint;
    }

    private void OnEndDrag(RectTransform rect, PointerEventData eventData)
    {
        Vector2 localpoint = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRect, eventData.position, eventData.enterEventCamera, out localpoint);
        localpoint.y = rect.anchoredPosition.y;
        rect.anchoredPosition = localpoint;

        // Any manual drag ends the round in defeat once released.
        Defeat();
        bIsDraging = false;
    }

    private void onClickRunBtn()
    {
        // Ignores taps before Restart sets the deadline and after a timeout or Defeat has cleared
        // it.
        if (m_MatchEndTime <= 0f)
            return;

        speed += acc_per_tap;
    }
}
