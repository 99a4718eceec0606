/*
 * Runs a drag-into-fridge puzzle. Each entry in m_Colas can be dragged, and dropping it so it
 * overlaps m_IceBox either loses at once (a beer) or counts one cola and queues an FAnim on it.
 * Update advances the queued animations and removes the finished ones. It calls Victory only once
 * no animation is left and the cola count equals MAX_COLA_COUNT. Restart clears the animations and
 * the counter, then restores each item's visibility, scale and the start position captured in
 * Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Level37 : LevelBase
{
    /// <summary>
    /// 冰箱
    /// </summary>
    [SerializeField]
    private RectTransform m_IceBox;
    /// <summary>
    /// Number of drops counted as colas in the fridge; Update compares it for equality with
    /// MAX_COLA_COUNT and Restart sets it back to zero.
    /// </summary>
    private int m_nPutColas;
    [SerializeField]
    private List<FControls> m_Colas = new List<FControls>();
    [SerializeField]
    private int MAX_COLA_COUNT = 3;
    [SerializeField]
    private string prefix_cola = "cola";
    [SerializeField]
    private string prefix_beer = "beer";

    [SerializeField]
    private RectTransform m_ParentRect;
    protected List<FAnim> m_Anims = new List<FAnim>();

    protected override void Start()
    {
        if (null != m_Colas)
        {
            for (int i = 0; i < m_Colas.Count; i++)
            {
                FControls item = m_Colas[i];
                RectTransform rect = item.rect;
                // The start position is saved here so Restart can put the item back after it has
                // been dragged.
                item.initialPos = rect.anchoredPosition;

                // rect is declared inside the loop, so each lambda below captures its own item
                // rather than the last one.
                var eventListener = EventTriggerListener.Get(rect.gameObject);
                if (null != eventListener)
                {
                    eventListener.onDrag.AddListener((PointerEventData eventData) => { OnDrag(rect, eventData); });
                    eventListener.onEndDrag.AddListener((PointerEventData eventData) => { OnEndDrag(rect, eventData); });

                    m_Listeners.Add(eventListener);
                }
            }
        }

        base.Start();
    }

    protected override void Restart()
    {
        if (null == m_Anims)
            m_Anims = new List<FAnim>();
        // Animations left from the previous round are discarded so Update cannot finish them and
        // report a win after the restart.
        m_Anims.Clear();

        base.Restart();

        m_nPutColas = 0;

        for (int i = 0; i < m_Colas.Count; i++)
        {

            m_Colas[i].rect.gameObject.SetActive(true);
            m_Colas[i].rect.transform.localScale = new Vector3(1, 1, 1);
            m_Colas[i].rect.anchoredPosition = m_Colas[i].initialPos;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    // Update is called once per frame
    void Update()
    {
        if (null == m_Anims || !is_game_running)
            return;

        foreach (var i in m_Anims)
        {
            i.Update();
        }

        // Walks backwards so RemoveAt does not shift entries that have not been checked yet.
        for (int i = m_Anims.Count - 1; i >= 0; i--)
        {
            if (m_Anims[i].bIsCompleted)
                m_Anims.RemoveAt(i);
        }

        // The win waits until the last fridge animation has completed, so it appears after the
        // final cola's animation rather than on the drop itself.
        if (m_Anims.Count == 0 && m_nPutColas == MAX_COLA_COUNT)
            Victory();
    }

    void OnDrag(RectTransform rect, PointerEventData eventData)
    {
        Vector2 localPosition = Vector2.zero;
        // Converts the pointer's screen position into m_ParentRect's local space and places the
        // item there, so it follows the finger.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(this.m_ParentRect, eventData.position, eventData.enterEventCamera, out localPosition);

        rect.anchoredPosition = localPosition;
    }

    void OnEndDrag(RectTransform rect, PointerEventData eventData)
    {
        Vector2 localPosition = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(this.m_ParentRect, eventData.position, eventData.enterEventCamera, out localPosition);

        rect.anchoredPosition = localPosition;

        if (Util.RectOverlaps(m_IceBox, rect, true))
        {
            // Beer is recognised only by the GameObject name prefix; dropping one in the fridge
            // ends the level without counting anything.
            if (rect.gameObject.name.StartsWith(prefix_beer))
            {
                Defeat();
                return;
            }

            m_nPutColas++;
            // Each overlapping drop adds one and starts an animation on that rect; its completion
            // is what lets Update finish the level.
            m_Anims.Add(new FAnim(rect));
        }
    }

    void CheckMatch()
    {
    }

    protected override void Defeat()
    {
        base.Defeat();
    }
}
