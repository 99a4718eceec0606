/*
 * Runs delayed and repeating callbacks from one persistent MonoBehaviour created by Initialize.
 * Add stores each timer in a list for per-frame scanning and in a dictionary keyed by id for
 * Delete and ForceEnd. Update fires due timers, rescheduling loops and removing one-shots. Static
 * Add and Delete calls made before Initialize do nothing, and Add then returns 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class Timer : MonoBehaviour
{

    static Timer ins;

    public static void Initialize()
    {
        if (ins != null) return;
        GameObject proxy = new GameObject("TimerProxy");
        ins = proxy.AddComponent<Timer>();
        // 此物体会一直存在
        DontDestroyOnLoad(proxy);
    }

    List<Info> lstTimers = new List<Info>();
    Dictionary<uint, Info> allTimers = new Dictionary<uint, Info>();

    class Info
    {
        public uint id;
        public float loop;
        public float next;
        public System.Action proc;
        public bool bUseRealtime = true;
    }

    /// <summary>
    /// Ids start at 1, so 0 can mean "no timer": Add returns it when uninitialised, and _Del and
    /// _End ignore it.
    /// </summary>
    uint allocId = 1;

    public static uint Add(float delay, System.Action proc, bool bUseRealtime = false)
    {
        if (ins == null) return 0;
        return ins._Add(delay, 0, proc, bUseRealtime);
    }

    public static uint Add(float delay, float loop, System.Action proc, bool bUseRealtime = false)
    {
        if (ins == null) return 0;
        return ins._Add(delay, loop, proc, bUseRealtime);
    }

    private uint _Add(float delay, float loop, System.Action proc, bool bUseRealtime = false)
    {
        Info info = new Info();
        info.loop = loop;
        info.bUseRealtime = bUseRealtime;
        if (bUseRealtime)
        {
            info.next = Time.realtimeSinceStartup + delay;
        }
        else
        {
            // Time.time is scaled game time and stops while timeScale is 0, whereas
            // realtimeSinceStartup keeps running.
            info.next = Time.time + delay;
        }
        info.proc = proc;
        uint id = allocId++;
        info.id = id;
        allTimers.Add(id, info);
        lstTimers.Add(info);
        return id;
    }

    void Update()
    {
        float rt = Time.realtimeSinceStartup;
        float t = Time.time;
        // The backward walk plus the bounds check lets callbacks delete timers mid-scan. Timers
        // they add go to the end and are first checked on the next frame.
        for (int i = lstTimers.Count - 1; i >= 0; i--)
        {
            if (i >= lstTimers.Count) continue;
            Info info = lstTimers[i];
            if ((info.bUseRealtime && info.next <= rt) || (!info.bUseRealtime && info.next <= t))
            {
                System.Action proc = info.proc;
                if (info.loop > 0)
                {
                    // Adding the period to the old due time keeps the schedule fixed. Delay 1 and
                    // loop 0.5 added at t=10 fire at 11, 11.5, 12. After a lagging frame, the
                    // timer fires once per frame until it catches up.
                    info.next += info.loop;
                }
                else
                {
                    // A one-shot is removed before its callback runs, so the callback may add
                    // timers, and a Delete on its own id finds nothing to remove.
                    info.proc = null;
                    allTimers.Remove(info.id);
                    lstTimers.Remove(info);
                }
                if (proc != null)
                {
                    proc();
                }
            }
        }
    }

    public static void Delete(uint id)
    {
        if (ins == null) return;
        ins._Del(id);
    }

    void _Del(uint id)
    {
        if (id == 0) return;
        Info info = null;
        if (allTimers.TryGetValue(id, out info))
        {
            allTimers.Remove(id);
            lstTimers.Remove(info);
        }
    }

    public static void ForceEnd(uint id, bool bComplete = true)
    {
        ins._End(id, bComplete);
    }

    private void _End(uint id, bool bComplete)
    {
        if (id == 0) return;
        Info info = null;
        if (allTimers.TryGetValue(id, out info))
        {
            // With bComplete the callback runs once before removal, even for a looping timer.
            // Delete instead removes the timer without running it.
            if (info.proc != null && bComplete)
            {
                info.proc();
            }
            allTimers.Remove(id);
            lstTimers.Remove(info);
        }
    }

}
