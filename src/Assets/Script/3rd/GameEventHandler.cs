/// <summary>
/// A handler for game events that takes any number of untyped arguments; eEventName lists the
/// events that can be raised.
/// </summary>
public delegate void GameEventHandler(params object[] args);

public enum eEventName
{
    ShowGameTip,
    RestartGame,
    Defeat,
    StartLevel,
    RollBack,
    RewardAdsClosed,
    EarnedMoney,
}
