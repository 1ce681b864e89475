/*
 * Turns media-session transport commands from a headset into app events. Play, pause and stop all
 * pass through Click, which raises PTTHardButtonEvent, while skip next and previous raise
 * ChannelEvent with the direction. Every handler except OnMediaButtonEvent does nothing when
 * SessionVoice reports a BLE headset. The timestamp fields debounce clicks: a play within 250 ms
 * of the last PTT event is dropped, and so is one within 1200 ms of a channel skip.
 */
using System;
using Android.Content;
using Android.Media;
using Android.Media.Session;
using AndroidBase;

namespace GartaRo
{
    public class MediaSessionCallback : MediaSession.Callback
    {
        private const int MinimumDelayMS = 1200; //ms
        private const int PlayDelayMS = 250; //ms

        /// <summary>
        /// Null means the event has not happened yet, which lets the first click through.
        /// </summary>
        private DateTime? _lastPlayClick = null;
        private DateTime? _lastChannelClick = null;
        private DateTime? _lastCallClick = null;

        public MediaSessionCallback() : base() { }

        public override bool OnMediaButtonEvent(Intent mediaButtonIntent)
        {
            return base.OnMediaButtonEvent(mediaButtonIntent);
        }

        public override void OnPause()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                EventManager.AddLog(string.Format("MediaSessionCallback OnPause"), LogsState.Debug);
                Click();
                base.OnPause();
            });
        }

        public void EndCallClick()
        {
            if (HasBleAudio)
                return;

            // Fires at most once per 1200 ms. It also stamps _lastPlayClick, so a Click within 250
            // ms afterwards is dropped, and it clears the channel stamp.
            if (_lastCallClick is null || (AppData.DataTimeNow - (DateTime)_lastCallClick).TotalMilliseconds > MinimumDelayMS)
            {
                _lastCallClick = AppData.DataTimeNow;
                _lastChannelClick = null;
                _lastPlayClick = AppData.DataTimeNow;

                EventManager.PTTHardButtonEvent?.Invoke(true, PTTModeType.PTT);
            }
        }

        public void Click()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                EventManager.AddLog(string.Format("MediaSessionCallback Click HasBleAudio={0}", HasBleAudio), LogsState.Debug);

                if (HasBleAudio)
                    return;

                // Cleared before the debounce check, so this also happens for clicks that are then
                // dropped.
                BluetoothSCO.ConnectedSCOTime = null;
                BluetoothSCO.DisconnectSCOTime = null;

                // For example, a click 100 ms after the previous PTT event returns here. A click
                // 800 ms after a skip matches neither branch and raises nothing; after 1200 ms it
                // fires.
                if (_lastPlayClick is not null && (AppData.DataTimeNow - (DateTime)_lastPlayClick).TotalMilliseconds < PlayDelayMS)
                {
                    return;
                }
                else if (_lastChannelClick is null || (AppData.DataTimeNow - (DateTime)_lastChannelClick).TotalMilliseconds > MinimumDelayMS)
                {
                    _lastChannelClick = null;
                    _lastPlayClick = AppData.DataTimeNow;

                    EventManager.PTTHardButtonEvent?.Invoke(true, PTTModeType.PTT);
                }
            });
        }

        public override void OnPlay()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                EventManager.AddLog(string.Format("MediaSessionCallback OnPlay"), LogsState.Debug);
                Click();
                base.OnPlay();
            });
        }

        /// <summary>
        /// Read on each access, so a headset change takes effect on the next button event.
        /// </summary>
        private bool HasBleAudio { get => MainController.Instance.SessionVoice.HasBleHeadset; }

        public override void OnSkipToNext()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                EventManager.AddLog(string.Format("MediaSessionCallback OnSkipToNext"), LogsState.Debug);

                if (HasBleAudio)
                    return;

                _lastChannelClick = AppData.DataTimeNow;

                EventManager.ChannelEvent?.Invoke(true);
                base.OnSkipToNext();
            });
        }

        public override void OnSkipToPrevious()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                EventManager.AddLog(string.Format("MediaSessionCallback OnSkipToPrevious"), LogsState.Debug);

                if (HasBleAudio)
                    return;

                _lastChannelClick = AppData.DataTimeNow;

                EventManager.ChannelEvent?.Invoke(false);
                base.OnSkipToPrevious();
            });
        }

        public override void OnStop()
        {
            // Unlike the other handlers, this one is not wrapped in TryCatchMethod.
            Click();
            base.OnStop();
        }
    }
}
