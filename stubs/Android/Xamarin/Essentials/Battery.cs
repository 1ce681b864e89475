// Stand-in for Xamarin.Essentials' Battery (Android platform). The device here has no battery to
// read: it reports the documented "no battery" answer (charge level 1.0, state and power source
// Unknown) and never raises BatteryInfoChanged.
using System;

namespace Xamarin.Essentials
{
    public enum BatteryState
    {
        Unknown = 0,
        Charging = 1,
        Discharging = 2,
        Full = 3,
        NotCharging = 4,
        NotPresent = 5,
    }

    public enum BatteryPowerSource
    {
        Unknown = 0,
        Battery = 1,
        AC = 2,
        Usb = 3,
        Wireless = 4,
    }

    public class BatteryInfoChangedEventArgs : EventArgs
    {
        public double ChargeLevel { get; }
        public BatteryState State { get; }
        public BatteryPowerSource PowerSource { get; }
    }

    public static class Battery
    {
        public static double ChargeLevel => 1.0;
        public static BatteryState State => BatteryState.Unknown;
        public static BatteryPowerSource PowerSource => BatteryPowerSource.Unknown;
        public static event EventHandler<BatteryInfoChangedEventArgs> BatteryInfoChanged;
    }
}
