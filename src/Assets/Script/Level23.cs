/*
 * Runs a level in which the player has to turn the device to a set orientation and then tap the
 * screen. Update waits in the idle step for that orientation. When it is seen, the player is hung
 * upside down under the first table and the level moves to the first stage. A screen click wins
 * only in the first stage and only while the orientation still matches; in every other case it
 * loses. m_EStep starts at max, so nothing happens until Restart sets it to idle, and Defeat sets
 * it back to max so that Update stops.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

public class Level23 : LevelBase
{
    [SerializeField]
    List<FControls> m_Controls = new List<FControls>();
    [SerializeField]
    RectTransform m_ScreenRectTrans;
    [SerializeField]
    RectTransform m_PlayerRect;
    bool m_bIsScreenRot;
    [SerializeField]
    RectTransform m_ParentRect;

    [SerializeField] 
    RectTransform m_Table1Rect;
    [SerializeField] 
    RectTransform m_Table2Rect;

    /// <summary>
    /// The orientation that Update and OnClickScreen compare against Input.deviceOrientation.
    /// </summary>
    [TooltipAttribute("pre condition of this level")]
    [SerializeField]
    DeviceOrientation m_DefaultDeviceOrientation = DeviceOrientation.PortraitUpsideDown;
    Vector3 m_InitialRot = Vector3.zero;
    /// <summary>
    /// 180 degrees about both Y and Z, which shows the player flipped upside down.
    /// </summary>
    Vector3 m_FirstRot = new Vector3(0f, 180f, 180f);
    Vector2 m_PlayerInitialPos = Vector2.zero;
    Vector2 m_Platform1InitialPos = Vector2.zero;

    public enum EStep
    {
        idle,
        first_stage,
        final_state,
        
        max,
    };
    EStep m_EStep = EStep.max;

    protected override void Start()
    {
        EventTriggerListener listener = null;
        for (int i = 0; i < m_Controls.Count; i++)
        {
            var rect = m_Controls[i].rect;
            if (rect != null)
            {
                m_Controls[i].initialPos = rect.anchoredPosition;
            }
        }

        if (m_ScreenRectTrans != null)
        {
            listener = EventTriggerListener.Get(m_ScreenRectTrans.gameObject);
            if (listener != null)
            {
                listener.onPointerClick.AddListener(OnClickScreen);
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
        }

        if (m_PlayerRect != null)
        {
            // Undoes the flip applied in Update, because m_InitialRot is zero.
            m_PlayerRect.transform.rotation = Quaternion.Euler(m_InitialRot);
        }

        m_EStep = EStep.idle;
    }

    void Update()
    {
        if(!is_game_running) return;

        if (m_EStep == EStep.idle && Input.deviceOrientation == m_DefaultDeviceOrientation)
        {
            Vector2 rec = m_PlayerRect.anchoredPosition;
            // Puts the player's centre just below the first table: the table's y, minus half its
            // height, minus half the player's height. For example, table y 100, table height 40
            // and player height 60 give 100 - 20 - 30 = 50.
            rec.y =  m_Table1Rect.anchoredPosition.y - m_Table1Rect.sizeDelta.y * 0.5f - m_PlayerRect.sizeDelta.y * 0.5f;
            m_PlayerRect.anchoredPosition = rec;
            m_PlayerRect.transform.rotation = Quaternion.Euler(m_FirstRot);
            m_EStep = EStep.first_stage;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void Defeat()
    {
        base.Defeat();
        m_EStep = EStep.max;
    }

    void OnPointerClick(RectTransform rect, PointerEventData eventData)
    {
        if (!is_game_running) return;
       Defeat();

    }

    void OnDrag(RectTransform rect, PointerEventData eventData)
    {
        if (!is_game_running) return;

        Vector2 pos = Vector2.zero;
        // Moves the rect to the pointer position expressed in m_ParentRect local space; the
        // conversion's return value is not checked.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRect, eventData.position, eventData.enterEventCamera, out pos);
        rect.anchoredPosition = pos;
    }

    void OnEndDrag(RectTransform rect, PointerEventData eventData)
    {
        if (!is_game_running) return;

        Defeat();

    }

    void OnClickScreen(PointerEventData eventData)
    {
        if (!is_game_running) return;

        if (m_EStep == EStep.first_stage && Input.deviceOrientation == m_DefaultDeviceOrientation)
        {
            m_EStep = EStep.final_state;
            Vector2 rec = m_Table2Rect.anchoredPosition;
            // Mirrors the placement under the first table, with both half-heights added, so the
            // player sits on top of the second table.
            rec.y =  m_Table2Rect.anchoredPosition.y + m_Table2Rect.sizeDelta.y * 0.5f + m_PlayerRect.sizeDelta.y * 0.5f;
            m_PlayerRect.anchoredPosition = rec;
            m_PlayerRect.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
            Victory();
        }
        else
        {
            Defeat();
        }
    }
}
