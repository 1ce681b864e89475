/// <summary>
/// Call states take the implicit values 0 to 4, so ON is the default.
/// </summary>
public enum VoiceCallType
{
    ON,
    OFF,
    END,
    VIDEO,
    WAITE
}
