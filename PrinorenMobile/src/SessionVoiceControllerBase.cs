/// <summary>
/// Per-session voice hooks (muting, volume, timers, session removal, Bluetooth permission) with
/// empty defaults; subclasses supply the behaviour.
/// </summary>
public class SessionVoiceControllerBase
{
    protected virtual void StopTimer(long session)
    {
    }

    public virtual void InitFirst()
    {
    }

    /// <summary>
    /// Returns -1 until overridden, whatever the arguments.
    /// </summary>
    public virtual int MuteOutgoingSession(long sessionId, bool muteOutgoing)
    {
        return -1;
    }

    public virtual bool PermissionBluetoothHFP()
    {
        return false;
    }

    public virtual void ClearAll()
    {
    }

    public virtual void RemoveSession(long session)
    {
    }

    public virtual void MuteDynamicTimer(long session, bool useTimer)
    {
    }

    public virtual void DynamicVolume(long session, int volume)
    {
    }
}
