/*
 * A level where the player swaps the "5m" label onto the "1m" label's spot, drags a bar into a
 * target slot, then taps the player to play a timed jump. Start looks up the child objects by name
 * and caches their starting positions, and Restart uses those positions to put everything back. A
 * tap sets is_in_playing_state; while it is set, drags on the bar and on the 5m label are ignored.
 * FixedUpdate counts the jump down and moves the jumping sprite upward, then calls CheckGame.
 * CheckGame wins only if both the swap and the bar placement happened; dropping the 5m label
 * anywhere but on the 1m label loses at once.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// level3
/// </summary>
public class Level3 : LevelBase
{
    /// <summary>
    /// Upward speed of the jumping sprite in anchored units per second; with jumping_time of 1 it
    /// rises about 100 units over one jump.
    /// </summary>
    private readonly float jumping_speed = 100f;
    /// <summary>
    /// Set from a tap on the player until the jump timer runs out, and cleared by Restart.
    /// </summary>
    private bool is_in_playing_state;
    /// <summary>
    /// Length of one jump in seconds, copied into current_movie_remain_time each time a jump
    /// starts.
    /// </summary>
    private readonly float jumping_time = 1f;
    private float jumping_sprite_start_pos;
    /// <summary>
    /// Seconds left in the current jump; FixedUpdate counts it down and ends the jump once it goes
    /// below zero.
    /// </summary>
    private float current_movie_remain_time;
    private RectTransform parent;
    private RectTransform player;
    private RectTransform bar;
    private RectTransform text5m;
    private RectTransform text1m;
    private RectTransform player_jumping;

    /// <summary>
    /// Starting positions of the two labels; a successful drop swaps them, and Restart restores
    /// them.
    /// </summary>
    private Vector2 text5m_base_pos;
    private Vector2 text1m_base_pos;
    private Vector2 player_jumping_start_pos;
    private Vector2 bat_top_pos;
    private Vector2 m_originalPlayerPos;
    private Vector2 bar_start_pos = Vector2.zero;
    private Image player_img;
    private Image player_jumping_img;
    /// <summary>
    /// Set once the 5m label has been dropped onto the 1m label; it is the first of the two
    /// conditions CheckGame needs.
    /// </summary>
    private bool step1_end;
    /// <summary>
    /// Locks the 5m label after a successful swap, so later drags and drops on it are ignored.
    /// </summary>
    private bool isMoveText5;

    /// <summary>
    /// Marker rectangle; a bar dropped so that it overlaps this rectangle snaps to the marker's
    /// position.
    /// </summary>
    private RectTransform bar_target_pos;
    /// <summary>
    /// True only if the last bar drop overlapped the target; it is the second condition CheckGame
    /// needs.
    /// </summary>
    private bool isBarReady;
    protected override void Start()
    {
        // Drop points are converted into this rectangle's local space, and the result is written
        // straight into anchoredPosition.
        parent = transform.GetComponent<RectTransform>();
        // Each child is found by name; if a child is missing, the GetComponent call on the null
        // result throws.
        player = transform.Find("player").GetComponent<RectTransform>();
        bar = transform.Find("bar").GetComponent<RectTransform>();
        text5m = transform.Find("5m").GetComponent<RectTransform>();
        text1m = transform.Find("1m").GetComponent<RectTransform>();
        player_jumping = transform.Find("player_jumping").GetComponent<RectTransform>();
        bar_target_pos = transform.Find("bar_target").GetComponent<RectTransform>();
        bat_top_pos = transform.Find("toplimit").GetComponent<RectTransform>().anchoredPosition;
        // These positions are captured before any drag, so Restart can undo every move.
        text5m_base_pos = text5m.anchoredPosition;
        text1m_base_pos = text1m.anchoredPosition;
        player_jumping_start_pos = player_jumping.anchoredPosition;
        bar_start_pos = bar.anchoredPosition;
        player_img = transform.Find("player").GetComponent<Image>();
        player_jumping_img = player_jumping.GetComponent<Image>();
        m_originalPlayerPos = player.anchoredPosition;
        // A tap starts the jump, and a drag moves the player freely; the player drag has no
        // playing-state check.
        EventTriggerListener.Get(player.gameObject).onPointerClick.AddListener(
                                                    delegate (UnityEngine.EventSystems.PointerEventData data)
                                                    {
                                                        OnClickPlayer(data, player);
                                                    });
        EventTriggerListener.Get(player.gameObject).onDrag.AddListener(
                                                        delegate (UnityEngine.EventSystems.PointerEventData data)
                                                        {
                                                            OnDragPlayer(data, player);
                                                        });
        // The bar responds to drag and to end of drag, and only the end of a drag decides whether
        // the bar is in place.
        EventTriggerListener.Get(bar.gameObject).onDrag.AddListener(
                                                        delegate (UnityEngine.EventSystems.PointerEventData data)
                                                        {
                                                            OnDragBar(data, bar);
                                                        });
        EventTriggerListener.Get(bar.gameObject).onEndDrag.AddListener(
                                                        delegate (UnityEngine.EventSystems.PointerEventData data)
                                                        {
                                                            OnEndDragBar(data, bar);
                                                        });

        // The 5m label is the only label with listeners, so it is always the one that gets dragged
        // onto the other.
        EventTriggerListener.Get(text5m.gameObject).onDrag.AddListener(
                                                        delegate (UnityEngine.EventSystems.PointerEventData data)
                                                        {
                                                            OnDrag5m(data, text5m);
                                                        });

        EventTriggerListener.Get(text5m.gameObject).onEndDrag.AddListener(
                                                        delegate (UnityEngine.EventSystems.PointerEventData data)
                                                        {
                                                            OnEndDrag5m(data, text5m);
                                                        });

        base.Start();
    }


    //更新
    private void Update()
    {

    }
    //销毁
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
    private void OnClickPlayer(UnityEngine.EventSystems.PointerEventData data, RectTransform rect)
    {
        StartPlayJumpingMovie();
    }

    private void OnDragPlayer(UnityEngine.EventSystems.PointerEventData data, RectTransform rect)
    {
        Vector2 pos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parent,
                                                                data.position,
                                                                data.enterEventCamera,
                                                                out pos);
        // The player follows the pointer with no limits and no effect on the outcome.
        rect.anchoredPosition = pos;
    }

    private void OnDragBar(UnityEngine.EventSystems.PointerEventData data, RectTransform rect)
    {
        if (is_in_playing_state)
        {
            return;
        }
        Vector2 pos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parent,
                                                                data.position,
                                                                data.enterEventCamera,
                                                                out pos);
        // Only y follows the pointer and x stays fixed, so the bar can slide only vertically.
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, pos.y);
    }

    private void OnEndDragBar(UnityEngine.EventSystems.PointerEventData data, RectTransform rect)
    {
        if (is_in_playing_state)
        {
            return;
        }
        Vector2 pos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parent,
                                                               data.position,
                                                               data.enterEventCamera,
                                                               out pos);
        // The final pointer position is applied once more before the overlap test, so the test
        // uses the spot where the bar was dropped.
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, pos.y);

        // Cleared on every drop, so dragging the bar off the target and releasing it there undoes
        // readiness.
        isBarReady = false;
        if (Util.RectOverlaps(bar_target_pos, rect))
        {
            isBarReady = true;
            // Snaps the bar onto the target's exact anchored position.
            rect.anchoredPosition = bar_target_pos.anchoredPosition;
        }
    }

    private void OnDrag5m(UnityEngine.EventSystems.PointerEventData data, RectTransform rect)
    {
        if (is_in_playing_state || isMoveText5)
        {
            return;
        }
        Vector2 pos = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parent,
                                                                data.position,
                                                                data.enterEventCamera,
                                                                out pos);
        rect.anchoredPosition = pos;

        // The label is enlarged to 1.5 while it is dragged; OnEndDrag5m sets it back to 1.
        rect.localScale = new Vector3(1.5f, 1.5f, 1.5f);
    }

    private void OnEndDrag5m(UnityEngine.EventSystems.PointerEventData data, RectTransform text5m)
    {
        if (is_in_playing_state || isMoveText5)
        {
            return;
        }

        // On overlap, the two labels trade base positions, so 5m sits where 1m began and 1m where
        // 5m began. A miss calls Defeat right away.
        if (Util.RectOverlaps(text5m, text1m))
        {
            isMoveText5 = true;
            text5m.anchoredPosition = text1m_base_pos;
            text1m.anchoredPosition = text5m_base_pos;
            step1_end = true;
        }
        else
        {
            this.Defeat();
        }
        // Runs in both branches, so the label's size returns to normal whether the drop succeeded
        // or failed.
        text5m.localScale = new Vector3(1f, 1f, 1f);
    }

    /// <summary>
    /// Runs only when a jump finishes. For example, a swapped label with a bar left off target
    /// gives Defeat.
    /// </summary>
    private void CheckGame()
    {
        if (step1_end && isBarReady)
        {
            this.Victory();
        }
        else
        {
            this.Defeat();
        }
    }

    /// <summary>
    /// Clears all three progress flags and the jump state, then moves every cached element back to
    /// its starting position.
    /// </summary>
    protected override void Restart()
    {
        is_in_playing_state = false;
        isBarReady = false;
        step1_end = false;
        base.Restart();
        isMoveText5 = false;
        player.anchoredPosition = m_originalPlayerPos;
        text5m.anchoredPosition = text5m_base_pos;
        text1m.anchoredPosition = text1m_base_pos;
        bar.anchoredPosition = bar_start_pos;
        player_jumping.anchoredPosition = player_jumping_start_pos;
        // The jump leaves the static player image transparent, so it is made opaque again here.
        player_img.color = new Color(1, 1, 1, 1);
    }
    /// <summary>
    /// Called on every tap, so tapping again mid-jump resets the timer and sends the jumping sprite
    /// back to its start.
    /// </summary>
    private void StartPlayJumpingMovie()
    {
        this.is_in_playing_state = true;
        this.current_movie_remain_time = this.jumping_time;
        // The static player and the jumping sprite trade visibility through alpha: the jumping
        // copy is shown and the static image is hidden.
        player_jumping_img.color = new Color(1, 1, 1, 1);
        player_jumping.anchoredPosition = player_jumping_start_pos;
        player_img.color = new Color(1, 1, 1, 0);

    }

    //每隔固定时间刷新一次状态
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (is_in_playing_state)
        {
            // Inside FixedUpdate, Time.deltaTime is the fixed timestep. At 0.02 s per step, a
            // 1-second jump lasts about 50 steps.
            this.current_movie_remain_time -= Time.deltaTime;
            // Once time runs out, the jumping sprite is hidden and the result is judged. The
            // return skips the final upward move, and the static image stays hidden until Restart.
            if (current_movie_remain_time < 0)
            {
                this.is_in_playing_state = false;
                player_jumping_img.color = new Color(1, 1, 1, 0);
                CheckGame();
                return;
            }
            // Each step raises y by deltaTime × jumping_speed, for example 0.02 × 100 = 2 units.
            player_jumping.anchoredPosition = new Vector2(player_jumping.anchoredPosition.x, player_jumping.anchoredPosition.y + Time.deltaTime * jumping_speed);
        }
    }
}
