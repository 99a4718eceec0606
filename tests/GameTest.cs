using System.IO;
using com.valribex.sports;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Boots the game the way the example does, on a fresh world and save file.
public abstract class GameTest
{
    protected GameTest()
    {
        // Every test shares this file and Host's static world. That sharing is why the assembly
        // turns off parallel test runs.
        Host.SavePath = Path.Combine(Path.GetTempPath(), "brain-teaser-tests.json");
        Boot(false);
    }

    protected static void Boot(bool keepSaves)
    {
        Host.Reset(keepSaves);
        new GameObject("Launch").AddComponent<Launch>();
        Host.Step();
    }

    protected static System.Collections.Generic.List<string> Calls { get { return AresAdInterface.Calls; } }

    /// <summary>
    /// A missing object counts as closed, as does one that is inactive in the hierarchy.
    /// </summary>
    protected static bool Opened(string path) { return Host.Find(path) != null && Host.Find(path).activeInHierarchy; }

    protected static void Play(int level)
    {
        // Closed first so that a Play after a win does not leave the success screen over the new
        // level.
        UIManager.ins.Close<UI_LevelSuccess>();
        GameManager.Instance.LoadLevel(level);
        Host.Step();
    }

    // A point of the level (its centre is the screen's) in screen pixels.
    protected static Vector2 P(float x, float y) { return new Vector2(360 + x, 640 + y); }

    // After the mark's 1.3 s: the level saved as won and the success screen, or the defeat screen.
    protected static void Passed(int level)
    {
        // 1.5 s clears the mark's 1.3 s with a margin.
        Host.Wait(1.5f);
        Assert.Equal(ELevelState.victory, SaveLoadManager.getLevelState(level));
        Assert.True(Opened("UI_LevelSuccess"));
        NoErrors();
    }

    protected static void Failed()
    {
        Host.Wait(1.4f);
        Assert.True(Opened("UI_Defeat"));
        Assert.False(Opened("UI_LevelSuccess"));
    }

    // Four frames of the accelerometer jumping (a shake).
    protected static void Shake()
    {
        Host.Tilt(1, -1, 0);
        Host.Tilt(1, 0, 0);
        Host.Tilt(1, 0, 1);
        Host.Tilt(2, 0, 1);
    }

    // A rub: the finger on PATH goes back and forth n times around a point.
    protected static Vector2[] Rub(Vector2 at, int n)
    {
        var points = new Vector2[n];
        // Points alternate 20 px right and left, so n = 14 gives seven strokes each way.
        for (int i = 0; i < n; i++) points[i] = at + new Vector2(i % 2 == 0 ? 20 : -20, 0);
        return points;
    }

    protected static void Retry() { Host.Click("UI_Defeat/root/btns/btn_sure"); }

    protected static string Text(string path) { return Host.Find(path).GetComponent<UnityEngine.UI.Text>().text; }

    protected static void Won(params int[] levels)
    {
        foreach (int level in levels) SaveLoadManager.setLevelState(level, ELevelState.victory);
    }

    protected static void NoErrors() { Assert.DoesNotContain(Host.Log, l => l.StartsWith("error")); }
}
