/*
 * A race level where the player and a faster champion run right on their own in FixedUpdate, and
 * whichever passes the ending's x first decides the result. The champion gains 50 units per second
 * (150 against 100), so waiting loses, and the player must drag their runner ahead. Dragging moves
 * only along x and pauses the player's own running. Releasing wins if the pointer is past the
 * ending and loses otherwise. Any drag on the champion loses at once. Restart returns both runners
 * to their starting positions.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Level7 : LevelBase
{
    RectTransform parent, player, champion, ending, text1m;
    Vector2 player_base_pos, champion_base_pos;
    readonly float Speed_player = 100f;
    readonly float Speed_champion = 150f;

    bool is_player_draging = false;
    bool is_champion_draging = false;
    protected override void Start()
    {
        parent = transform.GetComponent<RectTransform>();
        player = transform.Find("player").GetComponent<RectTransform>();
        champion = transform.Find("champion").GetComponent<RectTransform>();
        ending = transform.Find("ending").GetComponent<RectTransform>();

        player_base_pos = player.anchoredPosition;
        champion_base_pos = champion.anchoredPosition;

        EventTriggerListener.Get(player.gameObject).onEndDrag.AddListener((data) => { OnEndDragPlayer(data, player); });
        EventTriggerListener.Get(champion.gameObject).onDrag.AddListener((data) => { OnDragChampion(data, champion); });
        EventTriggerListener.Get(player.gameObject).onDrag.AddListener((data) => { OnDragPlayer(data, player); });

        base.Start();
    }

    void OnEndDragPlayer(PointerEventData data, RectTransform champion)
    {
        is_player_draging = false;
        // Compares the pointer's screen x with the ending's transform position x, not with
        // anchored positions as FixedUpdate does.
        if (data.position.x > ending.position.x) {
            Victory();
        }
        else {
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

    void OnDragChampion(PointerEventData data, RectTransform rect)
    {
        Vector2 uiPos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, data.position, data.enterEventCamera, out uiPos);
        // Any drag of the champion is a trap: it moves along x once and the level is lost.
        rect.anchoredPosition = new Vector2(uiPos.x, rect.anchoredPosition.y);
        Defeat();
    }

    void OnDragPlayer(PointerEventData data, RectTransform rect)
    {
        is_player_draging = true;
        Vector2 uiPos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, data.position, data.enterEventCamera, out uiPos);
        rect.anchoredPosition = new Vector2(uiPos.x, rect.anchoredPosition.y);
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (is_game_running ) {
            // While the player is held, auto-run stops so the drag alone sets their x; the Victory
            // test resumes after release.
            if (!is_player_draging) {
                if (player.anchoredPosition.x > ending.anchoredPosition.x) {
                    Victory();
                }
                else {
                    // Time.deltaTime inside FixedUpdate is the fixed step, so speeds are in units
                    // per second; for example, a 0.02 s step moves the player 2 units and the
                    // champion 3.
                    player.anchoredPosition = new Vector2(player.anchoredPosition.x + Time.deltaTime * Speed_player, player.anchoredPosition.y);
                }
            }
            if (!is_champion_draging) {
                if (champion.anchoredPosition.x > ending.anchoredPosition.x) {
                    Defeat();
                }
                else {
                    champion.anchoredPosition = new Vector2(champion.anchoredPosition.x + Time.deltaTime * Speed_champion, champion.anchoredPosition.y);
                }
            }
        }
    }

    protected override void Restart()
    {
        base.Restart();
        player.anchoredPosition = player_base_pos;
        champion.anchoredPosition = champion_base_pos;
    }
}
