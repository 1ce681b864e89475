/// <summary>
/// Signal quality grades for beacons, from Excellent = 1 down to Weak = 4.
/// </summary>
public enum BeaconQuality
{
    Excellent = 1,
    Good ,
    Fair ,
    Weak
}
