/*
 * Runs a microphone-driven level in which the tennis ball sinks at drop_speed each frame until
 * loud enough input lifts it at drop_speed + default_speed. Reaching m_Win wins, and the
 * MAX_MATCH_TIME countdown running out loses. Start records the starting positions, hooks drag
 * handlers that pin the player and racket to the pointer, and picks the first microphone. Restart
 * puts all three back and restarts the countdown. Update keeps recording from that device, and
 * GetPower reads the newest audio to decide when to lift the ball.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Level33 : LevelBase {
    [SerializeField]
    private FControls m_TennisBall;
    [SerializeField]
    private FControls m_TennisRacket;
    [SerializeField]
    private FControls m_Player;
    [SerializeField]
    private RectTransform m_ParentRect;
    [SerializeField]
    private float drop_speed = -50.0f;                          // 网球下落速度
    [SerializeField]
    private float default_speed = 400.0f;                       // 正常速度
    [SerializeField]
    private int MAX_RECORD_TIME = 100;                          // 最大录制时长
    [SerializeField]
    private int MAX_MATCH_TIME = 3;                             // 最大匹配时长
    private string device = "";
    private int   m_nStartMatchInvoke = 0;
    private AudioClip m_RecordClip = null;
    [SerializeField]
    private RectTransform m_Lost;
    [SerializeField]
    private RectTransform m_Win;
    [SerializeField]
    private Text m_Tip;

    /// <summary>
    /// Summed only over frames whose peak level exceeds 0.5 and never cleared by quiet frames, so
    /// separate loud bursts add up to the 0.5 s trigger.
    /// </summary>
    private float elapsedTime = 0.0f;
    private float m_fMatchEndTime = 0.0f;
    /// <summary>
    /// Upward speed added to drop_speed: 0 until the ball is lifted, then default_speed until
    /// Restart or Defeat clears it.
    /// </summary>
    private float real_speed = 0.0f;
    protected override void Start() {
        EventTriggerListener triggerListener = null;
        if (m_TennisBall != null) {
            m_TennisBall.initialPos = m_TennisBall.rect.anchoredPosition;
        }
        if (m_Player != null) {
            m_Player.initialPos = m_Player.rect.anchoredPosition;
            triggerListener = EventTriggerListener.Get(m_Player.rect.gameObject);
            if (triggerListener != null) {
                triggerListener.onDrag.AddListener(delegate (PointerEventData eventData) {
                    OnDrag(m_Player.rect, eventData);
                });
                triggerListener.onEndDrag.AddListener(delegate (PointerEventData eventData) {
                    OnEndDrag(m_Player.rect, eventData);
                });
                m_Listeners.Add(triggerListener);
            }
        }
        if (m_TennisRacket != null) {
            m_TennisRacket.initialPos = m_TennisRacket.rect.anchoredPosition;
            triggerListener = EventTriggerListener.Get(m_TennisRacket.rect.gameObject);
            if (triggerListener != null) {
                triggerListener.onDrag.AddListener(delegate (PointerEventData eventData) {
                    OnDrag(m_TennisRacket.rect, eventData);
                });
                triggerListener.onEndDrag.AddListener(delegate (PointerEventData eventData) {
                    OnEndDrag(m_TennisRacket.rect, eventData);
                });
                m_Listeners.Add(triggerListener);
            }
        }
        // Only the first listed device is used; with none, device stays empty and an error is
        // logged.
        if (Microphone.devices.Length > 0) {
            device = Microphone.devices[0];
        } else {
            Debug.LogError("Missed microphone");
        }
        is_game_running = false;
        base.Start();
    }

    protected override void Restart() {
        m_fMatchEndTime = Time.time + MAX_MATCH_TIME;
        real_speed = 0.0f;
        elapsedTime = 0.0f;
        if (m_TennisRacket != null) {
            m_TennisRacket.rect.anchoredPosition = m_TennisRacket.initialPos;
        }
        if (m_TennisBall != null) {
            m_TennisBall.rect.anchoredPosition = m_TennisBall.initialPos;
        }
        if (m_Player != null) {
            m_Player.rect.anchoredPosition = m_Player.initialPos;
        }
        base.Restart();
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        Microphone.End(device);
    }

    void Update() {
        if (is_game_running == true) {
            // Recording runs without looping for MAX_RECORD_TIME seconds at 16000 Hz and is
            // started again whenever it has stopped, so GetPower keeps getting fresh samples.
            if (m_RecordClip == null || !Microphone.IsRecording(device)) {
                m_RecordClip = Microphone.Start(device, false, MAX_RECORD_TIME, 16000);
            }
            // Once real_speed has been set, this block is skipped, so the lift happens once per
            // round.
            if (GetPower() > 0.5f && real_speed <= 0) {
                elapsedTime += Time.deltaTime;
                if (elapsedTime >= 0.5f) {
                    real_speed = default_speed;
                }
            }

            // Per-frame vertical step: at 50 fps before lifting, -50 * 0.02 = -1 unit; after
            // lifting, (-50 + 400) * 0.02 = 7 units upward.
            float y_length = (drop_speed + real_speed) * Time.deltaTime;
            Vector2 position = Vector2.zero;
            if (real_speed <= 0) {
                position.x = m_TennisBall.rect.anchoredPosition.x;
                position.y = m_TennisBall.rect.anchoredPosition.y + y_length;
            } else {
                position.x = m_TennisBall.rect.anchoredPosition.x;
                position.y = m_TennisBall.rect.anchoredPosition.y + y_length;
            }
            m_TennisBall.rect.anchoredPosition = position;

            // The win check returns before the countdown check, so a ball reaching m_Win on the
            // last frame still wins.
            if (Util.RectOverlaps(m_Win, m_TennisBall.rect, true)) {
                Victory();
                return;
            }
            // Seconds left are rounded up and clamped: 2.3 s left shows 3s, and after the deadline
            // the value is 0 and Defeat is called.
            int nLeftTime = Mathf.CeilToInt(Mathf.Clamp(m_fMatchEndTime - Time.time, 0, MAX_MATCH_TIME));
            if (m_Tip != null) {
                m_Tip.text = nLeftTime.ToString() + "s";
            }
            if (nLeftTime <= 0) {
                Defeat();
            }
        }
    }

    /// <summary>
    /// Returns the largest sample value among the 128 samples ending at the microphone's current
    /// write position, e.g. position 1000 reads offsets 873 to 1000. It returns 0 until at least
    /// 127 samples exist, and because maxLevel starts at 0, a window with only negative samples
    /// also yields 0.
    /// </summary>
    private float GetPower() {
        float maxLevel = 0; //能量的大小
        float[] samples = new float[128]; //音频的采样点数
        int vPos;
        //得到麦克风当前的读取位置 
        vPos = (Microphone.GetPosition(device) - samples.Length) + 1; //麦克风数据处理
        if (vPos < 0) {
            return 0;
        }
        m_RecordClip.GetData(samples, vPos );
        for (int i = 0; i < samples.Length; ++i) {
            float level = samples[i];
            if (maxLevel < level) {
                maxLevel = level;
            }
        }
        return maxLevel; //返回捕获的能量 
    }

    /// <summary>
    /// Places the element at the pointer converted into m_ParentRect's local space with no grab
    /// offset, so the element jumps to the pointer.
    /// </summary>
    private void OnDrag(RectTransform rect, PointerEventData eventData) {
        Vector2 pos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRect, eventData.position, eventData.enterEventCamera, out pos);
        rect.anchoredPosition = pos;
    }

    private void OnEndDrag(RectTransform rect, PointerEventData eventData) {
        Vector2 pos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRect, eventData.position, eventData.enterEventCamera, out pos);
        rect.anchoredPosition = pos;
    }

    /// <summary>
    /// Clears the lift so the ball stops rising after a loss.
    /// </summary>
    protected override void Defeat() {
        base.Defeat();
        real_speed = 0;
    }
}
