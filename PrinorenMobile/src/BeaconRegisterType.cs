/*
 * A registered beacon with name, major, minor, location and a Radios list created empty.
 */
using System.Collections.Generic;

public class BeaconRegisterType
{
    public string Name;
    public int Major;
    public int Minor;
    public string Location;
    public List<long> Radios = new List<long>();
}
