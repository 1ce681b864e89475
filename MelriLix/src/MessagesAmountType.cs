/// <summary>
/// The value of each member is its message count, so casting to int gives the number directly.
/// </summary>
public enum MessagesAmountType
{
    /// <summary>
    /// 50 messages
    /// </summary>
    Amount_50 = 50,

    /// <summary>
    /// 100 messages
    /// </summary>
    Amount_100 = 100,

    /// <summary>
    /// 300 messages
    /// </summary>
    Amount_300 = 300,

    /// <summary>
    /// 500 messages
    /// </summary>
    Amount_500 = 500,

    /// <summary>
    ///  1000 messages
    /// </summary>
    Amount_1000 = 1000,
}
