/*
 * Runs a football level driven by a drag on the ball and by microphone loudness. A sideways drag
 * of more than 200 pixels from the press point swaps in a rotated ball sprite, and after that more
 * than 16 direction changes mark the ball fixed. Meanwhile Update records from the first
 * microphone. Once the peak level stays above MAX_VOLUME for over MAX_TIME seconds, it ends the
 * level, with Victory only if both drag stages are done. The Victory and Defeat overrides stop
 * recording and drop the clip, and Restart clears the stages so that Update starts a fresh
 * recording.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

//怒射
public class Level46 : LevelBase
{
    private bool isRotateBall;
    private bool isFixed;
    private bool isResult;
    private Image img_ball;
    private const int MOVECOUNT = 8;
    private Vector2 posDown;
    private bool isMove;
    private AudioClip m_RecordClip;
    private int MAX_RECORD_TIME = 10;
    private float MAX_VOLUME = 0.4f;
    private float MAX_TIME = 1.5f;
    private string device;
    private float elapsedTime;
    private bool isMoveRight;
    private bool isMoveLeft;
    private int moveCount;

    protected override void Start()
    {
        img_ball = transform.Find("football").GetComponent<Image>();
        EventTriggerListener triggerListener = EventTriggerListener.Get(img_ball.gameObject);
        triggerListener.onPointerDown.AddListener(OnPointerDown);
        triggerListener.onDrag.AddListener(OnDrag);
        triggerListener.onPointerUp.AddListener(OnPointerUp);
        m_Listeners.Add(triggerListener);

        if (Microphone.devices.Length > 0)
        {
            device = Microphone.devices[0];
        }
        else
        {
            Debug.LogError("Missed microphone");
        }

        base.Start();
    }

    void Update()
    {
        if (isResult)
        {
            return;
        }

        // A null clip means recording is not running, either on the first frame or after a result,
        // so a looping ten-second recording at 16 kHz is started.
        if (m_RecordClip == null)
        {
            Microphone.End(device);
            m_RecordClip = Microphone.Start(device, true, MAX_RECORD_TIME, 16000);
        }

        // The loud spell must be unbroken: a single quiet frame sets elapsedTime back to zero.
        if (GetVolume() > MAX_VOLUME)
        {
            elapsedTime += Time.deltaTime;
        }
        else
        {
            elapsedTime = 0f;
        }

        if (elapsedTime > MAX_TIME)
        {
            if (!isRotateBall || !isFixed)
            {
                Defeat();
            }
            else
            {
                img_ball.sprite = ResourcesManager.Instance.Load<Sprite>("Artwork/ui/ui_zuqiudaqi");
                Victory();
            }
            isResult = true;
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
        // Start of the newest 128 samples: at write position 1000 the read covers samples 873 to
        // 1000. Fewer than 127 samples since recording began, or since the loop wrapped, give a
        // negative start and a volume of 0.
        int micPosition = Microphone.GetPosition(device) - waveData.Length + 1;
        if (micPosition < 0)
        {
            return 0;
        }
        m_RecordClip.GetData(waveData, micPosition);

        // The level is the largest sample value; because levelMax starts at 0, negative samples
        // never raise it.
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

    protected override void Defeat()
    {
        base.Defeat();
        Microphone.End(device);
        if (m_RecordClip != null)
        {
            DestroyImmediate(m_RecordClip);
        }
        m_RecordClip = null;
    }

    protected override void Victory()
    {
        base.Victory();
        Microphone.End(device);
        if (m_RecordClip != null)
        {
            DestroyImmediate(m_RecordClip);
        }
        m_RecordClip = null;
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

    void OnPointerDown(PointerEventData data)
    {
        posDown = data.position;
        isMoveRight = false;
        isMoveLeft = false;
        moveCount = 0;
        isMove = false;
    }

    void OnDrag(PointerEventData data)
    {
        isMove = true;
        // The horizontal distance is in screen pixels and is measured from where the press began.
        if (!isRotateBall && Mathf.Abs(data.position.x - posDown.x) > 200f)
        {
            isRotateBall = true;
            img_ball.sprite = ResourcesManager.Instance.Load<Sprite>("Artwork/ui/ui_zuqiudaqi3");
            img_ball.SetNativeSize();
        }
        if (isRotateBall && !isFixed)
        {
            if (data.delta.x > 0)
            {
                if (!isMoveRight)
                {
                    moveCount++;
                }
                isMoveRight = true;
            }
            else
            {
                if (isMoveRight)
                {
                    moveCount++;
                }
                isMoveRight = false;
            }
            if (!isFixed && moveCount > 16)
            {
                isFixed = true;
                img_ball.sprite = ResourcesManager.Instance.Load<Sprite>("Artwork/ui/level46");
                img_ball.SetNativeSize();
            }
        }
    }

    void OnPointerUp(PointerEventData data)
    {
        // A press and release with no drag in between ends the level as a defeat and stops Update
        // from judging the volume.
        if (!isMove)
        {
            Defeat();
            isResult = true;
        }
        moveCount = 0;
    }

    protected override void Restart()
    {
        base.Restart();
        isRotateBall = false;
        isMoveRight = false;
        isMoveLeft = false;
        isFixed = false;
        moveCount = 0;
        elapsedTime = 0f;
        isResult = false;
        img_ball.sprite = ResourcesManager.Instance.Load<Sprite>("Artwork/ui/ui_zuqiudaqi2");
        img_ball.SetNativeSize();
    }
}
