/*
 * Puzzle tests for levels 1 to 10. Most tests make a losing move, expect the defeat screen through
 * Failed and Retry, then solve the level. Levels 2, 5, 7 and 10 instead pass first and replay the
 * level with Play. Drags on the level root itself, as on LevelPrefab4 or LevelPrefab6, are finger
 * paths used as rubs, with P giving points relative to the screen centre.
 */
using com.valribex.sports;
using UnityEngine;
using Xunit;

public class Levels1To10Tests : GameTest
{
    [Fact]
    public void Level1_LowerTheFireThenMoveThePlayerUnderIt()
    {
        Play(1);
        // Moving the player before the fire is lowered loses. The torch mover is dragged down
        // through three points to y -110 and the player slid under it at x -250. At 0.4 s no
        // result mark shows yet.
        Host.Drag("LevelPrefab1/player", P(-60, -420));
        Failed();
        Retry();
        Host.Drag("LevelPrefab1/torchmover", P(-250, 200), P(-250, 0), P(-250, -110));
        Host.Drag("LevelPrefab1/player", P(0, -420), P(-250, -420));
        Host.Wait(0.4f);
        Assert.False(Opened("UI_Result"));
        Passed(1);
    }

    [Fact]
    public void Level2_DragTheChampionBackIntoTheFailZone()
    {
        Play(2);
        // Dragging the target left to x -330 passes at once. On a replay, moving the player loses,
        // and after the retry waiting 5 s without a move loses too.
        Host.Drag("LevelPrefab2/target", P(-250, 0), P(-330, 0));
        Passed(2);
        Play(2);
        Host.Drag("LevelPrefab2/player", P(-200, -250));
        Failed();
        Retry();
        Host.Wait(5f);
        Failed();
    }

    [Fact]
    public void Level3_SwapTheLinesRaiseTheBarThenJump()
    {
        Play(3);
        // Swapping the lines alone loses after the 1 s jump, and so does raising the bar alone.
        // Only both together before the jump pass.
        Host.Drag("LevelPrefab3/5m", P(200, 250));
        Host.Click("LevelPrefab3/player");
        Host.Wait(1f);
        Failed();
        Retry();
        Host.Drag("LevelPrefab3/bar", P(0, -100));
        Host.Click("LevelPrefab3/player");
        Host.Wait(1f);
        Failed();
        Retry();
        Host.Drag("LevelPrefab3/5m", P(200, 250));
        Host.Drag("LevelPrefab3/bar", P(0, -100));
        Host.Click("LevelPrefab3/player");
        Host.Wait(1f);
        Passed(3);
    }

    [Fact]
    public void Level4_RubTheFiveMetreLineThreeTimes()
    {
        Play(4);
        Host.Drag("LevelPrefab4/player", P(-200, -300));
        Failed();
        Retry();
        // The rub is a drag on the level itself between y 200 and 0. The first drag reaches y 200
        // twice with no result yet; the second drag's single point is the third visit and passes.
        Host.Drag("LevelPrefab4", P(0, 200), P(0, 0), P(0, 200), P(0, 0));
        Assert.False(Opened("UI_Result"));
        Host.Drag("LevelPrefab4", P(0, 200));
        Passed(4);
    }

    [Fact]
    public void Level5_EitherRatingPassesAndTheMarketPassesAfterSixSeconds()
    {
        Play(5);
        // Both ratings pass at once without the result mark, so level 5 is set back to unlock
        // before each replay. With showMarket on, good logs gotoMarket and the pass waits on time
        // away. A 5 s Leave leaves the level unlocked, while pressing good again and a 6 s Leave
        // saves the victory.
        Host.Click("LevelPrefab5/bad");
        Assert.True(Opened("UI_LevelSuccess") && !Opened("UI_Result"));
        Assert.Equal(ELevelState.victory, SaveLoadManager.getLevelState(5));
        SaveLoadManager.setLevelState(5, ELevelState.unlock);
        Play(5);
        Host.Click("LevelPrefab5/good");
        Assert.Equal(ELevelState.victory, SaveLoadManager.getLevelState(5));
        SaveLoadManager.setLevelState(5, ELevelState.unlock);
        AresAdInterface.Switches.Add("showMarket");
        Play(5);
        Host.Click("LevelPrefab5/good");
        Assert.Contains("gotoMarket", Calls);
        Host.Leave(5f);
        Assert.Equal(ELevelState.unlock, SaveLoadManager.getLevelState(5));
        Host.Click("LevelPrefab5/good");
        Host.Leave(6f);
        Assert.Equal(ELevelState.victory, SaveLoadManager.getLevelState(5));
    }

