// Stand-in for the AltBeacon library binding (AltBeaconOrg.BoundBeacon): the beacon manager binds its consumer
// at once (OnBeaconServiceConnect). While a region is ranged, each scan cycle (ForegroundScanPeriod plus
// ForegroundBetweenScanPeriod) reports to the range notifiers, on the main thread, the beacons in range that
// match the region (AndroidHost.Beacons puts them there); with Bluetooth off a scan finds none. A beacon's
// distance comes from its RSSI and a 1 m power of -59 dBm by the library's own curve.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace AltBeaconOrg.BoundBeacon
{
    public sealed class Identifier : Java.Lang.Object
    {
        readonly string _value;

        Identifier(string value) { _value = value; }

        public static Identifier Parse(string stringValue) => new Identifier((stringValue ?? "").ToLowerInvariant());

        public static Identifier FromInt(int intValue) => new Identifier(intValue.ToString());

        public int ToInt() => int.TryParse(_value, out var i) ? i : 0;

        public override string ToString() => _value;

        public override bool Equals(object obj) => obj is Identifier i && i._value == _value;

        public override int GetHashCode() => _value.GetHashCode();
    }

    public class Region : Java.Lang.Object, IParcelable
    {
        public Region(string uniqueId, Identifier id1, Identifier id2, Identifier id3)
        {
            UniqueId = uniqueId;
            Id1 = id1;
            Id2 = id2;
            Id3 = id3;
        }

        public string UniqueId { get; }
        public Identifier Id1 { get; }
        public Identifier Id2 { get; }
        public Identifier Id3 { get; }
    }

    public class Beacon : Java.Lang.Object, IParcelable
    {
        public Identifier Id1 { get; set; }
        public Identifier Id2 { get; set; }
        public Identifier Id3 { get; set; }
        public IList<Identifier> Identifiers => new List<Identifier> { Id1, Id2, Id3 };
        public int Rssi { get; set; }
        public int TxPower { get; set; }
        public double Distance { get; set; }
        public string BluetoothAddress { get; set; }
        public string BluetoothName { get; set; }
    }

    public class BeaconParser : Java.Lang.Object
    {
        public BeaconParser() { }

        public BeaconParser(string identifier) { Identifier = identifier; }

        public string Identifier { get; }

        public string Layout { get; private set; }

        public BeaconParser SetBeaconLayout(string beaconLayout)
        {
            Layout = beaconLayout;
            return this;
        }
    }

    public interface IRangeNotifier : IJavaObject
    {
        void DidRangeBeaconsInRegion(ICollection<Beacon> beacons, Region region);
    }

    public interface IMonitorNotifier : IJavaObject
    {
        void DidDetermineStateForRegion(int state, Region region);
        void DidEnterRegion(Region region);
        void DidExitRegion(Region region);
    }

    public class BeaconManager : Java.Lang.Object
    {
        static BeaconManager _instance;
        readonly List<IRangeNotifier> _range = new List<IRangeNotifier>();
        readonly List<IMonitorNotifier> _monitor = new List<IMonitorNotifier>();
        readonly List<IJavaObject> _consumers = new List<IJavaObject>();
        readonly List<Region> _ranged = new List<Region>();

        BeaconManager() { }

        public static BeaconManager GetInstanceForApplication(Context context) => _instance ??= new BeaconManager();

        public IList<BeaconParser> BeaconParsers { get; } = new List<BeaconParser>();

        public long ForegroundScanPeriod { get; set; } = 1100;
        public long ForegroundBetweenScanPeriod { get; set; }
        public long BackgroundScanPeriod { get; set; } = 10000;
        public long BackgroundBetweenScanPeriod { get; set; } = 300000;

        public bool IsAnyConsumerBound
        {
            get { lock (_consumers) return _consumers.Count > 0; }
        }

        public ICollection<Region> RangedRegions => _ranged.ToArray();

        public void SetMaxTrackingAge(int maxTrackingAge) { }

        public void UpdateScanPeriods() { }

        public void SetBackgroundModeInternal(bool backgroundMode) { }

        public void AddRangeNotifier(IRangeNotifier notifier)
        {
            if (notifier != null && !_range.Contains(notifier))
                _range.Add(notifier);
        }

        public bool RemoveRangeNotifier(IRangeNotifier notifier) => _range.Remove(notifier);

        public void RemoveAllRangeNotifiers() => _range.Clear();

        public void AddMonitorNotifier(IMonitorNotifier notifier)
        {
            if (notifier != null && !_monitor.Contains(notifier))
                _monitor.Add(notifier);
        }

        public void RemoveAllMonitorNotifiers() => _monitor.Clear();

        /// <summary>The consumer (an IInternalBeaconConsumer, declared in the binding part 001) is bound:
        /// its OnBeaconServiceConnect runs on the main thread.</summary>
        public void BindInternal(IJavaObject consumer)
        {
            if (consumer == null)
                return;
            lock (_consumers)
            {
                if (_consumers.Contains(consumer))
                    return;
                _consumers.Add(consumer);
            }
            var connect = consumer.GetType().GetInterfaces()
                .Select(i => i.GetMethod("OnBeaconServiceConnect", Type.EmptyTypes))
                .FirstOrDefault(m => m != null);
            if (connect != null)
                Looper.MainLooper.Enqueue(() => connect.Invoke(consumer, null), 0, null);
        }

        public void UnbindInternal(IJavaObject consumer)
        {
            lock (_consumers)
                _consumers.Remove(consumer);
        }

        System.Threading.Timer _scan;

        public void StartRangingBeacons(Region region)
        {
            if (!_ranged.Contains(region))
                _ranged.Add(region);
            var period = Math.Max(100, ForegroundScanPeriod + ForegroundBetweenScanPeriod);
            _scan ??= new System.Threading.Timer(_ => Scan(), null, period, period);
        }

        public void StopRangingBeacons(Region region)
        {
            _ranged.Remove(region);
            if (_ranged.Count == 0)
            {
                _scan?.Dispose();
                _scan = null;
            }
        }

        static bool Matches(Identifier want, Identifier have) => want == null || want.Equals(have);

        // One scan cycle: each ranged region hears of the beacons in range that it matches.
        internal void Scan()
        {
            var seen = Android.Bluetooth.BluetoothAdapter.DefaultAdapter.IsEnabled ? AndroidHost.Beacons.InRange : new Beacon[0];
            foreach (var region in _ranged.ToArray())
            {
                var found = seen.Where(b => Matches(region.Id1, b.Id1) && Matches(region.Id2, b.Id2) && Matches(region.Id3, b.Id3)).ToList();
                foreach (var notifier in _range.ToArray())
                    Looper.MainLooper.Enqueue(() => notifier.DidRangeBeaconsInRegion(found, region), 0, null);
            }
        }

        internal static void ScanNow() => _instance?.Scan();

        public void StartMonitoring(Region region) { }

        public void StopMonitoring(Region region) { }
    }
}

