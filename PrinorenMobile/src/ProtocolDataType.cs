/// <summary>
/// Transport protocol choice with explicit values 1 and 2; zero names no member.
/// </summary>
public enum ProtocolDataType
{
    UPD = 1,
    TCP = 2,
}
