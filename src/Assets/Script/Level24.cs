/*
 * Runs a level in which the player jumps after a height scale and a record marker have been
 * dragged into place. Start wires the drag handlers for the "txt_meter9" label, the record marker
 * and the player, and records the starting positions that Restart puts back. Dragging "txt_meter9"
 * slides every scale label vertically together, and a drop near the initial spot of "txt_meter5"
 * snaps the scale there. The record marker snaps to its target when it is dropped near it. The
 * jump button plays a one-second rise of a jump image, after which CheckGame wins only if both
 * snaps happened and otherwise loses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Level24 : LevelBase
{
    [SerializeField]
    List<FControls> m_Controls = new List<FControls>();
    [SerializeField]
    RectTransform m_PlayerRect;
    bool m_bIsScreenRot;
    [SerializeField]
    RectTransform m_ParentRect;

    [SerializeField]
    RectTransform m_ParentMeter;

    Vector2 m_PlayerInitialPos = Vector2.zero;
    [SerializeField]
    FControls m_RecordControls = new FControls();

    [SerializeField]
    Button m_JumpButton;

    [SerializeField]
    RectTransform m_RecordTargetPosition;
    /// <summary>
    /// Where "txt_meter9" starts, and the starting position of "txt_meter5", which is where
    /// "txt_meter9" must be dropped.
    /// </summary>
    Vector2 m_Meter9InitialPos = Vector2.zero;
    Vector2 m_Meter9TargetPos = Vector2.zero;
    bool bIsRecordReached;
    bool bIsMeterReached;

    /// <summary>
    /// Units per second that the jump image rises; over jumping_time of 1 second it climbs about
    /// 200 units.
    /// </summary>
    private readonly float jumping_speed = 200f;
    private readonly float jumping_time = 1;
    private const float JUMP_HEIGHT = 90;
    private bool is_in_playing_state;
    private Vector2 player_jumping_start_pos = Vector2.zero;
    private float jumping_sprite_start_pos;
    private float current_movie_remain_time = 0f;

    [SerializeField] 
    private Image playerJump;

    private RectTransform playerJumpRect;

    protected override void Start()
    {
        playerJumpRect = playerJump.GetComponent<RectTransform>();
        player_jumping_start_pos = playerJumpRect.anchoredPosition;
        playerJump.enabled = false;

        EventTriggerListener listener = null;
        for (int i = 0; i < m_Controls.Count; i++)
        {
            // rect is declared inside the loop, so each lambda below captures its own control and
            // not the last one in the list.
            var rect = m_Controls[i].rect;
            m_Controls[i].initialPos = m_Controls[i].rect.anchoredPosition;
            if (rect.gameObject.name.Equals("txt_meter9"))
            {
                m_Meter9InitialPos = m_Controls[i].initialPos;
                listener = EventTriggerListener.Get(rect.gameObject);
                if (listener != null)
                {
                    // Only "txt_meter9" receives handlers among the scale labels; the others move
                    // only because its OnDrag moves the whole list.
                    listener.onPointerClick.AddListener((eventData) => { OnPointerClick(rect, eventData); });
                    listener.onDrag.AddListener((eventData) => { OnDrag(rect, eventData); });
                    listener.onEndDrag.AddListener((eventData) => { OnEndDrag(rect, eventData); });
                    m_Listeners.Add(listener);
                }
            }
            else if (rect.gameObject.name.Equals("txt_meter5"))
            {
                m_Meter9TargetPos = m_Controls[i].initialPos;
            }
        }

        if (m_RecordControls != null && m_RecordControls.rect != null)
        {
            var record_rect = m_RecordControls.rect;
            m_RecordControls.initialPos = m_RecordControls.rect.anchoredPosition;

            listener = EventTriggerListener.Get(record_rect.gameObject);
            if (listener != null)
            {
                listener.onPointerClick.AddListener((eventData) => { OnPointerClick(record_rect, eventData); });
                listener.onDrag.AddListener((eventData) => { OnDrag(record_rect, eventData); });
                listener.onEndDrag.AddListener((eventData) => { OnEndDrag(record_rect, eventData); });
                m_Listeners.Add(listener);
            }
        }

        if (m_PlayerRect != null)
        {
            m_PlayerInitialPos = m_PlayerRect.anchoredPosition;
            listener = EventTriggerListener.Get(m_PlayerRect.gameObject);
            if (listener != null)
            {
                listener.onDrag.AddListener((eventData) => { OnDrag(m_PlayerRect, eventData); });
                listener.onEndDrag.AddListener((eventData) => { OnEndDrag(m_PlayerRect, eventData); });
                m_Listeners.Add(listener);
            }
        }

        if (m_JumpButton != null)
        {
            m_JumpButton.onClick.AddListener(OnClickJumpBtn);
        }

        if (m_RecordTargetPosition == null)
        {
            // OnEndDrag dereferences this target when the record is dropped, so a missing
            // reference is reported at start.
            Debug.LogError("Missed target position of record ");
        }
        base.Start();
    }

    protected override void Restart()
    {
        base.Restart();

        //restart movie
        playerJump.enabled = false;
        playerJumpRect.anchoredPosition = player_jumping_start_pos;
        m_PlayerRect.gameObject.SetActive(true);
        this.is_in_playing_state = false;

        // Puts every scale label back and leaves the snap flags false, so the jump cannot win
        // until both pieces are placed again.
        for (int i = 0; i < m_Controls.Count; i++)
        {
            m_Controls[i].rect.anchoredPosition = m_Controls[i].initialPos;
        }
        
        if (m_PlayerRect != null)
        {
            m_PlayerRect.anchoredPosition = m_PlayerInitialPos;
        }

        if (m_RecordControls != null && m_RecordControls.rect != null)
        {
            m_RecordControls.rect.anchoredPosition = m_RecordControls.initialPos;
        }

        bIsMeterReached = false;
        bIsRecordReached = false;
    }

    void CheckGame()
    {
        if (bIsRecordReached && bIsMeterReached)
        {
            is_in_playing_state = false;
            Victory();
        }
        else
        {
            Defeat();
        }
    }

    void Update()
    {
        if (!is_game_running)
        {
            return;
        }

        if (is_in_playing_state)
        {
            // Counts down from jumping_time; when it falls below zero the jump image is hidden and
            // the result is decided exactly once, because is_in_playing_state is cleared first.
            current_movie_remain_time -= Time.deltaTime;
            if (current_movie_remain_time < 0)
            {
                is_in_playing_state = false;
                playerJump.enabled = false;
                CheckGame();
            }
            else
            {
                playerJumpRect.anchoredPosition = new Vector2(playerJumpRect.anchoredPosition.x, playerJumpRect.anchoredPosition.y + Time.deltaTime * jumping_speed);
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_JumpButton != null)
        {
            m_JumpButton.onClick.RemoveAllListeners();
        }
    }

    protected override void Defeat()
    {
        base.Defeat();
    }

    void OnPointerClick(RectTransform rect, PointerEventData eventData)
    {
    }

    void OnDrag(RectTransform rect, PointerEventData eventData)
    {
        Vector2 pos = Vector2.zero;
        // The scale labels are converted in m_ParentMeter space, and the record and player in
        // m_ParentRect space.
        if (rect.gameObject.name.Equals("txt_meter9"))
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentMeter, eventData.position, eventData.enterEventCamera, out pos);
        }
        else
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRect, eventData.position, eventData.enterEventCamera, out pos);
        }
        if (rect.gameObject.name.Equals("txt_meter9"))
        {
            // Every label moves by the pointer's offset from the initial position of "txt_meter9"
            // but keeps its own initial x, so the scale slides only vertically. For example,
            // initial (0, -200) and pointer (30, -120) give offset (30, 80), which moves a label
            // at (0, 40) to (0, 120).
            Vector2 offset = pos - m_Meter9InitialPos;
            Vector2 target = Vector2.zero;
            for (int i = 0; i < m_Controls.Count; i++)
            {
                target = offset + m_Controls[i].initialPos;
                target.x = m_Controls[i].initialPos.x;
                m_Controls[i].rect.anchoredPosition = target;
            }
        }
        else
        {
            rect.anchoredPosition = pos;
        }
    }

    void OnEndDrag(RectTransform rect, PointerEventData eventData)
    {
        Vector2 pos = Vector2.zero;
        if (rect.gameObject.name.Equals("txt_meter9"))
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentMeter, eventData.position, eventData.enterEventCamera, out pos);
        }
        else
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRect, eventData.position, eventData.enterEventCamera, out pos);
        }

        Vector2 diff = Vector2.zero;
        if (rect == m_RecordControls.rect)
        {
            diff =  pos - m_RecordTargetPosition.anchoredPosition;
            // Only the vertical distance is tested, and it must be within half the record's
            // height; a hit snaps the record exactly onto the target and returns before Defeat.
            if (Mathf.Abs(diff.y) <= rect.rect.height / 2)
            {
                rect.anchoredPosition = m_RecordTargetPosition.anchoredPosition;
                bIsRecordReached = true;
                return;
            }
            else
            {
                bIsRecordReached = false;
            }
        }
        else if (rect.gameObject.name.Equals("txt_meter9"))
        {
            if (Mathf.Abs(pos.y - m_Meter9TargetPos.y) <= rect.rect.height / 2)
            {
                // Shifts all labels by the gap between the initial y of "txt_meter5" and that of
                // "txt_meter9". For example, -200 and 0 give a 200-unit shift, which leaves
                // "txt_meter9" exactly where "txt_meter5" started.
                diff = new Vector2(0, m_Meter9TargetPos.y - m_Meter9InitialPos.y);
                for (int i = 0; i < m_Controls.Count; i++)
                {
                    m_Controls[i].rect.anchoredPosition = diff + m_Controls[i].initialPos;
                }
                bIsMeterReached = true;
                return;
            }
            else
            {
                bIsMeterReached = false;
            }
        }
        // Reached by a missed record or meter drop, and by every drop of the player rect, because
        // the player has no success case.
        Defeat();
    }

    void OnClickJumpBtn()
    {
        StartPlayJumpingMovie();
    }

    void StartPlayJumpingMovie()
    {
        // Pressing the button again while a jump is playing restarts the timer and puts the jump
        // image back at its start position. The standing player is hidden while the jump image
        // plays and is shown again only by Restart.
        this.is_in_playing_state = true;
        this.current_movie_remain_time = jumping_time;
        playerJump.enabled = true;
        this.playerJumpRect.anchoredPosition = this.player_jumping_start_pos;
        m_PlayerRect.gameObject.SetActive(false);
    }
}
