/*
 * Runs a drag-to-give level: the money and the heart follow the pointer, and each counts as given
 * if it is dropped overlapping the player. A drop like that also starts an FChangeScale animation
 * on the item. dragCount tracks how many items are held, and CheckMatch decides the round only
 * when a release leaves none held: both items on the player is a victory, anything else a defeat.
 * A coroutine delays the result until listChangeScale, which Update advances and prunes, is empty.
 * Clicking m_Screen loses at once, and Restart cancels pending results and returns both items.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Level35 : LevelBase {
    [SerializeField]
    private FControls m_Player;
    [SerializeField]
    private FControls m_Money;
    [SerializeField]
    private FControls m_Heart;
    [SerializeField]
    private RectTransform m_ParentRect;
    private bool bIsGetMoney = false;
    private bool bIsGetHeart = false;
    [SerializeField]
    private FControls m_Screen;
    /// <summary>
    /// Running scale animations; an entry is removed once its Update returns false, and the result
    /// coroutines wait for the list to empty.
    /// </summary>
    private List<FChangeScale> listChangeScale = new List<FChangeScale>();
    /// <summary>
    /// Latches after the first decision so later releases in the same round cannot start a second
    /// result; cleared by Restart.
    /// </summary>
    private bool bIsEnded = false;
    /// <summary>
    /// Items currently held: raised on begin-drag, lowered on end-drag.
    /// </summary>
    private int dragCount = 0;
    protected override void Start() {
        EventTriggerListener triggerListener = null;
        if (m_Money != null) {
            m_Money.initialPos = m_Money.rect.anchoredPosition;
            triggerListener = EventTriggerListener.Get(m_Money.rect.gameObject);
            if (triggerListener != null) {
                triggerListener.onBeginDrag.AddListener(delegate (PointerEventData eventData) {
                    OnBeginDrag(m_Money.rect, eventData);
                });
                triggerListener.onDrag.AddListener(delegate (PointerEventData eventData) {
                    OnDrag(m_Money.rect, eventData);
                });
                triggerListener.onEndDrag.AddListener(delegate (PointerEventData eventData) {
                    OnEndDrag(m_Money.rect, eventData);
                });
                m_Listeners.Add(triggerListener);
            }
        }
        if (m_Heart != null) {
            m_Heart.initialPos = m_Heart.rect.anchoredPosition;
            triggerListener = EventTriggerListener.Get(m_Heart.rect.gameObject);
            if (triggerListener != null) {
                triggerListener.onBeginDrag.AddListener(delegate (PointerEventData eventData) {
                    OnBeginDragHeart(m_Heart.rect, eventData);
                });
                triggerListener.onDrag.AddListener(delegate (PointerEventData eventData) {
                    OnDragHeart(m_Heart.rect, eventData);
                });
                triggerListener.onEndDrag.AddListener(delegate (PointerEventData eventData) {
                    OnEndDragHeart(m_Heart.rect, eventData);
                });
                m_Listeners.Add(triggerListener);
            }
        }
        if (m_Screen != null) {
            m_Screen.initialPos = m_Screen.rect.anchoredPosition;
            triggerListener = EventTriggerListener.Get(m_Screen.rect.gameObject);
            if (triggerListener != null) {
                triggerListener.onPointerClick.AddListener(delegate (PointerEventData eventData) {
                    OnPointerClick(m_Screen.rect, eventData);
                });
                m_Listeners.Add(triggerListener);
            }
        }
        base.Start();
    }

    protected override void Restart() {
        // Stopping coroutines first keeps a result still pending from the previous round from
        // firing after the reset.
        StopAllCoroutines();
        base.Restart();
        if (m_Money != null) {
            m_Money.rect.anchoredPosition = m_Money.initialPos;
            // Undoes any scale change made by an FChangeScale and shows the item again.
            m_Money.rect.transform.localScale = Vector3.one;
            m_Money.rect.gameObject.SetActive(true);
        }
        if (m_Heart != null) {
            m_Heart.rect.anchoredPosition = m_Heart.initialPos;
            m_Heart.rect.transform.localScale = Vector3.one;
            m_Heart.rect.gameObject.SetActive(true);
        }
        
        bIsEnded = false;
        bIsGetHeart = false;
        bIsGetMoney = false;
        dragCount = 0;
    }

    protected override void OnDestroy() {
        base.OnDestroy();
    }

    /// <summary>
    /// OnDragHeart
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="eventData"></param>
    private void OnDragHeart(RectTransform rect, PointerEventData eventData) {
        Vector2 pos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRect, eventData.position, eventData.enterEventCamera, out pos);
        rect.anchoredPosition = pos;
    }

    /// <summary>
    /// OnBeginDragHeart
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="eventData"></param>
    private void OnBeginDragHeart(RectTransform rect, PointerEventData eventData) {
        ++dragCount;
        Vector2 pos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRect, eventData.position, eventData.enterEventCamera, out pos);
        rect.anchoredPosition = pos;
    }

    /// <summary>
    /// OnEndDragHeart
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="eventData"></param>
    private void OnEndDragHeart(RectTransform rect, PointerEventData eventData) {
        Vector2 pos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRect, eventData.position, eventData.enterEventCamera, out pos);
        rect.anchoredPosition = pos;
        // Dropping the heart on the player marks it given; dropping it elsewhere clears a mark
        // left by an earlier drop.
        if(Util.RectOverlaps(m_Player.rect, rect, false) == true) {
            bIsGetHeart = true;
            listChangeScale.Add(new FChangeScale(rect.transform));
        } else {
            bIsGetHeart = false;
        }
        // Lowered only after the flag is set, so CheckMatch sees the result of this drop.
        --dragCount;
        CheckMatch();
    }

    /// <summary>
    /// OnPointerClick
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="eventData"></param>
    private void OnPointerClick(RectTransform rect, PointerEventData eventData) {
        // Any click on the screen element is an immediate loss, whatever the drag state.
        Defeat();
    }

    /// <summary>
    /// OnBeginDrag
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="eventData"></param>
    private void OnBeginDrag(RectTransform rect, PointerEventData eventData) {
        // Counted at drag start so that CheckMatch waits while this item is held.
        ++dragCount;
        Vector2 pos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRect, eventData.position, eventData.enterEventCamera, out pos);
        rect.anchoredPosition = pos;
    }

    /// <summary>
    /// OnDrag
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="eventData"></param>
    private void OnDrag(RectTransform rect, PointerEventData eventData) {
        Vector2 pos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRect, eventData.position, eventData.enterEventCamera, out pos);
        rect.anchoredPosition = pos;
    }

    /// <summary>
    /// OnEndDrag
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="eventData"></param>
    private void OnEndDrag(RectTransform rect, PointerEventData eventData) {
        Vector2 pos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRect, eventData.position, eventData.enterEventCamera, out pos);
        rect.anchoredPosition = pos;
        // Same rule as for the heart, applied to the money flag.
        if (Util.RectOverlaps(m_Player.rect, rect, false) == true) {
            bIsGetMoney = true;
            listChangeScale.Add(new FChangeScale(rect.transform));
        } else {
            bIsGetMoney = false;
        }
        --dragCount;
        CheckMatch();
    }

    void Update() {
        // Iterates backwards so RemoveAt does not skip the entry after a removed one.
        for (int i = listChangeScale.Count - 1; i >= 0; --i) {
            if(listChangeScale[i].Update(Time.deltaTime) == false) {
                listChangeScale.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Example: begin money (count 1), begin heart (2), release money (1, returns), release heart
    /// (0, decides on both flags). With a single pointer, the first release already brings the
    /// count to 0 while at most one flag is set, so winning needs both items held together and
    /// released onto the player.
    /// </summary>
    private void CheckMatch() {
        if (bIsEnded == true) {
            return;
        }
        if (dragCount > 0) {
            return;
        }
        bIsEnded = true;
        if (bIsGetHeart == true && bIsGetMoney == true) {
            StartCoroutine(_Victory());
        } else {
            StartCoroutine(_Defeat());
        }
    }

    /// <summary>
    /// IE_Defeat
    /// </summary>
    /// <returns></returns>
    private IEnumerator _Defeat() {
        // Polls every 0.03 s until all scale animations finish, then reports the loss.
        WaitForSeconds wait = new WaitForSeconds(0.03f);
        while (listChangeScale.Count > 0) {
            yield return wait;
        }
        Defeat();
    }

    /// <summary>
    /// IE_Victory
    /// </summary>
    /// <returns></returns>
    private IEnumerator _Victory() {
        // Same wait as _Defeat, then reports the win.
        WaitForSeconds wait = new WaitForSeconds(0.03f);
        while (listChangeScale.Count > 0) {
            yield return wait;
        }
        Victory();
    }

    protected override void Defeat() {
        base.Defeat();
    }
}
