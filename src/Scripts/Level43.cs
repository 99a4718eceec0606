/*
 * Runs a three-piece sliding puzzle in which the USA, Russia and China pieces can only be dragged
 * vertically and must be moved in a fixed order. Start hooks each piece's pointer events to shared
 * handlers, passing the piece along, and records the starting positions that serve as target
 * slots. Releases drive a small state machine: Russia dropped near USA's original slot swaps the
 * two, then China dropped near Russia's original slot moves USA into China's slot and wins. Any
 * other release is a defeat, and Restart puts every piece back and returns to the first state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

//拼拼乐
public class Level43 : LevelBase
{
    private RectTransform rect;
    private RectTransform rectUSA;
    private RectTransform rectRussia;
    private RectTransform rectChina;
    private Vector2 posUSA;
    private Vector2 posRussia;
    private Vector2 posChina;
    private Vector2 offset;

    /// <summary>
    /// Puzzle progress: 0 waits for Russia, 1 waits for China, and 2 is solved; from state 2 any
    /// further release goes to Defeat.
    /// </summary>
    private int currState;

    /// <summary>
    /// Captures the starting anchored positions once; OnPointerUp compares against and snaps to
    /// these saved slots, not to where the pieces currently are.
    /// </summary>
    void SaveData()
    {
        posUSA = rectUSA.anchoredPosition;
        posRussia = rectRussia.anchoredPosition;
        posChina = rectChina.anchoredPosition;
    }

    protected override void Start()
    {
        rect = GetComponent<RectTransform>();
        rectUSA = transform.Find("USA").GetComponent<RectTransform>();
        EventTriggerListener triggerListener = EventTriggerListener.Get(rectUSA.gameObject);
        if (triggerListener != null)
        {
            triggerListener.onPointerDown.AddListener((data) => OnPointerDown(data, rectUSA));
            triggerListener.onDrag.AddListener((data) => OnDrag(data, rectUSA));
            triggerListener.onPointerUp.AddListener((data) => OnPointerUp(data, rectUSA));
            m_Listeners.Add(triggerListener);
        }
        rectRussia = transform.Find("Russia").GetComponent<RectTransform>();
        triggerListener = EventTriggerListener.Get(rectRussia.gameObject);
        if (triggerListener != null)
        {
            triggerListener.onPointerDown.AddListener((data) => OnPointerDown(data, rectRussia));
            triggerListener.onDrag.AddListener((data) => OnDrag(data, rectRussia));
            triggerListener.onPointerUp.AddListener((data) => OnPointerUp(data, rectRussia));
            m_Listeners.Add(triggerListener);
        }
        rectChina = transform.Find("China").GetComponent<RectTransform>();
        triggerListener = EventTriggerListener.Get(rectChina.gameObject);
        if (triggerListener != null)
        {
            triggerListener.onPointerDown.AddListener((data) => OnPointerDown(data, rectChina));
            triggerListener.onDrag.AddListener((data) => OnDrag(data, rectChina));
            triggerListener.onPointerUp.AddListener((data) => OnPointerUp(data, rectChina));
            m_Listeners.Add(triggerListener);
        }
        SaveData();
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    void OnPointerDown(PointerEventData data, RectTransform r)
    {
        Vector2 worldPos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, data.position, data.enterEventCamera, out worldPos);
        // The gap between the piece and the touch point, both in the root's local space, keeps the
        // piece from jumping to the finger when the drag begins.
        offset = r.anchoredPosition - worldPos;
    }

    void OnDrag(PointerEventData data, RectTransform r)
    {
        Vector2 worldPos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, data.position, data.enterEventCamera, out worldPos);
        worldPos += offset;
        // Resetting x to the piece's own value limits dragging to the vertical axis.
        worldPos.x = r.anchoredPosition.x;
        r.anchoredPosition = worldPos;
    }

    void OnPointerUp(PointerEventData data, RectTransform r)
    {
        if (currState == 0)
        {
            // Only the y distance matters: Russia released 60 units above posUSA passes because 60
            // < 100, while at 120 it falls through to Defeat.
            if (r == rectRussia && Mathf.Abs((r.anchoredPosition - posUSA).y) < 100f)
            {
                r.anchoredPosition = posUSA;
                rectUSA.anchoredPosition = posRussia;
                currState = 1;
                return;
            }
        }
        else if (currState == 1)
        {
            if (r == rectChina && Mathf.Abs((r.anchoredPosition - posRussia).y) < 100f)
            {
                r.anchoredPosition = posRussia;
                rectUSA.anchoredPosition = posChina;
                currState = 2;
                Victory();
                return;
            }
        }
        Defeat();
    }

    protected override void Restart()
    {
        base.Restart();
        rectUSA.anchoredPosition = posUSA;
        rectRussia.anchoredPosition = posRussia;
        rectChina.anchoredPosition = posChina;
        currState = 0;
    }
}
