/*
 * A falling-player level: each frame the player sinks, touching the water loses, and turning the
 * device through its tilt quadrants wins. Update moves the player down and tests overlap with the
 * water. It then adds GetQuadrant's step (+1, -1 or 0) to currCircle; four net steps count as one
 * circle, and two circles call Victory. Dragging the player is a trap, since any drag ends with a
 * snap back and Defeat. Restart resets the counters, position and rotation so tilt tracking starts
 * fresh.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Level48 : LevelBase
{
    RectTransform rect;
    RectTransform rectPlayer;
    RectTransform rectWater;
    Quaternion orgRotate;
    Vector2 orgPos;
    Vector2 offset;
    bool isMove;
    /// <summary>
    /// Last seen quadrant, 0 to 3; -1 means none yet, so the first reading only seeds it and counts
    /// no step.
    /// </summary>
    int currIndex = -1;
    float downTime;
    int currCircle = 0;
    int circle = 0;
    float speed = 100f;
    bool isDown = true;
    protected override void Start()
    {
        rect = transform.GetComponent<RectTransform>();
        rectPlayer = transform.Find("bg/mask/player").GetComponent<RectTransform>();
        rectWater = transform.Find("bg/mask/realwater").GetComponent<RectTransform>();

        var listener = EventTriggerListener.Get(rectPlayer.gameObject);
        listener.onPointerDown.AddListener(OnPointerDown);
        listener.onDrag.AddListener(OnDrag);
        listener.onPointerUp.AddListener(OnPointerUp);
        m_Listeners.Add(listener);

        orgPos = rectPlayer.anchoredPosition;
        orgRotate = rectPlayer.rotation;
        base.Start();
    }

    void OnPointerDown(PointerEventData data)
    {
        Vector2 uiPos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, data.position, data.enterEventCamera, out uiPos);
        // Keeps the grab point relative to the player so OnDrag moves it without jumping its pivot
        // to the pointer.
        offset = rectPlayer.anchoredPosition - uiPos;
    }
    void OnDrag(PointerEventData data)
    {
        isMove = true;
        Vector2 uiPos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, data.position, data.enterEventCamera, out uiPos);
        rectPlayer.anchoredPosition = uiPos + offset;
    }
    void OnPointerUp(PointerEventData data)
    {
        rectPlayer.anchoredPosition = orgPos;
        // A plain tap without a drag leaves the level running; only a real drag loses.
        if (isMove) {
            Defeat();
        }
        isMove = false;
    }
    void Update()
    {
        // Once the level is won or the water is reached, isDown is false and all fall and tilt
        // logic stops.
        if (!isDown) return;
        if (isDown) rectPlayer.anchoredPosition -= new Vector2(0f, speed * Time.deltaTime);
        downTime += Time.deltaTime;
        Debug.Log(downTime);
        if (isDown && Util.RectOverlaps(rectPlayer, rectWater, false)) {
            Defeat();
            isDown = false;
        }
        currCircle += GetQuadrant();
        // Steps in both directions share one counter, so +1 then -1 cancel. Four clockwise steps
        // reach 4 and count one circle, the same as four counter-clockwise steps reaching -4.
        if (currCircle >= 4 || currCircle <= -4) {
            currCircle = 0;
            circle++;
        }
        if (circle >= 2) {
            Victory();
            isDown = false;
            // Sets the player to a fixed -145° z angle as the winning pose.
            rectPlayer.rotation = Quaternion.Euler(0f, 0f, -145f);
        }
    }
    /// <summary>
    /// 象限变化:0为初始象限，1为顺时针去变化1，-1为逆时针象限变化1，0为未变化
    /// </summary>
    int GetQuadrant()
    {
        float x = Input.acceleration.x;
        float z = Input.acceleration.z;
        int index = 0;
        if (x < 0 && z < 0) {
            index = 0;
        }
        else if (x >= 0 && z < 0) {
            index = 1;
        }
        else if (x >= 0 && z >= 0) {
            index = 2;
        }
        else { //x < 0 && z>=0
            index = 3;
        }

        if (currIndex < 0) {
            currIndex = index;
        }
        else if (currIndex != index) {
            // Indexes wrap around 0 to 3: going from 0 to 3 gives 3 and from 3 to 0 gives -3, so
            // both wrap cases count as single steps. A jump of two quadrants (±2) updates
            // currIndex but returns 0.
            int offset = index - currIndex;
            currIndex = index;
            if (offset == -1 || offset == 3) {
                return 1;
            }
            else if (offset == 1 || offset == -3) {
                return -1;
            }
        }
        return 0;
    }

    protected override void Restart()
    {
        base.Restart();
        currIndex = -1;
        currCircle = 0;
        circle = 0;
        isDown = true;
        rectPlayer.anchoredPosition = orgPos;
        rectPlayer.rotation = orgRotate;
    }
}