namespace AndroidHost
{
    /// <summary>The beacons in range of the device, for the beacon library's scans.</summary>
    public static class Beacons
    {
        static readonly Dictionary<string, AltBeaconOrg.BoundBeacon.Beacon> _inRange = new Dictionary<string, AltBeaconOrg.BoundBeacon.Beacon>();

        internal static AltBeaconOrg.BoundBeacon.Beacon[] InRange
        {
            get { lock (_inRange) return _inRange.Values.ToArray(); }
        }

        /// <summary>A beacon comes in range (or its signal changes); the next scan finds it, and one runs now.</summary>
        public static void Show(string uuid, int major, int minor, int rssi)
        {
            const int txPower = -59;
            double ratio = (double)rssi / txPower;
            var beacon = new AltBeaconOrg.BoundBeacon.Beacon
            {
                Id1 = AltBeaconOrg.BoundBeacon.Identifier.Parse(uuid),
                Id2 = AltBeaconOrg.BoundBeacon.Identifier.FromInt(major),
                Id3 = AltBeaconOrg.BoundBeacon.Identifier.FromInt(minor),
                Rssi = rssi,
                TxPower = txPower,
                Distance = ratio < 1 ? Math.Pow(ratio, 10) : 0.89976 * Math.Pow(ratio, 7.7095) + 0.111,
            };
            lock (_inRange)
                _inRange[uuid.ToLowerInvariant() + ":" + major + ":" + minor] = beacon;
            AltBeaconOrg.BoundBeacon.BeaconManager.ScanNow();
        }
    }
}
