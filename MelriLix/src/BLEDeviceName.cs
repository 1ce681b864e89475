/// <summary>
/// Lists Bluetooth LE device kinds as values 0 through 22. Every name has its own distinct value.
/// </summary>
public enum BLEDeviceName
{
    valrt = 0, aina = 1, inrico = 2, moto = 3, none = 4, pttz = 5, msi = 6, ocw = 7, all = 8, comusystems = 9, minew = 10,
    DPGD684 = 11,
    Other = 12,
    NoDevice = 13,
    AinaBle = 14,
    ValoremMini = 15,
    ValoremMini_OCW = 16,
    PttConnect = 17,
    INRICO_BP01 = 18,
    Minew_T7_PTT = 19,
    VoiceBox1 = 20,
    Xiaomi = 21,
    HYT_BLE = 22
}
