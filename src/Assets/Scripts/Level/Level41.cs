/*
 * Runs a shout-to-win level. Start picks the first microphone device. Update keeps a looping
 * recording running and sums the time of consecutive frames whose peak is above MAX_VOLUME; once
 * that passes MAX_TIME it swaps the football sprite and wins. Clicking the football loses.
 * Victory, Defeat and OnDestroy stop the microphone and destroy the clip, and isResult freezes
 * Update until Restart clears it and restores the first sprite.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Level41 : LevelBase
{
    private UnityEngine.UI.Button btn;

    private AudioClip m_RecordClip;
    private string device;

    private int MAX_RECORD_TIME = 10;
    private float MAX_VOLUME = 0.4f;
    private float MAX_TIME = 1.5f;
    private float elapsedTime;
    /// <summary>
    /// Set once the round has a result; while true, Update does nothing.
    /// </summary>
    private bool isResult;

    protected override void Start()
    {
        btn = this.transform.Find("football").GetComponent<Button>();
        if (null != btn)
        {
            btn.onClick.AddListener(OnClick);
        }
        if (Microphone.devices.Length > 0)
        {
            // The first listed device is used; with none, device stays unassigned and an error is
            // logged.
            device = Microphone.devices[0];  //录音设备
        }
        else
        {
            Debug.LogError("Missed microphone");
        }


        base.Start();
    }

    void OnClick()
    {
        isResult = true;
        Defeat();
    }

    protected override void Defeat()
    {
        base.Defeat();
        Microphone.End(device);
        if (m_RecordClip != null)
        {
            Object.DestroyImmediate(m_RecordClip);
        }
        m_RecordClip = null;
    }

    protected override void Victory()
    {
        base.Victory();
        Microphone.End(device);
        if (m_RecordClip != null)
        {
            Object.DestroyImmediate(m_RecordClip);
        }
        m_RecordClip = null;
    }

    void Update()
    {
        if (isResult)
            return;

        // Victory and Defeat null the clip, so after Restart this starts a new recording. Any
        // previous session is ended first.
        if (m_RecordClip == null)
        {
            Microphone.End(device);
            // Looping clip of MAX_RECORD_TIME seconds at 16000 Hz; the write position wraps around
            // it.
            m_RecordClip = Microphone.Start(device, true, MAX_RECORD_TIME, 16000);
        }

        // Strictly above the threshold; a frame at or below it sets the timer back to zero.
        // Example: 1.5 s at 60 fps is about 90 loud frames in a row.
        if (this.GetVolume() > MAX_VOLUME)
        {
            elapsedTime += Time.deltaTime;
        }
        else
        {
            elapsedTime = 0;
        }
        if (elapsedTime > MAX_TIME)
        {

            // The sprite is swapped before Victory; Restart loads the other sprite back.
            Image image = this.transform.Find("football").GetComponent<Image>();
            image.sprite = ResourcesManager.Instance.Load<Sprite>(("Artwork/ui/ui_zuqiudaqi"));
            image.SetNativeSize();

            Victory();
            // Set after Victory so later frames stop sampling.
            isResult = true;
        }
    }
    public float GetVolume()
    {
        if (m_RecordClip == null)
            return 0;
        var maxLevel = 0f;

        // picking most loud fragment
        var curPos = Microphone.GetPosition(device) - 128 + 1; // 128 = array length 
        // Example: GetPosition 100 gives -27, so the first 127 samples after a start or wrap read
        // as silence.
        if (curPos < 0)
            return 0f;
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

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (btn != null)
        {
            btn.onClick.RemoveAllListeners();
        }

        Microphone.End(device);
        if (m_RecordClip != null)
        {
            Object.DestroyImmediate(m_RecordClip);
        }
    }
    protected override void Restart()
    {
        base.Restart();
        Image image = this.transform.Find("football").GetComponent<Image>();
        image.sprite = ResourcesManager.Instance.Load<Sprite>(("Artwork/ui/ui_zuqiudaqi2"));
        image.SetNativeSize();

        // Clearing the flag lets Update start recording again; elapsedTime is reset so no loud
        // time carries over.
        isResult = false;

        elapsedTime = 0;
    }
}
