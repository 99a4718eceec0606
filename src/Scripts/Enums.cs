/// <summary>
/// Four enums: a level's progress state, the phase of a drag, the supported interface languages,
/// and whether microphone permission has been asked for or granted.
/// </summary>
public enum ELevelState
{
    locked,
    unlock,
    playing,
    victory,
    skip,
}

public enum EDragState
{
    Begin,
    Draging,
    Ended,
}

public enum ELanguage
{
    ChineseSimplified,
    ChineseTraditional,
    English,
}

public enum EMicrophoneStatus
{
    not_asked,
    authorized,
}
