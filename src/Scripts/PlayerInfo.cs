/*
 * Lazily created singleton over PlayerPrefs. The completed level is read and written there and
 * saved at once. A stock of continues starts at five and loses one on each successful
 * CheckContinueLevel. Language maps the device language to one of three game languages.
 */
using UnityEngine;

public class PlayerInfo
{
    // 可继续游戏的次数
    private const int MAX_CONTINUE_COUNT = 5;

    private static PlayerInfo _ins = null;
    public static PlayerInfo Instance
    {
        get
        {
            if (_ins == null)
            {
                _ins = new PlayerInfo();
            }
            return _ins;
        }
    }

    public int CompleteLevel
    {
        get
        {
            // Gives 0 until a value has been saved.
            return PlayerPrefs.GetInt(ConStr.complete_level, 0);
        }
        set
        {
            PlayerPrefs.SetInt(ConStr.complete_level, value);
            PlayerPrefs.Save();
        }
    }

    public ELanguage Language
    {
        get
        {
            // Generic and simplified Chinese both give Simplified; every other language gives
            // English.
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified: return ELanguage.ChineseSimplified;
                case SystemLanguage.ChineseTraditional: return ELanguage.ChineseTraditional;
                default: return ELanguage.English;
            }
        }
    }

    /// <summary>
    /// 使用一次继续游戏的机会，没有机会时返回 false
    /// </summary>
    public bool CheckContinueLevel()
    {
        // With no saved key the stock starts at 5. The first call stores 4 and returns true. After
        // five calls the stored 0 makes each later call return false without writing.
        int count = PlayerPrefs.GetInt(ConStr.continue_count, MAX_CONTINUE_COUNT);
        if (count <= 0)
        {
            return false;
        }
        PlayerPrefs.SetInt(ConStr.continue_count, count - 1);
        PlayerPrefs.Save();
        return true;
    }
}
