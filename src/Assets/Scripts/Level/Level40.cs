/*
 * Runs a magnifier level. EnableControls shows the notice and drag zone for PlayerInfo's language,
 * hides the other two pairs and picks m_UsingDragZone. Clicking any notice while the round is
 * running loses. The magnifier drag arrives through the UI_Fight view as OnDragFDJ. The magnifier
 * follows the pointer; once it overlaps the active zone, horizontal pointer movement is added up,
 * and reaching m_fMinMoveDis wins. Leaving the zone after entering it, or ending the drag outside
 * it, loses. Restart resets the distance, the entry flag and the magnifier.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Level40 : LevelBase
{
    private RectTransform m_ReadingGlasses;
    [SerializeField]
    private RectTransform m_ParentRect;
    [SerializeField]
    private FControls m_NoticeCHS;
    [SerializeField]
    private FControls m_NoticeCHT;
    [SerializeField]
    private FControls m_NoticeEN;
    [SerializeField]
    private RectTransform m_DragZoneCHS;
    [SerializeField]
    private RectTransform m_DragZoneCHT;
    [SerializeField]
    private RectTransform m_DragZoneEN;

    /// <summary>
    /// The drag zone for the current language, chosen by EnableControls; OnDragFDJ tests overlap
    /// against it.
    /// </summary>
    private RectTransform m_UsingDragZone;
    private UI_Fight m_FightView;
    /// <summary>
    /// Running sum of the absolute horizontal pointer delta while the magnifier is inside the zone;
    /// Restart sets it back to zero.
    /// </summary>
    private float m_fCurrentMoveDis;
    [SerializeField]
    private float m_fMinMoveDis = 520f;

    /// <summary>
    /// Set on the first drag event that overlaps the zone; after that, any event outside the zone
    /// loses.
    /// </summary>
    private bool bHasCollider;
    protected override void Start()
    {
        if (null != m_NoticeCHS)
        {
            var eventListener = EventTriggerListener.Get(m_NoticeCHS.rect.gameObject);
            if (null != eventListener)
            {
                eventListener.onPointerClick.AddListener((PointerEventData eventData) => { OnPointerClickNotice(eventData); });
                m_Listeners.Add(eventListener);
            }
        }
        if (null != m_NoticeCHT.rect)
        {
            var eventListener = EventTriggerListener.Get(m_NoticeCHT.rect.gameObject);
            if (null != eventListener)
            {
                eventListener.onPointerClick.AddListener((PointerEventData eventData) => { OnPointerClickNotice(eventData); });
                m_Listeners.Add(eventListener);
            }
        }
        if (null != m_NoticeEN.rect)
        {
            var eventListener = EventTriggerListener.Get(m_NoticeEN.rect.gameObject);
            if (null != eventListener)
            {
                eventListener.onPointerClick.AddListener((PointerEventData eventData) => { OnPointerClickNotice(eventData); });
                m_Listeners.Add(eventListener);
            }
        }

        // The magnifier lives in the UI_Fight view; OnDragFDJ is handed to it so its drags are
        // reported here along with a drag state.
        m_FightView = UIManager.ins.GetView<UI_Fight>();
        if (null != m_FightView)
        {
            m_FightView.InitialFDJ(OnDragFDJ);
        }

        // The language is applied once at Start; Restart does not call EnableControls again.
        EnableControls();
        base.Start();
    }

    void EnableControls()
    {
        // Each branch turns on exactly one notice and one drag zone. If the language matches none
        // of the three, nothing is toggled and m_UsingDragZone is not set.
        if (PlayerInfo.Instance.Language == ELanguage.ChineseSimplified)
        {
            if (null != m_NoticeCHS.rect)
                m_NoticeCHS.rect.gameObject.SetActive(true);
            if (null != m_NoticeCHT.rect)
                m_NoticeCHT.rect.gameObject.SetActive(false);
            if (null != m_NoticeEN.rect)
                m_NoticeEN.rect.gameObject.SetActive(false);
            m_DragZoneCHS.gameObject.SetActive(true);
            m_DragZoneCHT.gameObject.SetActive(false);
            m_DragZoneEN.gameObject.SetActive(false);

            m_UsingDragZone = m_DragZoneCHS;
        }
        else if (PlayerInfo.Instance.Language == ELanguage.ChineseTraditional)
        {
            if (null != m_NoticeCHS.rect)
                m_NoticeCHS.rect.gameObject.SetActive(false);
            if (null != m_NoticeCHT.rect)
                m_NoticeCHT.rect.gameObject.SetActive(true);
            if (null != m_NoticeEN.rect)
                m_NoticeEN.rect.gameObject.SetActive(false);
            m_DragZoneCHS.gameObject.SetActive(false);
            m_DragZoneCHT.gameObject.SetActive(true);
            m_DragZoneEN.gameObject.SetActive(false);

            m_UsingDragZone = m_DragZoneCHT;
        }
        else if (PlayerInfo.Instance.Language == ELanguage.English)
        {
            if (null != m_NoticeCHS.rect)
                m_NoticeCHS.rect.gameObject.SetActive(false);
            if (null != m_NoticeCHT.rect)
                m_NoticeCHT.rect.gameObject.SetActive(false);
            if (null != m_NoticeEN.rect)
                m_NoticeEN.rect.gameObject.SetActive(true);
            m_DragZoneCHS.gameObject.SetActive(false);
            m_DragZoneCHT.gameObject.SetActive(false);
            m_DragZoneEN.gameObject.SetActive(true);

            m_UsingDragZone = m_DragZoneEN;
        }
    }

    protected override void Restart()
    {
        // Distance and entry flag are cleared so the next drag must enter the zone again and rub
        // the full distance.
        m_fCurrentMoveDis = 0;
        bHasCollider = false;
        if (m_FightView != null)
        {
            m_FightView.RestoreFDJ();
        }

        base.Restart();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (m_FightView != null)
        {
            m_FightView.FreeFDJ();
        }
    }

    void Update()
    {

    }

    void OnPointerClickNotice(PointerEventData data)
    {
        // Clicking a notice is a losing move only while the round is running.
        if (is_game_running)
        {
            Defeat();
        }
    }

    void OnDragFDJ(PointerEventData data, RectTransform rect, EDragState state)
    {
        Vector2 localPosition = Vector2.zero;
        // The conversion always runs, but the position is applied only while the round is running.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(this.m_ParentRect, data.position, data.enterEventCamera, out localPosition);

        if (is_game_running)
        {
            rect.anchoredPosition = localPosition;

            if (Util.RectOverlaps(m_UsingDragZone, rect, false))
            {
                // The first overlapping event only sets the flag, so movement before entering is
                // not counted. Example: deltas 0 on entry, then 30 and -40, give 70, because
                // back-and-forth motion counts in full.
                if (bHasCollider)
                {
                    m_fCurrentMoveDis += Mathf.Abs(data.delta.x);
                }
                if (!bHasCollider)
                {
                    bHasCollider = true;
                }

                if (m_fCurrentMoveDis >= m_fMinMoveDis)
                {
                    Victory();
                }
            }
            else if (bHasCollider || state == EDragState.Ended)
            {
                // Reached outside the zone: it loses if the magnifier had already entered, or if
                // the drag ended without entering. An ongoing drag that has not yet entered is
                // left alone.
                Defeat();
            }
        }
    }

    protected override void Defeat()
    {
        base.Defeat();
    }
}
