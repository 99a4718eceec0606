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

    protected static bool Opened(string path) { return Host.Find(path) != null && Host.Find(path).activeInHierarchy; }

    protected static void Play(int level)
    {
        GameManager.Instance.LoadLevel(level);
        Host.Step();
    }

    protected static string Text(string path) { return Host.Find(path).GetComponent<UnityEngine.UI.Text>().text; }

    protected static void Won(params int[] levels)
    {
        foreach (int level in levels) SaveLoadManager.setLevelState(level, ELevelState.victory);
    }

    protected static void NoErrors() { Assert.DoesNotContain(Host.Log, l => l.StartsWith("error")); }
}
