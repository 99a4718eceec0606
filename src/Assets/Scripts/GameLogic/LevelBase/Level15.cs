/*
 * Runs a long-press puzzle over four children named 0 to 3, where the first three also hold a
 * hidden child button. A press that stays within 30 pixels for more than two seconds reveals that
 * child's button. Pressing a revealed button swaps the sprite under 3/player and wins half a
 * second later. Clicking any of the four images without a long press loses. Restart hides the
 * buttons again and restores the sprite and the touch state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class Level15 : LevelBase
{
    private const int Count = 4;
    /// <summary>
    /// 触摸时间
    /// </summary>
    private float touchTime = 0;
    /// <summary>
    /// 触摸下标
    /// </summary>
    private int touchIndex = 0;
    /// <summary>
    /// 是否移动
    /// </summary>
    private bool isMove = false;
    /// <summary>
    /// 是否复制
    /// </summary>
    private bool isCopy = false;
    /// <summary>
    /// 是否长按
    /// </summary>
    private bool isLongTouch = false;
    /// <summary>
    /// 按下位置
    /// </summary>
    private Vector2 touchPos = Vector2.zero;
    /// <summary>
    /// Pending victory timer, cancelled in OnDestroy.
    /// </summary>
    uint timerID;
    private List<Button> m_Btns;

    protected override void Start()
    {
        m_Btns = new List<Button>();
        for (int i = 0; i < Count; i++)
        {
            int idx = i;
            Transform go = transform.Find(i.ToString());
            Button btn = null;
            // Only children 0 to 2 get the hidden button and the press tracking; child 3 only gets
            // the image click.
            if (i < 3)
            {
                btn = go.Find("Button").GetComponent<Button>();
                btn.onClick.AddListener(delegate { OnClickButton(idx); });
                m_Btns.Add(btn);
                EventTriggerListener etl = EventTriggerListener.Get(go.gameObject);
                etl.onPointerDown.AddListener(delegate (PointerEventData data) { OnPointDown(data, idx); });
                etl.onPointerUp.AddListener(delegate (PointerEventData data) { OnPointUp(data, idx); });
                etl.onDrag.AddListener(delegate (PointerEventData data) { OnDrag(data, idx); });
                // The listener is also added to the inherited m_Listeners list.
                m_Listeners.Add(etl);
            }
            btn = go.GetComponent<Button>();
            btn.onClick.AddListener(delegate { OnClickImage(idx); });
            m_Btns.Add(btn);
        }
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Timer.Delete(timerID);

        for (int i = 0; i < m_Btns.Count;i++)
        {
            if(m_Btns[i] != null)
            {
                m_Btns[i].onClick.RemoveAllListeners();
            }
        }
        m_Btns.Clear();
    }

    private void OnPointDown(UnityEngine.EventSystems.PointerEventData data, int index)
    {
        // Stamping the press time starts the long-press check in Update; each new press also
        // clears isLongTouch, so an image click after an ordinary press loses again.
        touchTime = Time.time;
        touchIndex = index;
        isMove = false;
        isLongTouch = false;
        touchPos = data.position;
    }

    private void OnDrag(UnityEngine.EventSystems.PointerEventData data, int index)
    {
        // Compares the squared distance with 30 squared, which is 900, so no square root is
        // needed; moving more than 30 pixels from the press point cancels the long press for this
        // touch.
        if ((data.position - touchPos).sqrMagnitude > 30 * 30)
        {
            isMove = true;
        }
    }

    private void OnPointUp(UnityEngine.EventSystems.PointerEventData data, int index)
    {
        touchTime = 0;
    }

    void Update()
    {
        // A zero touchTime means no press is in progress; isCopy limits the reveal to one per run
        // until Restart.
        if (touchTime > 0 && isCopy == false && isMove == false)
        {
            // Example: a press at 10.0 seconds reveals the button on the first frame after 12.0.
            if (Time.time - touchTime > 2)
            {
                isLongTouch = true;
                touchTime = 0;
                isCopy = true;
                Transform good = transform.Find(string.Format("{0}/Button", touchIndex));
                if (good != null)
                    good.gameObject.SetActive(true);
            }
        }
    }

    public void OnClickButton(int index)
    {
        // isCopy becomes true only after a long press, so the buttons do nothing before one.
        if (isCopy == true)
        {
            Sprite spt = ResourcesManager.Instance.Load<Sprite>("Artwork/ui/ui_kebizhaopian");
            Image player = transform.Find("3/player").GetComponent<Image>();
            player.sprite = spt;
            player.transform.localRotation = Quaternion.identity;

            timerID = Timer.Add(0.5f, delegate
            {
                Victory();
            });
        }
    }

    private void OnClickImage(int idex)
    {
        // The click that ends a long press finds isLongTouch set and is ignored.
        if (isLongTouch == false)
        {
            Defeat();
        }
    }

    protected override void Restart()
    {
        base.Restart();
        isMove = false;
        isCopy = false;
        isLongTouch = false;
        touchTime = 0f;
        Sprite spt = ResourcesManager.Instance.Load<Sprite>("Artwork/ui/ui_kebizhaopian2");
        Image player = transform.Find("3/player").GetComponent<Image>();
        player.sprite = spt;
        for (int i = 0; i < 3; i++)
        {
            Transform go = transform.Find(string.Format("{0}/Button", i));
            if (go != null)
                go.gameObject.SetActive(false);
        }
        
    }

}
