/*
 * Gates a kick-the-ball level on microphone input. While shooting is not yet allowed, Update keeps
 * a recording running and samples Volume every frame. Holding the peak at or above MAX_VOLUME for
 * MAX_TIME seconds in a row unlocks shooting. Clicking the ball before that loses; clicking it
 * afterwards sets m_bIsShooting, and Update then moves the ball upward until it overlaps m_Door
 * and calls Victory. Victory and Restart stop the microphone and destroy the recorded clip.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Level38 : LevelBase
{
    [SerializeField]
    private RectTransform m_Door;
    [SerializeField]
    private FControls m_FootBall;
    [SerializeField]
    private RectTransform m_ParentRect;
    private float MIN_BEGIN_ALERT = 1;
    private bool bIsAllowShootDoor;
    private float m_fShootSpeed = 300;
    private float m_fStartTime;
    private bool m_bIsShooting;

    private AudioClip m_RecordClip;
    private string device;


    private int MAX_RECORD_TIME = 100;
    private float MAX_VOLUME = 0.5f;
    private float MAX_TIME = 0.5f;
    private float elapsedTime;

    protected override void Start()
    {
        if (null != m_FootBall)
        {
            RectTransform rect = m_FootBall.rect;
            m_FootBall.initialPos = rect.anchoredPosition;

            var eventListener = EventTriggerListener.Get(rect.gameObject);
            if (null != eventListener)
            {
                eventListener.onPointerClick.AddListener((PointerEventData eventData) => { OnPointerClick(rect, eventData); });
                m_Listeners.Add(eventListener);
            }
        }

        base.Start();
    }

    protected override void Restart()
    {
        m_fStartTime = 0;
        m_bIsShooting = false;
        if (m_FootBall != null)
        {
            m_FootBall.rect.anchoredPosition = m_FootBall.initialPos;
        }
        bIsAllowShootDoor = false;
        // The recording is stopped and the clip dropped so the first Update after the restart
        // starts a fresh clip.
        Microphone.End(device);
        if (m_RecordClip != null)
        {
            Object.DestroyImmediate(m_RecordClip);
        }
        m_RecordClip = null;
        base.Restart();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Microphone.End(device);
    }

    public float Volume
    {
        get
        {
            // Returns the largest sample in the 128 samples ending at the microphone's current
            // write position. Because samples are signed, only positive peaks raise the result.
            var maxLevel = 0f;

            // picking most loud fragment
            var curPos = Microphone.GetPosition(device) - 128 + 1; // 128 = array length 
            // Before 128 samples have been recorded the start index would be negative, so the
            // volume is reported as silence.
            if (curPos < 0) return 0f;
            float[] waveData = new float[128];
            m_RecordClip.GetData(waveData, curPos);
            for (int i = 0; i < waveData.Length; i++)
            {
                var wavePeak = waveData[i];

                if (maxLevel < wavePeak)
                    maxLevel = wavePeak;
            }
            return maxLevel;
        }
    }


    void Update()
    {
        if (!is_game_running)
            return;

        if (m_bIsShooting)
        {
            // Example: at 300 units per second and a 1/60 s frame, the ball rises 5 units.
            float distance = Time.deltaTime * m_fShootSpeed;
            var pos = new Vector2(m_FootBall.rect.anchoredPosition.x, m_FootBall.rect.anchoredPosition.y + distance);
            m_FootBall.rect.anchoredPosition = pos;

            if (Util.RectOverlaps(m_Door, m_FootBall.rect, true))
            {
                Victory();
                // Clearing the flag stops the ball and keeps Victory from being called again on
                // later frames.
                m_bIsShooting = false;
            }
        }
        // 如果不允许射门
        if (!bIsAllowShootDoor)
        {
            // Restarts recording when there is no clip or it has stopped. The clip does not loop
            // and lasts MAX_RECORD_TIME seconds at 16000 Hz, so it ends on its own after that
            // time.
            if (m_RecordClip == null || !Microphone.IsRecording(device))
            {
                m_RecordClip = Microphone.Start(device, false, MAX_RECORD_TIME, 16000);
            }

            // Only consecutive loud frames count; a single quiet frame sets the timer back to
            // zero. Example: at 60 fps with MAX_TIME 0.5, about 30 frames in a row at 0.5 or above
            // are needed.
            if (this.Volume >= MAX_VOLUME)
            {
                elapsedTime += Time.deltaTime;
            }
            else
            {
                elapsedTime = 0;
            }

            if (elapsedTime >= MAX_TIME)
            {
                // Once this is set, this block no longer runs, so the microphone is neither
                // restarted nor sampled.
                bIsAllowShootDoor = true;
            }
        }
    }

    void OnPointerClick(RectTransform rect, PointerEventData eventData)
    {
        // Clicking the ball before the shout has unlocked shooting loses the level.
        if (!bIsAllowShootDoor)
        {
            Defeat();
            return;
        }
        m_bIsShooting = true;
    }

    void CheckMatch()
    {
    }

    protected override void Defeat()
    {
        base.Defeat();
    }

    protected override void Victory()
    {
        base.Victory();
        //停止录音
        Microphone.End(device);
        if (m_RecordClip != null)
        {
            Object.DestroyImmediate(m_RecordClip);
        }
        m_RecordClip = null;
    }
}
