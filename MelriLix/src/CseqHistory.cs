using System.Collections.Generic;

/// <summary>
/// CSeq values of the 200 OK replies already handled, so that a repeated reply is dropped
/// (ParseInfo.InputMessage). Keeps the last 50, oldest first out, like ParseInfo's
/// (CSeq, Call-ID) history. Cleared before each register.
/// </summary>
public static class CseqHistory
{
    static List<string> _cseqs = new List<string>();

    /// <summary>
    /// True when cseq was seen before; otherwise it is recorded and false is returned. An empty
    /// cseq is never recorded and gives false.
    /// </summary>
    public static bool ContainsCseq(string cseq)
    {
        bool returValue = false;
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (string.IsNullOrEmpty(cseq))
                return;

            if (_cseqs.Contains(cseq))
            {
                returValue = true;
                return;
            }
            _cseqs.Add(cseq);
            if (_cseqs.Count > 50)
            {
                _cseqs.RemoveAt(0);
            }
        });
        return returValue;
    }

    public static void ClearAll()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _cseqs.Clear();
        });
    }
}
