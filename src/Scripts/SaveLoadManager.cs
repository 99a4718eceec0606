/*
 * Persists player settings, counters, tip flags and per-level lock state in PlayerPrefs. Level
 * states live in a static list that readLevelState fills from a JSON string, and it creates a
 * default 49-level layout when nothing is saved. setLevelState edits the list and writes the whole
 * list back as JSON.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class SaveLoadManager
{
    private static List<FLevelState> states = new List<FLevelState>();

    public static bool hasNoAds()
    {
        // Defaults to 0, so no-ads is off until setNoAds(1) is stored.
        return PlayerPrefs.GetInt(ConStr.no_ads, 0) == 1;
    }

    public static void setNoAds(int i)
    {
        PlayerPrefs.SetInt(ConStr.no_ads, i);
    }

    public static int getBackMainMenuCount()
    {
        return PlayerPrefs.GetInt(ConStr.back_main_menu, 0);
    }

    public static void setBackMainMenuCount(int count)
    {
        if (count <= 0)
            count = 0;
        PlayerPrefs.SetInt(ConStr.back_main_menu, count);
        PlayerPrefs.Save();
    }

    public static int getLvlFailureCount()
    {
        return PlayerPrefs.GetInt(ConStr.lvl_failure_count, 0);
    }

    public static void setLvlFailureCount(int count)
    {
        // Clamping to int.MaxValue changes nothing for an int; only negative counts are lifted to
        // 0.
        count = Mathf.Clamp(count, 0, int.MaxValue);
        PlayerPrefs.SetInt(ConStr.lvl_failure_count, count);
        PlayerPrefs.Save();
    }

    public static int getLvlSuccessCount()
    {
        return PlayerPrefs.GetInt(ConStr.lvl_success_count, 0);
    }

    public static void setLvlSuccessCount(int count)
    {
        count = Mathf.Clamp(count, 0, int.MaxValue);
        PlayerPrefs.SetInt(ConStr.lvl_success_count, count);
        PlayerPrefs.Save();
    }

    public static bool soundEnabled()
    {
        // Defaults to 1, so sound is on until a 0 is saved.
        return PlayerPrefs.GetInt(ConStr.sound_state, 1) == 1;
    }

    public static void setSoundState(int state)
    {
        // Any value above 1 is stored as 1 and any negative value as 0, which keeps the equality
        // check in soundEnabled exact.
        state = Mathf.Clamp(state, 0, 1);
        PlayerPrefs.SetInt(ConStr.sound_state, state);
        PlayerPrefs.Save();
    }

    public static void setTipStep(string level, int step, int value)
    {
        // The key combines level and step, so level "3" with step 2 gives "level_3_step_2".
        // hasSeeTipStep reads the same key and is true only for a stored 1.
        PlayerPrefs.SetInt(string.Format("level_{0}_step_{1}", level, step), value);
        PlayerPrefs.Save();
    }

    public static bool hasSeeTipStep(string level, int step)
    {
        return PlayerPrefs.GetInt(string.Format("level_{0}_step_{1}", level, step), 0) == 1;
    }

    public static void readLevelState()
    {
        states = new List<FLevelState>();
        string str = PlayerPrefs.GetString(ConStr.level_states, "");
        if (string.IsNullOrEmpty(str))
        {
            // With nothing saved, this builds ids 1 to 49. Ids up to GameConfig.OPENED_LEVELS_MAX
            // (4) are unlocked and the rest locked. The list is saved at once, so later reads take
            // the JSON path.
            for (int i = 1; i <= 49; i++)
            {
                if (i <= GameConfig.OPENED_LEVELS_MAX)
                {
                    states.Add(new FLevelState(i, ELevelState.unlock));
                }
                else
                {
                    states.Add(new FLevelState(i, ELevelState.locked));
                }
            }
            PlayerPrefs.SetString(ConStr.level_states, JsonMapper.ToJson(states));
            PlayerPrefs.Save();
            return;
        }
        states = JsonMapper.ToObject<List<FLevelState>>(str);
    }

    public static void setLevelState(int level_id, ELevelState state)
    {
        // A null or empty list is rebuilt from PlayerPrefs first, so edits work even before Launch
        // has read the states.
        if (states == null || states.Count <= 0)
        {
            readLevelState();
        }
        for (int i = 0; i < states.Count; i++)
        {
            if (states[i].levelId == level_id)
            {
                states[i].state = state;
                break;
            }
        }
        PlayerPrefs.SetString(ConStr.level_states, JsonMapper.ToJson(states));
        PlayerPrefs.Save();
    }

    public static ELevelState getLevelState(int level_id)
    {

        for (int i = 0; i < states.Count; i++)
        {
            if (states[i].levelId == level_id)
            {
                return states[i].state;
            }
        }
        // An id not in the list reads as locked.
        return ELevelState.locked;
    }

    public static void Destroy()
    {
        states.Clear();
        states = null;
    }


}
