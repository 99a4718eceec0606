/*
 * Shared base for the level scripts. It sizes the level's RectTransform to a 720-wide design,
 * subscribes to the tip and restart events, and runs the end of each round. A subclass calls
 * Defeat or Victory. These clear is_game_running once, store the outcome in is_right_cache, play a
 * sound and open UI_Result. FixedUpdate then waits COUNT_DOWN seconds, closes that view, and
 * OnUI_ResultClosed either saves a win and moves on or reports the failure and opens UI_Defeat.
 * Subclasses must call base.Start, which calls Restart, and base.FixedUpdate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelBase : MonoBehaviour {
	protected List<EventTriggerListener> m_Listeners = new List<EventTriggerListener> ();
	protected bool is_game_running = true;
    /// <summary>
    /// Seconds UI_Result stays open before FixedUpdate closes it.
    /// </summary>
    private readonly float COUNT_DOWN = 1.3f;

    protected const int MAX_TIP_STAGE = 2;
    protected int m_nTipStage;
    protected int m_nNextTipStep = 1;
    private bool is_show_result;
    private float current_count_down;
    private bool is_right_cache;
    private const int MAX_TIP_AMOUNT = 2;
    /// <summary>
    /// True while m_nNextTipStep is 1 or 2.
    /// </summary>
    public bool isCanShowTip{
        get
        {
            return m_nNextTipStep <= MAX_TIP_AMOUNT;
        }
    }

    protected bool m_bIsVictory;

    public void Reset()
    {
        m_nNextTipStep = 1;
        m_bIsVictory = false;
    }

    void Awake()
    {
        var designResolution = new Vector2(720, 1280);
        // Keeps the width at 720 and scales the height to the screen's aspect; a 1080×2340 screen
        // gives 720*2340/1080 = 1560.
        var height = designResolution.x*UnityEngine.Screen.height/UnityEngine.Screen.width;
        GetComponent<RectTransform>().sizeDelta = new Vector2(designResolution.x, height);
    }

	protected virtual void Start () {
		m_Listeners.Clear ();
		is_game_running = true;
        GameEvent.Add(eEventName.ShowGameTip, OnReceivedShowTipEvent, false);
        GameEvent.Add(eEventName.RestartGame, NtfRestartGame, false);
        m_bIsVictory = false;
        // Restart runs on the first load too, so a subclass's Restart override also sets up its
        // initial state.
        Restart();
    }

    void NtfRestartGame(params object[] param)
    {
        Restart();
    }

    protected virtual void Restart()
    {
        Submit.StartLevel(GameManager.Instance.CurrentLevel);
        AdManager.instance.PreInitialAds();
        is_game_running = true;
    }

	protected virtual void OnDestroy () {
		if (m_Listeners != null) {
			for (int i = 0; i < m_Listeners.Count; i++) {
				if (m_Listeners [i] != null) {
					m_Listeners [i].Clear ();
				}
			}
		}
        GameEvent.Remove(eEventName.ShowGameTip, OnReceivedShowTipEvent);
        GameEvent.Remove(eEventName.RestartGame, NtfRestartGame);
    }

	/// <summary>
	/// The guarded block runs only on the first call of a round. The sound and ShowResult run on
	/// every call. Unlike the overload below, this one does not check
	/// GameManager.Instance.isGameRunning.
	/// </summary>
	protected virtual void Defeat (){
		if (is_game_running) {
			is_game_running = false;
			// OnUI_ResultClosed reads this to pick the failure path once the result view closes.
			is_right_cache = false;
			GameEvent.Dispatch(eEventName.Defeat);
		}
		SoundManager.PlaySound ("defeat", false);
		ShowResult (false);
	}

	protected virtual void Defeat (Vector3 showPoint){
        if (!GameManager.Instance.isGameRunning)
        {
            return;
        }
        if (is_game_running) {
			is_game_running = false;
			is_right_cache = false;
			GameEvent.Dispatch(eEventName.Defeat);
		}
		SoundManager.PlaySound ("defeat", false);
		ShowResult (false, showPoint);
	}

	protected virtual void Victory (){
        if (!GameManager.Instance.isGameRunning)
        {
            return;
        }
        if (is_game_running) {
			is_game_running = false;
			is_right_cache = true;
		}
		// Unlocking happens at once, before the result delay finishes.
		GameManager.Instance.UnlockNextLevel ();
		SoundManager.PlaySound ("victory", false);
		ShowResult (true);
	}

	protected virtual void OnReceivedShowTipEvent(params object[] param){
        // Wraps the step back to 1 once it passes MAX_TIP_AMOUNT. Both localisation keys always
        // use steps 1 and 2 of the current realLevelId.
        m_nNextTipStep = m_nNextTipStep <= MAX_TIP_AMOUNT ? m_nNextTipStep : 1;
        var tipData = new FGeneralTipParam(Localization.Instance.Get(string.Format("level{0}.step{1}",GameManager.Instance.realLevelId, 1)),
            Localization.Instance.Get(string.Format("level{0}.step{1}", GameManager.Instance.realLevelId, 2)),
            GameManager.Instance.realLevelId);
        // An open tip view is reused; otherwise a new one is opened with the same data.
        var generalTip = UIManager.ins.GetView<UI_GeneralTip>();
        if(null != generalTip)
        {
            generalTip.ShowTips(tipData);
        }
        else
        {
            UIManager.ins.Open<UI_GeneralTip>(tipData);
        }
        m_nNextTipStep++;
    }

    protected virtual void FixedUpdate()
    {
        if (is_show_result)
        {
            // The delay is summed from each step's delta; with a 0.02 s step it closes after about
            // 65 steps.
            current_count_down += Time.deltaTime;
            if (current_count_down >= COUNT_DOWN)
            {
                UIManager.ins.Close<UI_Result>();
                is_show_result = false;
                current_count_down = 0;
                // The counter and the flag are reset before the outcome is handled, so the next
                // ShowResult starts a fresh delay.
                OnUI_ResultClosed();
            }
        }
    }

    void OnUI_ResultClosed()
    {
        if (is_right_cache)
        {
            // Saves the win and refreshes the level list when that view is open. It then reports
            // the pass before handing off to GameManager.
            SaveLoadManager.setLevelState(GameManager.Instance.CurrentLevel, ELevelState.victory);
            if (UIManager.ins.HasOpened<UI_Level>())
            {
                UIManager.ins.GetView<UI_Level>().switchLevel.RefreshLevel();
            }
            Submit.PassLevel(GameManager.Instance.CurrentLevel);
            AdManager.instance.ShowSuccessInterstitial();
            GameManager.Instance.OnLevelSuccess();
        }
        else
        {
            Submit.FailLevel(GameManager.Instance.CurrentLevel);
            AdManager.instance.ShowDefeatInterstitial();
            UIManager.ins.Open<UI_Defeat>(null);
        }
    }

	/// <summary>
	/// Arming is_show_result starts the FixedUpdate countdown. A second call before the view closes
	/// does not reset the time already counted.
	/// </summary>
	public void ShowResult(bool is_right){
		UIManager.ins.Open<UI_Result>(is_right);
        is_show_result = true;
    }
	
	public void ShowResult(bool is_right, Vector3 show_point){
        var param = new UI_Result.OpenParam();
        param.is_right = is_right;
        param.showPoint = show_point;
		UIManager.ins.Open<UI_Result>(param);
        is_show_result = true;
    }
}
