/*
 * Runs the level flow as a scene singleton: it moves between the start screen, the level list and
 * an active level, loads level prefabs through UIManager, and records wins in SaveLoadManager and
 * PlayerInfo. Levels run from 1 to 49; latestNotPassedLevel finds the first unbeaten one, which
 * LoadNextLevel and UnlockNextLevel weigh against GameConfig.OPENED_LEVELS_MAX. Awake must run
 * before Instance is read, and it subscribes to roll-back and reward-ad events that OnDestroy
 * removes.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Only Running makes isGameRunning true; LoadLevel sets it and SelectLevel replaces it.
	/// </summary>
	enum GameState
    {
        Start,
        SelectLevel,
        Running,
    }

    private const string LastPassLevelPrefString = "LastPassedLevel";

    GameState gameState = GameState.Start;

    public bool isGameRunning 
    {
        get
        {
            return gameState == GameState.Running;
        }
    }

    static GameManager _instance;
    public static GameManager Instance
    {
        get
        {
            return _instance;
        }
    }

    int m_CurrentLevel;

    public int CurrentLevel
    {
        get
        {
            return m_CurrentLevel;
        }
    }

    public string realLevelId { get;private set; }

	void Awake ()
    {
        _instance = this;

        GameEvent.Add(eEventName.RollBack, NtfUserBackLevel);
        GameEvent.Add(eEventName.RewardAdsClosed, NtfRewardAdsClosed);
    }

    private bool bIncludeAd;

    public void ShowAdsCycle()
    {
        InvokeRepeating("ShowBannerCycle",0f,20f);
    }

    void Start()
    {
        gameState = GameState.Start;
        m_CurrentLevel = PlayerInfo.Instance.CompleteLevel+1;
    }

    void Update()
    {
        // Every frame with a touch restarts the countdown, so the idle interstitial fires only
        // after that many seconds pass with no touch at all.
        if(Input.touchCount > 0)
        {
            CancelInvoke("ShowNoActionInterstitial");

            Invoke("ShowNoActionInterstitial", AdManager.INTERSTITIAL_INTERNAL_NO_ACTION);
        }
    }

    private void ShowNoActionInterstitial()
    {
        AdManager.instance.ShowNoActionInterstitial();
    }

    private void ShowBannerCycle()
    {
        AdManager.instance.ShowBanner();
    }

    void OnDestroy()
    {
        GameEvent.Remove(eEventName.RollBack, NtfUserBackLevel);
        GameEvent.Remove(eEventName.RewardAdsClosed, NtfRewardAdsClosed);
    }

    public void LoadLevel(int id)
    {
        UIManager.ins.Close<UI_Launch>();
        UIManager.ins.Close<UI_Level>();
        UIManager.ins.Open<UI_Fight>();
        UIManager.ins.Open<UI_FightBg>();

        UIManager.ins.UnloadLevel();
        Resources.UnloadUnusedAssets();

        FLevel level = Levels.Instance.Get(id.ToString());
        // TrimStart removes any leading characters from the set of letters in "LevelPrefab", not
        // the exact prefix, and TrimEnd strips trailing spaces: "LevelPrefab12 " becomes "12".
        realLevelId = level.prefab.TrimStart("LevelPrefab".ToCharArray()).TrimEnd(' ');
        UIManager.ins.LoadLevel(level.prefab);
        gameState = GameState.Running;
        m_CurrentLevel = id;
        GameEvent.Dispatch(eEventName.StartLevel);
    }

    public void LoadCurrentLevel()
    {
        LoadLevel(m_CurrentLevel);
        GameEvent.Dispatch(eEventName.StartLevel);
    }

    public void UnlockNextLevel()
    {
        // Only once every level up to OPENED_LEVELS_MAX has been won does a win here mark the next
        // level, capped at 49, as playing, and it never downgrades a won level.
        if(latestNotPassedLevel > GameConfig.OPENED_LEVELS_MAX)
        {

            int nextLevel = m_CurrentLevel + 1;
            if (nextLevel <= 49)
            {
                if (SaveLoadManager.getLevelState(nextLevel) != ELevelState.victory)
                {
                    SaveLoadManager.setLevelState(nextLevel, ELevelState.playing);
                }
            }
        }
    }

    public int latestNotPassedLevel {
        get
        {
            // Returns the lowest level from 1 to 49 not marked victory, or 50 when all of them are
            // won.
            int aimLevel = 1;
            for (; aimLevel <= 49; aimLevel++)
            {
                if (SaveLoadManager.getLevelState(aimLevel) != ELevelState.victory)
                {
                    return aimLevel;
                }
            }

            return aimLevel;
        }
    }

    public void LoadNextLevel()
    {
        var latestlevel = latestNotPassedLevel;
        var nextLevel = m_CurrentLevel + 1;
        // Never goes back behind the first unbeaten level: at current level 3 with level 7
        // unbeaten, the next level becomes 7.
        if(nextLevel < latestlevel)
        {
            nextLevel = latestlevel;
        }

        if(latestlevel <= GameConfig.OPENED_LEVELS_MAX)
        {
            // Inside the opened range the game only advances to the first unbeaten level; at
            // current 10 with 7 unbeaten, next is 11, so the player goes to level selection.
            if(latestlevel == nextLevel)
            {
                SaveLoadManager.setLevelState(nextLevel, ELevelState.playing);

                LoadLevel(nextLevel);
            }
            else
            {
                UIManager.ins.Close<UI_LevelSuccess>();
                SelectLevel();
            }
        }
        else
        {
            if (nextLevel <= 49)
            {
                SaveLoadManager.setLevelState(nextLevel, ELevelState.playing);

                LoadLevel(nextLevel);
            }
            else
            {
                UIManager.ins.Close<UI_LevelSuccess>();
                SelectLevel();
            }
        }
    }

    public void OnLevelSuccess(bool bSkip = false)
    {
        // Compared before CompleteLevel is raised below; for a replayed level already counted, it
        // stays false.
        bool firstVictory = PlayerInfo.Instance.CompleteLevel < m_CurrentLevel;
        SaveLoadManager.setLevelState(m_CurrentLevel, ELevelState.victory);

        if(!bSkip)
        {
            UIManager.ins.Open<UI_LevelSuccess>(firstVictory);
        }

        if (firstVictory)
            PlayerInfo.Instance.CompleteLevel = m_CurrentLevel;

        
        UnlockNextLevel();
    }

    public void SkipLevel()
    {
        // Reports the skip under a level_N section, records it as a win without the success
        // screen, then moves on.
        string section = string.Format("level_{0}",m_CurrentLevel);
        Submit.SubmitCustomCalcu(Submit.EVENT_SEE_TIP_DETAIL, section, Submit.EVENT_SKIP_LEVEL, 1);

        OnLevelSuccess(true);
        LoadNextLevel();
    }

    public void OnLevelFailed()
    {
    }

    public void SelectLevel()
    {
        // Level teardown only happens when leaving an active level; from the other states only the
        // level list opens.
        if (gameState == GameState.Running)
        {
            if (UIManager.ins.HasOpened<UI_Result>())
                UIManager.ins.Close<UI_Result>();

            UIManager.ins.UnloadLevel();
            Resources.UnloadUnusedAssets();
            UIManager.ins.Close<UI_Fight>();
            UIManager.ins.Close<UI_FightBg>();
        }
        gameState = GameState.SelectLevel;
        UIManager.ins.Open<UI_Level>();
    }

    void NtfUserBackLevel(object[] objs)
    {
        // Steps back five levels, floored at 1: from level 4 the result is -1, raised to 1, and
        // CompleteLevel is lowered to match.
        var backLevel = _instance.m_CurrentLevel - 5;
        if(backLevel <= 1)
        {
            backLevel = 1;
        }
        _instance.m_CurrentLevel = backLevel;
        PlayerInfo.Instance.CompleteLevel = backLevel;
        SelectLevel();
        UIManager.ins.Close<UI_Defeat>();


    }

    public void NtfRewardAdsClosed(object[] objs)
    {
        // With ad removal owned or a continue allowed, the defeat screen closes and restart and
        // money events follow; otherwise the watch-ads panel opens.
        if (SaveLoadManager.hasNoAds() || PlayerInfo.Instance.CheckContinueLevel())
        {
            UIManager.ins.Close<UI_Defeat>();
            GameEvent.Dispatch(eEventName.RestartGame);
            GameEvent.Dispatch(eEventName.EarnedMoney);
        }
        else
        {
            UIManager.ins.Open<UI_WatchAds>("ps_watch_ads_Challenge_level");
        }
    }
}
