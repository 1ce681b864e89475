// Stand-in for the AltBeacon library binding (AltBeaconOrg.BoundBeacon): the beacon manager binds its consumer
// at once (OnBeaconServiceConnect); no beacon is ever in range here, so ranging reports nothing.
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

        public void StartRangingBeacons(Region region)
        {
            if (!_ranged.Contains(region))
                _ranged.Add(region);
        }

        public void StopRangingBeacons(Region region) => _ranged.Remove(region);

        public void StartMonitoring(Region region) { }

        public void StopMonitoring(Region region) { }
    }
}
