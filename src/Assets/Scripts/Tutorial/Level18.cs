/*
 * Runs a puzzle level with three draggable words and a red and a green marker. Each word, found by
 * the child names 1 to 3, can only be dragged vertically, and letting go of any word is a defeat.
 * The level is won by holding the device upside down: Update adds up time while the orientation
 * stays PortraitUpsideDown, swaps the red and green positions once FixedTime is reached and
 * schedules Victory. Restart puts the markers and words back at the positions captured in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Level18 : LevelBase
{
    /// <summary>
    /// Seconds the device must stay upside down without a break; with 0.1 s frames and the default
    /// 0.5, the swap happens after about five frames.
    /// </summary>
    public float FixedTime = 0.5f;

    private RectTransform rectTrans;
    private Vector2 orgPoint;
    /// <summary>
    /// Gap between the pressed word's position and the press point, so the word keeps its grip
    /// point instead of jumping its pivot under the finger.
    /// </summary>
    private Vector2 offset;
    private RectTransform redRect;
    private RectTransform greenRect;
    private Vector2 pos_red;
    private Vector2 pos_green;
    /// <summary>
    /// Filled in the same loop as words, so initialPos[i] belongs to words[i], which Restart relies
    /// on.
    /// </summary>
    List<Vector2> initialPos = new List<Vector2>();
    List<RectTransform> words = new List<RectTransform>();
    float elapsedTime;
    bool isVictory;

    void SavePos()
    {
        pos_red = redRect.anchoredPosition;
        pos_green = greenRect.anchoredPosition;
    }

    protected override void Start()
    {
        rectTrans = transform.GetComponent<RectTransform>();
        redRect = transform.Find("Image/red").GetComponent<RectTransform>();
        greenRect = transform.Find("Image/green").GetComponent<RectTransform>();
        for (int i = 1; i <= 3; i++)
        {
            RectTransform rect = transform.Find(i.ToString()).GetComponent<RectTransform>();
            var trigger = EventTriggerListener.Get(rect.gameObject);
            m_Listeners.Add(trigger);
            words.Add(rect);
            // Each lambda captures the rect declared inside the loop body, so every listener acts
            // on its own word.
            trigger.onPointerDown.AddListener((data) => { this.OnPointerDown(data, rect); });
            trigger.onDrag.AddListener((data) => { this.OnDrag(data, rect);});
            trigger.onPointerUp.AddListener((data) => { this.OnPointerUp(data, rect); });
            initialPos.Add(rect.anchoredPosition);
        }
        // Must run after the lookups above, since it reads redRect and greenRect.
        SavePos();
        base.Start();
    }

    private void OnPointerDown(UnityEngine.EventSystems.PointerEventData data, RectTransform r)
    {
        orgPoint = r.anchoredPosition;
        Vector2 localPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTrans, data.position, data.enterEventCamera, out localPoint);
        offset = orgPoint - localPoint;
    }

    private void OnDrag(UnityEngine.EventSystems.PointerEventData data, RectTransform r)
    {
        Vector2 point = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTrans, data.position, data.enterEventCamera, out point);
        point += offset;
        // Keeping the word's own x limits dragging to the vertical: a word at (100, 50) pressed at
        // local (110, 40) gets offset (-10, 10); a drag to (115, 80) gives (105, 90), and x is
        // then reset to 100.
        point.x = r.anchoredPosition.x;
        r.anchoredPosition = point;
    }

    private void OnPointerUp(UnityEngine.EventSystems.PointerEventData data, RectTransform r)
    {
        Defeat();
    }

    private void Update()
    {
        // Stops the swap and the Victory timer from repeating on every frame after the win.
        if (isVictory)
            return;
        if (Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
        {
            elapsedTime += Time.deltaTime;
            if (elapsedTime >= FixedTime)
            {
                var temp = this.redRect.anchoredPosition;
                this.redRect.anchoredPosition = this.greenRect.anchoredPosition;
                this.greenRect.anchoredPosition = temp;
                this.isVictory = true;
                Timer.Add(0.5f, Victory, false);
            }
        }
        else
        {
            // Any other orientation clears the timer, so the hold must be continuous.
            elapsedTime = 0f;
        }
    }

    protected override void Restart()
    {
        base.Restart();
        elapsedTime = 0f;
        isVictory = false;
        redRect.anchoredPosition = pos_red;
        greenRect.anchoredPosition = pos_green;
        if (words != null)
        {
            for (int i = 0; i < words.Count; i++)
            {
                words[i].anchoredPosition = initialPos[i];
            }
        }
    }
}
