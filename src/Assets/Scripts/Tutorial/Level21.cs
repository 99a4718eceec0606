/*
 * Runs a level won by doing two things in either order: swiping back and forth across a cut area
 * at least three times in one drag, and dragging the hero out of its parent's rectangle. Each part
 * sets its own flag, and whichever finishes second sets m_bIsVictory, which makes every input
 * handler ignore further events. Update then slides m_Group1 down and m_Group2 up to
 * m_Destination's height and calls Victory when both arrive. Tapping the screen-touch area, ending
 * a swipe with too few cuts or dropping the hero inside its parent all call Defeat, which here
 * also calls Restart.
 */
using UnityEngine;
using UnityEngine.UI;

public class Level21 : LevelBase
{
    [SerializeField]
    private RectTransform m_Parent;
    [SerializeField]
    private FControls m_ScreenTouch;
    [SerializeField]
    private RectTransform m_Group1;
    [SerializeField]
    private RectTransform m_Group2;
	[SerializeField]
	private FControls m_Group1_BG;
    [SerializeField]
    private FControls m_Group2_BG;
    [SerializeField]
	private FControls m_GroupDragArea;
	[SerializeField]
	private FControls m_Group2Hero;
    /// <summary>
    /// Number of direction reversals a single drag of the cut area needs before it counts as a cut.
    /// </summary>
    private int MAX_CUT_AMOUNT = 3;
    [SerializeField]
    private RectTransform m_Destination;
    [SerializeField]
    private float speed = 40f;
    private bool bIsCut;
    private bool bIsHideHero;
    private Vector2 m_DragCutAreaPos = Vector2.zero;
    /// <summary>
    /// Reversals counted during the current drag of the cut area.
    /// </summary>
    private int cut_count;
    private int direction; //Left = -1;  Right = 1;
    [SerializeField]
    private Image m_Group_Kuang;
    /// <summary>
    /// Cached on the first hero drag; OnDragHero and OnEndDragHero rely on the event system sending
    /// begin-drag before drag and end-drag.
    /// </summary>
    private RectTransform m_HeroParent;
    private bool bIsNeedPlayVictoryAnim;
    protected override void Start()
    {
        if (m_ScreenTouch != null)
        {
            m_ScreenTouch.initialPos = m_ScreenTouch.rect.anchoredPosition;
            var trigger = EventTriggerListener.Get(m_ScreenTouch.rect.gameObject);
            if (trigger != null)
            {
                trigger.onPointerClick.AddListener((eventData) => {
					OnPointerClick (m_ScreenTouch.rect, eventData);
				});
				m_Listeners.Add (trigger);
            }
        }

        if (m_GroupDragArea != null)
        {
            var trigger = EventTriggerListener.Get(m_GroupDragArea.rect.gameObject);
			if (trigger != null)
			{
                trigger.onBeginDrag.AddListener((eventData) => {
                    OnBeginDragCutArea(m_GroupDragArea.rect, eventData);
                });
                trigger.onDrag.AddListener((eventData) => {
                    OnDragCutArea(m_GroupDragArea.rect, eventData);
                });
                trigger.onEndDrag.AddListener((eventData) => {
                    OnEndDragCutArea(m_GroupDragArea.rect, eventData);
                });
				m_Listeners.Add (trigger);
			}
        }

		if (m_Group2Hero != null)
		{
            m_Group2Hero.initialPos = m_Group2Hero.rect.anchoredPosition;
			var trigger = EventTriggerListener.Get(m_Group2Hero.rect.gameObject);
			if (trigger != null)
			{
                trigger.onBeginDrag.AddListener((eventData) => {
                    OnBeginDragHero(m_Group2Hero.rect, eventData);
                });
				trigger.onDrag.AddListener((eventData) => {
                    OnDragHero(m_Group2Hero.rect, eventData);
				});
				trigger.onEndDrag.AddListener((eventData) => {
                    OnEndDragHero(m_Group2Hero.rect, eventData);
				});
				m_Listeners.Add(trigger);
			}
		}
        base.Start();
    }

    protected override void Restart()
    {
        base.Restart();
        bIsHideHero = false;
        bIsCut = false;
        cut_count = 0;

        if(m_Group2Hero != null)
        {
            m_Group2Hero.rect.anchoredPosition = m_Group2Hero.initialPos;
        }
        // Shows m_Group_Kuang again, undoing a completed cut.
        m_Group_Kuang.enabled = true;
    }

