/// <summary>
/// Server protocol versions at which voice features changed (compared with
/// AppData.CurrentProtocolVersion). From a_new_protocol full-duplex and phone calls exist; from
/// b_new_radio_states each radio reports its own voice services, video calls among them.
/// </summary>
public enum SupportedProtocolVersion : long
{
    a_new_protocol = 21,
    b_new_radio_states = 31,
}
