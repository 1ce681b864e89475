using System;
using Android.Content;
using Android.Provider;
using Android.Locations;

namespace GartaRo
{
    public class GPSReceiver : BroadcastReceiver
    {
        private bool? _lastState;
        private DateTime _lastUpdate;

        public override void OnReceive(Context context, Intent intent)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var action = intent.Action;

                bool isOn = true;
                try { isOn = MainController.Instance.Settings.LocationHardwareState; } catch { }

                var now = AppData.DataTimeNow;
                if (_lastState == isOn && (now - _lastUpdate).TotalSeconds < 3)
                    return;

                _lastUpdate = now;
                _lastState = isOn;

                EventManager.BeaconState?.Invoke(BeaconHardware.Location, isOn);
                EventManager.LocationModule?.Invoke(isOn);
                Console.WriteLine("GPSReceiver state="+isOn);

                GoogleLocationService.Instance?.CheckLocationSettings();
            });
        }
    }
}
