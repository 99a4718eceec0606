/*
 * Runs a robot-race level where shouting moves the player and dragging it loses. The player can
 * only be dragged horizontally, and releasing it after any drag calls Defeat. Update records from
 * the microphone and treats each rise of the peak level above MAX_VOLUME as one step, moving the
 * player length units right and alternating its running sprite. The tenth step calls Victory. The
 * Victory and Defeat overrides set isResult to halt Update, stop recording and drop the clip, and
 * Restart returns the player to its start position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

//机器人游戏
public class Level47 : LevelBase
{
    private RectTransform rect_root;
    private RectTransform rect_player;
    private Image img_player;
    private Vector2 orgPos;
    private Vector2 offset;
    private bool isMove;
    private Sprite spr_left;
    private Sprite spr_right;

    private AudioClip m_RecordClip;
    private int MAX_RECORD_TIME = 10;
    private float MAX_VOLUME = 0.5f;
    private float MIN_VOLUME = 0.1f;
    private float MAX_TIME = 10f;
    private string device;
    private bool isResult;
    private bool isRun;
    private bool isLeft;
    private int moveCount;
    private float length = 54f;

    protected override void Start()
    {
        rect_root = GetComponent<RectTransform>();
        rect_player = transform.Find("line/player").GetComponent<RectTransform>();
        img_player = rect_player.GetComponent<Image>();
        orgPos = rect_player.anchoredPosition;
        EventTriggerListener triggerListener = EventTriggerListener.Get(rect_player.transform);
        triggerListener.onPointerDown.AddListener(OnPointerDown);
        triggerListener.onDrag.AddListener(OnDrag);
        triggerListener.onPointerUp.AddListener(OnPointerUp);
        m_Listeners.Add(triggerListener);
        spr_right = ResourcesManager.Instance.Load<Sprite>("Artwork/ui/ui_pao1");
        spr_left = ResourcesManager.Instance.Load<Sprite>("Artwork/ui/ui_pao2");
        base.Start();
    }

    void OnPointerDown(PointerEventData data)
    {
        Vector2 worldPos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect_root, data.position, data.enterEventCamera, out worldPos);
        offset = rect_player.anchoredPosition - worldPos;
        isMove = false;
    }

    void OnDrag(PointerEventData data)
    {
        Vector2 worldPos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect_root, data.position, data.enterEventCamera, out worldPos);
        worldPos += offset;
        // Keeping y at its current value limits dragging to the horizontal line.
        worldPos.y = rect_player.anchoredPosition.y;
        rect_player.anchoredPosition = worldPos;
        isMove = true;
    }

    void OnPointerUp(PointerEventData data)
    {
        if (isMove)
        {
            Defeat();
        }
    }

    protected override void Defeat()
    {
        // Setting isResult halts Update's volume checks until Restart clears it.
        isResult = true;
        Microphone.End(device);
        if (m_RecordClip != null)
        {
            DestroyImmediate(m_RecordClip);
        }
        m_RecordClip = null;
        base.Defeat();
    }

    protected override void Victory()
    {
        isResult = true;
        Microphone.End(device);
        if (m_RecordClip != null)
        {
            DestroyImmediate(m_RecordClip);
        }
        m_RecordClip = null;
        base.Victory();
    }

    void Update()
    {
        if (isResult)
        {
            return;
        }

        if (m_RecordClip == null)
        {
            Microphone.End(device);
            m_RecordClip = Microphone.Start(device, true, MAX_RECORD_TIME, 16000);
        }

        float volume = GetVolume();
        // isRun works as an edge latch. A step happens only when the volume crosses above
        // MAX_VOLUME, and the volume must fall below it again before the next step, so one long
        // shout moves the player only once.
        if (!isRun && volume > MAX_VOLUME)
        {
            isRun = true;
            if (!isLeft)
            {
                img_player.sprite = spr_left;
            }
            else
            {
                img_player.sprite = spr_right;
            }
            isLeft = !isLeft;
            moveCount++;
            // With length 54, ten steps carry the player 540 units right of where it started.
            Vector2 p = rect_player.anchoredPosition;
            p.x += length;
            rect_player.anchoredPosition = p;
            if (moveCount >= 10)
            {
                Victory();
                return;
            }
        }
        else if (isRun && volume < MAX_VOLUME)
        {
            isRun = false;
        }
    }

    public float GetVolume()
    {
        if (m_RecordClip == null)
        {
            return 0f;
        }

        float levelMax = 0;
        float[] waveData = new float[128];
        // Reads the latest 128 samples ending at the write position; if fewer are available, the
        // level counts as silent.
        int micPosition = Microphone.GetPosition(device) - waveData.Length + 1;
        if (micPosition < 0)
        {
            return 0;
        }
        m_RecordClip.GetData(waveData, micPosition);

        for (int i = 0; i < waveData.Length; ++i)
        {
            float wavePeak = waveData[i];
            if (levelMax < wavePeak)
            {
                levelMax = wavePeak;
            }
        }
        return levelMax;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Microphone.End(device);
        if (m_RecordClip != null)
        {
            DestroyImmediate(m_RecordClip);
        }
    }

    protected override void Restart()
    {
        base.Restart();
        rect_player.anchoredPosition = orgPos;
        // Clearing isResult lets Update run again, and if a result already nulled the clip, Update
        // starts a new recording.
        isResult = false;
        isRun = false;
        isLeft = false;
        moveCount = 0;
    }
}
