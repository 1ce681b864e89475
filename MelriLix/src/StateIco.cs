/// <summary>
/// Icon states numbered 1 to 11 with no gaps, with the beacon variants taking 6 to 10.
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
    inactive = 1,
    withoutGpsBeacon = 10,
    Empty = 11
}
