/*
 * Exercises the game around its puzzles: launch, the paged level select, the fight HUD, the right
 * or wrong mark followed by the success or defeat screen, tips and skips gated by rewards and the
 * network, ad pacing, persistence across a restart, the back key, localisation and the event bus.
 * Every test starts from the fresh boot that GameTest's constructor performs, and Boot(true)
 * restarts while keeping the save. Level 16, a four-dial code lock, is the level most tests play,
 * because Answer16 can win or lose it in a few clicks. Tests move time with Host.Wait and
 * Host.Step, so each wait decides where in a timed sequence an assertion lands. Calls is the log
 * of SDK calls, and some tests clear it just before the step they check.
 */
using com.valribex.sports;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FlowTests : GameTest
{
    /// <summary>
    /// Path of a level-select item: {0} is the page clone's index and {1} the item's index on that
    /// page.
    /// </summary>
    const string Item = "UI_Level/switch/levels/page(Clone)[{0}]/item(Clone)[{1}]";

    /// <summary>
    /// Twenty items per page, counted from zero: level 1 is page 0 item 0, level 21 is page 1 item
    /// 0, and level 50 is page 2 item 9.
    /// </summary>
    static string Level(int id) { return string.Format(Item, (id - 1) / 20, (id - 1) % 20); }

    // Level16's lock: 0058, or a wrong number when digits is false.
    static void Answer16(bool right)
    {
        // Both loops run only when right is true: five presses on dial 2 and eight on dial 3 take
        // zero dials to 0058. When right is false only OK is pressed, so the code submitted is
        // whatever the dials already show.
        for (int i = 0; right && i < 5; i++) Host.Click("LevelPrefab16/add2");
        for (int i = 0; right && i < 8; i++) Host.Click("LevelPrefab16/add3");
        Host.Click("LevelPrefab16/sure");
    }

    [Fact]
    public void LaunchStartContinuesAtTheFirstUnplayedLevelOrOpensTheLevelSelect()
    {
        // The level button opens the select screen directly. CompleteLevel is then set to 4 and
        // Boot(true) restarts on the same save, so the start button resumes at 4 + 1 = 5 and opens
        // that prefab with the fight HUD.
        Host.Click("UI_Launch/btn_level");
        Assert.True(Opened("UI_Level") && !Opened("UI_Launch"));
        PlayerInfo.Instance.CompleteLevel = 4;
        Boot(true);
        Host.Click("UI_Launch/btn_start");
        Assert.True(Opened("LevelPrefab5") && Opened("UI_Fight") && !Opened("UI_Launch"));
        Assert.Equal(5, GameManager.Instance.CurrentLevel);
        NoErrors();
    }

    [Fact]
    public void LevelSelectShowsPagesAndStatesAndOpensOnlyUnlockedLevels()
    {
        // Level 1 is won and level 2 is marked playing. Level 3, untouched, is expected to show
        // the new badge while level 5 still shows its lock.
        Won(1);
        SaveLoadManager.setLevelState(2, ELevelState.playing);
        Host.Click("UI_Launch/btn_level");
        Assert.True(Host.Find(Level(1) + "/pass").GetComponent<Image>().enabled);
        Assert.True(Host.Find(Level(2) + "/playing").GetComponent<Image>().enabled);
        Assert.True(Host.Find(Level(3) + "/new").GetComponent<Image>().enabled);
        Assert.True(Opened(Level(5) + "/lock") && !Opened(Level(3) + "/lock"));
        Assert.Equal("1", Text("UI_Level/switch/txt_page"));
        // Item [2,9] is level 50 and item [2,10] would be level 51, so the select screen holds
        // exactly 50 levels over three pages.
        Assert.NotNull(Host.Find(Level(50)));
        Assert.Null(Host.Find(string.Format(Item, 2, 10)));

        // Paging by button, then by a 100 px leftward swipe. Each is followed by 0.3 s so the page
        // slide finishes before the page label and positions are read.
        Host.Click("UI_Level/switch/btn_next");
        Host.Wait(0.3f);
        Assert.Equal("2", Text("UI_Level/switch/txt_page"));
        Host.Drag("UI_Level/switch", new Vector2(300, 640), new Vector2(200, 640));
        Host.Wait(0.3f);
        Assert.Equal("3", Text("UI_Level/switch/txt_page"));
        // On the third page the first page sits two page widths to the left: 2 × 720 = 1440 units.
        Assert.Equal(-720f * 2, Host.Find("UI_Level/switch/levels/page(Clone)[0]").GetComponent<RectTransform>().anchoredPosition.x);
        // Next on the last page does not wrap; it opens the coming-soon notice.
        Host.Click("UI_Level/switch/btn_next");
        Assert.Equal("More levels are coming soon!", Text("UI_More/root/txt_content"));
        Host.Click("UI_More/root/btn_close");
        Host.Click("UI_Level/switch/btn_pre");
        Host.Wait(0.3f);
        Assert.Equal("2", Text("UI_Level/switch/txt_page"));

        // Tapping a locked item leaves the select screen up and loads nothing. After level 5 is
        // set to unlock, the same tap opens it and closes the select screen.
        Host.Click(Level(5));
        Assert.True(Opened("UI_Level") && Host.Find("LevelPrefab5") == null);
        SaveLoadManager.setLevelState(5, ELevelState.unlock);
        Host.Click(Level(5));
        Assert.True(Opened("LevelPrefab5") && !Opened("UI_Level"));
    }

    [Fact]
    public void HudShowsTheLevelAndItsTipButtonAndFlipsTheSound()
    {
        Play(16);
        // The tip button shows and btn_tip1 does not. The skip button stays hidden until a tip has
        // been seen.
        Assert.Equal("Level 16", Text("UI_Fight/top/root/Level/Text"));
        Assert.True(Opened("UI_Fight/top/btn_tip") && !Opened("UI_Fight/top/btn_tip1"));
        Assert.False(Opened("UI_Fight/top/root/btn_skip"));
        // The menu music plays from the AudioSource on the Launch object. Each tap on the sound
        // button flips the saved setting and starts or stops that music, and the disable icon
        // follows.
        var music = Host.Find("Launch").GetComponent<AudioSource>();
        Assert.True(music.isPlaying && !Opened("UI_Fight/top/btn_sound/disable"));
        Host.Click("UI_Fight/top/btn_sound");
        Assert.False(SaveLoadManager.soundEnabled());
        Assert.True(!music.isPlaying && Opened("UI_Fight/top/btn_sound/disable"));
        Host.Click("UI_Fight/top/btn_sound");
        Assert.True(SaveLoadManager.soundEnabled() && music.isPlaying);
    }

    [Fact]
    public void AWinShowsTheRightMarkThenSavesAndUnlocksTheNextLevel()
    {
        // Levels 1 to 4 are marked won because, on a fresh save, winning 16 does not unlock 17.
        Won(1, 2, 3, 4);
        Play(16);
        Answer16(true);
        Assert.True(Opened("UI_Result/right") && !Opened("UI_Result/wrong"));
        // At 1.1 s into the mark the save still shows 16 locked. By 1.4 s the mark is gone, 16 is
        // saved as victory, only 17 moves to playing, and CompleteLevel becomes 16.
        Host.Wait(1.1f);
        Assert.Equal(ELevelState.locked, SaveLoadManager.getLevelState(16));
        Host.Wait(0.3f);
        Assert.False(Opened("UI_Result"));
        Assert.True(Opened("UI_LevelSuccess"));
        Assert.Equal(ELevelState.victory, SaveLoadManager.getLevelState(16));
        Assert.Equal(ELevelState.playing, SaveLoadManager.getLevelState(17));
        Assert.Equal(ELevelState.locked, SaveLoadManager.getLevelState(18));
        Assert.Equal(16, PlayerInfo.Instance.CompleteLevel);
        // Next on the success screen loads 17 and closes the screen.
        Host.Click("UI_LevelSuccess/root/btn_next");
        Assert.Equal(17, GameManager.Instance.CurrentLevel);
        Assert.False(Opened("UI_LevelSuccess"));
    }

    [Fact]
    public void TheFirstFourLevelsDoNotUnlockTheNextOnAWin()
    {
        // Nothing is won beforehand here, so the win on 16 is saved while 17 stays locked.
        Play(16);
        Answer16(true);
        Host.Wait(1.4f);
        Assert.Equal(ELevelState.victory, SaveLoadManager.getLevelState(16));
        Assert.Equal(ELevelState.locked, SaveLoadManager.getLevelState(17));
    }

    [Fact]
    public void ALossShowsTheWrongMarkThenTheDefeatScreenWhoseButtonsRetryOrGiveUp()
    {
        Play(16);
        // Dial 0 is bumped so the lock reads a wrong code; Answer16(false) then only presses OK.
        Host.Click("LevelPrefab16/add0");
        Answer16(false);
        Assert.True(Opened("UI_Result/wrong") && !Opened("UI_Result/right"));
        Host.Wait(1.4f);
        Assert.True(Opened("UI_Defeat") && !Opened("UI_Result"));
        // Cleared so the startLevel entry checked next can only come from the retry, not from the
        // first Play.
        Calls.Clear();
        Host.Click("UI_Defeat/root/btns/btn_sure");
        Assert.False(Opened("UI_Defeat"));
        // Retry restarts the level in place: dial 0 reads 0 again, and a correct answer then wins
        // normally.
        Assert.Equal("0", Text("LevelPrefab16/score0/text"));
        Assert.Contains("startLevel level_16", Calls);
        Answer16(true);
        Host.Wait(1.4f);
        Assert.True(Opened("UI_LevelSuccess"));

        // Second round: cancel on the defeat screen gives up, closing the HUD and unloading the
        // level back to the select screen.
        Play(16);
        Answer16(false);
        Host.Wait(1.4f);
        Host.Click("UI_Defeat/root/btns/btn_cancel");
        Assert.True(Opened("UI_Level") && !Opened("UI_Defeat") && !Opened("UI_Fight"));
        Assert.Null(Host.Find("LevelPrefab16"));
    }

    [Fact]
    public void TipsPauseTheGameAndUnlockStepByStep()
    {
        Play(16);
        // Opening the tips pauses the game with timeScale 0 until the panel closes. The first tip
        // opens with the panel and is recorded as seen for level 16, which also reveals the skip
        // button. The second tip needs its own button, after which step 2 is saved as well.
        Host.Click("UI_Fight/top/btn_tip");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Opened("UI_GeneralTip/root/tip1/txt_content") && !Opened("UI_GeneralTip/root/tip1/btn"));
        Assert.Equal("The code has four digits", Text("UI_GeneralTip/root/tip1/txt_content"));
        Assert.False(Opened("UI_GeneralTip/root/tip2/txt_content"));
        Assert.True(SaveLoadManager.hasSeeTipStep("16", 1));
        Assert.True(Opened("UI_Fight/top/root/btn_skip"));
        Host.Click("UI_GeneralTip/root/tip2/btn");
        Assert.Equal("Set the code to 0058 and press OK", Text("UI_GeneralTip/root/tip2/txt_content"));
        Assert.True(Opened("UI_GeneralTip/root/tip2/txt_content") && SaveLoadManager.hasSeeTipStep("16", 2));
        Host.Click("UI_GeneralTip/root/btn_close");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Opened("UI_GeneralTip"));
    }

    [Fact]
    public void TipsWaitForTheRewardAndTheNetwork()
    {
        // With the incentive_ad switch on, opening the tips on level 5 gives the video-loading
        // notice instead of the first tip, and step 1 is not recorded.
        Play(5);
        AresAdInterface.Switches.Add("incentive_ad");
        Host.Click("UI_Fight/top/btn_tip");
        Assert.Equal("The video is loading, please try again later", Text("UI_More/root/txt_content"));
        Assert.False(SaveLoadManager.hasSeeTipStep("5", 1));
        Host.Click("UI_More/root/btn_close");
        // The second tip refuses while the first is locked. With the network reported unreachable,
        // asking for the first tip gives the no-network notice.
        Host.Click("UI_GeneralTip/root/tip2/btn");
        Assert.Equal("Unlock the first tip first", Text("UI_More/root/txt_content"));
        Host.Click("UI_More/root/btn_close");
        Host.Network(NetworkReachability.NotReachable);
        Host.Click("UI_GeneralTip/root/tip1/btn");
        Assert.Equal("No network: please check your connection", Text("UI_More/root/txt_content"));
    }

    [Fact]
    public void SkipPassesTheLevelThroughTheRewardAndLoadsTheNext()
    {
        Won(1, 2, 3, 4);
        Play(16);
        // A tip is opened and closed first because the skip button appears only after a tip has
        // been seen. Skip logs the skip_level reward for level 16, saves it as won and goes
        // straight to 17 without the success screen.
        Host.Click("UI_Fight/top/btn_tip");
        Host.Click("UI_GeneralTip/root/btn_close");
        Host.Click("UI_Fight/top/root/btn_skip");
        Assert.Contains("submitFourParam reward_video_detail level_16 skip_level 1", Calls);
        Assert.Equal(ELevelState.victory, SaveLoadManager.getLevelState(16));
        Assert.Equal(17, GameManager.Instance.CurrentLevel);
        Assert.False(Opened("UI_LevelSuccess"));
    }

    [Fact]
    public void HomeReturnsToTheLevelSelect()
    {
        Play(5);
        // Home closes the HUD, unloads the level and returns to the select screen.
        Host.Click("UI_Fight/top/Home");
        Assert.True(Opened("UI_Level") && !Opened("UI_Fight") && Host.Find("LevelPrefab5") == null);
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        // Three kinds of state change before the restart: sound off, tip step 1 seen and level 16
        // won. After Boot(true) each is read back, the current level is the next one (17), and the
        // music stays silent.
        Play(16);
        Host.Click("UI_Fight/top/btn_sound");
        Host.Click("UI_Fight/top/btn_tip");
        Host.Click("UI_GeneralTip/root/btn_close");
        Answer16(true);
        Host.Wait(1.4f);
        Boot(true);
        Assert.Equal(ELevelState.victory, SaveLoadManager.getLevelState(16));
        Assert.Equal(17, GameManager.Instance.CurrentLevel);
        Assert.True(SaveLoadManager.hasSeeTipStep("16", 1));
        Assert.False(SaveLoadManager.soundEnabled());
        Assert.False(Host.Find("Launch").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void TheSdkHearsOfLevelsAndShowsInterstitialsAtTheirPace()
    {
        // With ads on, the loop loses twice more and checks before each retry that no failed-game
        // interstitial has been logged yet; it appears only after the third loss. A win then logs
        // the interstitial, and of two trips home only the second, after level 5, logs the main
        // interstitial.
        AresAdInterface.IncludeAd = true;
        Play(16);
        Answer16(false);
        Host.Wait(1.4f);
        Assert.Contains("startLevel level_16", Calls);
        Assert.Contains("failLevel level_16", Calls);
        for (int loss = 2; loss <= 3; loss++)
        {
            Assert.DoesNotContain("openIntersitialVideoAD failed", Calls);
            Host.Click("UI_Defeat/root/btns/btn_sure");
            Answer16(false);
            Host.Wait(1.4f);
        }
        Assert.Contains("openIntersitialVideoAD failed", Calls);
        Host.Click("UI_Defeat/root/btns/btn_sure");
        Answer16(true);
        Host.Wait(1.4f);
        Assert.Contains("finishLevel level_16", Calls);
        Assert.Contains("openInterstitialAD success", Calls);
        Host.Click("UI_Fight/top/Home");
        Assert.DoesNotContain("openIntersitialVideoAD main", Calls);
        Play(5);
        Host.Click("UI_Fight/top/Home");
        Assert.Contains("openIntersitialVideoAD main", Calls);

        // With no-ads set and the log cleared, the same win and both trips home log no call
        // starting with openInter.
        SaveLoadManager.setNoAds(1);
        Calls.Clear();
        Play(16);
        Answer16(true);
        Host.Wait(1.4f);
        Host.Click("UI_Fight/top/Home");
        Play(5);
        Host.Click("UI_Fight/top/Home");
        Assert.DoesNotContain(Calls, c => c.StartsWith("openInter"));
    }

    [Fact]
    public void RollBackAndClosedRewardAdsGoBackOrRestart()
    {
        Play(16);
        // A RollBack event returns to the select screen and sets both the completed level and the
        // current level to 11, here starting from level 16.
        GameEvent.Dispatch(eEventName.RollBack);
        Assert.True(Opened("UI_Level"));
        Assert.Equal(11, PlayerInfo.Instance.CompleteLevel);
        Assert.Equal(11, GameManager.Instance.CurrentLevel);

        Play(16);
        Answer16(false);
        Host.Wait(1.4f);
        // After a loss, five RewardAdsClosed events leave no defeat screen up. The sixth instead
        // opens the watch-ads notice saying no continues are left. Host.Step after each batch lets
        // the dispatch take effect before the check.
        for (int i = 0; i < 5; i++) GameEvent.Dispatch(eEventName.RewardAdsClosed);
        Host.Step();
        Assert.False(Opened("UI_Defeat"));
        GameEvent.Dispatch(eEventName.RewardAdsClosed);
        Host.Step();
        Assert.Equal("No continues left: watch a video to try this level again", Text("UI_WatchAds/root/txt_content"));
        Host.Click("UI_WatchAds/root/btn_close");
        // With no-ads set, a further loss followed by the event shows neither screen.
        SaveLoadManager.setNoAds(1);
        Answer16(false);
        Host.Wait(1.4f);
        GameEvent.Dispatch(eEventName.RewardAdsClosed);
        Host.Step();
        Assert.False(Opened("UI_Defeat") || Opened("UI_WatchAds"));
    }

    [Fact]
    public void TheBackKeyExitsThroughTheSdk()
    {
        // Escape logs the SDK exit call, and the host records a quit.
        Host.Key(KeyCode.Escape);
        Assert.Contains("exit", Calls);
        Assert.True(Host.Quit);
    }

    [Fact]
    public void TextsFollowTheDeviceLanguage()
    {
        // The level label follows the device language at Play time: 第5关 for simplified Chinese and
        // 第5關 for traditional Chinese.
        Host.Language(SystemLanguage.ChineseSimplified);
        Play(5);
        Assert.Equal("第5关", Text("UI_Fight/top/root/Level/Text"));
        Host.Language(SystemLanguage.ChineseTraditional);
        Play(5);
        Assert.Equal("第5關", Text("UI_Fight/top/root/Level/Text"));

        // the table reloaded after a first load that came before the resources
        Host.Reset();
        // Init runs before the Launch object exists and before any frame. Reload after the step
        // must still produce the English label for level 5.
        Localization.Init();
        new GameObject("Launch").AddComponent<Launch>();
        Host.Step();
        Localization.Reload();
        Play(5);
        Assert.Equal("Level 5", Text("UI_Fight/top/root/Level/Text"));
    }

    [Fact]
    public void EventsReachEveryHandlerAndUseOnceHandlersOnce()
    {
        // first removes itself while it is being dispatched, and the two once handlers are added
        // with true. The first dispatch still reaches all four, in the order they were added; the
        // second reaches only second. So removal during a dispatch neither skips later handlers
        // nor keeps the removed ones.
        var heard = new System.Collections.Generic.List<string>();
        GameEventHandler first = null;
        first = param => { heard.Add("first"); GameEvent.Remove(eEventName.EarnedMoney, first); };
        GameEvent.Add(eEventName.EarnedMoney, first);
        GameEvent.Add(eEventName.EarnedMoney, param => heard.Add("second"));
        GameEvent.Add(eEventName.EarnedMoney, param => heard.Add("once a"), true);
        GameEvent.Add(eEventName.EarnedMoney, param => heard.Add("once b"), true);
        GameEvent.Dispatch(eEventName.EarnedMoney);
        GameEvent.Dispatch(eEventName.EarnedMoney);
        Assert.Equal(new[] { "first", "second", "once a", "once b", "second" }, heard);
    }
}
