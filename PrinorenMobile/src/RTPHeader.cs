/// <summary>
/// Plain holder for RTP header fields, all stored as long, with version defaulting to 2 and
/// payloadType to 127.
/// </summary>
public class RTPHeader
{
    public long version= 2;
    public long padding;

    public long extension;

    public long csrcCount;

    public long marker;
    public long payloadType = 127;
    public long sequenceNum;

    public long timestamp;

    public long ssrcId;

    public long PackeSize;
}
