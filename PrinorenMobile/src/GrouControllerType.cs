/// <summary>
/// Group call state, starting Disconnected, with user keys, speaker flag and call id.
/// </summary>
public class GrouControllerType
{
    public GroupConnectionState ConnectionState = GroupConnectionState.Disconnected;
    public MessageKeyType userKey; 
	public MessageKeyType userPTTOn;
    public bool SpeakerState;
    public string CallID;
}
