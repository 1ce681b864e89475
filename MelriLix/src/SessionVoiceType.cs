/*
 * Holds a voice session's timer, state, volume and optional hold flag.
 */
using System.Threading;

public class SessionVoiceType
{
    public Timer TimerSession;
    public bool State;
    public int Volume;
    public bool? Hold;
}
