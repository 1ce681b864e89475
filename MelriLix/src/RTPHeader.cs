/// <summary>
/// Holds RTP header fields as longs, with version defaulting to 2, payload type to 127 and all
/// other fields to zero.
/// </summary>
public class RTPHeader
{
    public long version = (long) 2L;
    public long payloadType = (long) 127L;
    public long csrcCount;
    public long extension;
    public long padding;
    public long marker;
    public long sequenceNum;
    public long timestamp;
    public long ssrcId;
    public long PackeSize;

    public RTPHeader()
    {
    }
}
