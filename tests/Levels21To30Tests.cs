/*
 * Puzzle tests for levels 21 to 30, several of them timed. Each test makes a losing move or waits
 * out a timer, expects Failed, then retries and solves the level. The waits place each check
 * before or after the level's timed events. Level 29 has a second test for its joystick.
 */
using UnityEngine;
using Xunit;

public class Levels21To30Tests : GameTest
{
    [Fact]
    public void Level21_CutTheFrameAndTakeTheHeroOut()
    {
        Play(21);
        // Tapping the screen loses. The cut is a zigzag drag of five points, and the hero is
        // dragged down to y -450. Four seconds later group1 sits at y 0, before the pass is
        // checked.
        Host.Click("LevelPrefab21/screen");
        Failed();
        Retry();
        Host.Drag("LevelPrefab21/cut", P(30, 0), P(-30, 0), P(60, 0), P(-30, 0), P(60, 0));
        Host.Drag("LevelPrefab21/group2/hero", P(150, -450));
        Host.Wait(4f);
        Assert.Equal(0f, Host.Find("LevelPrefab21/group1").GetComponent<RectTransform>().anchoredPosition.y);
        Passed(21);
    }

    [Fact]
    public void Level22_HoldTheCarThenGiveTheGirlTheFlower()
    {
        Play(22);
        // Giving the flower straight away loses. A RestartGame event resets the level with no
        // result or defeat screen and the flower back in place. A tap on the car followed by a
        // drop at another point gives no result. Only holding the car down while dragging the
        // flower to the girl passes, and she then shows ui_xiaolian.
        Host.Drag("LevelPrefab22/flower", P(200, 100));
        Host.Wait(0.3f);
        Failed();
        Retry();
        Host.Drag("LevelPrefab22/flower", P(200, 100));
        GameEvent.Dispatch(eEventName.RestartGame);
        Host.Wait(1.5f);
        Assert.False(Opened("UI_Result") || Opened("UI_Defeat"));
        Assert.True(Opened("LevelPrefab22/flower"));
        Host.Click("LevelPrefab22/car");
        Host.Drag("LevelPrefab22/flower", P(-200, 200));
        Host.Wait(0.3f);
        Assert.False(Opened("UI_Result"));
        GameEvent.Dispatch(eEventName.RestartGame);
        Host.Down("LevelPrefab22/car");
        Host.Drag("LevelPrefab22/flower", P(100, 50), P(200, 100));
        Host.Up("LevelPrefab22/car");
        Host.Wait(0.3f);
        Assert.Equal("ui_xiaolian", Host.Find("LevelPrefab22/girl").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Passed(22);
    }

    [Fact]
    public void Level23_TurnUpsideDownThenTap()
    {
        Play(23);
        // Tapping upright loses; the same tap upside down passes.
        Host.Click("LevelPrefab23/screen");
        Failed();
        Retry();
        Host.Turn(DeviceOrientation.PortraitUpsideDown);
        Host.Click("LevelPrefab23/screen");
        Passed(23);
    }

    [Fact]
    public void Level24_LowerTheRecordSlideTheRulerThenJump()
    {
        Play(24);
        // Jumping at once loses after 1 s. Lowering the record by 100 and sliding the ruler down
        // 200 puts txt_meter5 at y -500, and the next jump passes.
        Host.Click("LevelPrefab24/jump");
        Host.Wait(1f);
        Failed();
        Retry();
        Host.Drag("LevelPrefab24/record", P(150, 100), P(150, 0));
        Host.Drag("LevelPrefab24/meter/txt_meter9", P(-250, 100), P(-250, -100));
        Assert.Equal(-500f, Host.Find("LevelPrefab24/meter/txt_meter5").GetComponent<RectTransform>().anchoredPosition.y);
        Host.Click("LevelPrefab24/jump");
        Host.Wait(1f);
        Passed(24);
    }

    [Fact]
    public void Level25_PlugBothInWhileCharging()
    {
        Play(25);
        // Moving plug 1 to the middle loses. While charging, both plugs are placed at the sides,
        // and moving plug 1 back to the middle loses, with no result mark 1.2 s later. After the
        // retry, with both plugs placed, no result shows at 1.5 s, and the pass is checked from
        // 2.6 s on.
        Host.Drag("LevelPrefab25/plug_1", P(0, -200));
        Failed();
        Retry();
        Host.Battery(BatteryStatus.Charging);
        Host.Drag("LevelPrefab25/plug_1", P(-150, 0));
        Host.Drag("LevelPrefab25/plug_2", P(150, 0));
        Host.Drag("LevelPrefab25/plug_1", P(0, -200));
        Failed();
        Host.Wait(1.2f);
        Assert.False(Opened("UI_Result"));
        Retry();
        Host.Drag("LevelPrefab25/plug_1", P(-150, 0));
        Host.Drag("LevelPrefab25/plug_2", P(150, 0));
        Host.Wait(1.5f);
        Assert.False(Opened("UI_Result"));
        Host.Wait(1.1f);
        Passed(25);
    }

    [Fact]
    public void Level26_HoldTheHelperForThreeSeconds()
    {
        // Idling 3.3 s loses, a 1 s hold on the helper loses, and a 3.1 s hold passes.
        Play(26);
        Host.Wait(3.3f);
        Failed();
        Retry();
        Host.Down("LevelPrefab26/fuzhu");
        Host.Wait(1f);
        Host.Up("LevelPrefab26/fuzhu");
        Failed();
        Retry();
        Host.Down("LevelPrefab26/fuzhu");
        Host.Wait(3.1f);
        Host.Up("LevelPrefab26/fuzhu");
        Passed(26);
    }

    [Fact]
    public void Level27_DragTheCountdownOntoTheScoreInItsFirstSecond()
    {
        // Idling 6.2 s loses. After the retry, dragging the countdown onto the score 1.05 s in
        // passes.
        Play(27);
        Host.Wait(6.2f);
        Failed();
        Retry();
        Host.Wait(1.05f);
        Host.Drag("LevelPrefab27/countdown", P(-200, 150));
        Passed(27);
    }

    [Fact]
    public void Level28_TapToRunIntoTheDestination()
    {
        // Idling 5.1 s loses; thirty taps on run followed by 3 s reach the destination.
        Play(28);
        Host.Wait(5.1f);
        Failed();
        Retry();
        for (int i = 0; i < 30; i++) Host.Click("LevelPrefab28/run");
        Host.Wait(3f);
        Passed(28);
    }

    [Fact]
    public void Level29_EatTheSevenBunsBeforeTheSliderFills()
    {
        // Idling 7 s loses; tapping all seven buns passes.
        Play(29);
        Host.Wait(7f);
        Failed();
        Retry();
        for (int i = 0; i < 7; i++) Host.Click("LevelPrefab29/baozi" + i);
        Passed(29);
    }

    [Fact]
    public void Level29_HoldingTheJoystickFillsTheBarSooner()
    {
        Play(29);
        // The knob is dragged far left and down, yet it stops at local x -50 and y 0. While it is
        // held, the level loses by 2.5 s rather than the 7 s waited in the idle test.
        Host.Down("LevelPrefab29/joystick/knob");
        Host.Move("LevelPrefab29/joystick/knob", P(-200, -420), P(-400, -450));
        var knob = Host.Find("LevelPrefab29/joystick/knob").transform.localPosition;
        Assert.Equal(-50f, knob.x, 2);
        Assert.Equal(0f, knob.y, 2);
        Host.Wait(2.5f);
        Failed();
    }

    [Fact]
    public void Level30_ShakeTheTubeThenBasketAllSix()
    {
        Play(30);
        // Basketing a ball before shaking loses. Four swings of the tube reveal the hidden ball;
        // all six go into the basket, and the pass follows 0.4 s later.
        Host.Drag("LevelPrefab30/ball0", P(200, -300));
        Failed();
        Retry();
        Host.Drag("LevelPrefab30/tube", P(-200, 200), P(-150, 210), P(-250, 210), P(-150, 210), P(-250, 210));
        Assert.True(Opened("LevelPrefab30/hidden"));
        foreach (var ball in new[] { "ball0", "ball1", "ball2", "ball3", "ball4", "hidden" })
            Host.Drag("LevelPrefab30/" + ball, P(200, -300));
        Host.Wait(0.4f);
        Passed(30);
    }
}
