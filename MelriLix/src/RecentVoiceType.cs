/*
 * Holds mutable public state: a session id, a close timer, a position and a list of speaker keys.
 */
using System.Collections.Generic;
using System.Threading;

public class RecentVoiceType
{
    public long                         SessionId       = 0;
    public Timer                        TimerClose      = null;
    public int                          Position        = 0;
    /// <summary>
    /// Starts as an empty list, so callers can add speakers without creating one.
    /// </summary>
    public List<MessageKeyType>         Speakers        = new List<MessageKeyType>();    
}
