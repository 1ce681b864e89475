/*
 * Holds a timer together with a boolean state flag for a voice session.
 */
using System.Timers;

namespace AndroidBase
{
    public class SessionVoiceType
    {
        public Timer TimerSession;
        public bool State;
    }
}