	void OnBeginDragCutArea(RectTransform rect,UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (m_bIsVictory)
			return;
        // Each new drag starts counting from zero, so all reversals must happen in one continuous
        // drag.
        cut_count = 0;
		m_DragCutAreaPos = Vector2.zero;
		// Every later comparison in this drag is made against this starting point, not against the
		// previous pointer position.
		RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.position, eventData.enterEventCamera,out m_DragCutAreaPos); 
	}

	void OnDragCutArea(RectTransform rect,UnityEngine.EventSystems.PointerEventData eventData)
    {
		if (m_bIsVictory)
			return;
        Vector2 point = Vector2.zero;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.position, eventData.enterEventCamera, out point);
        // Reversals are measured from the start point: starting at x 0, a move to 5 sets direction
        // 1; reaching -15 or less counts cut 1 and flips to -1, reaching 15 or more counts cut 2,
        // and -15 again counts cut 3.
        if(direction == 0)
        {
            if(m_DragCutAreaPos.x < point.x)
            {
                direction = 1;
            }
            else
            {
                direction = -1;
            }
        }
        else if(direction == 1)
        {
            if(m_DragCutAreaPos.x - point.x >= 15f)
            {
                cut_count++;
                direction = -1;
            }
        }
        else if(direction == -1)
        {
            if (m_DragCutAreaPos.x - point.x <= -15f)
            {
                cut_count++;
                direction = 1;
            }
        }
    }

	void OnEndDragCutArea(RectTransform rect,UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (m_bIsVictory)
			return;
        // A swipe that ends with enough cuts hides m_Group_Kuang; if the hero is already hidden,
        // the level is won.
        if(cut_count >= MAX_CUT_AMOUNT)
        {
            m_Group_Kuang.enabled = false;
            bIsCut = true;
            if(bIsHideHero)
            {
                this.m_bIsVictory = true;
            }
        }
        else
		{
			m_Group_Kuang.enabled = true;
			bIsCut = false;
			this.Defeat();
		}
	}

	private void OnBeginDragHero(RectTransform rect, UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (m_bIsVictory)
			return;
		if (m_HeroParent == null)
		{
			m_HeroParent = rect.transform.parent.GetComponent<RectTransform>();
		}
		Vector2 point = Vector2.zero;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(m_HeroParent, eventData.position, eventData.enterEventCamera, out point);
		rect.anchoredPosition = point;
	}

	private void OnDragHero(RectTransform rect, UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (m_bIsVictory)
			return;
		Vector2 point = Vector2.zero;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(m_HeroParent, eventData.position, eventData.enterEventCamera, out point);
		rect.anchoredPosition = point;
	}

	private void OnEndDragHero(RectTransform rect, UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (m_bIsVictory)
			return;
		// Dropping the hero outside its parent's rectangle counts as hiding it; dropping it inside
		// is a defeat.
		if (!Util.RectOverlaps(m_HeroParent, rect, true))
		{
            bIsHideHero = true;
            if (bIsCut)
            {
                this.m_bIsVictory = true;
            }
		}
		else
		{
			this.Defeat();
		}
	}

	void OnPointerClick(RectTransform rect,UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (m_bIsVictory)
			return;
		Defeat();
	}

	void RestoreGame()
	{

	}

	protected override void Defeat()
	{
		base.Defeat();
        // Restart clears bIsCut, bIsHideHero and cut_count, so after any defeat both steps must be
        // done again.
        Restart();
	}

    void Update()
    {
        if (is_game_running)
		{
            if (m_bIsVictory)
            {
                if (!bIsNeedPlayVictoryAnim)
                {
                    this.bIsNeedPlayVictoryAnim = true;
                }
                if(bIsNeedPlayVictoryAnim)
                {
                    // speed is in units per second: at 40 with a 0.02 s frame each group moves 0.8
                    // units. The clamps keep m_Group1 from going below, and m_Group2 from going
                    // above, the destination's y.
                    float distance = Time.deltaTime * speed;
                    m_Group1.anchoredPosition = new Vector2(m_Group1.anchoredPosition.x, Mathf.Clamp(m_Group1.anchoredPosition.y - distance,m_Destination.anchoredPosition.y, m_Group1.anchoredPosition.y));
                    m_Group2.anchoredPosition = new Vector2(m_Group2.anchoredPosition.x, Mathf.Clamp(m_Group2.anchoredPosition.y + distance, m_Group2.anchoredPosition.y, m_Destination.anchoredPosition.y));
                    // Clamp returns the bound itself once it is reached, so this exact float
                    // comparison succeeds when both groups land on the destination.
                    if(m_Group2.anchoredPosition.y == m_Group1.anchoredPosition.y && m_Group1.anchoredPosition.y == m_Destination.anchoredPosition.y)
                    {
                        bIsNeedPlayVictoryAnim = false;
                        this.Victory();
                    }
                }
            }
		}

    }
}
