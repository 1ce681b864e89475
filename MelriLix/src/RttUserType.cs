using System;

/// <summary>
/// One pending request to talk (AppData.RTTList, keyed by request id): who it was sent to and
/// when. Entries older than 48 hours are dropped when the list is saved or read.
/// </summary>
public class RttUserType
{
    public DateTime Date;
    public MessageKeyType MessageKey;
}
