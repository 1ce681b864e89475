/// <summary>
/// Beacon hardware or service conditions reported through BeaconState, numbered 1 to 6.
/// </summary>
public enum BeaconHardware
{
    LocationPermission = 1,
    ServiceServer,
    GPS,
    Bluetooth,
    Destroy,
    Update
}
