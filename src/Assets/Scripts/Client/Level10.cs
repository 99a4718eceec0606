/*
 * Shows a five-star rating row. Tapping a star fills it and every star before it, and swaps in a
 * localized message for that rating. The comment and next buttons appear only for the top rating.
 * Both buttons end the level through Victory, except that the comment button goes to the market
 * instead when the market switch is on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Level10 : LevelBase
{
    int index;
    RectTransform parent;

    RectTransform player;
    RectTransform copy1;
    RectTransform copy2;
    RectTransform copy3;
    Vector2  player_base_pos;
    Vector2  copy1_base_pos;
    Vector2  copy2_base_pos;
    Vector2  copy3_base_pos;

    Button[] stars;

    Text txt_show_text;
    Button btn_comment;
    Button btn_next;

    bool is_first_step_done = false;

    protected override void Start()
    {
        stars = new Button[5];
        for (int i = 0; i < 5;i++) {
            string name = "star" + (i + 1).ToString();
            Button star = transform.Find(name).GetComponent<Button>();
            stars[i] = star;
            // Copy the loop counter so each listener keeps its own star index; a for-loop variable
            // is shared across iterations, so the lambdas would all see its final value.
            int index = i;
            star.onClick.AddListener(() =>
            {
                OnClickStarButton(index);
            });
        }

        txt_show_text = transform.Find("showText").GetComponent<Text>();
        btn_comment = transform.Find("comment").GetComponent<Button>();
        btn_next = transform.Find("next").GetComponent<Button>();
        btn_comment.onClick.AddListener(OnClickComment);
        // Both buttons stay hidden until the fifth star is tapped.
        btn_comment.gameObject.SetActive(false);
        btn_next.onClick.AddListener(OnClickNext);
        btn_next.gameObject.SetActive(false);
        base.Start();
    }

    void OnClickComment() {
        if (ZeusSDK.switchState(ZeusSDK.SWITCH_MARKET)) {
            ZeusSDK.gotoMarket();
        } else {
            Victory();
        }
    }
    void OnClickNext() {
        Victory();
    }

    void OnClickStarButton(int index) {
        // Example: tapping the third star (index 2) gives stars 0 to 2 the ui_star2 sprite and
        // stars 3 and 4 ui_star1, and shows the text for key level10.show3.
        for (int i = 0; i < 5; i++) {
            if (i > index)
            {
                stars[i].image.sprite = Resources.Load("Artwork/ui/ui_star1", typeof(Sprite)) as Sprite;
            } else {
                stars[i].image.sprite = Resources.Load("Artwork/ui/ui_star2", typeof(Sprite)) as Sprite;
            }

            // Button visibility and the message depend only on index, not on i.
            if (index == 4) {
                btn_next.gameObject.SetActive(true);
                btn_comment.gameObject.SetActive(true);
            } else {
                btn_next.gameObject.SetActive(false);
                btn_comment.gameObject.SetActive(false);
            }
            string text = Localization.Instance.Get("level10.show"+((index+1).ToString()));
            txt_show_text.text = text;
        }
    }

    void OnClickPlayer(PointerEventData data, RectTransform champion) {
        if (is_first_step_done) {
            Victory();
        } else {
            Defeat();
        }
    }

    void Update()
    {
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    void OnClickCopy1(PointerEventData data, RectTransform rect) {
        Defeat();
    }

    void OnClickCopy2(PointerEventData data, RectTransform rect) {
        Defeat();
    }

    void OnClickCopy3(PointerEventData data, RectTransform rect) {
        Defeat();
    }
}
