/*
 * A flag-and-hole level: the hole stays invisible until the pointer has entered its check zone
 * more than BaseDragCount times, and only then can dropping the flag on it win. OnPointerEnterHole
 * counts down and, once the count goes below zero, shows the hole and sets isFirstDone.
 * OnEndDragFlag calls Defeat for any drop before that point. Afterwards it compares the hole's
 * rectangle with flag_root's rectangle to choose Victory or Defeat. Restart hides the hole again
 * and restores the flag and the count.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Level6 : LevelBase
{
    RectTransform parent, flag, hole, checkzone, flag_root;
    Image holeImage;
    /// <summary>
    /// With the default of 2, the count goes 1, 0, -1, so the third entry into the check zone
    /// reveals the hole.
    /// </summary>
    public int BaseDragCount = 2;
    int currentDragCount;

    /*是否放置进第一个位置*/
    bool isFirstDone = false;
    Vector2 last_drag_point;
    Vector2 flag_base_pos;
    Vector2 offset;

    protected override void Start()
    {
        currentDragCount = BaseDragCount;
        parent = transform.GetComponent<RectTransform>();
        flag = transform.Find("flag").GetComponent<RectTransform>();
        hole = transform.Find("hole").GetComponent<RectTransform>();
        checkzone = transform.Find("hole/checkzone").GetComponent<RectTransform>();
        holeImage = transform.Find("hole/hole").GetComponent<Image>();
        flag_root = transform.Find("flag/flag_root").GetComponent<RectTransform>();

        flag_base_pos = flag.anchoredPosition;

        EventTriggerListener.Get(checkzone.gameObject).onPointerEnter.AddListener((data) => { OnPointerEnterHole(data, hole); });
        EventTriggerListener.Get(flag.gameObject).onEndDrag.AddListener((data) => { OnEndDragFlag(data, flag); });
        EventTriggerListener.Get(flag.gameObject).onDrag.AddListener((data) => { OnDragFlag(data, flag); });

        EventTriggerListener.Get(flag.gameObject).onPointerDown.AddListener((data) => { OnPointerDown(data, flag); });
        base.Start();
    }


    void Update()
    {
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    void OnEndDragFlag(PointerEventData data, RectTransform rect)
    {
        if (isFirstDone) {
            Rect rect1 = new Rect(hole.offsetMin, hole.sizeDelta);
            // The flag's lower-left offset plus flag_root's own offset gives where flag_root sits
            // in the parent, so the overlap test uses flag_root's size rather than the whole flag.
            Rect rect2 = new Rect(new Vector2(flag.offsetMin.x + flag_root.offsetMin.x, flag.offsetMin.y + flag_root.offsetMin.y), flag_root.sizeDelta);

            if (rect1.Overlaps(rect2)) {
                // Places the flag half its size off the hole's anchor, nudged 20 left and 10 down,
                // so it appears planted in the hole.
                rect.anchoredPosition = hole.anchoredPosition + rect.sizeDelta * 0.5f - new Vector2(20f, 10f);
                Victory();
            }
            else {
                Defeat();
            }
        }
        else {
            Defeat();
        }
    }

    void OnPointerEnterHole(PointerEventData data, RectTransform rect)
    {
        currentDragCount--;
        Debug.Log("enter hole" + currentDragCount);
        if (currentDragCount < 0) {
            // Full alpha makes the hole visible; Restart sets alpha back to 0 to hide it.
            holeImage.color = new Color(1f, 1f, 1f, 1f);
            isFirstDone = true;
        }
    }

    void OnPointerDown(PointerEventData data, RectTransform rect)
    {
        offset = Vector2.zero;
        // Stores the gap between the pointer and the flag, which OnDragFlag uses to move the flag
        // without a jump.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, data.position, data.enterEventCamera, out offset);
        offset = rect.anchoredPosition - offset;
    }

    void OnDragFlag(PointerEventData data, RectTransform rect)
    {
        Vector2 uiPos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, data.position, data.enterEventCamera, out uiPos);
        rect.anchoredPosition = uiPos + offset;
    }

    protected override void Restart()
    {
        base.Restart();
        flag.anchoredPosition = flag_base_pos;
        holeImage.color = new Color(1f, 1f, 1f, 0f);
        currentDragCount = BaseDragCount;
        isFirstDone = false;
    }
}
