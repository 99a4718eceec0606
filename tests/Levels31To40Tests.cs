/*
 * Plays levels 31 to 40 through the GameTest helpers, driving input by simulated clicks, drags,
 * microphone level, battery state and waiting. Each test first makes a wrong move and expects
 * Failed, then calls Retry and plays the move it expects to win, ending with Passed for that
 * level. Level 40 also checks that the magnifier drag reports its states through the UI_Fight
 * callback and that the magnifier goes away once the next level opens.
 */
using UnityEngine;
using Xunit;

public class Levels31To40Tests : GameTest
{
    [Fact]
    public void Level31_ChargeTheBatteryGiveItThenTheRope()
    {
        Play(31);
        // Dragging the rope before the electric piece has been rubbed is the wrong order, so this
        // first attempt is expected to fail.
        Host.Drag("LevelPrefab31/rope", P(0, 100));
        Failed();
        Retry();
        // Rub with 14 strokes around the same point is what turns on the "dian" child, which the
        // next assert checks before the rope is tried again.
        Host.Drag("LevelPrefab31/electric", Rub(P(0, 100), 14));
        Assert.True(Opened("LevelPrefab31/electric/dian"));
        Host.Drag("LevelPrefab31/rope", P(0, 100));
        Passed(31);
    }

    [Fact]
    public void Level32_TapTheTvWhileCharging()
    {
        Play(32);
        Host.Click("LevelPrefab32/tv");
        Failed();
        Retry();
        // The same tap fails without the charging status and wins with it, so only the battery
        // state differs between the two attempts.
        Host.Battery(BatteryStatus.Charging);
        Host.Click("LevelPrefab32/tv");
        Host.Wait(2f);
        Passed(32);
    }

    [Fact]
    public void Level33_BlowTheBallIntoTheTarget()
    {
        Play(33);
        Host.Wait(3.1f);
        Failed();
        // The long wait between Failed and Retry sits in the test, so the restart is checked after
        // a long stretch of idle time.
        Host.Wait(100f);
        Retry();
        Host.Wait(1.5f);
        Host.Mic(0.8f);
        Host.Wait(1.45f);
        Passed(33);
    }

    [Fact]
    public void Level34_LowerTheHoopLiftTheBallAndShoot()
    {
        Play(34);
        Assert.Equal("3 s until the end of the game", Text("LevelPrefab34/tip"));
        Host.Wait(3.1f);
        Failed();
        Retry();
        // The hoop has to be lowered and the ball placed before the shoot click; the first attempt
        // just lets the 3 s shown in the tip run out.
        Host.Drag("LevelPrefab34/kuang", P(0, -250));
        Host.Drag("LevelPrefab34/ball", P(0, 0));
        Host.Click("LevelPrefab34/shoot");
        Host.Wait(1f);
        Passed(34);
    }

    [Fact]
    public void Level35_GiveTheMoneyAndTheHeartAtOnce()
    {
        Play(35);
        Host.Click("LevelPrefab35/screen");
        Failed();
        Retry();
        Host.Drag("LevelPrefab35/money", P(0, 200));
        Host.Wait(0.3f);
        Failed();
        Retry();
        // Both pieces are pressed before either moves and released only after both have moved, so
        // two pointers are held at once; the single drag above, with the money alone, fails.
        Host.Down("LevelPrefab35/money");
        Host.Down("LevelPrefab35/heart");
        Host.Move("LevelPrefab35/money", P(0, 200));
        Host.Move("LevelPrefab35/heart", P(0, 200));
        Host.Up("LevelPrefab35/money");
        Host.Up("LevelPrefab35/heart");
        Host.Wait(0.3f);
        Passed(35);
    }

