/*
 * Runs a basketball level: the player drags the ball and the hoop into place, then presses btn to
 * drop the ball at speed units per second. The shot wins if the ball was high enough above the
 * hoop at the press and then overlaps it while falling. Otherwise it loses after falling
 * MAX_MOVE_DISTANCE, or, if the ball was never launched, when the MAX_TIME countdown reaches zero.
 * m_fMatchEndTime also serves as the round's started flag: drags and the button do nothing until
 * Restart sets it above 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Level34 : LevelBase {
    /// <summary>
    /// Fall distance after which a launched ball that has not scored counts as a miss; at speed 150
    /// that takes about 6.7 s.
    /// </summary>
    private float MAX_MOVE_DISTANCE = 1000.0f;
    [SerializeField]
    private FControls m_BasketBall;
    [SerializeField]
    private FControls m_BasketKuang;
    [SerializeField]
    private int MAX_TIME = 3;
    [SerializeField]
    private Button btn;
    [SerializeField]
    private RectTransform m_ParentRect;
    /// <summary>
    /// True from the button press until the fall ends; while true, Update moves the ball and no
    /// longer applies the countdown.
    /// </summary>
    private bool m_bIsPlaying = false;
    [SerializeField]
    private float speed = 150.0f;
    private float m_fMoveDis = 0;
    private float m_fMatchEndTime = 0.0f;
    [SerializeField]
    private FText m_Tip;
    /// <summary>
    /// Set at launch when the ball starts more than 3/5 of the hoop's height above the hoop; an
    /// overlap without it does not win.
    /// </summary>
    private bool isHeight = false;
    protected override void Start() {
        EventTriggerListener triggerListener = null;
        if (m_BasketBall != null) {
            m_BasketBall.initialPos = m_BasketBall.rect.anchoredPosition;
            triggerListener = EventTriggerListener.Get(m_BasketBall.rect.gameObject);
            if (triggerListener != null) {
                triggerListener.onDrag.AddListener(delegate (PointerEventData eventData) {
                    OnDrag(m_BasketBall.rect, eventData);
                });
                triggerListener.onEndDrag.AddListener(delegate (PointerEventData eventData) {
                    OnEndDrag(m_BasketBall.rect, eventData);
                });
                m_Listeners.Add(triggerListener);
            }
        }
        if (m_BasketKuang != null) {
            m_BasketKuang.initialPos = m_BasketKuang.rect.anchoredPosition;
            triggerListener = EventTriggerListener.Get(m_BasketKuang.rect.gameObject);
            if (triggerListener != null) {
                triggerListener.onDrag.AddListener(delegate (PointerEventData eventData) {
                    OnDrag(m_BasketKuang.rect, eventData);
                });
                triggerListener.onEndDrag.AddListener(delegate (PointerEventData eventData) {
                    OnEndDrag(m_BasketKuang.rect, eventData);
                });
                m_Listeners.Add(triggerListener);
            }
        }
        if (btn != null) {
            btn.onClick.AddListener(onClickStart);
        }
        m_Tip.text = "";
        base.Start();
    }

    protected override void Restart() {
        base.Restart();
        isHeight = false;
        m_fMoveDis = 0f;
        if (m_BasketBall != null) {
            m_BasketBall.rect.anchoredPosition = m_BasketBall.initialPos;
        }
        if (m_BasketKuang != null) {
                m_BasketKuang.rect.anchoredPosition = m_BasketKuang.initialPos;
        }
        m_fMatchEndTime = 0;
        m_Tip.text = "";
        // The countdown sound started here is stopped by Defeat, Victory and OnDestroy.
        m_fMatchEndTime = Time.time + MAX_TIME;
        SoundManager.PlaySound("daojishi27_28_34", true);
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        if (btn != null) {
            btn.onClick.RemoveAllListeners();
        }
        m_bIsPlaying = false;
        SoundManager.StopSound("daojishi27_28_34");
    }
    void Update() {
        // Nothing runs until Restart has set a deadline.
        if (m_fMatchEndTime > 0) {
            if (is_game_running) {
                int nLeftTime = Mathf.Clamp(Mathf.CeilToInt(m_fMatchEndTime - Time.time), 0, MAX_TIME);
                // The text is the localized game.end format filled with the seconds left, rounded
                // up: 2.4 s left shows 3.
                m_Tip.text = string.Format (Localization.Instance.Get("game.end"), nLeftTime);
                if (m_bIsPlaying) {
                    Vector2 pos = m_BasketBall.rect.anchoredPosition;
                    pos.y -= Time.deltaTime * speed;
                    m_fMoveDis += Time.deltaTime * speed;
                    m_BasketBall.rect.anchoredPosition = pos;
                    // The overlap is tested on every frame of the fall, so the ball scores while
                    // passing through the hoop, provided isHeight was set at launch.
                    if (Util.RectOverlaps(m_BasketKuang.rect, m_BasketBall.rect, true) == true && isHeight == true) {
                        m_bIsPlaying = false;
                        Victory();
                    } else if (m_fMoveDis >= MAX_MOVE_DISTANCE) {
                        m_bIsPlaying = false;
                        Defeat();
                    }
                } else if(nLeftTime <= 0){
                    Defeat();
                }
            }
        }
    }

    /// <summary>
    /// Ondrag
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="eventData"></param>
    private void OnDrag(RectTransform rect, PointerEventData eventData) {
        if(m_fMatchEndTime <= 0) {
            return;
        }
        Vector2 pos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRect, eventData.position, eventData.enterEventCamera, out pos);
        // The hoop keeps its starting x and only slides vertically between y -200 and 13.
        if (rect == m_BasketKuang.rect) {
            pos.x = m_BasketKuang.initialPos.x;
            pos.y = Mathf.Clamp(pos.y, -200, 13);
        } else {
            // The ball moves freely on x, but its y stays between -300 and a quarter of the hoop's
            // height above the hoop's starting y. For example, a hoop starting at y 0 with height
            // 100 caps the ball at 25.
            pos.y = Mathf.Clamp(pos.y, -300, m_BasketKuang.initialPos.y + m_BasketKuang.rect.sizeDelta.y * 1/4);
        }
        rect.anchoredPosition = pos;
    }

    /// <summary>
    /// OnEndDrag
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="eventData"></param>
    private void OnEndDrag(RectTransform rect, PointerEventData eventData) {
        if (m_fMatchEndTime <= 0) {
            return;
        }
        Vector2 pos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ParentRect, eventData.position, eventData.enterEventCamera, out pos);
        if (rect == m_BasketKuang.rect) {
            pos.x = m_BasketKuang.initialPos.x;
            pos.y = Mathf.Clamp(pos.y, -200, 13);
        } else {
            pos.y = Mathf.Clamp(pos.y, -300, m_BasketKuang.initialPos.y + m_BasketKuang.rect.sizeDelta.y * 1 / 4);
        }
        rect.anchoredPosition = pos;
    }

    /// <summary>
    /// 失败
    /// </summary>
    protected override void Defeat() {
        base.Defeat();
        SoundManager.StopSound("daojishi27_28_34");
    }

    /// <summary>
    /// 胜利
    /// </summary>
    protected override void Victory() {
        base.Victory();
        SoundManager.StopSound("daojishi27_28_34");
    }

    /// <summary>
    /// OnclickStart
    /// </summary>
    private void onClickStart() {
        // Ignored before the first Restart.
        if (m_fMatchEndTime <= 0) {
            return;
        }
        // Tested against the hoop's current position: with the hoop at y -100 and height 100, the
        // ball must start above -40. Because the ball's drag cap follows the hoop's starting y, a
        // dragged ball only clears this line once the hoop has been lowered by more than 0.35 of
        // its height.
        if (m_BasketBall.rect.anchoredPosition.y > m_BasketKuang.rect.anchoredPosition.y + m_BasketKuang.rect.sizeDelta.y*3/5) {
            isHeight = true;
        }
        m_bIsPlaying = true;
    }
}
