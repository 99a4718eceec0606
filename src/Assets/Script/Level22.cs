/*
 * Runs a level in which two UI pieces, a flower and a car, are dragged onto a girl image and the
 * level is won or lost when they are released. Pointer-down records the pressed object and its
 * grab offset in a dictionary keyed by object name. Drag events move each registered object to
 * follow the pointer. End-drag removes the object, counts it if it overlaps the girl, and starts a
 * scale animation on it. Update advances those animations each frame, and the outcome coroutines
 * wait until every animation has finished before calling Defeat or Victory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;

public class Level22 : LevelBase
{
    /// <summary>
    /// One object being dragged, with the offset from the pointer's canvas-local point to the
    /// object's anchored position, so the object keeps the spot where it was grabbed instead of
    /// snapping its pivot to the pointer.
    /// </summary>
    public class FDragItem
    {
        public GameObject obj;
        public Vector2 offset = Vector2.zero;
    }

    /// <summary>
    /// Captured in Start so that Restart can put the flower and car back where the scene placed
    /// them.
    /// </summary>
    private Vector2 m_FlowerInitialPos = Vector2.zero;
    private Vector2 m_CarInitialPos = Vector2.zero;

    [SerializeField]
    private RectTransform m_Flower;
    [SerializeField]
    private RectTransform m_Car;
    [SerializeField]
    private RectTransform m_Girl;
    /// <summary>
    /// Objects currently held, keyed by GameObject name; UpdatePosition and OnEndDrag look entries
    /// up by the name of eventData.pointerDrag.
    /// </summary>
    Dictionary<string, FDragItem> m_DragObjs;
    [SerializeField]
    FText m_Title;
    [SerializeField]
    Sprite m_Smile;
    [SerializeField]
    List<FChangeScale> listChangeScale = new List<FChangeScale>();

    bool bIsDraging;
    /// <summary>
    /// Number of objects that must land on the girl when no object is still held; OnEndDrag
    /// compares recievedCount against it.
    /// </summary>
    private const int MIN_DRAG_GAME_OBJECT_COUNT = 2;
    private float start_time;
    private int recievedCount;
    /// <summary>
    /// Set when an outcome coroutine has started, so later end-drag events do nothing until Restart
    /// clears it.
    /// </summary>
    private bool bIsEnded;
    RectTransform rt_canvas;
    protected override void Start()
    {
        if (m_DragObjs == null)
        {
            m_DragObjs = new Dictionary<string, FDragItem>();
        }
        m_DragObjs.Clear();

        EventTriggerListener listener = null;
        if (m_Flower != null)
        {
            m_FlowerInitialPos = m_Flower.anchoredPosition;
            listener = m_Flower.GetComponent<EventTriggerListener>();
            if (listener != null)
            {
                listener.onBeginDrag.AddListener(OnBeginDrag);
                listener.onDrag.AddListener(OnDraging);
                listener.onEndDrag.AddListener(OnEndDrag);
                listener.onPointerDown.AddListener(OnPointerDown);
                m_Listeners.Add(listener);
            }
        }

        if (m_Car != null)
        {
            m_CarInitialPos = m_Car.anchoredPosition;
            listener = m_Car.GetComponent<EventTriggerListener>();
            if (listener != null)
            {
                listener.onBeginDrag.AddListener(OnBeginDrag);
                listener.onDrag.AddListener(OnDraging);
                listener.onEndDrag.AddListener(OnEndDrag);
                listener.onPointerDown.AddListener(OnPointerDown);
                m_Listeners.Add(listener);
            }
        }

        // Canvas rect used as the reference space when pointer screen positions are converted to
        // local points for the offset and for dragging.
        rt_canvas = transform.GetComponentInParent<Canvas>().GetComponent<RectTransform>();
        base.Start();
    }

    protected override void Restart()
    {
        bIsEnded = false;
        // Stops any pending _Defeat or _Victory coroutine, so an outcome from the previous attempt
        // cannot fire after the reset.
        StopAllCoroutines();
        listChangeScale.Clear();
        base.Restart();

        recievedCount = 0;
        m_Car.anchoredPosition = m_CarInitialPos;
        m_Car.gameObject.SetActive(true);
        m_Flower.gameObject.SetActive(true);
        m_Flower.anchoredPosition = m_FlowerInitialPos;
        m_Car.localScale = Vector3.one;
        m_Flower.localScale = Vector3.one;
        m_DragObjs.Clear();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Registers the object under the pointer when bAdd is true and it has no entry yet, or removes
    /// its entry when bAdd is false and it has one. The offset is first taken in world space and is
    /// replaced by a canvas-local offset whenever the pointer converts into rt_canvas. For example,
    /// anchored position (100, 50) and pointer local point (90, 40) give offset (10, 10).
    /// </summary>
    void RegisterSelectedObject(PointerEventData eventData, bool bAdd = true)
    {
        FDragItem item = null;
        GameObject curObj = eventData.pointerCurrentRaycast.gameObject;
        if (curObj == null) return;

        m_DragObjs.TryGetValue(curObj.name, out item);
        if (item == null && bAdd)
        {
            FDragItem newItem = new FDragItem();
            newItem.obj = curObj;
            newItem.offset = curObj.transform.position - Camera.main.ScreenToWorldPoint(eventData.position);
            Vector2 pos = Vector2.zero;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rt_canvas, eventData.position, eventData.enterEventCamera, out pos))
            {
                newItem.offset = curObj.GetComponent<RectTransform>().anchoredPosition - pos;
            }
            m_DragObjs.Add(curObj.name, newItem);
        }
        else
        {
            if (item != null && !bAdd)
            {
                m_DragObjs.Remove(curObj.name);
            }
        }
    }

    protected override void Defeat()
    {
        base.Defeat();
    }

    private void OnPointerDown(PointerEventData eventData)
    {
        RegisterSelectedObject(eventData);
    }

    void OnBeginDrag(PointerEventData eventData)
    {
        bIsDraging = true;
        if (start_time <= 0)
        {
            start_time = Time.time;
        }
        UpdatePosition(eventData);
    }

    void OnEndDrag(PointerEventData eventData)
    {
        if (bIsEnded)
        {
            return;
        }
        if (!is_game_running) return;

        if (eventData.pointerDrag != null)
        {
            FDragItem item = null;
            m_DragObjs.TryGetValue(eventData.pointerDrag.name, out item);
            if (item != null)
            {
                var rt = item.obj.GetComponent<RectTransform>();
                if (Util.RectOverlaps(rt, m_Girl.GetComponent<RectTransform>()))
                {
                    recievedCount++;
                }

                listChangeScale.Add(new FChangeScale(rt.transform));
            }
            m_DragObjs.Remove(eventData.pointerDrag.name);
        }

        // With nothing left held and a count other than 2 the level is lost; otherwise any
        // positive count wins. Releasing one object on the girl while the other is not held gives
        // count 1 and an empty dictionary, so it is a defeat. Releasing it while the other is
        // still held wins.
        if (m_DragObjs.Count <= 0 && recievedCount != MIN_DRAG_GAME_OBJECT_COUNT)
        {
            bIsEnded = true;
            StartCoroutine(_Defeat());
        }
        else if (recievedCount > 0)
        {
            bIsEnded = true;
            m_Girl.GetComponent<Image>().sprite = m_Smile;
            StartCoroutine(_Victory());
        }
    }

    void Update()
    {
        // Walks backwards so that RemoveAt does not shift items that are still to be visited; an
        // animation is dropped once its Update returns false.
        for (int i = listChangeScale.Count - 1; i >= 0; i--)
        {
            if (!listChangeScale[i].Update(Time.deltaTime))
            {
                listChangeScale.RemoveAt(i);
            }
        }
    }

    IEnumerator _Defeat()
    {
        WaitForSeconds wait = new WaitForSeconds(0.03f);
        // Polls every 0.03 seconds until the drop animations started in OnEndDrag are finished, so
        // the result appears only after they have played.
        while (listChangeScale.Count > 0)
        {
            yield return wait;
        }
        Defeat();
    }

    IEnumerator _Victory()
    {
        WaitForSeconds wait = new WaitForSeconds(0.03f);
        while (listChangeScale.Count > 0)
        {
            yield return wait;
        }
        Victory();
    }

    void OnDraging(PointerEventData eventData)
    {
        if (!bIsDraging) return;

        UpdatePosition(eventData);
    }

    void UpdatePosition(PointerEventData eventData)
    {
        if (eventData.pointerDrag != null)
        {
            FDragItem item = null;
            m_DragObjs.TryGetValue(eventData.pointerDrag.name, out item);
            if (item != null)
            {
                Vector2 pos = new Vector2();
                if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rt_canvas, eventData.position, eventData.enterEventCamera, out pos))
                {
                    // The stored grab offset is added to the pointer's canvas-local point to give
                    // the new anchored position.
                    item.obj.GetComponent<RectTransform>().anchoredPosition = item.offset + pos;
                }
            }
        }
    }
}
