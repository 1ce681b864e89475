namespace AndroidBase
{
    /// <summary>
    /// GATT events sent as ints through EventManager.OnReceiveServiceEvent. The receiver reads the
    /// int as Android.Bluetooth.State, so the values are that enum's: Disconnected = 0, Connected
    /// = 2 (services found, the device is usable) and Off = 10 (not a known accessory, retried as
    /// a classic device).
    /// </summary>
    public enum ServiceEvent
    {
        Disconnected = 0,
        OnServicesDiscovered = 2,
        Error = 10,
    }
}
