/// <summary>
/// Contract for creating, checking and removing sessions by long ID, with paired
/// LockInvite/StopLockInvite calls.
/// </summary>
public interface SipInterface
{
    void LockInvite();
    void CreateSession(long sessionId);
    void HungUpAllSession();
    void RemoveSession(long sessionId);
    bool SessionsContains(long sessionID);
    void StopLockInvite();
}
