/*
 * Runs a race level where a player and a champion move right on their own each physics step and
 * can each be dragged horizontally. Dragging a runner pauses its automatic movement through the
 * two dragging flags. Letting go of the player is a defeat, and so is the champion passing the
 * ending marker's x while not held. Letting go of the champion wins when it overlaps fail_zone or
 * the pointer ends within 20 pixels of the screen's left edge. Restart puts both runners back at
 * their starting positions.
 */
using UnityEngine;
using UnityEngine.UI;

// ----冠军争夺赛------//
public class Level2 : LevelBase
{
    [SerializeField]
    private float Speed_player = 70f;
    [SerializeField]
    private float Speed_champion = 100f;

    private RectTransform parent;
    private RectTransform player;
    private RectTransform target;

    private RectTransform ending;

    public RectTransform fail_zone;

    /// <summary>
    /// Captured in Start before any movement so that Restart can return both runners there.
    /// </summary>
    Vector2 player_start_pos;
    Vector2 target_start_pos;
    private bool isPlayerDragging;
    private bool isChampionDragging;

    protected override void Start()
    {
        ending = transform.Find("ending").GetComponent<RectTransform>();
        parent = transform.GetComponent<RectTransform>();
        player = transform.Find("player").GetComponent<RectTransform>();
        target = transform.Find("target").GetComponent<RectTransform>();

        player_start_pos = player.anchoredPosition;
        target_start_pos = target.anchoredPosition;



        EventTriggerListener.Get(player.gameObject).onDrag.AddListener((data) => { this.OnDragPlayer(data, player); });
        EventTriggerListener.Get(target.gameObject).onDrag.AddListener((data) => { this.OnDragTarget(data, target);});
        EventTriggerListener.Get(target.gameObject).onEndDrag.AddListener((data) => { this.OnDragTargetEnd(data, target);});
        EventTriggerListener.Get(player.gameObject).onEndDrag.AddListener((data) => { this.OnDragPlayerEnd(data, player); });

        base.Start();
    }

    void Update()
    {

    }

    protected override void Restart()
    {
        base.Restart();
        player.anchoredPosition = player_start_pos;
        target.anchoredPosition = target_start_pos;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    private void OnDragPlayer(UnityEngine.EventSystems.PointerEventData data, RectTransform rect)
    {
        isPlayerDragging = true;
        Vector2 point = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, data.position, data.enterEventCamera, out point);
        // Keeping the current y limits the drag to the horizontal; x follows the pointer directly,
        // with no grab offset.
        point.y = rect.anchoredPosition.y;
        rect.anchoredPosition = point;
    }

    private void OnDragTarget(UnityEngine.EventSystems.PointerEventData data, RectTransform rect)
    {
        isChampionDragging = true;
        Vector2 point = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, data.position, data.enterEventCamera, out point);
        point.y = rect.anchoredPosition.y;
        rect.anchoredPosition = point;
        Debug.Log(data.dragging);
    }

    private void OnDragTargetEnd(UnityEngine.EventSystems.PointerEventData data, RectTransform rec)
    {
        Debug.Log("on drag target end ");
        isChampionDragging = false;
        // data.position is in screen pixels, so the second test checks the pointer against the
        // screen's left edge, independent of the champion's rect.
        if (Util.RectOverlaps(this.fail_zone, rec, false) || data.position.x <= 20)
        {
            this.Victory();
        }
    }

    private void OnDragPlayerEnd(UnityEngine.EventSystems.PointerEventData data, RectTransform rec)
    {
        Debug.Log("on drag target end ");
        // Letting go of the player ends in defeat wherever it was dropped.
        isPlayerDragging = false;
        this.Defeat();
    }

    protected override void FixedUpdate()
    {
        // is_game_running comes from LevelBase; while it is false neither runner moves, but
        // base.FixedUpdate still runs.
        if (is_game_running)
        {
            if(!isPlayerDragging)
                player.anchoredPosition = new Vector2(player.anchoredPosition.x + Time.deltaTime * Speed_player, player.anchoredPosition.y);
            if(!isChampionDragging)
            {
                // The check comes before the move, so the champion can end up one step past
                // ending's x, and the defeat is called on the following step.
                if (target.anchoredPosition.x > ending.anchoredPosition.x)
                {
                    this.Defeat();
                }
                else
                {
                    target.anchoredPosition = new Vector2(target.anchoredPosition.x + Time.deltaTime * Speed_champion, target.anchoredPosition.y);
                }
            }
        }
        base.FixedUpdate();
    }
}
