/*
 * A position fix; Latitude and Longitude start at -1, other fields at defaults.
 */
using System;

public class GeoPosition
{
    public double Latitude = -1;
    public double Longitude = -1;
    public double Speed;
    public DateTime Timestamp;
    public double Altitude;
    public double Accuracy;
    public bool NewLocation;
}
