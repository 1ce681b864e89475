/*
 * Turns Bluetooth SCO audio state broadcasts into calls of the static BleAction callback: true for
 * connected, false for disconnected or a missing state. Repeated reports of the same state within
 * one second are dropped. The timestamps are static, so every receiver instance shares the
 * debounce. A connect also sets BluetoothScoOn on the shared audio service. Each SCO report that
 * passes the debounce is logged with its state, and any other action is logged by name.
 */
using System;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;

namespace GartaRo
{
    public class BluetoothSCO: BroadcastReceiver
    {
        /// <summary>
        /// Receives true on SCO connect and false on disconnect; null means no listener and is
        /// skipped.
        /// </summary>
        public static Action<bool> BleAction;
        public static DateTime? DisconnectSCOTime = null;
        public static DateTime? ConnectedSCOTime = null;

        public override void OnReceive(Context context, Intent intent)
        {
            if(context is null) return;            

            TryCatchMethod.ActionTryCatch(() =>
            {
                if (intent.Action.Equals("android.media.ACTION_SCO_AUDIO_STATE_UPDATED"))
                {
                    //key=android.media.extra.SCO_AUDIO_STATE=1  connected
                    //key=android.media.extra.SCO_AUDIO_STATE=0  disconnected
                    var state = intent.GetIntExtra("android.media.extra.SCO_AUDIO_STATE", -1);
                    if (state == 1)
                    {
                        // Debounce: a second connected report 400 ms after the first returns here,
                        // so it neither fires BleAction nor reaches the log line.
                        if (ConnectedSCOTime.HasValue && (AppData.DataTimeNow - ConnectedSCOTime.Value).TotalMilliseconds < 1000)
                            return;

                        ConnectedSCOTime = AppData.DataTimeNow;


                        global::GartaRo.AudioSessionReceiver.SystemAudioService.BluetoothScoOn = true;
                        BleAction?.Invoke(true);
                    }
                    // -1 is the default when the extra is absent, so a broadcast without a state
                    // counts as a disconnect; other values, such as 2, skip both branches and are
                    // only logged.
                    if (state == 0 || state == -1)
                    {
                        // Cleared so the next connect always passes its debounce;
                        // DisconnectSCOTime is not cleared on connect, so two disconnects under a
                        // second apart are still merged.
                        ConnectedSCOTime = null;

                        if (DisconnectSCOTime.HasValue && (AppData.DataTimeNow - DisconnectSCOTime.Value).TotalMilliseconds < 1000)
                            return;

                        DisconnectSCOTime = AppData.DataTimeNow;

                        BleAction?.Invoke(false);
                    }					
                    EventManager.AddLog?.Invoke($"ActionScoAudioStateUpdated state={state}", LogsState.Ble);
                }
                else
                    EventManager.AddLog?.Invoke($"action={intent.Action}", LogsState.Ble);
            });
        }
    }
}
