/*
 * Runs a two-step drag puzzle on a UI panel. First, the torch mover is dragged down toward the
 * fire target; this moves the fire by the same amount and lowers the bar's top edge with it.
 * Second, the player is dragged sideways onto the player target. The drag handlers registered in
 * Start read the pointer in the panel's local space, and the end-of-drag handlers either advance
 * the state or call Defeat. Dropping the player on the target after the first step switches
 * game_state, so FixedUpdate grows the fire image to full size and then calls Victory. Restart
 * puts every moved rect and flag back to the values captured in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Level1 : LevelBase {
	
    const int STATE_NORMAL = 0;
    const int STATE_TARGET_MOVIE = 1;
    const int STATE_PLAYER_MOVIE = 2;
    const int STATE_FIRE_MOVIE = 3;

    RectTransform parent;
    RectTransform m_player;
    RectTransform m_fire;
    RectTransform m_handle;
    RectTransform player_target;
    RectTransform fire_target;
    RectTransform torchmover;

    RectTransform fire_bar;

    Image fireImage;

    Vector3 lastTouchPoint;
    Vector2 move_catch_point = new Vector2(0.0f,0.0f);
    Vector2 mover_start_pos;
    Vector2 player_start_pos;

    /// <summary>
    /// Upper bound for the bar's top edge: OnDragTarget rejects any move that would bring
    /// offsetMax.y to or above it.
    /// </summary>
    Vector2 fire_bar_start_max;

    Vector2 fire_base_pos;

    /// <summary>
    /// Current fire size during the fire movie; Restart sets width and height back to zero.
    /// </summary>
    Vector3 fire_scale = new Vector3(0.0f,0.0f,1.0f);
    public float scale_speed = 2.0f;

    bool is_first_step_done = false;
    /// <summary>
    /// While this is STATE_FIRE_MOVIE, FixedUpdate animates the fire; the other values leave it
    /// idle.
    /// </summary>
    int game_state = STATE_NORMAL;
    protected override void Start()
    {
        fireImage = transform.Find("fire").GetComponent<Image>();
        parent = this.transform.GetComponent<RectTransform>();
        m_player = transform.Find("player").GetComponent<RectTransform>();
        m_fire = transform.Find("fire").GetComponent<RectTransform>();
        player_target = transform.Find("targetp").GetComponent<RectTransform>();
        fire_target = transform.Find("targetf").GetComponent<RectTransform>();
        torchmover = transform.Find("torchmover").GetComponent<RectTransform>();
        fire_bar = transform.Find("bar").gameObject.GetComponent<RectTransform>();
        // Captured before any drag so that Restart can put every piece back.
        mover_start_pos = torchmover.anchoredPosition;
        player_start_pos = m_player.anchoredPosition;
        fire_bar_start_max = fire_bar.offsetMax;
        fire_base_pos = m_fire.anchoredPosition;
        EventTriggerListener.Get(m_player.gameObject).onDrag.AddListener((data) => { OnDragPlayer(data, m_player); });
        EventTriggerListener.Get(torchmover.gameObject).onDrag.AddListener((data) => { OnDragTarget(data, torchmover); });
        EventTriggerListener.Get(torchmover.gameObject).onEndDrag.AddListener((data) => { OnDragTargetEnd(data, torchmover); });
        EventTriggerListener.Get(m_player.gameObject).onEndDrag.AddListener((data) => { OnDragPlayerEnd(data, m_player); });
        base.Start();
    }

    void OnDragPlayerEnd(PointerEventData data, RectTransform rect) {

        // Ending the player drag anywhere but on the target, or before the torch step is done, is
        // a loss.
        var is_inrect =  Util.RectOverlaps(rect, player_target);
        if(is_inrect) {
            if (is_first_step_done) {
                // Snap x onto the target before the fire plays; y never changes while the player
                // is dragged.
                rect.anchoredPosition = new Vector2(player_target.anchoredPosition.x,rect.anchoredPosition.y);
                ShowFireMovie();
            } else {
                Defeat(m_player.position);
            }
        } else {
            Defeat(m_player.position);
        }
    }

    void OnDragTargetEnd(PointerEventData data, RectTransform rect) {
        // The 0.01 slack matches the one added in OnDragTarget, so a mover stopped right at the
        // target's y still passes. The mover is then snapped exactly onto the target, and later
        // torch drags are ignored.
        if (rect.anchoredPosition.y < (fire_target.anchoredPosition.y+0.01f)) {
            is_first_step_done = true;
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x,fire_target.anchoredPosition.y);
        } else {
            Defeat();
        }
    }

    void OnDragTarget(PointerEventData data, RectTransform rect) {
        if (is_first_step_done) {
            return;
        }
        Vector2 mp = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, data.position, data.enterEventCamera, out mp);
            // The new bar top is the current top plus the pointer's vertical change. Example: top
            // -10, mover at y 100, pointer at 90 gives -10 + (-10 + 0.01) = -19.99. If the start
            // top was 0, the move is accepted: the fire drops by 10 and the mover goes to 90.
            float fire_target_max_y = fire_bar.offsetMax.y + (mp.y - rect.anchoredPosition.y + 0.01f);
            // The move is refused if the bar would reach its start height, or if the mover is
            // already at or below the target. Once past the target, the mover stays put until the
            // drag ends.
            if (fire_target_max_y < fire_bar_start_max.y && rect.anchoredPosition.y > fire_target.anchoredPosition.y) {
                fire_bar.offsetMax = new Vector2(fire_bar.offsetMax.x,fire_target_max_y);
                m_fire.anchoredPosition = new Vector2(m_fire.anchoredPosition.x,m_fire.anchoredPosition.y+(mp.y - rect.anchoredPosition.y));
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x,mp.y);
            }
    }

    void OnDragPlayer(PointerEventData data, RectTransform rect) {
        Vector2 mp = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, data.position, data.enterEventCamera, out mp);
        // Only x follows the pointer; the player keeps its row.
        rect.anchoredPosition = new Vector2(mp.x,rect.anchoredPosition.y);
    }

    protected override void Restart()
    {
        base.Restart();
        is_first_step_done = false;
        game_state = STATE_NORMAL;
        fire_scale = new Vector3(0.0f,0.0f,1.0f);
        m_player.anchoredPosition = player_start_pos;
        torchmover.anchoredPosition = mover_start_pos;
        fire_bar.offsetMax = fire_bar_start_max;
        m_fire.anchoredPosition = fire_base_pos;
        // Alpha 0 hides the fire until the movie starts.
        fireImage.color = new Color(1.0f,1.0f,1.0f,0.0f);
    }
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        // Time.deltaTime inside FixedUpdate is the fixed step. With scale_speed 2 and a 0.02 s
        // step, the scale rises 0.04 per tick and reaches 1 after 25 ticks, about half a second;
        // the next tick then clamps it and finishes.
        if (STATE_FIRE_MOVIE == game_state) {
            fireImage.color = new Color(1.0f,1.0f,1.0f,1.0f);
            if (fire_scale.x < 0.99f) {
                fire_scale.x += (1.0f * scale_speed * Time.deltaTime);
                fire_scale.y += (1.0f * scale_speed * Time.deltaTime);
                fireImage.transform.localScale = fire_scale;
            } else {
                // Clamp to exactly 1 and leave the fire state before Victory, so the win is
                // reported only once.
                fire_scale.x = 1.0f;
                fire_scale.y = 1.0f;
                fireImage.transform.localScale = fire_scale;
                    game_state = STATE_NORMAL;
                    Victory();
            }
        }
    }

    void ShowFireMovie() {
        game_state = STATE_FIRE_MOVIE;
    }
}
