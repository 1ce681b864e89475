/// <summary>
/// Location source modes, plus LocationTypePriority choosing between location and indoor.
/// </summary>
public enum LocationModeType
{
    GPSWiFiMobile = 1,
    WiFiMobile,
    NoGPS
}

public enum LocationTypePriority
{
    Location = 0,
    Indoor = 1
}
