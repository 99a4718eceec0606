// Stand-in for the ad/analytics SDK's Java class: records every call the game makes and answers plainly:
// no ad is included or loaded, every switch is off, nothing is paid. Only a test's own call may switch ads
// or a switch on. Its exit ends the host's loop.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.valribex.sports
{
    public static class AresAdInterface
    {
        public static readonly List<string> Calls = new List<string>();
        public static bool IncludeAd;
        public static readonly HashSet<string> Switches = new HashSet<string>();

        public static object OnCall(string name, object[] args)
        {
            Calls.Add((name + " " + string.Join(" ", args.Select(a => a.ToString()))).Trim());
            switch (name)
            {
                case "includeAD": return IncludeAd;
                case "switchState": return Switches.Contains((string)args[0]);
                case "hasAwardVideoAD": return 0;
                case "getStandardTime": return (long)(Time.realtimeSinceStartup * 1000);
                case "exit": Host.Quit = true; return null;
                default: return false;
            }
        }

        internal static void Reset()
        {
            Calls.Clear();
            IncludeAd = false;
            Switches.Clear();
        }
    }
}

namespace com.unity3d.player
{
    // Stand-in for the player's Android activity.
    public static class UnityPlayer
    {
        public static readonly Activity currentActivity = new Activity();

        public class Activity
        {
            public object getContentResolver() { return this; }
            public bool CheckPermission() { return true; }
            public void RequestPermission(string objectName, string method) { }
            public string getPackageName() { return Application.identifier; }
        }
    }
}

namespace android.provider
{
    public static class Settings
    {
        // Stand-in for the system settings table, where the screen brightness lives (set by Host).
        public static class System
        {
            internal static readonly Dictionary<string, int> s_Values = new Dictionary<string, int>();

            public static int getInt(object resolver, string name) { return s_Values.TryGetValue(name, out var v) ? v : 0; }
            public static bool putInt(object resolver, string name, int value) { s_Values[name] = value; return true; }
            public static bool canWrite(object context) { return true; }
        }
    }
}