    [Fact]
    public void Level36_PlaceThePoleThenPokeFiveTimes()
    {
        Play(36);
        Assert.Equal("Get the basketball down", Text("LevelPrefab36/title"));
        Host.Click("LevelPrefab36/poke");
        Failed();
        Retry();
        Host.Drag("LevelPrefab36/pole", P(0, 100));
        // Five pokes change the title text, and the 4.5 s wait then lets the level finish before
        // Passed is checked.
        for (int i = 0; i < 5; i++) Host.Click("LevelPrefab36/poke");
        Assert.Equal("Press harder!", Text("LevelPrefab36/title"));
        Host.Wait(4.5f);
        Passed(36);
    }

    [Fact]
    public void Level37_OnlyColasGoInTheFridge()
    {
        Play(37);
        Host.Drag("LevelPrefab37/beer1", P(0, 250));
        Failed();
        Retry();
        // Only the three colas are dragged to the fridge; a single beer is enough to fail.
        for (int i = 1; i <= 3; i++) Host.Drag("LevelPrefab37/cola" + i, P(0, 250));
        Host.Wait(0.4f);
        Passed(37);
    }

    [Fact]
    public void Level38_CheerThenShoot()
    {
        Play(38);
        Host.Click("LevelPrefab38/ball");
        Failed();
        Retry();
        // Two 0.3 s shouts add up to the same 0.6 s as the one winning shout below, yet the split
        // version fails, so the shout has to last in one piece.
        Host.Mic(0.6f);
        Host.Wait(0.3f);
        Host.Mic(0f);
        Host.Mic(0.6f);
        Host.Wait(0.3f);
        Host.Mic(0f);
        Host.Click("LevelPrefab38/ball");
        Failed();
        Retry();
        Host.Mic(0.6f);
        Host.Wait(0.6f);
        Host.Mic(0f);
        Host.Click("LevelPrefab38/ball");
        Host.Wait(2f);
        Passed(38);
    }

    [Fact]
    public void Level39_ThreeInTheOnesGroup()
    {
        Play(39);
        for (int i = 0; i < 3; i++) Host.Click("LevelPrefab39/group_3/btn_in");
        Host.Click("LevelPrefab39/sure");
        Failed();
        Retry();
        for (int i = 0; i < 3; i++) Host.Click("LevelPrefab39/group_4/btn_in");
        Host.Click("LevelPrefab39/sure");
        Passed(39);
    }

    [Fact]
    public void Level40_RubTheMagnifierOverTheNoticeThenItLeavesWithTheLevel()
    {
        // Levels 1 to 4 are won first, and with that history the btn_tip1 button shows while
        // btn_tip stays hidden.
        Won(1, 2, 3, 4);
        Play(40);
        Assert.True(Opened("UI_Fight/top/btn_tip1") && !Opened("UI_Fight/top/btn_tip"));
        Assert.True(Opened("UI_Fight/fangdajing"));
        Host.Click("LevelPrefab40/notice_en");
        Failed();
        Retry();
        // A straight drag of the magnifier off the notice fails; the winning drag swings it left
        // and right over the same height.
        Host.Drag("UI_Fight/fangdajing", P(0, -50), P(0, 300));
        Failed();
        Retry();
        Host.Drag("UI_Fight/fangdajing", P(0, -50), P(150, -50), P(-150, -50), P(150, -50), P(-150, -50));
        Passed(40);
        var states = new System.Collections.Generic.List<EDragState>();
        // The callback records only the drag state; a drag through two points is expected to
        // report Begin, Draging twice and Ended.
        UIManager.ins.GetView<UI_Fight>().InitialFDJ((data, rect, state) => states.Add(state));
        Host.Drag("UI_Fight/fangdajing", P(0, 300), P(0, 310));
        Assert.Equal(new[] { EDragState.Begin, EDragState.Draging, EDragState.Draging, EDragState.Ended }, states);
        Host.Click("UI_LevelSuccess/root/btn_next");
        Assert.True(Opened("LevelPrefab41") && !Opened("UI_Fight/fangdajing"));
    }
}
