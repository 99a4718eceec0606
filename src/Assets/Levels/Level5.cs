/*
 * A rating-prompt level: the bad button completes the level at once, while the good button opens
 * the store when the SDK switch allows it. OnApplicationPause records when the app goes to the
 * background. On return from the store, it completes the level only if the player stayed away at
 * least MAX_FIVE_STAR seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class Level5 : LevelBase
{
    RectTransform parent;
    Button btn_good, btn_bad;


    const float MAX_FIVE_STAR = 6f;

    float m_fLeaveTime = 0f;

    protected override void Start()
    {
        parent = transform.GetComponent<RectTransform>();
        btn_good = transform.Find("good").GetComponent<Button>();
        btn_bad = transform.Find("bad").GetComponent<Button>();
        btn_good.onClick.AddListener(OnClickGood);
        btn_bad.onClick.AddListener(OnClickBad);
        base.Start();
    }

    private void OnClickBad()
    {
        GameManager.Instance.OnLevelSuccess(false);
    }

    private void OnClickGood()
    {
        if (ZeusSDK.switchState(ZeusSDK.SWITCH_MARKET))
        {
            ZeusSDK.gotoMarket();
        }
        else
        {
            GameManager.Instance.OnLevelSuccess(false);
        }
    }

    void Update()
    {
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            if (!ZeusSDK.isGotoMarket)
            {
                return;
            }
            ZeusSDK.isGotoMarket = false;
            // Example: pausing at 10.0 s and resuming at 17.5 s gives 7.5 ≥ 6, so the level
            // completes. A zero leave time means no pause was recorded.
            if (m_fLeaveTime > 0 && Time.realtimeSinceStartup - m_fLeaveTime >= MAX_FIVE_STAR)
            {
                GameManager.Instance.OnLevelSuccess(false);
            }
            m_fLeaveTime = 0f;
        }
        else
        {
            m_fLeaveTime = Time.realtimeSinceStartup;
        }
    }
}
