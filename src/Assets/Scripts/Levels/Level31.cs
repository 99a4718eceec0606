/*
 * A level where the battery is charged by dragging it quickly back and forth, then dropped on the
 * character to power him before the rope is dragged onto him. Each change of horizontal drag
 * direction counts, and more than 10 within one press marks the battery charged, shows its spark
 * child and plays a sound. Every pointer release resets that count. Releasing the charged battery
 * over the character swaps his sprite and sets isElectric. Releasing the rope over him wins if
 * isElectric is set and loses otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 第31关：左右晃动电池充电，放到角色身上通电后再拖动绳子
/// </summary>
public class Level31 : LevelBase
{
    //开始位置
    private Vector2 pos_Rope, pos_Electric;

    /// <summary>
    /// The root rectangle is the space that drag points are converted into.
    /// </summary>
    private RectTransform rect, rectPlayer, rectRope, rectElectric;
    private GameObject obj_dian;
    //是否已充电
    private bool haveElectric;
    //是否通电
    private bool isElectric;

    /// <summary>
    /// Direction of the last horizontal drag step. A delta of zero counts as leftward.
    /// </summary>
    private bool isMoveRight;
    /// <summary>
    /// Direction reversals during the current press. For example, right, left, right, … repeated 11
    /// times makes it 11, which passes the limit of 10.
    /// </summary>
    private int moveCount;

    /// <summary>
    /// Called once in Start after the lookups, so Restart can return the rope and battery to these
    /// spots.
    /// </summary>
    private void SavePos()
    {
        pos_Rope = rectRope.anchoredPosition;
        pos_Electric = rectElectric.anchoredPosition;
    }

    protected override void Start()
    {
        rect = transform.GetComponent<RectTransform>();
        rectPlayer = transform.Find("player").GetComponent<RectTransform>();

        obj_dian = transform.Find("electric/dian").gameObject;

        rectRope = transform.Find("rope").GetComponent<RectTransform>();
        EventTriggerListener el = EventTriggerListener.Get(rectRope.gameObject);
        el.onDrag.AddListener(
                                (data) =>
                                {
                                    OnDrag(data, rectRope);
                                });
        el.onPointerUp.AddListener(
                            (data) =>
                            {
                                OnPointUp(data, rectRope);
                            });
        m_Listeners.Add(el);

        rectElectric = transform.Find("electric").GetComponent<RectTransform>();
        el = EventTriggerListener.Get(rectElectric.gameObject);
        el.onDrag.AddListener(
                                (data) =>
                                {
                                    OnDrag(data, rectElectric);
                                });
        el.onPointerUp.AddListener(
                            (data) =>
                            {
                                OnPointUp(data, rectElectric);
                            });
        m_Listeners.Add(el);

        SavePos();

        base.Start();
    }

    void OnDrag(UnityEngine.EventSystems.PointerEventData data, RectTransform r)
    {
        Vector2 pos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect,
                                                data.position,
                                                data.enterEventCamera,
                                                out pos);
        r.anchoredPosition = pos;

        // Only the battery counts shakes; the rope just follows the pointer.
        if (r == rectElectric)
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

            // Charging is kept once reached, because nothing here sets haveElectric back to false
            // except Restart.
            if (moveCount > 10)
            {
                haveElectric = true;
                obj_dian.SetActive(true);
                SoundManager.PlaySound("chongdian31");
            }
        }
    }

    void OnPointUp(UnityEngine.EventSystems.PointerEventData data, RectTransform r)
    {
        // Reset on every release of either object, so an interrupted shake starts again from zero.
        moveCount = 0;
        // Powering the character needs both an overlap on release and a charge gained earlier; an
        // uncharged battery dropped on him does nothing.
        if (r == rectElectric && Util.RectOverlaps(rectPlayer, r))
        {
            //通电
            if (haveElectric)
            {
                isElectric = true;
                Image img = rectPlayer.GetComponent<Image>();
                img.sprite = ResourcesManager.Instance.Load<Sprite>("Artwork/ui/ui_weixingfeng");
                img.SetNativeSize();
            }
        }

        // The rope decides the outcome on release over the character: a win if he is powered,
        // otherwise a loss.
        if (r == rectRope && Util.RectOverlaps(rectPlayer, r))
        {
            if (isElectric)
            {
                Victory();
            }
            else
            {
                Defeat();
            }
        }
    }

    protected override void Restart()
    {
        base.Restart();
        haveElectric = false;
        isElectric = false;
        isMoveRight = false;
        moveCount = 0;

        // Hides the spark again and restores the unpowered sprite, so charging has to be repeated.
        obj_dian.SetActive(false);
        Image img = rectPlayer.GetComponent<Image>();
        img.sprite = ResourcesManager.Instance.Load<Sprite>("Artwork/ui/ui_xingfenzhuangtai");
        img.SetNativeSize();

        rectRope.anchoredPosition = pos_Rope;
        rectElectric.anchoredPosition = pos_Electric;
    }

    protected override void Defeat()
    {
        base.Defeat();
        // The charging sound started in OnDrag is stopped on both loss and win.
        SoundManager.StopSound("chongdian31");
    }

    protected override void Victory()
    {
        base.Victory();
        SoundManager.StopSound("chongdian31");
    }
}
