/*
 * Runs a puzzle level with three light buttons and three plugs, where the lights only go on when
 * the device's screen brightness is raised. Tapping a light or letting go of a plug is a defeat; a
 * plug follows the pointer while dragged and snaps back to where it was pressed. Update polls the
 * brightness each frame and, at 200 or above, switches all three lights to the lit sprite, plays a
 * sound and schedules Victory half a second later. Restart restores the unlit sprite, and Defeat
 * and Victory both stop that sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Level19 : LevelBase
{
    private List<Button> m_Btns;
    private List<Image> imgs;
    private RectTransform rect;
    /// <summary>
    /// Shared by all plugs: pointer down on a plug records its position, and pointer up on that
    /// plug moves it back there.
    /// </summary>
    private Vector2 orgPos;
    private bool isResult;
    /// <summary>
    /// Id returned by Timer.Add in Update and passed to Timer.Delete on destroy; it stays 0 if the
    /// brightness threshold was never reached.
    /// </summary>
    uint timerId;
    protected override void Start()
    {
        this.rect = transform.GetComponent<RectTransform>();
        m_Btns = new List<Button>();
        imgs = new List<Image>();
        for (int i = 0; i < 3; i++)
        {
            var btn = transform.Find(string.Format("light{0}", i)).GetComponent<Button>();
            if (btn != null)
            {
                btn.onClick.AddListener(this.OnClickLight);
                m_Btns.Add(btn);
                var img = btn.GetComponent<Image>();
                imgs.Add(img);
            }
            var rt = transform.Find(string.Format("plug{0}",i)).GetComponent<RectTransform>();
            var trigger = EventTriggerListener.Get(rt.gameObject);
            trigger.onPointerDown.AddListener((data) => { OnPointDown(data, rt); });
            trigger.onDrag.AddListener((data) => { OnDrag(data, rt);});
            trigger.onPointerUp.AddListener((data) => { OnPointUp(data, rt); });
            m_Listeners.Add(trigger);
        }
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_Btns != null)
        {
            for (int i = 0; i < m_Btns.Count; i++)
            {
                m_Btns[i].onClick.RemoveAllListeners();
                m_Btns[i] = null;
            }
            m_Btns.Clear();
        }
        this.imgs.Clear();
        Timer.Delete(timerId);
    }

    void OnClickLight()
    {
        Defeat();
    }

    private void OnPointDown(UnityEngine.EventSystems.PointerEventData data,RectTransform r)
    {
        orgPos = r.anchoredPosition;
    }

    private void OnDrag(UnityEngine.EventSystems.PointerEventData data, RectTransform r)
    {
        Vector2 point = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, data.position,data.enterEventCamera,out point);
        // No grab offset is kept, so the plug's pivot jumps to the pointer's local point in the
        // level's rect.
        r.anchoredPosition = point;
    }

    private void OnPointUp(UnityEngine.EventSystems.PointerEventData data,RectTransform r)
    {
        r.anchoredPosition = orgPos;
        Defeat();
    }

    void Update()
    {
        // Makes the lighting, sound and timer happen once per attempt; Restart clears the flag.
        if (isResult)
            return;
        if (DevicesInfoInterface.ins.GetScreenBrightness()>=200)
        {
            Sprite sp = ResourcesManager.Instance.Load<Sprite>("Artwork/ui/ui_dengliang");
            for (int i = 0; i < 3; i++)
            {
                imgs[i].sprite = sp;
            }
            timerId = Timer.Add(0.5f, Victory, false);
            isResult = true;
            SoundManager.PlaySound("liangdeng19_25",false);
        }
    }

    protected override void Restart()
    {
        base.Restart();
        Sprite sp = ResourcesManager.Instance.Load<Sprite>("Artwork/ui/ui_dengmie");
        for (int i = 0; i < 3; i++)
        {
            imgs[i].sprite = sp;
        }
        isResult = false;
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
}
