/// <summary>
/// A timestamp and length pair, passed as lists through FinishSession.
/// </summary>
public class LostDataType
{
    public long Timestamp;
    public long Length;
}
