/*
 * Gathers the broadcast action names that various devices send for hardware push-to-talk and
 * related buttons, and builds an IntentFilter that covers all of them. GetFilters returns a fresh
 * filter on each call for the caller to register. The receiver itself only writes a console line
 * for each broadcast it gets and does not read the action or the extras.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using Android.Util;
using Android.Content.Res;
using Android.Net;
using Android.Media;
using Android.Bluetooth;
using Android.App;
using Java.Util;
using Android.Graphics.Drawables;

namespace GartaRo
{
    /// <summary>
    /// Fixes the Java class name that Android sees for this receiver instead of a generated one,
    /// and marks the receiver enabled.
    /// </summary>
    [BroadcastReceiver(Name = "com.trbonet.android.PTTAll", Enabled = true)]
    public class PTTAll : BroadcastReceiver
    {
        /// <summary>
        /// Most buttons send separate down and up actions, paired here by suffix. Constants without
        /// a suffix are single actions whose names carry no direction.
        /// </summary>
        public const string INTENT_PTT1_down = "android.intent.action.PTT.down";
        public const string INTENT_PTT1_up = "android.intent.action.PTT.up";

        public const string INTENT_PTT2_down = "com.elektrobit.pttbutton.PTTBUTTON_DOWN";
        public const string INTENT_PTT2_up = "com.elektrobit.pttbutton.PTTBUTTON_UP";

        public const string INTENT_PTT3_down = "android.intent.action.ACTION_PTT_BUTTON_DOWN";
        public const string INTENT_PTT3_up = "android.intent.action.ACTION_PTT_BUTTON_UP";

        public const string INTENT_PTT4_down = "com.android.ptt.down";
        public const string INTENT_PTT4_up = "com.android.ptt.up";

        public const string INTENT_PTT5 = "com.cyrus.intent.action.PTT_BUTTON";

        /// <summary>
        /// These hold the same strings as the PTT4 pair, so adding them to the filter matches no
        /// broadcast that the PTT4 pair does not already match.
        /// </summary>
        public const string INTENT_PTT6_down = "com.android.ptt.down";
        public const string INTENT_PTT6_up = "com.android.ptt.up";

        public const string INTENT_PTT_BRIGADIER = "com.kodiak.intent.action.PTT_BUTTON";
        public const string INTENT_PTT_MDM = "com.kyocera.DMDM.android.intent.action.PTT_BUTTON";
        public const string INTENT_PTT_TORQUE = "com.kyocera.android.intent.action.PHONE_PTT_KEY";

        public const string INTENT_PTT7_down = "com.motorolasolutions.intent.action.ACTION_PTT_BUTTON_DOWN";
        public const string INTENT_PTT7_up = "com.motorolasolutions.intent.action.ACTION_PTT_BUTTON_UP";

        public const string INTENT_PTT8_down = "com.sonim.intent.action.PTT_KEY_DOWN";
        public const string INTENT_PTT8_up = "com.sonim.intent.action.PTT_KEY_UP";

        public const string INTENT_PTT9_down = "com.dfl.a9.camdown";
        public const string INTENT_PTT9_up = "com.dfl.a9.camup";

        public const string INTENT_PTT10 = "com.symbol.button.L2";

        public const string INTENT_PTT11 = "com.motorolasolutions.button.L2";

        public PTTAll() { }

        /// <summary>
        /// Each call builds a new IntentFilter holding every constant above plus the literal
        /// actions below. Nothing is cached, so the filter only matches the actions listed in this
        /// method.
        /// </summary>
        public IntentFilter GetFilters()
        {
            IntentFilter filters = new IntentFilter();
            filters.AddAction(INTENT_PTT1_down);
            filters.AddAction(INTENT_PTT1_up);

            filters.AddAction(INTENT_PTT2_down);
            filters.AddAction(INTENT_PTT2_up);

            filters.AddAction(INTENT_PTT3_down);
            filters.AddAction(INTENT_PTT3_up);

            filters.AddAction(INTENT_PTT4_down);
            filters.AddAction(INTENT_PTT4_up);

            filters.AddAction(INTENT_PTT5);

            filters.AddAction(INTENT_PTT6_down);
            filters.AddAction(INTENT_PTT6_up);

            filters.AddAction(INTENT_PTT_BRIGADIER);
            filters.AddAction(INTENT_PTT_MDM);
            filters.AddAction(INTENT_PTT_TORQUE);

            filters.AddAction(INTENT_PTT7_down);
            filters.AddAction(INTENT_PTT7_up);

            filters.AddAction(INTENT_PTT8_down);
            filters.AddAction(INTENT_PTT8_up);

            filters.AddAction(INTENT_PTT9_down);
            filters.AddAction(INTENT_PTT9_up);

            filters.AddAction(INTENT_PTT10);

            filters.AddAction(INTENT_PTT11);

            // Actions with no named constant are added as literals, grouped by their common
            // prefix.
            filters.AddAction("com.igota.ptt.up");
            filters.AddAction("com.igota.ptt.down");
            filters.AddAction("com.igota.ptt.SosUp");
            filters.AddAction("com.igota.ptt.SosDown");
            filters.AddAction("com.igota.ptt.SosLong");

            filters.AddAction("com.runbo.ptt.key.down");
            filters.AddAction("com.runbo.ptt.key.up");

            filters.AddAction("com.kyocera.android.intent.action.PTT_BUTTON");

            // Some of these names join a direction with a suffix, such as pttDown.down. They are
            // matched exactly as written.
            filters.AddAction("android.intent.action.CHANNELDOWN.up");
            filters.AddAction("android.intent.action.CHANNELUP.up");
            filters.AddAction("android.intent.action.pttDown.down");
            filters.AddAction("android.intent.action.pttUp.down");
            filters.AddAction("com.dfl.knob");
            filters.AddAction("android.intent.action.button1Key");
            filters.AddAction("android.intent.action.button2Key");

            // Each external key (one, two, three and voice) has its own up action and its own down
            // action.
            filters.AddAction("com.android.extKey.three.up");
            filters.AddAction("com.android.extKey.three.down");
            filters.AddAction("com.android.extKey.two.up");
            filters.AddAction("com.android.extKey.two.down");
            filters.AddAction("com.android.extKey.one.up");
            filters.AddAction("com.android.extKey.one.down");
            filters.AddAction("com.android.extKey.voice.up");
            filters.AddAction("com.android.extKey.voice.down");

            return filters;
        }

        /// <summary>
        /// Ignores both context and intent and writes one fixed console line per broadcast, so this
        /// method triggers no PTT action.
        /// </summary>
        public override void OnReceive(Context context, Intent intent)
        {
            System.Console.WriteLine("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! OnReceive");
        }
    }
}
