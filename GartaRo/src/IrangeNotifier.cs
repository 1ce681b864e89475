/*
 * Turns the beacon library's ranging and monitoring callbacks into .NET handler calls. Both
 * notifier classes derive from Java.Lang.Object so they can be passed to the Java side. Each
 * callback wraps the region, plus the beacons when ranging, in an EventArgs object and passes it
 * to the attached handler. When no handler is attached, the callbacks do nothing.
 */
using AltBeaconOrg.BoundBeacon;
using System;
using System.Collections.Generic;

namespace GartaRo
{
    public class MonitorEventArgs : EventArgs
    {
        public Region Region { get; set; }
        public int State { get; set; }
    }

    // Use these classes to handle calls from native object
    public class RangeEventArgs : EventArgs
    {
        public Region Region { get; set; }
        public System.Collections.Generic.ICollection<Beacon> Beacons { get; set; }
    }
    // This event handler simply raises the events and args passed
    public class RangeNotifier : Java.Lang.Object, IRangeNotifier
    {
        /// <summary>
        /// This is a plain delegate field, not an event, so assigning it replaces any earlier
        /// handler and outside code can also invoke or clear it.
        /// </summary>
        public Action<RangeEventArgs> DidRangeBeaconsInRegionComplete;
        public void DidRangeBeaconsInRegion(ICollection<Beacon> beacons, Region region)
        {
            OnDidRangeBeaconsInRegion(beacons, region);
        }

        private void OnDidRangeBeaconsInRegion(ICollection<Beacon> beacons, Region region)
        {
            DidRangeBeaconsInRegionComplete?.Invoke(new RangeEventArgs
            {
                Beacons = beacons,
                Region = region
            });
        }
    }
    // Raises the region events of the monitor callbacks
    public class MonitorNotifier : Java.Lang.Object, IMonitorNotifier
    {
        public event EventHandler<MonitorEventArgs> EnterRegionComplete;
        public event EventHandler<MonitorEventArgs> ExitRegionComplete;

        /// <summary>
        /// Determined states are dropped and no event is raised, so nothing in this class ever sets
        /// MonitorEventArgs.State.
        /// </summary>
        public void DidDetermineStateForRegion(int state, Region region)
        {
        }

        public void DidEnterRegion(Region region)
        {
            EnterRegionComplete?.Invoke(this, new MonitorEventArgs { Region = region });
        }

        public void DidExitRegion(Region region)
        {
            ExitRegionComplete?.Invoke(this, new MonitorEventArgs { Region = region });
        }
    }
}
