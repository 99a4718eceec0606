/*
 * Runs a drag puzzle in which five beer images are dropped onto a box, and the box's width is
 * stretched by holding its left and right handles at the same time. Start finds the parts, wires
 * the pointer listeners and records the starting layout, which Restart restores. A drag either
 * moves a beer or resizes the box. Releasing a beer over the box starts an FChangeScale on it,
 * except that from the fourth beer on, a box still too narrow ends the level in defeat. Update
 * advances those effects and declares victory once no beer is left active.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;

public class Level12 : LevelBase 
{

    /// <summary>
    /// FChangeScale effects still running; Update removes each one as soon as its Update returns
    /// false.
    /// </summary>
    List<FChangeScale> listChangeScale = new List<FChangeScale>();
    List<RectTransform> beers = new List<RectTransform>();
    List<Vector2> pos_beers = new List<Vector2>();

    /// <summary>
    /// Must run after Start has filled beers and found box, because it reads both; Restart puts
    /// back exactly these saved values.
    /// </summary>
    void SavePos()
    {
        for (int i = 0; i < 5; i++)
            pos_beers.Add(beers[i].anchoredPosition);
        pos_box = box.anchoredPosition;
        size_box = box.sizeDelta;
    }

    RectTransform parent;
    RectTransform box, left, right;
    Vector2 pos_box;
    Vector2 size_box;
    /// <summary>
    /// Holds the five beers followed by the left and right handles, in the order Start registers
    /// listeners; OnDestroy walks the same list to clear them.
    /// </summary>
    List<RectTransform> listRect;

    bool isTouchLeft = false;
    bool isTouchRight = false;
    protected override void Start()
    {
        listRect = new List<RectTransform>();
        parent = transform.GetComponent<RectTransform>();

        for (int i = 0; i < 5; i++)
        {
            RectTransform rt = transform.Find("beer" + (i + 1)).GetComponent<RectTransform>();
            beers.Add(rt);
            listRect.Add(rt);
        }
            
        box = transform.Find("box").GetComponent<RectTransform>();
        left = transform.Find("box/left").GetComponent<RectTransform>();
        right = transform.Find("box/right").GetComponent<RectTransform>();
        listRect.Add(left);
        listRect.Add(right);

        for (int i = 0; i < listRect.Count; i++)
        {
            // Copies the loop index so that each delegate keeps its own element instead of the
            // final value of i.
            int idx = i;
            EventTriggerListener
                .Get(listRect[i].gameObject).onPointerDown.AddListener(
                    delegate (PointerEventData data) { OnPointerDown(data, listRect[idx]); });

            EventTriggerListener
                .Get(listRect[i].gameObject).onDrag.AddListener(
                    delegate (PointerEventData data) { OnDrag(data, listRect[idx]); });

            EventTriggerListener
                .Get(listRect[i].gameObject).onPointerUp.AddListener(
                    delegate (PointerEventData data) { OnPointerUp(data, listRect[idx]); });
        }
        SavePos();
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        for (int i = 0; i < listRect.Count; i++)
        {
            EventTriggerListener
                .Get(listRect[i].gameObject).Clear();
            listRect[i] = null;
        }
        listRect = null;
        listChangeScale.Clear();
        beers.Clear();
        pos_beers.Clear();
    }

    void OnPointerDown(PointerEventData data, RectTransform rect)
    {
        if (rect == left)
        {
            isTouchLeft = true;
        }
        if (rect == right)
        {
            isTouchRight = true;
        }
    }

    /// <summary>
    /// Beers accepted onto the box so far; it decides when the width requirement in OnPointerUp
    /// applies, and only Restart sets it back to zero.
    /// </summary>
    int count = 0;
    void OnDrag(PointerEventData data, RectTransform rect)
    {
        Vector2 localPos = Vector2.zero;
        // Converts the pointer into the parent rectangle's local space; a dragged beer takes this
        // point as its anchored position, while the handles are never moved to it.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, data.position, data.enterEventCamera, out localPos);
        if (rect != left && rect != right)
            rect.anchoredPosition = localPos;


        // Resizing needs both handles held; the 450 limit is checked before the change, so the
        // last step can push the width past it.
        if (isTouchLeft && isTouchRight && box.sizeDelta.x < 450)
        {
            if (rect == left)
            {
                // Example: a left edge offset of -100 and a pointer at -130 give grow 30, so the
                // width rises by 30 and the position moves 15 left, which keeps the right edge in
                // place if the pivot is centered; dragging inward gives a negative grow and
                // narrows the box.
                float grow = box.offsetMin.x - localPos.x;
                box.sizeDelta = new Vector2(box.sizeDelta.x + grow, box.sizeDelta.y);
                box.anchoredPosition = new Vector2(box.anchoredPosition.x - grow * 0.5f, box.anchoredPosition.y);
                // Pins the handle back to its anchor inside the box after the resize.
                left.anchoredPosition = Vector2.zero;
            }

            if (rect == right)
            {
                float grow = localPos.x - box.offsetMax.x;
                box.sizeDelta = new Vector2(box.sizeDelta.x + grow, box.sizeDelta.y);
                box.anchoredPosition = new Vector2(box.anchoredPosition.x + grow * 0.5f, box.anchoredPosition.y);
                right.anchoredPosition = Vector2.zero;
            }
        }
    }

    void OnPointerUp(PointerEventData data, RectTransform rect)
    {
        if (rect == left)
        {
            isTouchLeft = false;
        }
        if (rect == right)
        {
            isTouchRight = false;
        }

        // Only a released beer is tested here; releasing a handle just clears its flag above.
        for (int i = 0; i < 5; i++)
        {
            if (rect == beers[i])
            {
                if(rect.gameObject.activeSelf && Util.RectOverlaps(box, rect, false))
                {
                    // From the fourth accepted beer on, the box must be at least 1.6 times its
                    // starting width; with a starting width of 200 that means 320 or more, or the
                    // level is lost.
                    if(count > 2 && box.sizeDelta.x < size_box.x * 1.6f)
                    {
                        Defeat();
                        return;
                    }
                    FChangeScale changeScale = new FChangeScale(rect);
                    listChangeScale.Add(changeScale);
                    count++;
                }
                break;
            }
        }
    }

    void Update()
    {
        // Iterates backwards so that RemoveAt does not skip the next effect.
        for (int i = listChangeScale.Count - 1; i >= 0; i--)
        {
            bool ret = listChangeScale[i].Update(Time.deltaTime);
            if (ret == false)
            {
                listChangeScale.RemoveAt(i);
                // Set when any beer is still active, so Victory is called only when all five are
                // inactive at the moment an effect finishes.
                bool isVictory = false;
                for(int j = 0; j < 5; j++)
                {
                    if(beers[j].gameObject.activeSelf == true)
                    {
                        isVictory = true;
                        break;
                    }
                }
                if (isVictory == false)
                    Victory();
            }
                
        }
    }

    protected override void Restart()
    {
        base.Restart();
        // Drops running effects before the beers' scale, position and visibility are restored from
        // the saved values.
        listChangeScale.Clear();
        isTouchLeft = false;
        isTouchRight = false;
        count = 0;

        box.anchoredPosition = pos_box;
        box.sizeDelta = size_box;
        for(int i = 0; i < 5; i++)
        {
            beers[i].localScale = Vector3.one;
            beers[i].anchoredPosition = pos_beers[i];
            beers[i].gameObject.SetActive(true);
        }
            
    }


}
