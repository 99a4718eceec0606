/*
 * A level where the player shakes a tube to reveal a hidden shuttlecock and then drags
 * shuttlecocks into a basket. Dragging the tube turns it by up to 15 degrees either way, and each
 * change in the sign of the tilt counts as one shake; three shakes in one drag make the hidden
 * shuttlecock visible. A shuttlecock dropped before that calls Defeat. Shuttlecocks dropped in the
 * basket are tracked by name, and each entry or removal queues an FAnim that Update advances. When
 * the tracked count reaches MAX_BADMINTON_COUNT, a coroutine waits for those animations to finish
 * before calling Victory.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 第30关：摇晃羽毛球筒取出隐藏的羽毛球，把所有羽毛球放进篮子
/// </summary>
public class Level30 : LevelBase
{
    /// <summary>
    /// Animations for shuttlecocks entering or leaving the basket. Update advances them and removes
    /// finished ones, and _Victory waits until none are unfinished.
    /// </summary>
    protected List<FAnim> m_Anims = new List<FAnim>();

    [SerializeField]
    private RectTransform m_ParentRect;

    [SerializeField]
    private List<FControls> m_Badminton = new List<FControls>();
    [SerializeField]
    private FControls m_HideBadminton;
    [SerializeField]
    private RectTransform m_Basket;
    [SerializeField]
    private RectTransform m_BadmintonTube;
    /// <summary>
    /// Victory fires when the number of shuttlecocks in the basket equals this value exactly, and
    /// the hidden shuttlecock counts toward it.
    /// </summary>
    [SerializeField]
    private int MAX_BADMINTON_COUNT = 6;

    /// <summary>
    /// Local point where the tube drag began; each tilt is measured from the vector between this
    /// point and the current pointer.
    /// </summary>
    private Vector2 m_vTouchPos = Vector2.zero;
    /// <summary>
    /// Sign changes of the tilt during the current tube drag. OnBeginDragTongzi, Defeat and Restart
    /// reset it.
    /// </summary>
    private int m_nShakeBadmintonTubeCount;
    /// <summary>
    /// Tilt at the last counted sign change; 0 means no tilt has been recorded yet.
    /// </summary>
    private float m_LastRot;

    /// <summary>
    /// Shuttlecocks now in the basket, keyed by GameObject name, so each one needs a distinct name
    /// to be counted separately.
    /// </summary>
    private Dictionary<string, RectTransform> m_PutBadminton = new Dictionary<string, RectTransform>();
    protected override void Start()
    {
        EventTriggerListener el = null;

        for (int i = 0; i < m_Badminton.Count; ++i)
        {
            // Starting position, used by Defeat to send each shuttlecock back.
            m_Badminton[i].initialPos = m_Badminton[i].rect.anchoredPosition;

            el = EventTriggerListener.Get(m_Badminton[i].rect.gameObject);
            // Copying rect to a local gives each lambda its own shuttlecock; capturing the loop
            // index would make every handler read the index's final value.
            RectTransform rect = m_Badminton[i].rect;
            if (el != null)
            {
                el.onDrag.AddListener((eventData) => OnDrag(rect, eventData));
                el.onEndDrag.AddListener((eventData) => OnEndDrag(rect, eventData));
                m_Listeners.Add(el);
            }
        }

        if (m_HideBadminton != null)
        {
            m_HideBadminton.initialPos = m_HideBadminton.rect.anchoredPosition;

            el = EventTriggerListener.Get(m_HideBadminton.rect.gameObject);
            if (el != null)
            {
                // These handlers read the field when the event fires, so they act on whatever
                // object m_HideBadminton refers to at that moment.
                el.onDrag.AddListener((eventData) => OnDrag(m_HideBadminton.rect, eventData));
                el.onEndDrag.AddListener((eventData) => OnEndDrag(m_HideBadminton.rect, eventData));
                m_Listeners.Add(el);
            }
        }

        if (m_BadmintonTube != null)
        {
            el = EventTriggerListener.Get(m_BadmintonTube.gameObject);
            if (el != null)
            {
                // The tube needs the begin-drag event, because the tilt is measured from the point
                // where the drag starts.
                el.onBeginDrag.AddListener((eventData) => OnBeginDragTongzi(m_BadmintonTube, eventData));
                el.onDrag.AddListener((eventData) => OnDragTongzi(m_BadmintonTube, eventData));
                el.onEndDrag.AddListener((eventData) => OnEndDragTongZi(m_BadmintonTube, eventData));
                m_Listeners.Add(el);
            }
        }

        m_PutBadminton.Clear();

        base.Start();
    }
    /// <summary>
    /// Clears the animations, the basket contents and the shake state. It hides the hidden
    /// shuttlecock so it must be shaken out again, and shows the visible ones at normal scale.
    /// </summary>
    protected override void Restart()
    {
        base.Restart();

        if (m_Anims == null)
        {
            m_Anims = new List<FAnim>();
        }
        m_Anims.Clear();
        m_PutBadminton.Clear();
        m_LastRot = 0;
        m_nShakeBadmintonTubeCount = 0;

        if (m_HideBadminton != null)
        {
            m_HideBadminton.rect.gameObject.SetActive(false);
            m_HideBadminton.rect.localScale = Vector3.one;
        }
        for (int i = 0; i < m_Badminton.Count; ++i)
        {
            m_Badminton[i].rect.gameObject.SetActive(true);
            m_Badminton[i].rect.localScale = new Vector3(1, 1, 1);
        }
    }

    //更新
    private void Update()
    {
        // Animations do not advance while the game is not running.
        if (m_Anims == null || !is_game_running)
        {
            return;
        }

        foreach (var item in m_Anims)
        {
            item.Update();
        }

        // Removal walks backward so that deleting an entry does not shift the indices still to be
        // checked.
        for (int i = m_Anims.Count - 1; i >= 0; --i)
        {
            if (m_Anims[i].bIsCompleted)
            {
                m_Anims.RemoveAt(i);
            }
        }
    }

    //销毁
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void Defeat()
    {
        base.Defeat();

        // Stops a pending _Victory, so a defeat that arrives while animations finish cannot be
        // followed by a win.
        StopAllCoroutines();
        if (m_Badminton != null)
        {
            for (int i = 0; i < m_Badminton.Count; ++i)
            {
                if (m_Badminton[i] != null && m_Badminton[i].rect != null)
                {
                    // Only the visible shuttlecocks get their positions back here; the hidden one
                    // is handled just below.
                    m_Badminton[i].rect.anchoredPosition = m_Badminton[i].initialPos;
                }
            }
        }
        m_nShakeBadmintonTubeCount = 0;
        m_PutBadminton.Clear();
        m_HideBadminton.rect.anchoredPosition = m_HideBadminton.initialPos;
        m_HideBadminton.rect.gameObject.SetActive(false);
    }

    #region init
    void OnPointerClick(RectTransform rect, PointerEventData eventData)
    {
        if (!is_game_running)
        {
            return;
        }
    }
    void OnBeginDragTongzi(RectTransform rect, PointerEventData eventData)
    {
        if (!is_game_running)
        {
            return;
        }

        // The count restarts on each new drag, so all three shakes must happen within a single
        // gesture.
        m_nShakeBadmintonTubeCount = 0;
        m_vTouchPos = rect.anchoredPosition;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRect,
                                                     eventData.position,
                                                     eventData.enterEventCamera,
                                                     out m_vTouchPos);
    }
    void OnDragTongzi(RectTransform rect, PointerEventData eventData)
    {
        if (!is_game_running)
        {
            return;
        }

        Vector2 pos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRect,
                                                                eventData.position,
                                                                eventData.enterEventCamera,
                                                                out pos);

        Vector2 vPos = pos - m_vTouchPos;
        // Angle(up, dir) is 0–180, so 90 minus it is the pointer's elevation above the horizontal.
        // Straight right of the start gives 0, and straight up gives 90.
        float fAngle = 90 - Vector2.Angle(Vector2.up, vPos.normalized);
        // The side of the start point sets the sign: left gives a positive tilt and right a
        // negative one. The clamp then limits the tilt to ±15; for example, up-left at 45° gives
        // +45, which becomes +15.
        if (pos.x < m_vTouchPos.x)
        {
            fAngle = Mathf.Abs(fAngle);
        }
        else
        {
            fAngle = -Mathf.Abs(fAngle);
        }
        fAngle = Mathf.Clamp(fAngle, -15, 15);

        // The first nonzero tilt only records a direction. A tilt of 0 leaves m_LastRot at 0, so
        // recording waits for the next move.
        if (m_LastRot == 0)
        {
            m_LastRot = fAngle;
        }
        else
        {
            // A shake is counted only when the sign flips. For example, +15, −15, +15, −15 gives
            // three flips and the count reaches 3.
            if (m_LastRot < 0 && fAngle > 0)
            {
                ++m_nShakeBadmintonTubeCount;

                m_LastRot = fAngle;
            }
            else if (m_LastRot > 0 && fAngle < 0)
            {
                ++m_nShakeBadmintonTubeCount;
                m_LastRot = fAngle;
            }
        }

        rect.rotation = Quaternion.Euler(0, 0, fAngle);

        // The hidden shuttlecock stays visible after the drag ends, since only Defeat and Restart
        // hide it again.
        if (m_nShakeBadmintonTubeCount >= 3)
        {
            m_HideBadminton.rect.gameObject.SetActive(true);
        }
    }
    void OnEndDragTongZi(RectTransform rect, PointerEventData eventData)
    {
        if (!is_game_running)
        {
            return;
        }

        // The tube returns upright when released, but the shake count is kept until the next drag
        // begins.
        rect.rotation = Quaternion.Euler(0, 0, 0);
    }

    void OnDrag(RectTransform rect, PointerEventData eventData)
    {
        if (!is_game_running)
        {
            return;
        }

        Vector2 pos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRect,
                                                     eventData.position,
                                                     eventData.enterEventCamera,
                                                     out pos);
        // While a shuttlecock is dragged, it follows the pointer in m_ParentRect's local space.
        rect.anchoredPosition = pos;
    }

    void OnEndDrag(RectTransform rect, PointerEventData eventData)
    {
        if (!is_game_running)
        {
            return;
        }

        // Dropping any shuttlecock before the hidden one has been revealed loses the level.
        if (!m_HideBadminton.rect.gameObject.activeSelf)
        {
            Defeat();
            return;
        }

        Vector2 pos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRect,
                                                     eventData.position,
                                                     eventData.enterEventCamera,
                                                     out pos);
        rect.anchoredPosition = pos;

        if (m_Basket != null)
        {
            string name = rect.gameObject.name;
            RectTransform transTemp = null;
            // A hit in the dictionary means this shuttlecock was already counted as in the basket.
            m_PutBadminton.TryGetValue(name, out transTemp);

            if (transTemp != null)
            {
                // A counted shuttlecock dropped outside the basket is uncounted and animated. A
                // counted one dropped inside again changes nothing.
                if (!Util.RectOverlaps(m_Basket, rect))
                {
                    m_Anims.Add(new FAnim(rect));
                    m_PutBadminton.Remove(name);
                }
            }
            else
            {
                // A new shuttlecock inside the basket is counted, and only an addition can trigger
                // the victory check.
                if (Util.RectOverlaps(m_Basket, rect))
                {
                    m_PutBadminton.Add(name, rect);
                    m_Anims.Add(new FAnim(rect));
                    if (m_PutBadminton.Count == MAX_BADMINTON_COUNT)
                    {
                        // The win is delayed until the basket animations finish, rather than being
                        // called at once.
                        StartCoroutine(_Victory());
                    }
                }
            }
        }

    }

    /// <summary>
    /// Polls once per frame end until no animation is unfinished, then calls Victory. The do-while
    /// means at least one frame passes first.
    /// </summary>
    IEnumerator _Victory()
    {
        bool bCompleted = true;
        var wait = new WaitForEndOfFrame();
        do
        {
            bCompleted = true;
            if (m_Anims != null)
            {
                foreach (var item in m_Anims)
                {
                    if (!item.bIsCompleted)
                    {
                        bCompleted = false;
                    }
                }
            }
            yield return wait;
        } while (!bCompleted);

        Victory();
    }
    #endregion


    void onClickRunBtn()
    {
        Defeat();

    }

}
