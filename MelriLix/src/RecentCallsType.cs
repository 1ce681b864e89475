/*
 * Data holders for a recent-calls list. Each entry keeps its call event, date, duration, speakers
 * by key and recordings, and each recording keeps its file, path, user, creation time, start
 * offset and duration.
 */
using System;
using System.Collections.Generic;

public class RecordType
{
    public string FileName;
    public string PathRecord;
    public MessageKeyType User;
    public DateTime CreateTime;
    public double OffsetStart;
    public double Duration;
}

public class RecentCallsType
{
    public string Key = string.Empty;
    public string Id = string.Empty;
    public bool New = true;
    public bool Removed;
    public bool DateItem;
    public CallsEventType EventType;
    public RecentCallsEnum CallsEnum;
    public DateTime Date;
    public TimeSpan Duration;
    public MessageKeyType Item;
    public Dictionary<string, MessageKeyType> Speakers = new Dictionary<string, MessageKeyType>();
    public System.Collections.Generic.List<RecordType> Records = new List<RecordType>();
    public int Counter = 1;
    public Contact FromTheDispatcher = null;
}
