/*
 * Plays levels 41 to 50 with simulated microphone, shake, tilt, drag, multi-point mouse paths and
 * clicks, using the same fail, Retry, then win pattern as the other level tests. Phone rotation is
 * simulated by Turns, which keeps the current quadrant in m_Quarter. Since xUnit makes a new test
 * class instance for each test, every test starts at quadrant 2, while Retry does not reset it.
 * Level 50 is reached through the launch screen from a saved progress of 49 rather than through
 * Play.
 */
using UnityEngine;
using Xunit;

public class Levels41To50Tests : GameTest
{
    /// <summary>
    /// Index into the quadrant table in Turns; the value stays set across Retry within a test.
    /// </summary>
    int m_Quarter = 2;

    // Quarter turns of the phone: the accelerometer's x/z go through the quadrants 2, 1, 0, 3, 2, ...
    void Turns(int quarters)
    {
        var quadrant = new[] { new Vector3(-1, 0, -1), new Vector3(1, 0, -1), new Vector3(1, 0, 1), new Vector3(-1, 0, 1) };
        for (int i = 0; i < quarters; i++)
        {
            // Adding 3 modulo 4 steps the index down by one, so from 2 the sequence is 1, 0, 3, 2.
            m_Quarter = (m_Quarter + 3) % 4;
            // One Tilt is sent for each quarter turn, with y always 0; for example Turns(7) from
            // index 2 ends on index 3, which is (-1, 0, 1).
            Host.Tilt(quadrant[m_Quarter].x, quadrant[m_Quarter].y, quadrant[m_Quarter].z);
        }
    }

    [Fact]
    public void Level41_ShoutForMoreThanASecondAndAHalf()
    {
        Play(41);
        Host.Click("LevelPrefab41/football");
        Failed();
        Retry();
        // After 1 s of shouting no result screen is open yet, and after a further 0.6 s the level
        // passes, so the pass comes only after more than 1.5 s.
        Host.Mic(0.5f);
        Host.Wait(1f);
        Assert.False(Opened("UI_Result"));
        Host.Wait(0.6f);
        Passed(41);
    }

    [Fact]
    public void Level42_ShakeThenTapThePlayerToJump()
    {
        Play(42);
        Host.Click("LevelPrefab42/tiaoban/player");
        Failed();
        Retry();
        Shake();
        // The shake tilts the springboard to 345 degrees, checked to one decimal place, before the
        // player tap that wins.
        Assert.Equal(345f, Host.Find("LevelPrefab42/tiaoban").transform.rotation.eulerAngles.z, 1);
        Host.Click("LevelPrefab42/tiaoban/player");
        Host.Wait(1f);
        Passed(42);
    }

    [Fact]
    public void Level43_RussiaDownOntoTheUsaThenChina()
    {
        Play(43);
        Host.Click("LevelPrefab43/Russia");
        Failed();
        Retry();
        Host.Drag("LevelPrefab43/Russia", P(0, -620));
        Failed();
        Retry();
        Host.Drag("LevelPrefab43/Russia", P(0, -300));
        // Dropping Russia at -300 leaves the USA at y 0, while the deeper drop to -620 above
        // fails.
        Assert.Equal(0f, Host.Find("LevelPrefab43/USA").GetComponent<RectTransform>().anchoredPosition.y);
        Host.Drag("LevelPrefab43/China", P(0, 0));
        Passed(43);
    }

    [Fact]
    public void Level44_RubTheCodeScanThenTakeTheTicket()
    {
        Play(44);
        Host.Click("LevelPrefab44/scanning");
        Failed();
        Retry();
        // Rubbing the code and then taking the ticket fails; the scan click has to come between
        // them.
        Host.Drag("LevelPrefab44/QR", Rub(P(0, 200), 14));
        Host.Click("LevelPrefab44/ticket");
        Failed();
        Retry();
        Host.Drag("LevelPrefab44/QR", Rub(P(0, 200), 14));
        Host.Click("LevelPrefab44/scanning");
        Host.Click("LevelPrefab44/ticket");
        Passed(44);
    }

