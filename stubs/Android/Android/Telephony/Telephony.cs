// Stand-in for the Android platform (Mono.Android): android.telephony. The stand-in device has no SIM:
// no cells, no calls, network type unknown.
using System.Collections.Generic;

namespace Android.Telephony
{
    public enum CallState
    {
        Idle = 0,
        Ringing = 1,
        Offhook = 2,
    }

    public enum NetworkType
    {
        Unknown = 0,
        Gprs = 1,
        Edge = 2,
        Umts = 3,
        Cdma = 4,
        Evdo0 = 5,
        EvdoA = 6,
        OneXrtt = 7,
        Hsdpa = 8,
        Hsupa = 9,
        Hspa = 10,
        EvdoB = 12,
        Lte = 13,
        Ehrpd = 14,
        Hspap = 15,
        Gsm = 16,
        TdScdma = 17,
        Nr = 20,
    }

    public enum SimState
    {
        Unknown = 0,
        Absent = 1,
        PinRequired = 2,
        PukRequired = 3,
        NetworkLocked = 4,
        Ready = 5,
    }

    public enum PhoneType
    {
        None = 0,
        Gsm = 1,
        Cdma = 2,
        Sip = 3,
    }

    public class TelephonyManager : Java.Lang.Object
    {
        public const string ActionPhoneStateChanged = "android.intent.action.PHONE_STATE";
        public const string ExtraState = "state";
        public const string ExtraIncomingNumber = "incoming_number";

        public SimState SimState => SimState.Absent;

        public PhoneType PhoneType => PhoneType.None;

        public CallState CallState => CallState.Idle;

        public NetworkType NetworkType => NetworkType.Unknown;

        public IList<CellInfo> AllCellInfo => new List<CellInfo>();
    }

    public abstract class CellInfo : Java.Lang.Object
    {
    }

    public sealed class CellInfoGsm : CellInfo
    {
        public CellSignalStrengthGsm CellSignalStrength { get; } = new CellSignalStrengthGsm();
    }

    public sealed class CellInfoLte : CellInfo
    {
        public CellSignalStrengthLte CellSignalStrength { get; } = new CellSignalStrengthLte();
    }

    public abstract class CellSignalStrength : Java.Lang.Object
    {
        public abstract int Dbm { get; }
    }

    public sealed class CellSignalStrengthGsm : CellSignalStrength
    {
        public override int Dbm => int.MaxValue;
    }

    public sealed class CellSignalStrengthLte : CellSignalStrength
    {
        public override int Dbm => int.MaxValue;
    }

    public class SignalStrength : Java.Lang.Object
    {
        public int GsmSignalStrength => 99;

        public int Level => 0;
    }

    public class PhoneStateListener : Java.Lang.Object
    {
        public virtual void OnSignalStrengthsChanged(SignalStrength signalStrength) { }

    }
}
