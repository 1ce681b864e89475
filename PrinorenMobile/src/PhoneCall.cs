/// <summary>
/// Phone call states Idle, Offhook and Ringing, passed through PhoneCallEvent.
/// </summary>
public enum PhoneCall
{
    Idle = 1,
    Offhook,
    Ringing
}