    [Fact]
    public void Level45_SeatAPersonOnSpotOneThenTapThem()
    {
        Play(45);
        Host.Drag("LevelPrefab45/player1", P(-220, 150));
        Host.Click("LevelPrefab45/player1");
        Failed();
        Retry();
        Host.Drag("LevelPrefab45/player1", P(0, 150));
        Host.Click("LevelPrefab45/player1");
        Passed(45);
    }

    [Fact]
    public void Level46_SwipeRubThenShout()
    {
        Play(46);
        Host.Click("LevelPrefab46/football");
        Failed();
        // Between Failed and Retry, a 1.6 s shout is expected not to open UI_Result; setting the
        // microphone back to 0 before each Retry keeps the shout from carrying into the next
        // attempt.
        Host.Mic(0.6f);
        Host.Wait(1.6f);
        Assert.False(Opened("UI_Result"));
        Host.Mic(0f);
        Retry();
        Host.Mic(0.6f);
        Host.Wait(1.6f);
        Failed();
        Host.Mic(0f);
        Retry();
        // The swipe and the rub both have to come before the shout; shouting alone fails after the
        // same 1.6 s.
        Host.Drag("LevelPrefab46/football", P(250, -200));
        Host.Drag("LevelPrefab46/football", Rub(P(0, -200), 20));
        Host.Mic(0.6f);
        Host.Wait(1.6f);
        Passed(46);
    }

    [Fact]
    public void Level47_TenLoudSoundsWalkTheRobot()
    {
        Play(47);
        Host.Drag("LevelPrefab47/line/player", P(-200, 60));
        Failed();
        Retry();
        for (int i = 0; i < 10; i++)
        {
            // Each loud pulse followed by silence counts as one sound; ten of them bring the
            // player to x 270.
            Host.Mic(0.8f);
            Host.Mic(0f);
        }
        Assert.Equal(270f, Host.Find("LevelPrefab47/line/player").GetComponent<RectTransform>().anchoredPosition.x);
        Passed(47);
    }

    [Fact]
    public void Level48_TurnThePhoneTwiceBeforeThePlayerSinks()
    {
        Play(48);
        // Seven quarter turns and a 4.5 s wait fail; Retry keeps the index at 3, and eight more
        // turns from there end on quadrant 3 again and pass.
        Turns(7);
        Host.Wait(4.5f);
        Failed();
        Retry();
        Turns(8);
        Passed(48);
    }

    [Fact]
    public void Level49_DrawAnSThenTapTheBall()
    {
        Play(49);
        Host.Click("LevelPrefab49/qiu");
        Failed();
        Retry();
        // The four-point path followed by a tap on the title letter fails, and so does the
        // three-point path followed by the ball, so only the full path and then the ball wins.
        Host.Mouse(P(40, 100), P(-10, 80), P(40, 50), P(-10, 20));
        Host.Click("LevelPrefab49/bg/title/s");
        Failed();
        Retry();
        Host.Mouse(P(40, 100), P(-10, 80), P(40, 50));
        Host.Click("LevelPrefab49/qiu");
        Failed();
        Retry();
        Host.Mouse(P(40, 100), P(-10, 80), P(40, 50), P(-10, 20));
        Host.Click("LevelPrefab49/qiu");
        Host.Wait(0.5f);
        Passed(49);
    }

    [Fact]
    public void Level50_ComesAfterLevel49AndWinsUnderTheHand()
    {
        // Saved progress of 49 with Boot(true) makes the start button open level 50; success is
        // then checked through UI_LevelSuccess and CompleteLevel rather than through Passed.
        PlayerInfo.Instance.CompleteLevel = 49;
        Boot(true);
        Host.Click("UI_Launch/btn_start");
        Assert.True(Opened("LevelPrefab50"));
        Host.Click("LevelPrefab50/shou");
        Failed();
        Retry();
        Host.Drag("LevelPrefab50/shou", P(0, -300));
        Host.Click("LevelPrefab50/right");
        Host.Wait(1.5f);
        Assert.True(Opened("UI_LevelSuccess"));
        Assert.Equal(50, PlayerInfo.Instance.CompleteLevel);
    }
}
