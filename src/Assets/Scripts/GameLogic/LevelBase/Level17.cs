/*
 * Picks one of four child images named 0 to 3 at random as the right one, and reveals it only when
 * the device is held upside down and an image is rubbed back and forth. Update tracks the
 * orientation, OnDrag counts direction reversals per press and swaps the image's sprite, and
 * OnPointUp judges the press. A release wins only if it followed no drag, the right image has
 * already been revealed and that image is the one released; any other drag-free release loses.
 * Restart draws a new index and restores all sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class Level17 : LevelBase 
{
    int rightIndex = 3;

    List<int> setImageIndexes = new List<int>();
    List<Button> m_Btns;
    RectTransform rect;
    bool isPortraitUpsideDown;
    bool isShow;
    bool isMove;
    bool isMoveRight;
    int moveCount;
    protected override void Start()
    {
        // Random.Range with ints excludes the upper bound, so the index is 0 to 3 and the initial
        // value of 3 is always replaced.
        rightIndex = Random.Range(0, 4);

        rect = transform.GetComponent<RectTransform>();
        m_Btns = new List<Button>();
        for (int i = 0; i < 4; i++)
        {
            int idx = i;
            Transform go = transform.Find(string.Format("{0}", i));
            RectTransform l = go.GetComponent<RectTransform>();
            EventTriggerListener etl = EventTriggerListener.Get(go.gameObject);
            etl.onDrag.AddListener(delegate (PointerEventData data) { OnDrag(data, idx); });
            etl.onPointerUp.AddListener(delegate (PointerEventData data) { OnPointUp(data, idx); });
            m_Listeners.Add(etl);

            
        }
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        for (int i = 0; i < m_Btns.Count; i++)
        {
            if (m_Btns[i] != null)
            {
                m_Btns[i].onClick.RemoveAllListeners();
            }
        }
        m_Btns.Clear();
    }

    void OnClick(int idx)
    {
        // A release that ends a drag is ignored, so only a plain tap gets judged.
        if (isMove == true)
            return;
        if (isShow == false)
        {
            Defeat();
            return;
        }
        if (idx == rightIndex)
        {
            Victory();
            return;
        }
        Defeat();
    }

    void Update()
    {
        if (Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
        {
            isPortraitUpsideDown = true;
        }
        else
        {
            isPortraitUpsideDown = false;
        }
    }

    void OnDrag(PointerEventData data, int index)
    {
        // Set before the orientation check, so a drag in any orientation suppresses the judgement
        // on release.
        isMove = true;
        if (isPortraitUpsideDown == false)
            return;

        Vector2 localPos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, data.position, data.enterEventCamera, out localPos);
        // A zero horizontal delta counts as leftward; each change between right and left adds one,
        // and the first rightward move also counts because isMoveRight starts false.
        if(data.delta.x > 0 )
        {
            if(isMoveRight == false)
            {
                moveCount++;
            }
            isMoveRight = true;
        }
        else
        {
            if (isMoveRight == true)
            {
                moveCount++;
            }
            isMoveRight = false;
        }


        // More than 10 reversals in one press reveal the image, and the count resets on release;
        // setImageIndexes ensures each image is revealed only once until Restart.
        if(moveCount > 10 && setImageIndexes.Contains(index) == false)
        {
            setImageIndexes.Add(index);
            if (index == rightIndex)
            {
                isShow = true;
                transform.Find(rightIndex.ToString()).GetComponent<Image>().sprite = ResourcesManager.Instance.Load<Sprite>("Artwork/ui/ui_daxiong2");
            }
            else
            {
                transform.Find(index.ToString()).GetComponent<Image>().sprite = ResourcesManager.Instance.Load<Sprite>("Artwork/ui/ui_pingxiong");
            }
        }
    }

    void OnPointUp(PointerEventData data, int index)
    {
        // Judging first and resetting afterwards means OnClick still sees the isMove flag from
        // this press.
        OnClick(index);
        moveCount = 0;
        isMove = false;
    }

    protected override void Restart()
    {
        base.Restart();
        isShow = false;
        isMoveRight = false;
        moveCount = 0;
        rightIndex = Random.Range(0, 4);
        setImageIndexes.Clear();
        for (int i = 0; i < 4;i++ )
        {
            Transform go = transform.Find(i.ToString());
            if(go != null)
                go.GetComponent<Image>().sprite = ResourcesManager.Instance.Load<Sprite>("Artwork/ui/ui_daxiong");
        }
        
    }

}
