/*
 * Runs a race-line level. The player and the champion can each be dragged only horizontally, with
 * y kept fixed, and releasing either drag calls Defeat. The pointer entering the checkzone under
 * "5m" decrements DragCount, and once the count goes below zero the level wins and the 5m label is
 * hidden by setting its alpha to zero. Restart restores the counter, the label and both starting
 * positions.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Level4 : LevelBase
{
    RectTransform parent;
    //玩家
    RectTransform player;
    //冠军
    RectTransform champion;
    //5米
    RectTransform text5m;
    //1米
    RectTransform text1m;

    //判区
    RectTransform checkzone;

    //起始点
    private Vector2 player_base_pos;
    private Vector2 champion_base_pos;

    Text text5m_img;

    /// <summary>
    /// 跨过5米线要拖动的次数
    /// </summary>
    public int InitDragCount = 2;
    /// <summary>
    /// Remaining checkzone entries before the win; it starts at InitDragCount and must go below
    /// zero.
    /// </summary>
    int DragCount;

    protected override void Start()
    {
        DragCount = InitDragCount;

        // Child lookups by fixed names: player, champion, 5m, 5m/checkzone and 1m.
        parent = transform.GetComponent<RectTransform>();
        player = transform.Find("player").GetComponent<RectTransform>();
        champion = transform.Find("champion").GetComponent<RectTransform>();
        text5m = transform.Find("5m").GetComponent<RectTransform>();
        checkzone = transform.Find("5m/checkzone").GetComponent<RectTransform>();
        text1m = transform.Find("1m").GetComponent<RectTransform>();

        // Starting positions captured once so Restart can put both figures back.
        this.player_base_pos = player.anchoredPosition;
        this.champion_base_pos = champion.anchoredPosition;

        text5m_img = text5m.GetComponent<Text>();

        //直接拖动没有接受拖动的点
        EventTriggerListener.Get(player.gameObject).onEndDrag.AddListener(
                 (PointerEventData data) => { OnEndDragPlayer(data, player); }
        );
        //直接拖动没有接受拖动的点
        EventTriggerListener.Get(champion.gameObject).onDrag.AddListener(
                 (PointerEventData data) => { OnDragChampion(data, champion); }
        );
        EventTriggerListener.Get(player.gameObject).onDrag.AddListener(
                (PointerEventData data) => { OnDragPlayer(data, player); }
        );
        EventTriggerListener.Get(champion.gameObject).onEndDrag.AddListener(
                (PointerEventData data) => { OnEndDragChampion(data, champion); }
        );
        //被拖动次数
        EventTriggerListener.Get(checkzone.gameObject).onPointerEnter.AddListener(
                (PointerEventData data) => { OnMoveIn5m(data, text5m); }
        );

        base.Start();
    }

    /// <summary>
    /// The RectTransform argument (text5m at registration) is not used.
    /// </summary>
    void OnMoveIn5m(PointerEventData data, RectTransform champion)
    {
        // Entries after the round has ended are ignored, so repeated entries cannot trigger
        // Victory again.
        if (!is_game_running)
            return;

        DragCount--;
        Debug.Log("count is " + DragCount);

        // Example: with InitDragCount 2, entries take the count to 1, 0 and then -1, so the third
        // entry wins.
        if (DragCount < 0)
        {
            Victory();
            // Alpha 0 hides the 5m label; Restart sets it back to 1.
            text5m_img.color = new Color(1, 1, 1, 0.0f);
        }
    }

    void OnEndDragChampion(PointerEventData data, RectTransform champion)
    {
        // Releasing the champion loses, whatever its position.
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
	/// OnEndDragPlayer
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="rect">Rect.</param>
    void OnEndDragPlayer(PointerEventData data, RectTransform rect)
    {
        // Releasing the player loses, whatever its position.
        Defeat();
    }

	/// <summary>
	/// OnDragChampion
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="rect">Rect.</param>
    void OnDragChampion(PointerEventData data, RectTransform rect)
    {
        Vector2 localPosition = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, data.position, data.enterEventCamera, out localPosition);

        // Only x follows the pointer, so the champion slides along its row.
        rect.anchoredPosition = new Vector2(localPosition.x, rect.anchoredPosition.y);
    }

    /// <summary>
    /// OnDragPlayer
    /// </summary>
    /// <param name="data">Data.</param>
    /// <param name="rect">Rect.</param>
    void OnDragPlayer(PointerEventData data, RectTransform rect)
    {
		Vector2 localPosition = Vector2.zero;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, data.position, data.enterEventCamera, out localPosition);

        // Same horizontal-only movement as the champion: x from the pointer, y unchanged.
        rect.anchoredPosition = new Vector2(localPosition.x, rect.anchoredPosition.y);
    }

	/// <summary>
	/// Restart
	/// </summary>
    protected override void Restart()
    {
        // The base restart runs first, then the counter, label alpha and positions are restored.
        base.Restart();

        //重置次数
        DragCount = InitDragCount;

        //初始化视图
        text5m_img.color = new Color(1, 1, 1, 1);
        player.anchoredPosition = this.player_base_pos;
        champion.anchoredPosition = this.champion_base_pos;

    }
}
