/// <summary>
/// Тип режима при уходе в бэкграунд
/// </summary>
public enum BGModeType
{
    /// <summary>Работает все всегда</summary>
    Always = 1,

    /// <summary>Ставим все на паузу</summary>
    Pause = 2,

    /// <summary>Все работает но не в фоне а на переднем плане</summary>
    Destroy = 3,
    Dynamic = Always,
    BgMode = Pause,
    Full = 6,
    OffMode = Destroy,
    Points = 8,
    RouteBackground = Destroy,
    SmartMode = Always,
    Active = 11,
    Mode2 = 12,
    Mode3 = 13,
    _2_On = Destroy
}
