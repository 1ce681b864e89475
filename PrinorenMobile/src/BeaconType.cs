/*
 * BeaconType holds one beacon reading with identifiers, signal values, distance, time and quality;
 * IpConnectionType holds the device IP, its version and the interface it uses.
 */
using System;

public class BeaconType
{
    public string UUID;
    public string Major;
    public string Minor;
    public string Identifier;
    public int TX;
    public int RSSI;
    public double Distance;
    public bool State;
    public DateTime DataUtc;
    public ushort TimeStamp;
    public BeaconQuality Quality;
}

public class IpConnectionType
{
    public string MyIp;
    public IpType MyIpType;
    public ConnectionInterface CurrentInterface;
}
