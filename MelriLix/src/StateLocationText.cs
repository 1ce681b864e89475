/// <summary>
/// Состояние отображаемых локационных сообщений
/// </summary>
public enum StateLocationText
{
    LocationPermissionDenied = 1,
    LocationDisable = 2,
    Enabled = 3,
    BluetoothDisable = 4,
    NoTest = 5
}
