/*
 * Two draggable pieces, shou and kongfu, share one set of pointer handlers through lambdas that
 * pass in the dragged RectTransform, and the right button wins outright. Pressing and releasing a
 * piece without dragging it calls Defeat, while dragging only moves it. Both pieces share isMove
 * and offset, which works because each press resets them before the drag that uses them. Restart
 * returns both pieces to the positions saved in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Level50 : LevelBase
{
    RectTransform rect_root, rect_shou, rect_kongfu;
    Vector2 pos_shou, pos_kongfu;
    Button btn_right;
    bool isMove;
    Vector2 offset;

    protected override void Start()
    {
        rect_root = transform.GetComponent<RectTransform>();
        rect_shou = transform.Find("shou").GetComponent<RectTransform>();
        rect_kongfu = transform.Find("kongfu").GetComponent<RectTransform>();

        var listener = EventTriggerListener.Get(rect_shou.gameObject);
        listener.onPointerDown.AddListener((data) => { OnPointerDown(data, rect_shou); });
        listener.onDrag.AddListener((data) => { OnDrag(data, rect_shou); });
        listener.onPointerUp.AddListener((data) => { OnPointerUp(data, rect_shou); });
        m_Listeners.Add(listener);

        listener = EventTriggerListener.Get(rect_kongfu.gameObject);
        listener.onPointerDown.AddListener((data) => { OnPointerDown(data, rect_kongfu); });
        listener.onDrag.AddListener((data) => { OnDrag(data, rect_kongfu); });
        listener.onPointerUp.AddListener((data) => { OnPointerUp(data, rect_kongfu); });
        m_Listeners.Add(listener);

        btn_right = transform.Find("right").GetComponent<Button>();
        btn_right.onClick.AddListener(OnClickRight);

        pos_shou = rect_shou.anchoredPosition;
        pos_kongfu = rect_kongfu.anchoredPosition;
        base.Start();
    }

    void OnPointerDown(PointerEventData data, RectTransform r)
    {
        // Reset on every press so that a drag on an earlier touch does not hide a plain tap now.
        isMove = false;
        Vector2 uiPos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect_root, data.position, data.enterEventCamera, out uiPos);
        // The grab offset keeps the piece from jumping its pivot under the pointer while it is
        // dragged.
        offset = r.anchoredPosition - uiPos;
    }
    void OnDrag(PointerEventData data, RectTransform r)
    {
        isMove = true;
        Vector2 uiPos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect_root, data.position, data.enterEventCamera, out uiPos);
        r.anchoredPosition = uiPos + offset;
    }
    /// <summary>
    /// Only a press with no drag in between loses; a completed drag leaves the piece where it was
    /// dropped.
    /// </summary>
    void OnPointerUp(PointerEventData data, RectTransform r)
    {
        if (!isMove) {
            Defeat();
        }
    }
    void OnClickRight()
    {
        Victory();
    }
    
    protected override void Restart()
    {
        base.Restart();
        rect_shou.anchoredPosition = pos_shou;
        rect_kongfu.anchoredPosition = pos_kongfu;
    }
}
