/*
 * A drag puzzle level in which the torch and the cloud follow the pointer while three rain sprites
 * fall in staggered order. Releasing the torch below y -540 or beyond x ±300 wins, while releasing
 * the cloud, releasing the torch anywhere else, or letting the torch touch any rain sprite loses.
 * Start caches references and base positions, wires the drag handlers, and then calls base.Start,
 * which runs Restart. Restart puts the sprites back and calls initStartParams to restart the rain.
 * FixedUpdate moves the rain only while the base class's is_game_running flag is true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Level8 : LevelBase
{

    private RectTransform parent;
    private RectTransform torch;
    private RectTransform cloud;
    private RectTransform ending;
    private RectTransform text1m;
    private RectTransform rain1;
    private RectTransform rain2;
    private RectTransform rain3;
    private Vector2 torch_base_pos;
    private Vector2 cloud_base_pos;
    private Vector2 rain1_current_pos;
    private Vector2 rain2_current_pos;
    private Vector2 rain3_current_pos;
    private Vector2 rain1_start_pos;
    private Vector2 rain2_start_pos;
    private Vector2 rain3_start_pos;
    private bool is_player_draging;
    private bool is_champion_draging;
    /// <summary>
    /// Units per second added to each rain sprite's y. The value is negative, so the rain moves
    /// down; at -10 a sprite drops 10 units each second.
    /// </summary>
    public float rainSpeed = -10f;
    private bool isGameRunning = true;
    private bool bRain1Run;
    private bool bRain2Run;
    private bool bRain3Run;
    protected override void Start()
    {
        parent = transform.GetComponent<RectTransform>();
        torch = transform.Find("torch").GetComponent<RectTransform>();
        cloud = transform.Find("cloud").GetComponent<RectTransform>();
        rain1 = transform.Find("rain1").GetComponent<RectTransform>();
        rain2 = transform.Find("rain2").GetComponent<RectTransform>();
        rain3 = transform.Find("rain3").GetComponent<RectTransform>();

        // Captured before anything is dragged, so Restart can put both sprites back.
        torch_base_pos = torch.anchoredPosition;
        cloud_base_pos = cloud.anchoredPosition;

        EventTriggerListener.Get(torch.gameObject).onEndDrag.AddListener((data) => { OnEndDragTorch(data, torch); });
        EventTriggerListener.Get(cloud.gameObject).onDrag.AddListener((data) => { OnDragCloud(data, cloud); });
        EventTriggerListener.Get(torch.gameObject).onDrag.AddListener((data) => { OnDragTorch(data, torch); });
        EventTriggerListener.Get(cloud.gameObject).onEndDrag.AddListener((data) => { OnEndDragCloud(data, cloud); });

        // These must be read before base.Start, because base.Start calls Restart and then
        // initStartParams, which copies them into the current positions.
        rain1_start_pos = rain1.anchoredPosition;
        rain2_start_pos = rain2.anchoredPosition;
        rain3_start_pos = rain3.anchoredPosition;

        base.Start();
    }

    private void initStartParams()
    {
        cloud.anchoredPosition = cloud_base_pos;
        rain1_current_pos = rain1_start_pos;
        rain2_current_pos = rain2_start_pos;
        rain3_current_pos = rain3_start_pos;
        // Ending the previous RainRun keeps an older coroutine from setting the run flags early,
        // outside the new 0.5 s stagger.
        StopAllCoroutines();
        StartCoroutine(RainRun());
        SoundManager.PlaySound("xiayu8", true);
    }

    /// <summary>
    /// Staggers the three rain sprites: rain1 starts at once, rain2 after 0.5 s and rain3 after 1.0
    /// s, reusing one WaitForSeconds object.
    /// </summary>
    IEnumerator RainRun()
    {
        WaitForSeconds wait = new WaitForSeconds(0.5f);
        bRain1Run = true;
        yield return wait;
        bRain2Run = true;
        yield return wait;
        bRain3Run = true;
    }

    void OnEndDragCloud(PointerEventData data, RectTransform cloud)
    {
        Defeat();
    }

    /// <summary>
    /// For example, a release at (0, -600) or (350, 0) wins, while a release at (100, 0) loses.
    /// </summary>
    void OnEndDragTorch(PointerEventData data, RectTransform champion)
    {
        if (torch.anchoredPosition.y < -540f || torch.anchoredPosition.x > 300f || torch.anchoredPosition.x < -300f)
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
        SoundManager.StopSound("xiayu8");
        base.OnDestroy();
        StopCoroutine(RainRun());
    }

    void OnDragCloud(PointerEventData data, RectTransform rect)
    {
        Vector2 o = Vector2.zero;
        // Converts the pointer's screen position into the parent's local space and places the
        // dragged sprite there.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, data.position, data.enterEventCamera, out o);
        rect.anchoredPosition = o;
    }

    void OnDragTorch(PointerEventData data, RectTransform rect)
    {
        Vector2 o = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, data.position, data.enterEventCamera, out o);
        rect.anchoredPosition = o;
    }

    /// <summary>
    /// base.FixedUpdate runs first so the result countdown still advances after the round ends. The
    /// early return then freezes the rain and stops further overlap checks.
    /// </summary>
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (!is_game_running)
        {
            return;
        }

        if (bRain1Run)
        {
            rain1_current_pos.y += rainSpeed * Time.deltaTime;
            // Wraps the sprite back to its starting height once it passes -700. Only y is reset,
            // and x never changes.
            if (rain1_current_pos.y < -700f)
            {
                rain1_current_pos.y = rain1_start_pos.y;
            }
        }
        if (bRain2Run)
        {
            rain2_current_pos.y += rainSpeed * Time.deltaTime;
            if (rain2_current_pos.y < -700f)
            {
                rain2_current_pos.y = rain2_start_pos.y;
            }
        }
        if (bRain3Run)
        {
            rain3_current_pos.y += rainSpeed * Time.deltaTime;

            if (rain3_current_pos.y < -700f)
            {
                rain3_current_pos.y = rain3_start_pos.y;
            }
        }
        // All three positions are written each step; sprites whose flag is still false stay where
        // initStartParams left them.
        rain1.anchoredPosition = rain1_current_pos;
        rain2.anchoredPosition = rain2_current_pos;
        rain3.anchoredPosition = rain3_current_pos;

        // The first hit calls Defeat, which clears is_game_running, so later steps return before
        // this check.
        if (Util.RectOverlaps(torch, rain1) || Util.RectOverlaps(torch, rain2) || Util.RectOverlaps(torch, rain3))
        {
            Defeat();
        }
    }

    protected override void Restart()
    {
        base.Restart();
        // The flags are cleared before initStartParams restarts RainRun, so the rain waits for the
        // stagger again.
        bRain1Run = bRain2Run = bRain3Run = false;
        torch.anchoredPosition = torch_base_pos;
        cloud.anchoredPosition = cloud_base_pos;
        initStartParams();
    }

    /// <summary>
    /// Both outcomes stop the rain sound started in initStartParams.
    /// </summary>
    protected override void Defeat()
    {
        base.Defeat();
        SoundManager.StopSound("xiayu8");
    }

    protected override void Victory()
    {
        base.Victory();
        SoundManager.StopSound("xiayu8");
    }
}
