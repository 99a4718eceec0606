/*
 * A hover-and-tap level with a player figure and three copies, each made of a normal image and a
 * face image on separate children. Every pointer entry onto a figure raises its own counter until
 * the counter exceeds MAX_MOVE_COUNT. The next entry then hides the normal image and shows the
 * face. For the player this also sets is_first_step_done, which is the only condition for a
 * winning tap. Tapping the player before its face shows loses, and tapping a copy loses only while
 * its face is still hidden. Restart, called from base.Start, clears every counter and flag and
 * restores the images.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Level9 : LevelBase
{

    /// <summary>
    /// Public, so the scene may override 2. With 2, entries one to three raise the count to 3, and
    /// the fourth entry sees 3 &gt; 2 and reveals the face.
    /// </summary>
    public int MAX_MOVE_COUNT = 2;
    private RectTransform parent;
    private RectTransform player;
    private RectTransform copy1;
    private RectTransform copy2;
    private RectTransform copy3;

    private Vector2 player_base_pos;
    private Vector2 copy1_base_pos;
    private Vector2 copy2_base_pos;
    private Vector2 copy3_base_pos;

    private bool is_first_step_done;
    private int move_count;
    private int move_count_copy1;
    private int move_count_copy2;
    private int move_count_copy3;

    /// <summary>
    /// The normal and face images are shown or hidden through the alpha of their color, not by
    /// enabling objects.
    /// </summary>
    private Image player_img;
    private Image player_face_img;
    private Image copy1_img;
    private Image copy1_face_img;
    private Image copy2_img;
    private Image copy2_face_img;
    private Image copy3_img;
    private Image copy3_face_img;

    private bool is_player_show_face;
    private bool is_copy1_show_face;
    private bool is_copy2_show_face;
    private bool is_copy3_show_face;

    protected override void Start()
    {
        parent = transform.GetComponent<RectTransform>();
        player = transform.Find("player").GetComponent<RectTransform>();
        copy1 = transform.Find("copy1").GetComponent<RectTransform>();
        copy2 = transform.Find("copy2").GetComponent<RectTransform>();
        copy3 = transform.Find("copy3").GetComponent<RectTransform>();
        move_count = 0;
        move_count_copy1 = 0;
        move_count_copy2 = 0;
        move_count_copy3 = 0;

        player_img = transform.Find("player").GetComponent<Image>();
        player_face_img = transform.Find("playerz").GetComponent<Image>();
        copy1_img = transform.Find("copy1").GetComponent<Image>();
        copy1_face_img = transform.Find("copy1z").GetComponent<Image>();
        copy2_img = transform.Find("copy2").GetComponent<Image>();
        copy2_face_img = transform.Find("copy2z").GetComponent<Image>();
        copy3_img = transform.Find("copy3").GetComponent<Image>();
        copy3_face_img = transform.Find("copy3z").GetComponent<Image>();

        player_base_pos = player.anchoredPosition;
        copy1_base_pos = copy1.anchoredPosition;

        EventTriggerListener.Get(player.gameObject).onPointerClick.AddListener((data) => { OnClickPlayer(data, player); });
        EventTriggerListener.Get(copy1.gameObject).onPointerClick.AddListener((data) => { OnClickCopy1(data, copy1); });
        EventTriggerListener.Get(copy2.gameObject).onPointerClick.AddListener((data) => { OnClickCopy2(data, copy2); });
        EventTriggerListener.Get(copy3.gameObject).onPointerClick.AddListener((data) => { OnClickCopy3(data, copy3); });

        EventTriggerListener.Get(player.gameObject).onPointerEnter.AddListener((data) => { OnMoveInPlayer(data, player); });
        EventTriggerListener.Get(copy1.gameObject).onPointerEnter.AddListener((data) => { OnMoveInCopy1(data, copy1); });
        EventTriggerListener.Get(copy2.gameObject).onPointerEnter.AddListener((data) => { OnMoveInCopy2(data, copy2); });
        EventTriggerListener.Get(copy3.gameObject).onPointerEnter.AddListener((data) => { OnMoveInCopy3(data, copy3); });
        // base.Start must come last: it calls Restart, which sets colors on the Image fields
        // assigned above.
        base.Start();
    }

    /// <summary>
    /// The counter only grows while the face is hidden. On the entry where it already exceeds
    /// MAX_MOVE_COUNT, the face is revealed instead, and after that the handler does nothing.
    /// </summary>
    void OnMoveInPlayer(PointerEventData data, RectTransform rect)
    {
        if (!is_player_show_face)
        {
            if (move_count > MAX_MOVE_COUNT)
            {
                is_player_show_face = true;
                player_img.color = new Color(1, 1, 1, 0);
                player_face_img.color = new Color(1, 1, 1, 1);
                // This is the flag OnClickPlayer checks, so the player can win only after hovering
                // into the player figure enough times.
                is_first_step_done = true;
            }
            else
            {
                move_count++;
            }
        }
    }

    /// <summary>
    /// Copies use the same rule with their own counters. Revealing a copy never affects the win
    /// flag; it only makes tapping that copy harmless.
    /// </summary>
    void OnMoveInCopy1(PointerEventData data, RectTransform rect)
    {
        if (!is_copy1_show_face)
        {
            if (move_count_copy1 > MAX_MOVE_COUNT)
            {
                is_copy1_show_face = true;
                copy1_img.color = new Color(1, 1, 1, 0);
                copy1_face_img.color = new Color(1, 1, 1, 1);
            }
            else
            {
                move_count_copy1++;
            }
        }

    }

    void OnMoveInCopy2(PointerEventData data, RectTransform rect)
    {
        if (!is_copy2_show_face)
        {
            if (move_count_copy2 > MAX_MOVE_COUNT)
            {
                is_copy2_show_face = true;
                copy2_img.color = new Color(1, 1, 1, 0);
                copy2_face_img.color = new Color(1, 1, 1, 1);
            }
            else
            {
                move_count_copy2++;
            }
        }
    }
    void OnMoveInCopy3(PointerEventData data, RectTransform rect)
    {
        if (!is_copy3_show_face)
        {
            if (move_count_copy3 > MAX_MOVE_COUNT)
            {
                is_copy3_show_face = true;
                copy3_img.color = new Color(1, 1, 1, 0);
                copy3_face_img.color = new Color(1, 1, 1, 1);
            }
            else
            {
                move_count_copy3++;
            }
        }
    }

    /// <summary>
    /// Any tap on the player decides the round: victory if its face was revealed, defeat otherwise.
    /// </summary>
    void OnClickPlayer(PointerEventData data, RectTransform champion)
    {
        if (is_first_step_done)
        {
            Victory();
            return;
        }
        Defeat();
    }

    // Update is called once per frame
    void Update()
    {

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Once this copy's face is shown, tapping it does nothing.
    /// </summary>
    void OnClickCopy1(PointerEventData data, RectTransform rect)
    {
        if (!is_copy1_show_face)
        {
            Defeat();
        }
    }

    void OnClickCopy2(PointerEventData data, RectTransform rect)
    {
        if (!is_copy2_show_face)
        {
            Defeat();
        }
    }

    void OnClickCopy3(PointerEventData data, RectTransform rect)
    {
        if (!is_copy3_show_face)
        {
            Defeat();
        }
    }

    /// <summary>
    /// base.Restart resets is_game_running first, and the level state is then cleared so a replay
    /// behaves like the first load.
    /// </summary>
    protected override void Restart()
    {
        base.Restart();
        is_player_show_face = false;
        is_first_step_done = false;
        is_copy1_show_face = false;
        is_copy2_show_face = false;
        is_copy3_show_face = false;
        move_count = 0;
        move_count_copy1 = 0;
        move_count_copy2 = 0;
        move_count_copy3 = 0;

        // Alpha 1 on the normal image and 0 on the face image is the starting look, the reverse of
        // a revealed figure.
        player_img.color = new Color(1, 1, 1, 1);
        player_face_img.color = new Color(1, 1, 1, 0);

        copy1_img.color = new Color(1, 1, 1, 1);
        copy1_face_img.color = new Color(1, 1, 1, 0);

        copy2_img.color = new Color(1, 1, 1, 1);
        copy2_face_img.color = new Color(1, 1, 1, 0);

        copy3_img.color = new Color(1, 1, 1, 1);
        copy3_face_img.color = new Color(1, 1, 1, 0);
    }
}
