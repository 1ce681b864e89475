using System.Collections.Generic;
using System.Linq;

/// <summary>
/// What has arrived of one file in a data session (SendFileBase.TimeSp, keyed by file id).
/// Timestamps are byte offsets: TS lists the offsets received, Data maps each offset to its packet
/// length, and LostData walks them to find the gaps. FirstTs and FirstLost are the offsets up to
/// which the data is known to be contiguous; LostData moves them on. BufferData keeps the packets
/// of non-attachment data in memory for DataWriter. The caller (SendFileBase) holds its lock.
/// </summary>
public class DataSessionPacket
{
    public string PathFile = string.Empty;
    public List<long> TS = new List<long>();
    public Dictionary<long, long> Data = new Dictionary<long, long>();
    public List<SendFileBase.BufferPacket> BufferData = new List<SendFileBase.BufferPacket>();
    public long FirstTs = 0;
    public int FirstLost = 0;
    /// <summary>
    /// Marks the entry to be dropped, with its file, by SendFileBase.ClearData.
    /// </summary>
    public bool RemoveData = false;

    public bool ContainsTs(long position)
    {
        return Data.ContainsKey(position);
    }

    public void AddPacket(long position, int length)
    {
        TS.Add(position);
        Data.Add(position, length);
    }

    /// <summary>
    /// Bytes received so far: the sum of the recorded packet lengths.
    /// </summary>
    public long GetReceiveSize
    {
        get
        {
            return Data.Values.Sum();
        }
    }
}