    [Fact]
    public void Level6_RubTheHoleThenDropTheFlagInIt()
    {
        Play(6);
        // The flag dropped before rubbing loses, and so does rubbing three times and then dropping
        // it elsewhere. After a retry, dropping it on the unrubbed hole loses again, so the rub
        // does not survive a retry. Rubbing and then dropping on the hole passes.
        Host.Drag("LevelPrefab6/flag", P(150, -200));
        Failed();
        Retry();
        Host.Drag("LevelPrefab6", P(150, -300), P(0, 0), P(150, -300), P(0, 0), P(150, -300), P(0, 0));
        Host.Drag("LevelPrefab6/flag", P(0, 100));
        Failed();
        Retry();
        Host.Drag("LevelPrefab6/flag", P(150, -200));
        Failed();
        Retry();
        Host.Drag("LevelPrefab6", P(150, -300), P(0, 0), P(150, -300), P(0, 0), P(150, -300), P(0, 0));
        Host.Drag("LevelPrefab6/flag", P(150, -200));
        Passed(6);
    }

    [Fact]
    public void Level7_DragThePlayerPastTheEnding()
    {
        Play(7);
        // Dragging the player past x 290 passes. On a replay, moving the champion loses, and after
        // the retry a 4 s wait loses too.
        Host.Drag("LevelPrefab7/player", P(0, -200), P(290, -200));
        Passed(7);
        Play(7);
        Host.Drag("LevelPrefab7/champion", P(-250, 50));
        Failed();
        Retry();
        Host.Wait(4f);
        Failed();
    }

    [Fact]
    public void Level8_TakeTheTorchOutOfTheRain()
    {
        Play(8);
        // The rain alone gives no result in the first second. Moving the cloud up loses, and so
        // does moving the torch sideways; only moving it down to y -600 passes.
        Host.Wait(1f);
        Assert.False(Opened("UI_Result"));
        Host.Drag("LevelPrefab8/cloud", P(0, 400));
        Failed();
        Retry();
        Host.Drag("LevelPrefab8/torch", P(100, -150), P(200, -150));
        Failed();
        Retry();
        Host.Drag("LevelPrefab8/torch", P(0, -400), P(0, -600));
        Passed(8);
    }

    [Fact]
    public void Level9_RubThePlayerToShowItsFaceThenTapIt()
    {
        Play(9);
        Host.Click("LevelPrefab9/player");
        Failed();
        Retry();
        // A rub of six strokes between two points on the level. After it, copy1 is the wrong tap.
        // After a retry, tapping the player loses without a fresh rub; rubbing and then tapping
        // the player passes.
        Host.Drag("LevelPrefab9", P(-200, 0), P(0, 150), P(-200, 0), P(0, 150), P(-200, 0), P(0, 150), P(-200, 0));
        Host.Click("LevelPrefab9/copy1");
        Failed();
        Retry();
        Host.Click("LevelPrefab9/player");
        Failed();
        Retry();
        Host.Drag("LevelPrefab9", P(-200, 0), P(0, 150), P(-200, 0), P(0, 150), P(-200, 0), P(0, 150), P(-200, 0));
        Host.Click("LevelPrefab9/player");
        Passed(9);
    }

    [Fact]
    public void Level10_GiveFiveStarsThenGoOn()
    {
        Play(10);
        // Four stars show Good and no next button. Five stars give star 5 the ui_star2 sprite, and
        // next passes. On a replay, five stars followed by the comment button also pass.
        Host.Click("LevelPrefab10/star4");
        Assert.Equal("Good", Text("LevelPrefab10/showText"));
        Assert.False(Opened("LevelPrefab10/next"));
        Host.Click("LevelPrefab10/star5");
        Assert.Equal("ui_star2", Host.Find("LevelPrefab10/star5").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Host.Click("LevelPrefab10/next");
        Passed(10);
        Play(10);
        Host.Click("LevelPrefab10/star5");
        Host.Click("LevelPrefab10/comment");
        Passed(10);
    }
}
