/// <summary>
/// String constants in two groups: key names for saved player preferences, and resource paths of
/// the level and language config tables. Changing a key's value leaves earlier saved data under the
/// old key unread.
/// </summary>
public class ConStr
{
    // PlayerPrefs 的键
    public const string no_ads = "no_ads";
    public const string back_main_menu = "back_main_menu";
    public const string lvl_failure_count = "lvl_failure_count";
    public const string lvl_success_count = "lvl_success_count";
    public const string sound_state = "sound_state";
    public const string level_states = "level_states";
    public const string complete_level = "complete_level";
    public const string continue_count = "continue_count";

    // 配置表路径
    public const string Level_Table_Path = "Config/level";
    public const string Language_Path = "Config/language";
}
