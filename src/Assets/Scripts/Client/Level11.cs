/*
 * Runs a drag-and-pack puzzle with two boxes of three items each. All eight rects can be dragged,
 * and each pointer release runs the checks in OnPointerUp. The first time a box's third item is
 * pulled clear of it, the pair's draw order is exchanged and that item starts to count. Every
 * still-active item lying on its own box is queued in listChangeScale, and Update advances each
 * shrink until it hides the item. The pake button wins only when both third items are out and all
 * six items are hidden. Restart restores what SavePos recorded, plus scales, visibility and flags.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class Level11 : LevelBase
{
    RectTransform parent;

    RectTransform beer1;
    RectTransform beer2;
    RectTransform beer3;
    RectTransform chicken1;
    RectTransform chicken2;
    RectTransform chicken3;
    RectTransform beer_box;
    RectTransform chicken_box;

    //存储初始位置
    Vector2 pos_beer1, pos_beer2, pos_beer3, pos_chicken1, pos_chicken2, pos_chicken3, pos_beer_box, pos_chicken_box;
    //存储初始cibling_index,会用到交换cibling的操作,故需要存储
    int si_beer_box, si_chicken_box, si_beer3, si_chicken3;


    Button pake;

    /// <summary>
    /// Drag targets in the order registered in Start; OnDestroy clears their listeners through this
    /// list.
    /// </summary>
    List<RectTransform> listRect;


    /// <summary>
    /// Gap between rect and pointer, shared by all eight rects; each pointer down overwrites it.
    /// </summary>
    Vector2 offset;

    /// <summary>
    /// Each flag is set once, when that third item is first separated from its box; only Restart
    /// clears them.
    /// </summary>
    bool isBeerOut, isChickenOut;
    
    /// <summary>
    /// Must run after the lookups in Start and before any drag, since Restart puts these values
    /// back.
    /// </summary>
    private void SavePos()
    {
        pos_beer1 = beer1.anchoredPosition;
        pos_beer2 = beer2.anchoredPosition;
        pos_beer3 = beer3.anchoredPosition;
        pos_chicken1 = chicken1.anchoredPosition;
        pos_chicken2 = chicken2.anchoredPosition;
        pos_chicken3 = chicken3.anchoredPosition;
        pos_beer_box = beer_box.anchoredPosition;
        pos_chicken_box = chicken_box.anchoredPosition;
        si_beer_box = beer_box.GetSiblingIndex();
        si_chicken_box = chicken_box.GetSiblingIndex();
        si_beer3 = beer3.GetSiblingIndex();
        si_chicken3 = chicken3.GetSiblingIndex();
    }

    protected override void Start()
    {
        listRect = new List<RectTransform>();
        parent = this.transform.GetComponent<RectTransform>();
        beer_box = transform.Find("beer_box").GetComponent<RectTransform>();
        chicken_box = transform.Find("chicken_box").GetComponent<RectTransform>();
        beer1 = transform.Find("beer1").GetComponent<RectTransform>();
        beer2 = transform.Find("beer2").GetComponent<RectTransform>();
        beer3 = transform.Find("beer3").GetComponent<RectTransform>();
        chicken1 = transform.Find("chicken1").GetComponent<RectTransform>();
        chicken2 = transform.Find("chicken2").GetComponent<RectTransform>();
        chicken3 = transform.Find("chicken3").GetComponent<RectTransform>();
        pake = transform.Find("pake").GetComponent<Button>();
        pake.onClick.AddListener(OnClickPake);
        listRect.Add(beer_box); listRect.Add(chicken_box);
        listRect.Add(beer1); listRect.Add(beer2); listRect.Add(beer3);
        listRect.Add(chicken1); listRect.Add(chicken2); listRect.Add(chicken3);

        for (int i = 0; i < listRect.Count; i++) {
            // Per-iteration copy so each listener looks up its own rect.
            int index = i;
            EventTriggerListener etl=EventTriggerListener.Get(listRect[i].gameObject);
            etl.onPointerDown.AddListener((data) => { OnPointerDown(data, listRect[index]); });
            etl.onDrag.AddListener((data) => { OnDrag(data, listRect[index]); });
            etl.onPointerUp.AddListener((data) => { OnPointerUp(data, listRect[index]); });
        }
        SavePos();
        base.Start();
    }

    private void OnPointerDown(PointerEventData data, RectTransform rect)
    {
        Vector2 mp;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, data.position, data.enterEventCamera, out mp);
        // Keeping this gap lets OnDrag move the rect with the pointer without jumping its pivot to
        // the touch point.
        offset = rect.anchoredPosition - mp;
    }

    private void OnDrag(PointerEventData data, RectTransform rect)
    {
        Vector2 mp;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, data.position, data.enterEventCamera, out mp);
        rect.anchoredPosition = mp+offset;
    }

    private void OnPointerUp(PointerEventData data, RectTransform rect)
    {
        if (isBeerOut == false) {//不可被重复操作一次以上
            // Either the box or its third item may be the one dragged away, so releasing either
            // one triggers the check.
            if (rect == beer_box || rect == beer3)
            {
                if (!Util.RectOverlaps(beer_box, beer3, false)) {
                    isBeerOut = true;
                    // Swapping sibling indices exchanges draw order, since later UI siblings draw
                    // on top. With the box at 2 and beer3 at 5, the box moves to 5 while beer3
                    // slides to 4. Then beer3 moves to 2, leaving the pair exchanged and the items
                    // between them where they were.
                    int si_beer_box_tmp = beer_box.GetSiblingIndex();
                    beer_box.SetSiblingIndex(beer3.GetSiblingIndex());
                    beer3.SetSiblingIndex(si_beer_box_tmp);
                }
                
            }
        }

        if (isChickenOut == false)
        {
            if (rect == chicken_box || rect == chicken3)
            {
                // Same rule for the chicken pair.
                if (!Util.RectOverlaps(chicken_box, chicken3, false))
                {
                    isChickenOut = true;
                    int si_chicken_box_tmp = chicken_box.GetSiblingIndex();
                    chicken_box.SetSiblingIndex(chicken3.GetSiblingIndex());
                    chicken3.SetSiblingIndex(si_chicken_box_tmp);
                }
            }
        }
        //---碰撞检测---
        if (beer1.gameObject.activeSelf && Util.RectOverlaps(beer_box, beer1, false))
        {
            // Every release re-tests all items, not just the dragged one, so an item resting on
            // its box is caught whenever anything is dropped. The activeSelf test skips items
            // already hidden.
            listChangeScale.Add(new FChangeScale(beer1));
        }
        if (beer2.gameObject.activeSelf && Util.RectOverlaps(beer_box, beer2, false))
        {
            listChangeScale.Add(new FChangeScale(beer2));

        }
        // The third item counts only after it has been pulled out once, so any overlap with the
        // box before that is ignored.
        if (isBeerOut&& beer3.gameObject.activeSelf && Util.RectOverlaps(beer_box, beer3, false))
        {
            listChangeScale.Add(new FChangeScale(beer3));
        }
        //chicken
        if (chicken1.gameObject.activeSelf && Util.RectOverlaps(chicken_box, chicken1, false))
        {
            listChangeScale.Add(new FChangeScale(chicken1));
        }
        if (chicken2.gameObject.activeSelf && Util.RectOverlaps(chicken_box, chicken2, false))
        {
            listChangeScale.Add(new FChangeScale(chicken2));

        }
        if (isChickenOut && chicken3.gameObject.activeSelf && Util.RectOverlaps(chicken_box, chicken3, false))
        {
            listChangeScale.Add(new FChangeScale(chicken3));
        }
    }

    void Update() {
        // Walking backwards lets RemoveAt drop finished entries without skipping the next one.
        for (int i = listChangeScale.Count - 1; i >= 0; i--) {
            if (!listChangeScale[i].Update(Time.deltaTime)) {
                listChangeScale.RemoveAt(i);
            }
        }
    }
    /// <summary>
    /// Entries leave when their Update returns false; Restart and OnDestroy empty the list.
    /// </summary>
    List<FChangeScale> listChangeScale = new List<FChangeScale>();

    /// <summary>
    /// Inside Level11, the name FChangeScale refers to this nested class. At 60 frames per second
    /// it hides an item on about the 11th frame: elapsed near 0.183 s gives a lerp value of about
    /// 0.083, which is under 0.1.
    /// </summary>
    protected class FChangeScale {
        float elapsedTime;
        Transform trans;
        public bool isChanging;
        const float totalTime = 0.2f;
        public FChangeScale(Transform t) {
            trans = t;
            isChanging = true;
            elapsedTime = 0f;
        }
        public bool Update(float deltaTime) {
            if (!isChanging) {
                return false;
            }

            elapsedTime += deltaTime;
            // Mathf.Lerp clamps its factor, so late frames give exactly 0 rather than a negative
            // scale.
            float ss = Mathf.Lerp(1f,0f,elapsedTime/totalTime);
            trans.localScale = Vector3.one*ss;
            if (ss<0.1f) {
                isChanging = false;
                trans.gameObject.SetActive(false);
                return false;
            }
            return true;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Calls Clear on each rect's listener and drops the reference before the list is emptied.
        for (int i = 0; i < listRect.Count; i++)
        {
            EventTriggerListener.Get(listRect[i].gameObject).Clear();
            listRect[i] = null;
        }
        listChangeScale.Clear();
        listRect.Clear();
        if (pake != null) {
            pake.onClick.RemoveAllListeners();
        }
    }

    void OnClickPake() {
        if (CheckAllComplete()) {
            Victory();
        } else {
            Defeat();
        }
    }

    bool CheckAllComplete() {
        // Items are deactivated only when their shrink ends, so tapping pake while one is still
        // shrinking counts as incomplete.
        if (!isBeerOut || !isChickenOut) {
            return false;
        }
        if (!beer1.gameObject.activeSelf && !beer2.gameObject.activeSelf && !beer3.gameObject.activeSelf
            && !chicken1.gameObject.activeSelf && !chicken2.gameObject.activeSelf && !chicken3.gameObject.activeSelf)
        {
            return true;
        }
        return false;
    }

    protected override void Restart()
    {
        base.Restart();
        // Drop pending shrinks first, so no leftover entry scales or hides an item after it is
        // restored.
        listChangeScale.Clear();
        beer1.localScale = Vector3.one;
        beer2.localScale = Vector3.one;
        beer3.localScale = Vector3.one;
        chicken1.localScale = Vector3.one;
        chicken2.localScale = Vector3.one;
        chicken3.localScale = Vector3.one;

        beer1.anchoredPosition = pos_beer1;
        beer2.anchoredPosition = pos_beer2;
        beer3.anchoredPosition = pos_beer3;
        chicken1.anchoredPosition = pos_chicken1;
        chicken2.anchoredPosition = pos_chicken2;
        chicken3.anchoredPosition = pos_chicken3;
        beer_box.anchoredPosition = pos_beer_box;
        chicken_box.anchoredPosition = pos_chicken_box;

        beer1.gameObject.SetActive(true);
        beer2.gameObject.SetActive(true);
        beer3.gameObject.SetActive(true);
        chicken1.gameObject.SetActive(true);
        chicken2.gameObject.SetActive(true);
        chicken3.gameObject.SetActive(true);
        // Restores the draw order recorded by SavePos, undoing the swaps made in OnPointerUp.
        beer_box.SetSiblingIndex(si_beer_box);
        chicken_box.SetSiblingIndex(si_chicken_box);
        beer3.SetSiblingIndex(si_beer3);
        chicken3.SetSiblingIndex(si_chicken3);
        isBeerOut = false;
        isChickenOut = false;
    }
}
