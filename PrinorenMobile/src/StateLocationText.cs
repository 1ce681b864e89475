/// <summary>
/// StateIco lists icon states with explicit values 1 to 9, out of order.
/// </summary>
public enum StateIco
{
    alarm = 5,
    withGps = 4,
    withoutGps = 3,
    withBeacon = 6,

    BeaconAlarm = 9,
    BeaconWithRadio = 8,
    BeaconWithoutRadio = 7,

    active = 2,
    inactive = 1
}

/// <summary>
/// Location status texts numbered 1 to 4.
/// </summary>
public enum StateLocationText
{
    LocationPermissionDenied = 1,
    LocationDisable,
    Enabled,
    BluetoothDisable
}
