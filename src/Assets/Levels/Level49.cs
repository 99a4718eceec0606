/*
 * A level where the player must first draw an S-shaped stroke with the pointer, then tap the ball
 * to send it flying. Update tracks the held pointer frame by frame and sets isLeft1, isRight and
 * isLeft2 in order. When all three are set, the ball sprite changes and isCompleteS unlocks
 * OnClickBall. Tapping the ball too early, or tapping the title's S, calls Defeat. After a valid
 * tap, Update raises the ball 1000 units per second until its y passes 0, then calls Victory.
 */
using UnityEngine;
using UnityEngine.UI;

public class Level49 : LevelBase
{
    Button btn_s;
    Button btn_ball;
    Image img_ball;
    FControls ball;
    bool isCompleteS = false;
    protected override void Start()
    {
        btn_s = transform.Find("bg/title/s").GetComponent<Button>();
        btn_s.onClick.AddListener(OnClickS);
        btn_ball = transform.Find("qiu").GetComponent<Button>();
        btn_ball.onClick.AddListener(OnClickBall);
        img_ball = transform.Find("qiu").GetComponent<Image>();

        ball = new FControls();
        ball.rect = transform.Find("qiu").GetComponent<RectTransform>();
        ball.initialPos = ball.rect.anchoredPosition;

        base.Start();
    }
    Vector2 lastPos;
    bool isLeft1, isLeft2, isRight, isError;
    bool isMove;
    void Update()
    {
        if (!is_game_running) return;
        if (isMove) {
            ball.rect.anchoredPosition += new Vector2(0,  Time.deltaTime*1000);
            if (ball.rect.anchoredPosition.y > 0f) {
                Victory();
            }
        }
        // After the S is drawn, pointer input no longer feeds the gesture.
        if (isCompleteS) return;
        if (Input.GetMouseButtonDown(0)) {
            lastPos = Input.mousePosition;
        }
        else if (Input.GetMouseButton(0)) {
            if (isError) return;
            Vector2 pos = Input.mousePosition;
            // Frames with no change on either axis are skipped without updating lastPos, so small
            // moves build up against the older point.
            if (pos.x == lastPos.x || pos.y == lastPos.y) {
                return;
            }
            if (pos.x < lastPos.x) {
                isLeft1 = true;
            }
            else {
                // The stroke must start leftwards. Moving right before any left move marks an
                // error that blocks tracking until the button is released.
                if (!isLeft1) {
                    isError = true;
                    return;
                }
                if (pos.x > lastPos.x && pos.y < lastPos.y) {
                    isRight = true;
                }
                else {
                    isError = true;
                    return;
                }
            }

            // Leftward movement after the rightward part must also go downward to form the bottom
            // curve; a leftward but upward move is an error.
            if (isRight && pos.x < lastPos.x) {
                if (pos.y < lastPos.y) {
                    isLeft2 = true;
                }
                else {
                    isError = true;
                    return;
                }
            }
            Debug.Log(isLeft1 + "--" + isLeft2 + "--" + isRight);
            if (isLeft1 && isLeft2 && isRight) {
                isCompleteS = true;
                img_ball.sprite = ResourcesManager.Instance.Load<Sprite>("Artwork/ui/ui_huowangqiu");
                img_ball.SetNativeSize();
            }
            lastPos = pos;
        }
        else if (Input.GetMouseButtonUp(0)) {
            isError = false;
            isLeft1 = false;
            isRight = false;
        }
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (btn_s != null) {
            btn_s.onClick.RemoveAllListeners();
        }
    }

    void OnClickS()
    {
        Defeat();
    }
    void OnClickBall()
    {
        if (isCompleteS) {
            isMove = true;
        }
        else {
            Defeat();
        }
    }

    protected override void Restart()
    {
        base.Restart();
        isCompleteS = false;
        isMove = false;
        isError = false;
        isLeft1 = false;
        isRight = false;
        isLeft2 = false;
        img_ball.sprite = ResourcesManager.Instance.Load<Sprite>("Artwork/ui/ui_wangqiu");
        img_ball.SetNativeSize();
    }
}
