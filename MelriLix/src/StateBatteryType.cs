/// <summary>
/// Each Low or Normal value equals its percentage, Alarm is 5, and None is 101, outside 0–100.
/// </summary>
public enum StateBatteryType
{
    None = 101,
    Alarm = 5,
    Low_10 = 10,
    Low_15 = 15,
    Low_20 = 20,
    Normal_30 = 30,
    Normal_40 = 40,
    Normal_50 = 50,
    Normal_60 = 60,
    Normal_70 = 70,
    Normal_80 = 80,
    Normal_90 = 90,
    Normal_100 = 100,
}
