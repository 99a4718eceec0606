/*
 * Runs a tool-and-ball level: the player drags the tool while keeping the grab offset, and a drop
 * overlapping m_ToolDestination snaps the tool there. Each press of btn made while the tool sits
 * on the destination, or after it once did, queues one bounce, up to MAX_GET_TIMES; a press before
 * that is a defeat. Update plays the queued bounces on the tool and, once MAX_GET_TIMES bounces
 * have run, moves the basketball down until it passes y -250, which wins. Restart resets
 * positions, counters and the title.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Level36 : LevelBase {
    [SerializeField]
    private int MATCH_LAST_TIME = 10;
    [SerializeField]
    private FText m_Title;
    [SerializeField]
    private FControls m_Basketball;
    [SerializeField]
    private FControls m_Tool;
    [SerializeField]
    private RectTransform m_ParentRect;
    private FControls m_CurrentHeart;
    [SerializeField]
    private RectTransform m_ToolDestination;
    [SerializeField]
    private Text txt_tip;
    private int MAX_GET_TIMES = 5;
    private float m_fMatchEndTime = 0.0f;
    [SerializeField]
    private Button btn;
    private int m_nGetCount = 0;

    /// <summary>
    /// Pointer-to-tool offset captured on pointer down and added during the drag.
    /// </summary>
    private Vector2 offset;
    /// <summary>
    /// Latches on the first press made with the tool on the destination; after that, presses count
    /// even if the tool has been moved away.
    /// </summary>
    private bool isWaitVictory = false;
    /// <summary>
    /// Bounce state for MoveGazi: isDown is the current direction, moveDis the distance covered in
    /// it, and moveCount the finished up-and-down cycles.
    /// </summary>
    private bool isDown = false;
    private float moveDis = 0;
    private float moveCount = 0;
    protected override void Start() {
        EventTriggerListener triggerListener = null;
        if (m_Basketball != null) {
            m_Basketball.initialPos = m_Basketball.rect.anchoredPosition;
        }
        if (m_Tool != null) {
            m_Tool.initialPos = m_Tool.rect.anchoredPosition;
            triggerListener = EventTriggerListener.Get(m_Tool.rect.gameObject);
            if (triggerListener != null) {
                triggerListener.onPointerDown.AddListener(delegate (PointerEventData eventData) {
                    OnPointerDown(m_Tool.rect, eventData);
                });
                triggerListener.onDrag.AddListener(delegate (PointerEventData eventData) {
                    OnDrag(m_Tool.rect, eventData);
                });
                triggerListener.onEndDrag.AddListener(delegate (PointerEventData eventData) {
                    OnEndDrag(m_Tool.rect, eventData);
                });
                m_Listeners.Add(triggerListener);
            }
        }
        m_fMatchEndTime = Time.time + MATCH_LAST_TIME;
        if (btn != null) {
            btn.onClick.AddListener(OnClickGet);
        }
        base.Start();
    }

    protected override void Restart() {
        base.Restart();
        m_Title.LocalizeKey = "level36.title";
        m_Basketball.rect.anchoredPosition = m_Basketball.initialPos;
        m_Tool.rect.anchoredPosition = m_Tool.initialPos;
        m_nGetCount = 0;
        isWaitVictory = false;
        isDown = false;
        moveDis = 0;
        moveCount = 0;
    }

    protected override void OnDestroy() {
        base.OnDestroy();
    }

    /// <summary>
    /// OnPointerDown
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="eventData"></param>
    private void OnPointerDown(RectTransform rect, PointerEventData eventData) {
        Vector2 pos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRect, eventData.position, eventData.enterEventCamera, out pos);
        // Example: a tool at (100, 50) pressed at (90, 40) gives offset (10, 10), so the tool
        // follows the pointer without its anchor jumping to it.
        offset = rect.anchoredPosition - pos;
    }

    /// <summary>
    /// OnDrag
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="eventData"></param>
    private void OnDrag(RectTransform rect, PointerEventData eventData) {
        Vector2 pos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRect, eventData.position, eventData.enterEventCamera, out pos);
        rect.anchoredPosition = pos + offset;
    }

    /// <summary>
    /// OnEndDrag
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="eventData"></param>
    private void OnEndDrag(RectTransform rect, PointerEventData eventData) {
        Vector2 pos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRect, eventData.position, eventData.enterEventCamera, out pos);
        rect.anchoredPosition = pos + offset;
        if(Util.RectOverlaps(m_ToolDestination, m_Tool.rect, false) == true) {
            m_Tool.rect.anchoredPosition = m_ToolDestination.anchoredPosition;
        }
    }

    private void CheckMatch() {
        if (Util.RectOverlaps(m_ToolDestination, m_Tool.rect, true) == true) {
            if(m_nGetCount >= MAX_GET_TIMES) {
                Victory();
            } else {
                Defeat();
            }
        } else {
            Defeat();
        }
    }

    protected override void Defeat() {
        base.Defeat();
    }

    void OnClickGet() {
        if(isWaitVictory == false && Util.RectOverlaps(m_ToolDestination, m_Tool.rect, true) == true) {
            isWaitVictory = true;
        }
        if (isWaitVictory == true) {
            // Presses beyond MAX_GET_TIMES are ignored rather than treated as a loss.
            if (m_nGetCount >= MAX_GET_TIMES) {
                return;
            }
            ++m_nGetCount;
            // The title switches from the second counted press on.
            if (m_nGetCount >= 2) {
                m_Title.LocalizeKey = "level36.title_1";
            }
        } else {
            Defeat();
        }
    }

    void Update() {
        if (is_game_running == false) {
            return;
        }
        MoveGazi();
    }

    /// <summary>
    /// Moves the tool 400 units per second and flips direction after each 100 units. A cycle is
    /// counted when it flips from down back to up, so each queued press plays an up-and-down bounce
    /// of about 0.5 s. The tool stops once moveCount catches up with m_nGetCount.
    /// </summary>
    private void MoveGazi() {
        // This check sits before the early return, so the ball drop keeps running every frame
        // after the tool stops.
        if(moveCount >= MAX_GET_TIMES) {
            MoveLanqiu();
        }
        if(moveCount >= m_nGetCount) {
            return;
        }
        float deltaY = Time.deltaTime * 400;
        Vector2 position = m_Tool.rect.anchoredPosition;
        moveDis += deltaY;
        if(moveDis > 100) {
            if (isDown == true) {
                ++moveCount;
            }
            isDown = !isDown;
            moveDis = 0;
        }
        if (isDown == false) {
            position.y += deltaY;
        } else {
            position.y -= deltaY;
        }
        m_Tool.rect.anchoredPosition = position;
    }

    private void MoveLanqiu() {
        float deltaY = Time.deltaTime * 400;
        Vector2 position = m_Basketball.rect.anchoredPosition;
        position.y -= deltaY;
        m_Basketball.rect.anchoredPosition = position;
        // At 400 units per second, a ball starting at y 150 crosses -250 after 1 s.
        if(position.y < -250) {
            Victory();
        }
    }
}
