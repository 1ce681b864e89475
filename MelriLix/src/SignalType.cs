/// <summary>
/// Grades count up from great (0) to nosignal (4), Excellent is 7, and every other name aliases one
/// of these.
/// </summary>
public enum SignalType
{
    great,
    good,
    fair,
    poor,
    nosignal,
    NONE = nosignal,
    WEAK = poor,
    Excellent = 7,
    SignalNot = nosignal,
    Signal20 = poor,
    Signal40 = good,
    Signal70 = great,
    Signal100 = Excellent
}
