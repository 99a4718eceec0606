/*
 * Checks the launch screen and the starting state, in which levels 1 to 4 are unlocked and 5 to 49
 * are locked, and that Boot(true) keeps levels 4 and 5 that way.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartsToTheLaunchScreenWithTheFirstFourLevelsUnlocked()
    {
        Assert.True(Opened("UI_Launch/btn_start"));
        for (int i = 1; i <= 49; i++)
            Assert.Equal(i <= 4 ? ELevelState.unlock : ELevelState.locked, SaveLoadManager.getLevelState(i));
        NoErrors();
        Boot(true);
        Assert.Equal(ELevelState.unlock, SaveLoadManager.getLevelState(4));
        Assert.Equal(ELevelState.locked, SaveLoadManager.getLevelState(5));
    }

}
