public enum SignalType
{
    /// <summary>
    /// This enum has no explicit values, so reordering members changes their numbers.
    /// </summary>
    great,
    good,
    fair,
    poor,
    nosignal,
    NONE,
    WEAK,
    Excellent,
    SignalNot,
    Signal20,
    Signal40,
    Signal70,
    Signal100
}
