/*
 * Holds a flag, a System.Timers timer and a numeric ID together.
 */
using System.Timers;

namespace GartaRo
{
    public class SessionStateType
    {
        public bool State = false;
        public Timer TimeState;
        public long ID;
    }
}
