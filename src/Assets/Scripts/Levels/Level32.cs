/*
 * A level where tapping the TV wins only when SystemInfo.batteryStatus reads Charging, NotCharging
 * or Full; Discharging and Unknown call Defeat. On success the TV sprite changes, a sound plays,
 * and Victory runs through a 2-second Timer, which OnDisable deletes if it is still pending.
 * isFinish makes the tap one-shot until Restart.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 第32关：点击电视开关
/// </summary>
public class Level32 : LevelBase
{
    private Button btn;
    private bool isCharge, isFinish;

    /// <summary>
    /// Id from Timer.Add, where 0 means no timer has been started.
    /// </summary>
    private uint timerID;
    protected override void Start()
    {
        btn = transform.Find("tv").GetComponent<Button>();
        btn.onClick.AddListener(OnClick);

        base.Start();
    }

    void OnDisable()
    {
        if (timerID > 0)
        {
            Timer.Delete(timerID);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (btn != null)
        {
            btn.onClick.RemoveAllListeners();
        }
    }

    void OnClick()
    {
        if (isFinish)
        {
            return;
        }

        // Set before the battery check, so a second tap is ignored even after a defeat, until
        // Restart.
        isFinish = true;
        BatteryStatus status = SystemInfo.batteryStatus;
        if (status == BatteryStatus.Charging || status == BatteryStatus.NotCharging || status == BatteryStatus.Full)
        {
            // Victory is delayed 2 seconds through the timer, so the lit TV sprite and the sound
            // play first.
            timerID = Timer.Add(2.0f, Victory);
            transform.Find("tv").GetComponent<Image>().sprite = ResourcesManager.Instance.Load<Sprite>("Artwork/ui/ui_dianshiliang");
            SoundManager.PlaySound("dianshi32");
        }
        else
        {
            Defeat();
        }
    }

    protected override void Restart()
    {
        base.Restart();

        isFinish = false;
        isCharge = false;

        // Puts back the unlit TV sprite that a successful tap replaced.
        transform.Find("tv").GetComponent<Image>().sprite = ResourcesManager.Instance.Load<Sprite>("Artwork/ui/ui_dianshian");
    }

    protected override void Defeat()
    {
        base.Defeat();
        SoundManager.StopSound("dianshi32");
    }

    protected override void Victory()
    {
        base.Victory();
        SoundManager.StopSound("dianshi32");
    }
}
