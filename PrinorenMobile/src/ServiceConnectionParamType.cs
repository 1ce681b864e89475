/// <summary>
/// Service connection steps and commands, numbered from Create = 0 in declaration order, so an
/// unset value reads as Create.
/// </summary>
public enum ServiceConnectionParamType
{
    Create = 0,
    Conneting,
    GPSOn,
    GPSOff,
    DisconnectedServiceOn,
    DisconnectedServiceOff,
    Conneted,
    OpenApp,
    OpenGpsSettings,
    InitLocations,
    Establishing,
    None,
    Disconnect,
    OpenByPush,
    ConnectivityChange,
    Reconnect,
    ConnectionProblem,
    BeaconOn,
    DontDistur,
    DisconnectNotification,
    CloseNotification
}
