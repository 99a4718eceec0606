/*
 * Runs a fake-QR puzzle in which the QR image starts out wrong and becomes real only after it is
 * rubbed sideways with enough direction changes in one press. Once it is real, the scanning button
 * must be pressed before the ticket button. Pressing either button too early is a defeat, and the
 * ticket press after a scan is the victory. Restart loads the wrong QR sprite again and clears the
 * flags.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

//仿冒
public class Level44 : LevelBase
{
    private Button scanning;
    private Button ticket;
    private RectTransform rectQR;
    private bool isReal;
    private bool isScanning;
    private bool isMoveRight;
    private bool isMoveLeft;
    private int moveCount;

    protected override void Start()
    {
        rectQR = transform.Find("QR").GetComponent<RectTransform>();
        EventTriggerListener triggerListener = EventTriggerListener.Get(rectQR.gameObject);
        triggerListener.onPointerDown.AddListener(OnPointerDown);
        triggerListener.onPointerUp.AddListener(OnPointerUp);
        triggerListener.onDrag.AddListener(OnDrag);
        m_Listeners.Add(triggerListener);
        scanning = transform.Find("scanning").GetComponent<Button>();
        if (scanning != null)
        {
            scanning.onClick.AddListener(OnClickScanning);
        }
        ticket = transform.Find("ticket").GetComponent<Button>();
        if (ticket != null)
        {
            ticket.onClick.AddListener(OnClickTicket);
        }
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (scanning != null)
        {
            scanning.onClick.RemoveAllListeners();
        }
        if (ticket != null)
        {
            ticket.onClick.RemoveAllListeners();
        }
    }

    void OnClickScanning()
    {
        if (!isReal)
        {
            Defeat();
            return;
        }
        isScanning = true;
    }

    void OnClickTicket()
    {
        if (!isReal || !isScanning)
        {
            Defeat();
            return;
        }
        Victory();
    }
    
    void OnPointerDown(PointerEventData data)
    {
        
    }

    void OnPointerUp(PointerEventData data)
    {
        // Direction changes count only within one press; lifting the finger starts the count
        // again.
        moveCount = 0;
    }

    void OnDrag(PointerEventData data)
    {
        // Counts direction changes. A zero or negative delta counts as leftward, and because
        // isMoveRight starts false, the first rightward move also counts. So right, left, right
        // and so on needs eleven changes to get past 10.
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
        if (!isReal && moveCount > 10)
        {
            isReal = true;
            // isReal is set only once, so the sprite is swapped only the first time the threshold
            // is passed.
            rectQR.GetComponent<Image>().sprite = ResourcesManager.Instance.Load<Sprite>("Artwork/ui/qr_right");
        }
    }

    protected override void Restart()
    {
        base.Restart();
        rectQR.GetComponent<Image>().sprite = ResourcesManager.Instance.Load<Sprite>("Artwork/ui/qr_error");
        isReal = false;
        isMoveRight = false;
        isScanning = false;
    }
}
