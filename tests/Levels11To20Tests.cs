/*
 * Puzzle tests for levels 11 to 20, except 16, which FlowTests plays. Each test first makes a
 * wrong move and expects the defeat screen through Failed, then retries. It solves the puzzle with
 * drags, holds, tilts, shakes, device turns or brightness, and ends with Passed, which checks the
 * saved victory and the success screen. Sprite reads an Image's sprite name, or null when it has
 * none, to check which picture a puzzle shows.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Levels11To20Tests : GameTest
{
    static string Sprite(string path)
    {
        var sprite = Host.Find(path).GetComponent<Image>().sprite;
        return sprite == null ? null : sprite.name;
    }

    [Fact]
    public void Level11_MoveTheBoxesOffThenPackEverything()
    {
        Play(11);
        // Packing with the boxes still on the shelf loses. The win moves both boxes to the top
        // corners, then the beers to the left box and the chickens to the right, and waits 0.3 s
        // before packing.
        Host.Click("LevelPrefab11/pake");
        Failed();
        Retry();
        Host.Drag("LevelPrefab11/beer_box", P(-150, 400));
        Host.Drag("LevelPrefab11/chicken_box", P(150, 400));
        foreach (var item in new[] { "beer1", "beer2", "beer3" }) Host.Drag("LevelPrefab11/" + item, P(-150, 400));
        foreach (var item in new[] { "chicken1", "chicken2", "chicken3" }) Host.Drag("LevelPrefab11/" + item, P(150, 400));
        Host.Wait(0.3f);
        Host.Click("LevelPrefab11/pake");
        Passed(11);
    }

    [Fact]
    public void Level12_StretchTheBoxWithTwoFingersThenPutFiveBeersIn()
    {
        Play(12);
        // Four beers into the unstretched box lose. The stretch presses both handles and moves
        // only the right one, to x 200 and then 280. The right handle must follow to one decimal
        // place, and the box must end at least 400 wide before five beers go in.
        for (int i = 1; i <= 4; i++) Host.Drag("LevelPrefab12/beer" + i, P(0, 150));
        Failed();
        Retry();
        foreach (float x in new[] { 200f, 280f })
        {
            Host.Down("LevelPrefab12/box/left");
            Host.Down("LevelPrefab12/box/right");
            Host.Move("LevelPrefab12/box/right", P(x, 150));
            Host.Up("LevelPrefab12/box/right");
            Host.Up("LevelPrefab12/box/left");
            Assert.Equal(P(x, 150).x, Host.Find("LevelPrefab12/box/right").transform.position.x, 1);
        }
        Assert.True(Host.Find("LevelPrefab12/box").GetComponent<RectTransform>().sizeDelta.x >= 400);
        for (int i = 1; i <= 5; i++) Host.Drag("LevelPrefab12/beer" + i, P(80, 150));
        Host.Wait(0.3f);
        Passed(12);
    }

    [Fact]
    public void Level13_TiltRightUntilTheBarFills()
    {
        // Idling 3.5 s loses. Tilting right (x 0.8) and holding that for 7.5 s fills the bar.
        Play(13);
        Host.Wait(3.5f);
        Failed();
        Retry();
        Host.Tilt(0.8f, -0.5f, 0);
        Host.Wait(7.5f);
        Passed(13);
    }

    [Fact]
    public void Level14_ShakeToSeeTheRealScoreThenSetIt()
    {
        Play(14);
        // OK with the dials untouched loses. The shake shows 2335 across the four cards. Dial i is
        // then pressed digits[i] times, so dial 0 gets 2 presses and dial 3 gets 5, which sets
        // 2335 when each dial starts at 0.
        Host.Click("LevelPrefab14/sure");
        Failed();
        Retry();
        Shake();
        Assert.Equal("2335", Text("LevelPrefab14/pai/red0") + Text("LevelPrefab14/pai/red1") + Text("LevelPrefab14/pai/black0") + Text("LevelPrefab14/pai/black1"));
        int[] digits = { 2, 3, 3, 5 };
        for (int i = 0; i < 4; i++)
            for (int n = 0; n < digits[i]; n++) Host.Click("LevelPrefab14/add" + i);
        Host.Click("LevelPrefab14/sure");
        Passed(14);
    }

    [Fact]
    public void Level15_PressAPhotoLongThenCopyIt()
    {
        Play(15);
        // Tapping photo 1 loses. Holding photo 0 for 2.1 s brings up its copy button, and the pass
        // follows 0.5 s after pressing it.
        Host.Click("LevelPrefab15/1");
        Failed();
        Retry();
        Host.Down("LevelPrefab15/0");
        Host.Wait(2.1f);
        Host.Up("LevelPrefab15/0");
        Assert.True(Opened("LevelPrefab15/0/Button"));
        Host.Click("LevelPrefab15/0/Button");
        Host.Wait(0.5f);
        Passed(15);
    }

    [Fact]
    public void Level17_UpsideDownRubTheCharactersAndTapTheRightOne()
    {
        Play(17);
        // Upright, tapping character 0 loses. Upside down, each character is rubbed with 14 points
        // alternating 20 px either side of the centre. The right one turns to ui_daxiong2, every
        // other rubbed one must show ui_pingxiong, and no result appears until the right one is
        // tapped.
        Host.Click("LevelPrefab17/0");
        Failed();
        Retry();
        Host.Turn(DeviceOrientation.PortraitUpsideDown);
        string right = null;
        for (int i = 0; i < 4 && right == null; i++)
        {
            Host.Drag("LevelPrefab17/" + i, Rub(P(0, 0), 14));
            if (Sprite("LevelPrefab17/" + i) == "ui_daxiong2") right = "LevelPrefab17/" + i;
            else Assert.Equal("ui_pingxiong", Sprite("LevelPrefab17/" + i));
        }
        Assert.False(Opened("UI_Result"));
        Host.Click(right);
        Passed(17);
    }

    [Fact]
    public void Level18_HoldThePhoneUpsideDown()
    {
        Play(18);
        // Dragging piece 2 loses. Upside down, the red mark has risen to y 80 after 0.6 s, and the
        // level passes about 0.5 s later.
        Host.Drag("LevelPrefab18/2", P(0, -100));
        Failed();
        Retry();
        var red = Host.Find("LevelPrefab18/Image/red").GetComponent<RectTransform>();
        Host.Turn(DeviceOrientation.PortraitUpsideDown);
        Host.Wait(0.6f);
        Assert.Equal(80f, red.anchoredPosition.y);
        Host.Wait(0.5f);
        Passed(18);
    }

    [Fact]
    public void Level19_TurnTheBrightnessUp()
    {
        Play(19);
        // Tapping light 1 loses. Brightness 150 leaves light 0 off (ui_dengmie); 200 turns it on
        // (ui_dengliang), and the level passes.
        Host.Click("LevelPrefab19/light1");
        Failed();
        Retry();
        Host.Brightness(150);
        Assert.Equal("ui_dengmie", Sprite("LevelPrefab19/light0"));
        Host.Brightness(200);
        Assert.Equal("ui_dengliang", Sprite("LevelPrefab19/light0"));
        Host.Wait(0.5f);
        Passed(19);
    }

    [Fact]
    public void Level20_ShakeThenTapTheWokenPlayer()
    {
        Play(20);
        // Tapping player 2 before the shake loses; after the shake the same tap wins.
        Host.Click("LevelPrefab20/player2");
        Failed();
        Retry();
        Shake();
        Host.Click("LevelPrefab20/player2");
        Passed(20);
    }
}
