/*
 * Handles Kyocera and Kodiak push-to-talk, emergency and channel broadcasts as a PTTBase subclass.
 * GetFilters adds its action strings through the base's AddAction before returning the base
 * filter. OnReceive first lets the base handle the action, then decodes PTT edges from the
 * KeyEvent or string extra and sends SOS, alarm-clear and channel actions to the receiver. It
 * returns true when this class handled the broadcast and false otherwise, including after a logged
 * exception.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Text;
using Android.Views;

namespace AndroidBase
{
    public class PTTKyocera : PTTBase
    {
        List<string> Models;

        public PTTKyocera(PttButtonReceiver receiver) : base(receiver)
        {
            Models = new List<string>
            {
                "E6810",
                "KYOCERA-E6820",
                "E6830",
                "KYOCERA-E6790",
                "E6790TM"
            };
        }

        /// <summary>
        /// Registers the Kyocera/Kodiak actions through AddAction before calling base.GetFilters(),
        /// so they are added before the base returns its filter.
        /// </summary>
        public override IntentFilter GetFilters()
        {
            AddAction("com.kodiak.intent.action.PTT_BUTTON");
            AddAction("com.kyocera.DMDM.android.intent.action.PTT_BUTTON");
            AddAction("com.kyocera.android.intent.action.PHONE_PTT_KEY");
            AddAction("com.kyocera.android.intent.action.PTT_BUTTON");
            AddAction("com.motorolasolutions.intent.action.ACTION_EMERGENCY_ALERT");
            AddAction("android.intent.action.SOS_BUTTON");
            AddAction("com.kodiak.intent.action.KEYCODE_SOS");
            AddAction("com.motorolasolutions.intent.action.ACTION_EMERGENCY_CLEAR");
            AddAction("com.kodiak.intent.action.ACTION_BUTTON_PREVIOUS");
            AddAction("com.kodiak.intent.action.ACTION_BUTTON_NEXT");
            AddAction("android.intent.action.PTT.CHANNEL.prev");
            AddAction("android.intent.action.PTT.CHANNEL.next");
            return base.GetFilters();
        }

        /// <summary>
        /// Base handling comes first: if PTTBase.OnReceive reports the action handled, nothing here
        /// runs. The bool result tells the caller whether this class or its base consumed the
        /// broadcast.
        /// </summary>
        public override bool OnReceive(Context context, string action, Intent intent)
        {
            if (base.OnReceive(context, action, intent))
            {
                return true;
            }
            try
            {
                // The four PTT_BUTTON-style actions share one decoding path: a KeyEvent extra
                // takes priority, otherwise the string extra must read Down or Up. An empty string
                // returns false. Any other non-empty string leaves actions null, so actions.Value
                // throws, the catch logs it, and the method returns false.
                if (action == "com.kodiak.intent.action.PTT_BUTTON" || action == "com.kyocera.DMDM.android.intent.action.PTT_BUTTON" || action == "com.kyocera.android.intent.action.PHONE_PTT_KEY" || action == "com.kyocera.android.intent.action.PTT_BUTTON")
                {
                    KeyEventActions? actions = null;
                    KeyEvent event2 = (KeyEvent)intent.GetParcelableExtra(Intent.ExtraKeyEvent);
                    if (event2 != null)
                    {
                        actions = event2.Action;
                    }
                    if (!actions.HasValue)
                    {
                        string stringExtra = intent.GetStringExtra(Intent.ExtraKeyEvent);
                        if (string.IsNullOrEmpty(stringExtra))
                        {
                            return false;
                        }
                        if (TextUtils.Equals(stringExtra, KeyEventActions.Down.ToString()))
                        {
                            actions = KeyEventActions.Down;
                        }
                        else if (TextUtils.Equals(stringExtra, KeyEventActions.Up.ToString()))
                        {
                            actions = KeyEventActions.Up;
                        }
                    }
                    // Each branch returns true once PTT has run, even if the receiver threw,
                    // because PTT catches and logs its own exceptions.
                    switch (action)
                    {
                        case "com.kodiak.intent.action.PTT_BUTTON":
                            PTT(actions.Value);
                            return true;
                        case "com.kyocera.android.intent.action.PTT_BUTTON":
                            PTT(actions.Value);
                            return true;
                        case "com.kyocera.DMDM.android.intent.action.PTT_BUTTON":
                            PTT(actions.Value);
                            return true;
                        case "com.kyocera.android.intent.action.PHONE_PTT_KEY":
                            PTT(actions.Value);
                            return true;
                    }
                }
                else
                {
                    // The emergency alert, SOS button and Kodiak SOS actions call SosClicked, and
                    // emergency clear calls StopTimerAlarm. Next maps to ChannelDown and previous
                    // to ChannelUp, the same as in PTTHardButton. Any action not listed falls
                    // through to return false.
                    switch (action)
                    {
                        case "com.motorolasolutions.intent.action.ACTION_EMERGENCY_ALERT":
                            _receiver.SosClicked();
                            return true;
                        case "android.intent.action.SOS_BUTTON":
                            _receiver.SosClicked();
                            return true;
                        case "com.kodiak.intent.action.KEYCODE_SOS":
                            _receiver.SosClicked();
                            return true;
                        case "com.motorolasolutions.intent.action.ACTION_EMERGENCY_CLEAR":
                            _receiver.StopTimerAlarm();
                            return true;
                        case "com.kodiak.intent.action.ACTION_BUTTON_NEXT":
                            _receiver.ChannelDown(action);
                            return true;
                        case "com.kodiak.intent.action.ACTION_BUTTON_PREVIOUS":
                            _receiver.ChannelUp(action);
                            return true;
                        case "android.intent.action.PTT.CHANNEL.next":
                            _receiver.ChannelDown(action);
                            return true;
                        case "android.intent.action.PTT.CHANNEL.prev":
                            _receiver.ChannelUp(action);
                            return true;
                    }
                }
            }
            catch (Exception exception)
            {
                var str = exception.StackTrace;
                EventManager.AddLog?.Invoke(str, LogsState.Error);
            }
            return false;
        }

        /// <summary>
        /// Down presses PTT and any other edge releases it. Exceptions from the receiver are logged
        /// here and never reach OnReceive, which therefore still returns true.
        /// </summary>
        private void PTT(KeyEventActions action)
        {
            try
            {
                if (action == KeyEventActions.Down)
                {
                    _receiver.PttDown();
                }
                else
                {
                    _receiver.PttUp();
                }
            }
            catch (Exception exception)
            {
                var str = exception.StackTrace;
                EventManager.AddLog?.Invoke(str, LogsState.Error);
            }
        }
    }
}
