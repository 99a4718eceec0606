/*
 * Runs a plug-and-charge level: the player drags each plug in m_Controls onto a free socket, and
 * once two plugs are seated the level waits for the device to report a charger before it wins. A
 * successful drop snaps the plug onto the socket, hides the plug, lights the lamp named by the
 * plug, moves the socket from the free list to m_UsedChaZuo and shows an up image. Any other drop,
 * including one made after two plugs are already seated, calls Defeat. Update polls
 * SystemInfo.batteryStatus, and after m_ChargeLastTime seconds of a charger state it lights all
 * lamps and schedules Victory. Restart returns used sockets to the free list so a retry starts
 * with the full set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 关卡25
///电池充电。和关卡19重复
/// </summary>
public class Level25 : LevelBase
{
    [SerializeField] RectTransform m_ParentRect;

    [SerializeField]
    private List<FControls> m_Controls = new List<FControls>();

    [SerializeField]
    private List<RectTransform> m_ChaZuoRectTrans = new List<RectTransform>();

    /// <summary>
    /// Sockets already taken this round; Restart appends them back to m_ChaZuoRectTrans, so each
    /// socket is in exactly one of the two lists.
    /// </summary>
    private List<RectTransform> m_UsedChaZuo = new List<RectTransform>();
    [SerializeField]
    private List<Image> m_Deng = new List<Image>();
    /// <summary>
    /// Seconds the battery must report a charger state, after both plugs are seated, before the
    /// lamps light and the win is scheduled.
    /// </summary>
    private float m_ChargeLastTime = 2;

    private int m_ReachedCount = 0;

    /// <summary>
    /// Absolute Time.time deadline for the charge wait; 0 means the wait has not started yet.
    /// </summary>
    private float m_CountdownTime = 0;

    [SerializeField]
    private Sprite m_LightSprite;

    [SerializeField]
    private Sprite m_DisableSprite;

    [SerializeField]
    private List<Image> m_UpImages = new List<Image>();

    /// <summary>
    /// Handle of the delayed Victory call, kept so OnDestroy can cancel it if the level is torn
    /// down first.
    /// </summary>
    private uint timerID;

    protected override void Start()
    {
        EventTriggerListener listener = null;
        for (int i = 0; i < m_Controls.Count; i++)
        {
            // Copied to a local so each lambda captures its own plug rather than the shared loop
            // index.
            var rect = m_Controls[i].rect;
            m_Controls[i].initialPos = m_Controls[i].rect.anchoredPosition;

            listener = EventTriggerListener.Get(m_Controls[i].rect.gameObject);
            if (listener != null)
            {
                listener.onPointerClick.AddListener((eventData) => OnPointerClick(rect, eventData));
                listener.onDrag.AddListener((eventData) => OnDrag(rect, eventData));
                listener.onEndDrag.AddListener((eventData) => OnEndDrag(rect, eventData));

                m_Listeners.Add(listener);
            }


        }

        base.Start();
    }

    protected override void Restart()
    {
        base.Restart();
        for (int i = 0; i < m_Controls.Count; i++)
        {
            m_Controls[i].rect.anchoredPosition = m_Controls[i].initialPos;
            m_Controls[i].rect.GetComponent<Image>().enabled = true;
        }

        if (m_UsedChaZuo == null)
            m_UsedChaZuo = new List<RectTransform>();

        // Returns used sockets to the free pool before clearing the used list.
        m_ChaZuoRectTrans.AddRange(m_UsedChaZuo);
        m_UsedChaZuo.Clear();

        foreach(var image in m_Deng)
        {
            image.sprite = m_DisableSprite;
        }

        m_ReachedCount = 0;
        m_CountdownTime = 0;

        if (m_UpImages != null)
        {
            foreach (var item in m_UpImages)
            {
                item.enabled = false;
            }
        }

        m_UsedChaZuo.Clear();
    }

    void Update()
    {
        // Runs only after two plugs are seated.
        if (m_ReachedCount == 2 && is_game_running)
        {
            BatteryStatus status = SystemInfo.batteryStatus;
            // Any reported state other than Discharging or Unknown counts as plugged in.
            if (status == BatteryStatus.Charging || status == BatteryStatus.NotCharging || status == BatteryStatus.Full)
            {
                // The first qualifying frame sets the deadline, e.g. Time.time 10 gives 12 with
                // the default 2 seconds; a later frame at or past 12 completes the charge.
                if (m_CountdownTime == 0)
                {
                    m_CountdownTime = Time.time + m_ChargeLastTime;
                }
                else if (m_CountdownTime <= Time.time)
                {
                    for (int i = 0; i < m_Deng.Count; i++)
                    {
                        m_Deng[i].sprite = m_LightSprite;

                    }
                    // Resetting the count stops this branch from running again and scheduling a
                    // second Victory.
                    m_ReachedCount = 0;
                    SoundManager.PlaySound("liangdeng19_25");
                    timerID = Timer.Add(0.5f, Victory);
                }
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Timer.Delete(timerID);
    }

    protected override void Defeat()
    {
        base.Defeat();
        SoundManager.StopSound("liangdeng19_25");
    }

    protected override void Victory()
    {
        base.Victory();
        SoundManager.StopSound("liangdeng19_25");
    }

    private void OnPointerClick(RectTransform rect, PointerEventData eventData)
    {

    }

    private void OnDrag(RectTransform rect, PointerEventData eventData)
    {
        Vector2 localpoint = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRect, eventData.position, eventData.enterEventCamera, out localpoint);
        rect.anchoredPosition = localpoint;
    }

    private void OnEndDrag(RectTransform rect, PointerEventData eventData)
    {
        // With two plugs already seated, any further drop skips the socket test and falls through
        // to Defeat.
        if (m_ReachedCount < 2)
        {
            Vector2 localpoint = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRect, eventData.position, eventData.enterEventCamera, out localpoint);
            rect.anchoredPosition = localpoint;
            for (int i = 0; i < m_ChaZuoRectTrans.Count; i++)
            {
                // The first overlapping free socket wins; removing it below is safe only because
                // the method returns right after.
                if (Util.RectOverlaps(rect, m_ChaZuoRectTrans[i]))
                {
                    rect.anchoredPosition = m_ChaZuoRectTrans[i].anchoredPosition;

                    // The plug's name must end in "_" plus a 1-based lamp number, e.g. a name
                    // ending "_2" lights m_Deng[1]; a name without a numeric last part makes
                    // int.Parse throw.
                    string[] strs = rect.name.Split('_');
                    int num = int.Parse(strs[strs.Length - 1]) - 1;

                    m_Deng[num].sprite = m_LightSprite;

                    m_UsedChaZuo.Add(m_ChaZuoRectTrans[i]);
                    m_ChaZuoRectTrans.RemoveAt(i);

                    m_ReachedCount++;
                    rect.GetComponent<Image>().enabled = false;

                    // When the last free socket is taken, every up image is shown; otherwise only
                    // the one at the matched socket's index in the free list as it was before the
                    // removal.
                    if(m_ChaZuoRectTrans.Count <= 0)
                    {
                        foreach (var item in m_UpImages)
                        {
                            item.enabled = true;
                        }
                    }
                    else
                    {
                        m_UpImages[i].enabled = true;
                    }

                    SoundManager.PlaySound("liangdeng19_25");
                    return;
                }
            }
        }

        Defeat();
        return;

    }
}
