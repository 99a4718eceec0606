/*
 * Runs a gift-placing puzzle with three draggable player pieces and three table boxes. Each piece
 * is wrapped in an FConInfo that remembers its start position and whether it may still move, and
 * all three pieces share the same pointer handlers. Dropping a piece where Util.RectOverlaps
 * reports it over a box snaps it onto that box and locks it. A click without a drag decides the
 * level: Victory if the clicked piece sits over box 1, Defeat otherwise. Restart returns every
 * piece to its start and unlocks it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;

//文化礼物
public class Level45 : LevelBase
{
    private RectTransform rect;
    private FConInfo rectPlayer1;
    private FConInfo rectPlayer2;
    private FConInfo rectPlayer3;
    private List<RectTransform> rectPlayers;
    private RectTransform rectTableBox1;
    private RectTransform rectTableBox2;
    private RectTransform rectTableBox3;

    private Vector2 offset;
    /// <summary>
    /// Set by any drag, even on a locked piece, and cleared on pointer down, so a press that moved
    /// is never treated as a choosing click.
    /// </summary>
    private bool isMove;

    /// <summary>
    /// Per-piece state: the piece's RectTransform, its anchored position at construction for Reset,
    /// and a lock that is set once the piece is dropped onto a box.
    /// </summary>
    class FConInfo
    {
        public RectTransform rect;
        public Vector2 org;
        public bool isCanMove = true;

        public FConInfo(Transform t)
        {
            rect = t.GetComponent<RectTransform>();
            org = rect.anchoredPosition;
            isCanMove = true;
        }

        public void Reset()
        {
            rect.anchoredPosition = org;
            isCanMove = true;
        }
    }

    protected override void Start()
    {
        rectPlayers = new List<RectTransform>();
        rect = GetComponent<RectTransform>();
        for (int i = 0; i < 3; i++)
        {
            rectPlayers.Add(transform.Find(string.Format("player{0}", i + 1)).GetComponent<RectTransform>());
        }
        rectTableBox1 = transform.Find("1").GetComponent<RectTransform>();
        rectTableBox2 = transform.Find("2").GetComponent<RectTransform>();
        rectTableBox3 = transform.Find("3").GetComponent<RectTransform>();
        rectPlayer1 = new FConInfo(transform.Find("player1"));
        EventTriggerListener triggerListener = EventTriggerListener.Get(rectPlayer1.rect.gameObject);
        if (triggerListener != null)
        {
            triggerListener.onPointerDown.AddListener((data) => OnPointerDown(data, rectPlayer1));
            triggerListener.onDrag.AddListener((data) => OnDrag(data, rectPlayer1));
            triggerListener.onPointerUp.AddListener((data) => OnPointerUp(data, rectPlayer1));
            triggerListener.onPointerClick.AddListener((data) => OnPointerClick(data, rectPlayer1));
            m_Listeners.Add(triggerListener);
        }
        rectPlayer2 = new FConInfo(transform.Find("player2"));
        triggerListener = EventTriggerListener.Get(rectPlayer2.rect.gameObject);
        if (triggerListener != null)
        {
            triggerListener.onPointerDown.AddListener((data) => OnPointerDown(data, rectPlayer2));
            triggerListener.onDrag.AddListener((data) => OnDrag(data, rectPlayer2));
            triggerListener.onPointerUp.AddListener((data) => OnPointerUp(data, rectPlayer2));
            triggerListener.onPointerClick.AddListener((data) => OnPointerClick(data, rectPlayer2));
            m_Listeners.Add(triggerListener);
        }
        rectPlayer3 = new FConInfo(transform.Find("player3"));
        triggerListener = EventTriggerListener.Get(rectPlayer3.rect.gameObject);
        if (triggerListener != null)
        {
            triggerListener.onPointerDown.AddListener((data) => OnPointerDown(data, rectPlayer3));
            triggerListener.onDrag.AddListener((data) => OnDrag(data, rectPlayer3));
            triggerListener.onPointerUp.AddListener((data) => OnPointerUp(data, rectPlayer3));
            triggerListener.onPointerClick.AddListener((data) => OnPointerClick(data, rectPlayer3));
            m_Listeners.Add(triggerListener);
        }
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    void OnPointerDown(PointerEventData data, FConInfo r)
    {
        isMove = false;
        Vector2 worldPos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, data.position, data.enterEventCamera, out worldPos);
        // Offset between the piece and the touch point in root local space, so the piece keeps its
        // grip point while it is dragged.
        offset = r.rect.anchoredPosition - worldPos;
    }

    void OnDrag(PointerEventData data, FConInfo r)
    {
        // Marked before the lock test so that dragging a locked piece still cancels the click that
        // follows.
        isMove = true;
        if (!r.isCanMove)
        {
            return;
        }
        Vector2 worldPos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, data.position, data.enterEventCamera, out worldPos);
        r.rect.anchoredPosition = worldPos + offset;
    }

    void OnPointerUp(PointerEventData data, FConInfo r)
    {
        // The three checks run in sequence on the current position. After the piece snaps to one
        // box, a later box is tested against the snapped spot and can take the piece if it also
        // overlaps there.
        if (Util.RectOverlaps(rectTableBox1, r.rect.anchoredPosition))
        {
            r.isCanMove = false;
            r.rect.anchoredPosition = rectTableBox1.anchoredPosition;
        }
        if (Util.RectOverlaps(rectTableBox2, r.rect.anchoredPosition))
        {
            r.isCanMove = false;
            r.rect.anchoredPosition = rectTableBox2.anchoredPosition;
        }
        if (Util.RectOverlaps(rectTableBox3, r.rect.anchoredPosition))
        {
            r.isCanMove = false;
            r.rect.anchoredPosition = rectTableBox3.anchoredPosition;
        }
    }

    void OnPointerClick(PointerEventData data, FConInfo r)
    {
        // With Unity's input module sending click after pointer-up, the piece is tested at the
        // spot OnPointerUp may have snapped it to.
        if (isMove)
        {
            return;
        }
        if (Util.RectOverlaps(rectTableBox1, r.rect.anchoredPosition))
        {
            Victory();
            return;
        }
        Defeat();
    }

    protected override void Restart()
    {
        base.Restart();
        rectPlayer1.Reset();
        rectPlayer2.Reset();
        rectPlayer3.Reset();
        isMove = false;
    }
}
