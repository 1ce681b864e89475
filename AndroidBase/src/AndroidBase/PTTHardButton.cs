/*
 * Turns hardware push-to-talk, emergency and channel-key broadcasts from many handset makers into
 * calls on a PttButtonReceiver. GetFilters builds the IntentFilter of action strings to subscribe
 * to. The constructor stores the receiver that OnReceive drives, and OnReceive maps each delivered
 * action to PttDown/PttUp, SosDown/SosUp/SosClicked, ChannelUp/ChannelDown or StopTimerAlarm.
 * Actions that carry their press state in a KeyEvent or string extra are decoded first, then
 * routed through the private PTT helper. Exceptions inside OnReceive or PTT are caught and their
 * stack trace is sent to EventManager.AddLog rather than escaping the receiver.
 */
using System;
using Android.Bluetooth;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Text;
using Android.Views;
using Xamarin.Essentials;

namespace AndroidBase
{
    /// <summary>
    /// Its only state is the PttButtonReceiver given to the constructor; every broadcast it handles
    /// is forwarded to that one object.
    /// </summary>
    public class PTTHardButton : BroadcastReceiver
    {
        /// <summary>
        /// Target of every dispatched event, and protected so derived classes can call it too.
        /// While it is null, OnReceive logs the action and returns without doing anything else.
        /// </summary>
        protected PttButtonReceiver _receiver;

        /// <summary>
        /// Builds a new IntentFilter on every call holding the action strings this receiver
        /// subscribes to. Only broadcasts whose action is listed here reach OnReceive through this
        /// filter, so supporting a new device key needs both an AddAction line here and a matching
        /// branch in OnReceive. The order of the AddAction calls has no effect on matching.
        /// </summary>
        public IntentFilter GetFilters()
        {
            var filters = new IntentFilter();
            // Most vendors send press and release as two separate actions; both halves of a pair
            // must be listed, or a press would arrive without its release and PTT would stay
            // keyed.
            filters.AddAction("com.android.extKey.voice.down");
            filters.AddAction("com.android.extKey.voice.up");
            filters.AddAction("com.runbo.ptt.key.down");
            filters.AddAction("com.runbo.ptt.key.up");
            filters.AddAction("android.intent.action.ACTION_PTT_BUTTON_DOWN");
            filters.AddAction("android.intent.action.ACTION_PTT_BUTTON_UP");
            filters.AddAction("com.ainawireless.intent.action.BTN1_DOWN");
            filters.AddAction("com.ainawireless.intent.action.BTN1_UP");
            filters.AddAction("com.ainawireless.intent.action.BTN2_DOWN");
            filters.AddAction("com.ainawireless.intent.action.BTN2_UP");
            filters.AddAction("com.ainawireless.intent.action.BTN3_DOWN");
            filters.AddAction("com.ainawireless.intent.action.BTN3_UP");
            filters.AddAction("com.ainawireless.intent.action.BTN4_DOWN");
            filters.AddAction("com.ainawireless.intent.action.BTN4_UP");
            filters.AddAction("com.ainawireless.intent.action.PTT1_DOWN");
            filters.AddAction("com.ainawireless.intent.action.PTT1_UP");
            filters.AddAction("com.ainawireless.intent.action.PTT2_DOWN");
            filters.AddAction("com.ainawireless.intent.action.PTT2_UP");
            // Honeywell and Samsung Knox each use one action for several events; OnReceive sends
            // the Honeywell one to ChannelDown and decodes the Knox one from its extras.
            filters.AddAction("com.honeywell.intent.action.AUDIO_PTT_STATE_CHANGE");
            filters.AddAction("com.samsung.android.knox.intent.action.HARD_KEY_REPORT");
            filters.AddAction("com.vendor.intent.action.PTT_PRESS");
            filters.AddAction("com.vendor.intent.action.PTT_RELEASE");
            filters.AddAction("com.ainawireless.intent.action.EMERG_UP");
            filters.AddAction("com.ainawireless.intent.action.EMERG_DOWN");
            filters.AddAction("com.elektrobit.pttbutton.PTTBUTTON_DOWN");
            filters.AddAction("com.elektrobit.pttbutton.PTTBUTTON_UP");
            filters.AddAction("android.intent.action.FUNCTION_KEY_DOWN_PRESSED");
            filters.AddAction("android.intent.action.FUNCTION_KEY_RELEASED");
            filters.AddAction("com.android.ptt.down");
            filters.AddAction("com.android.ptt.up");
            filters.AddAction("com.zello.ptt.down");
            filters.AddAction("com.zello.ptt.up");
            filters.AddAction("com.zello.intent.buttonSOS.down");
            filters.AddAction("com.zello.intent.buttonSOS.up");
            // These PTT_BUTTON actions have no down/up variants; OnReceive reads the press state
            // from the intent's key-event extra instead.
            filters.AddAction("com.cyrus.intent.action.PTT_BUTTON");
            filters.AddAction("android.intent.action.SOS");
            filters.AddAction("com.bittium.emergencybutton.EMERGENCY_UP");
            filters.AddAction("com.bittium.emergencybutton.EMERGENCY_DOWN");
            filters.AddAction("com.kodiak.intent.action.PTT_BUTTON");
            filters.AddAction("com.kyocera.DMDM.android.intent.action.PTT_BUTTON");
            filters.AddAction("com.kyocera.android.intent.action.PHONE_PTT_KEY");
            filters.AddAction("com.kyocera.android.intent.action.PTT_BUTTON");
            // Channel navigation actions; in OnReceive the prev, backward, left and plus forms
            // call ChannelUp and the next, forward, right and minus forms call ChannelDown.
            filters.AddAction("android.intent.action.PTT.CHANNEL.prev");
            filters.AddAction("android.intent.action.PTT.CHANNEL.next");
            filters.AddAction("com.kyocera.android.intent.action.PHONE_SPEAKER_KEY");
            filters.AddAction("com.kyocera.intent.EXTEND_ACTION_CAMERAKEYEVENT");
            filters.AddAction("com.kyocera.intent.action.SOS_BUTTON");
            filters.AddAction("com.kodiak.intent.action.ACTION_BUTTON_PREVIOUS");
            filters.AddAction("com.kodiak.intent.action.ACTION_BUTTON_NEXT");
            filters.AddAction("android.intent.action.CHANNELUP");
            filters.AddAction("android.intent.action.CHANNELDOWN");
            filters.AddAction("android.intent.action.CHANNELUP.up");
            filters.AddAction("android.intent.action.CHANNELDOWN.up");
            filters.AddAction("com.android.action.KEYCODE_BACKWARD");
            filters.AddAction("com.android.action.KEYCODE_FORWARD_NEW");
            filters.AddAction("android.intent.action.SOS.keydown");
            filters.AddAction("android.intent.action.SOS.keyup");
            filters.AddAction("com.cybertel.android.keyevent.KEY_PTT_PRESS");
            filters.AddAction("com.cybertel.android.keyevent.KEY_PTT_RELEASE");
            filters.AddAction("com.cybertel.android.keyevent.KEY_EMER_PRESS");
            filters.AddAction("com.cybertel.android.keyevent.KEY_EMER_RELEASE");
            filters.AddAction("com.chivin.action.MEDIA_PTT_DOWN");
            filters.AddAction("com.chivin.action.MEDIA_PTT_UP");
            filters.AddAction("android.intent.action.tdc.shortcuts");
            filters.AddAction("android.intent.LAUNCH_PRIVILEGED_APP");
            filters.AddAction("com.airbus.pmr.action.GROUP_SELECT_NEXT");
            filters.AddAction("com.airbus.pmr.action.GROUP_SELECT_PREVIOUS");
            filters.AddAction("com.airbus.pmr.action.EMERGENCY_START");
            filters.AddAction("android.intent.action.KNOB_PLUS");
            filters.AddAction("android.intent.action.KNOB_MINUS");
            filters.AddAction("com.motorolasolutions.intent.action.ACTION_PTT_BUTTON_DOWN");
            filters.AddAction("com.motorolasolutions.intent.action.ACTION_PTT_BUTTON_UP");
            filters.AddAction("com.motorolasolutions.intent.action.ACTION_EMERGENCY_ALERT");
            filters.AddAction("android.intent.action.SOS_BUTTON");
            filters.AddAction("com.kodiak.intent.action.KEYCODE_SOS");
            filters.AddAction("com.motorolasolutions.intent.action.ACTION_EMERGENCY_CLEAR");
            filters.AddAction("com.sonim.intent.action.SOS_KEY_UP");
            filters.AddAction("com.sonim.intent.action.SOS_KEY_DOWN");
            filters.AddAction("com.sonim.intent.action.PTT_KEY_DOWN");
            filters.AddAction("com.sonim.intent.action.PTT_KEY_UP");
            filters.AddAction("com.dfl.a9.camdown");
            filters.AddAction("com.dfl.a9.camup");
            filters.AddAction("android.intent.action.PTT.down");
            filters.AddAction("android.intent.action.PTT.up");
            filters.AddAction("android.intent.action.SOS.up");
            filters.AddAction("android.intent.action.SOS.down");
            // The two L2 actions are matched ignoring case in OnReceive, unlike the exact switch
            // used for the rest.
            filters.AddAction("com.symbol.button.L2");
            filters.AddAction("com.motorolasolutions.button.L2");
            // alk and caltta hotkey actions; in OnReceive the rotary left/right ones change
            // channel and the ptt/sos down/up ones call the matching edge methods.
            filters.AddAction("alk.hotkey.rotary.right");
            filters.AddAction("alk.hotkey.rotary.left");
            filters.AddAction("alk.hotkey.rotary.down");
            filters.AddAction("alk.hotkey.rotary.up");
            filters.AddAction("alk.hotkey.rotary.long");
            filters.AddAction("alk.hotkey.ptt.down");
            filters.AddAction("alk.hotkey.ptt.up");
            filters.AddAction("alk.hotkey.sos.up");
            filters.AddAction("alk.hotkey.sos.down");
            filters.AddAction("alk.hotkey.sos.long");
            filters.AddAction("com.caltta.echat.hotkey.ptt.down");
            filters.AddAction("com.caltta.echat.hotkey.ptt.up");
            filters.AddAction("com.caltta.echat.hotkey.sos.down");
            filters.AddAction("com.caltta.echat.hotkey.sos.up");
            filters.AddAction("com.caltta.echat.hotkey.sos.long");
            // talkpod actions; OnReceive maps ptt and sos down/up to edge calls, sos.long to
            // SosClicked and channel left/right to ChannelUp/ChannelDown.
            filters.AddAction("com.talkpod.ptt.long");
            filters.AddAction("com.talkpod.ptt.down");
            filters.AddAction("com.talkpod.ptt.up");
            filters.AddAction("com.talkpod.b1.down");
            filters.AddAction("com.talkpod.b1.up");
            filters.AddAction("com.talkpod.b1.long");
            filters.AddAction("com.talkpod.channel.left");
            filters.AddAction("com.talkpod.channel.right");
            filters.AddAction("com.talkpod.sos.down");
            filters.AddAction("com.talkpod.sos.up");
            filters.AddAction("com.talkpod.sos.long");
            filters.AddAction("android.intent.action.pttUp.down");
            filters.AddAction("android.intent.action.pttDown.down");
            filters.AddAction("android.intent.action.BSOS.down");
            filters.AddAction("android.intent.action.BSOS.up");
            filters.AddAction("com.airbus.pmr.action.PTT_START");
            filters.AddAction("com.airbus.pmr.action.PTT_STOP");
            filters.AddAction("com.microsoft.teams.action.PTT_DOWN");
            filters.AddAction("com.microsoft.teams.action.PTT_UP");
            filters.AddAction("android.intent.action.ptt2.down");
            filters.AddAction("android.intent.action.ptt2.up");
            filters.AddAction("nokia.ntc.intent.action.ptt.down");
            filters.AddAction("nokia.ntc.intent.action.ptt.up");
            // OnReceive also handles actions not added here, such as the Bluetooth headset vendor
            // event, the media button, the com.igota ones and CHANNELUP.down; this filter alone
            // does not deliver them.
            return filters;
        }

        /// <summary>
        /// The receiver is stored without a null check; with a null receiver every OnReceive call
        /// returns right after logging the action.
        /// </summary>
        public PTTHardButton(PttButtonReceiver receiver)
        {
            _receiver = receiver;
        }

        /// <summary>
        /// Every AudioFocus value, whether named or reaching default, ends in break, so calling
        /// this changes nothing.
        /// </summary>
        public void OnAudioFocusChange(AudioFocus focusChange)
        {
            switch (focusChange)
            {
                case AudioFocus.Gain:
                    break;
                case AudioFocus.Loss:
                    break;
                case AudioFocus.LossTransient:
                    break;
                case AudioFocus.LossTransientCanDuck:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handles each delivered broadcast. Dispatch uses an exact, case-sensitive match on the
        /// action string. Cases ending in return finish at once. Cases ending in break continue to
        /// the trailing checks, which match only the Kodiak/Kyocera PTT_BUTTON and L2 actions, none
        /// of which has a switch case, so break-cases end with no further effect. Actions with no
        /// case and no trailing match are logged to the console and otherwise ignored.
        /// </summary>
        public override void OnReceive(Context context, Intent intent)
        {
            // Extra decoding and receiver callbacks both run inside this try, so an exception from
            // either is logged instead of leaving OnReceive.
            try
            {
                var action = intent.Action;
                // Every action is written to the console before any check, including actions that
                // are then ignored.
                Console.WriteLine($"action={action}");
                // With no receiver there is nothing to call, and a null or empty action could
                // match no case.
                if (_receiver == null || string.IsNullOrEmpty(action))
                {
                    return;
                }
                // Shared by the media-button, Cyrus, Kodiak/Kyocera and L2 paths; actions stays
                // null until a KeyEvent or a recognised string extra supplies a press state.
                KeyEvent event2 = null;
                KeyEventActions? actions = null;
                switch (action)
                {
                    // Headset vendor events go to PTTBase together with the receiver and the
                    // intent; the break then reaches the trailing checks, which do not match this
                    // action.
                    case "android.bluetooth.headset.action.VENDOR_SPECIFIC_HEADSET_EVENT":
                        PTTBase.ActionVendorSpecificHeadsetEvent(_receiver, intent);
                        break;
                    // Paired actions map directly with no extras read: a DOWN, PRESS, START or
                    // .down action calls PttDown, and its UP, RELEASE, STOP or .up counterpart
                    // calls PttUp.
                    case "com.airbus.pmr.action.PTT_START":
                        _receiver.PttDown();
                        return;
                    case "com.airbus.pmr.action.PTT_STOP":
                        _receiver.PttUp();
                        return;
                    case "com.microsoft.teams.action.PTT_DOWN":
                        _receiver.PttDown();
                        return;
                    case "com.microsoft.teams.action.PTT_UP":
                        _receiver.PttUp();
                        return;
                    case "android.intent.action.ptt2.down":
                        _receiver.PttDown();
                        return;
                    case "android.intent.action.ptt2.up":
                        _receiver.PttUp();
                        return;
                    case "nokia.ntc.intent.action.ptt.down":
                        _receiver.PttDown();
                        return;
                    case "nokia.ntc.intent.action.ptt.up":
                        _receiver.PttUp();
                        return;
                    case "android.intent.action.FUNCTION_KEY_DOWN_PRESSED":
                        _receiver.PttDown();
                        return;
                    case "android.intent.action.FUNCTION_KEY_RELEASED":
                        _receiver.PttUp();
                        return;
                    case "com.android.extKey.voice.down":
                        _receiver.PttDown();
                        return;
                    case "com.android.extKey.voice.up":
                        _receiver.PttUp();
                        return;
                    case "com.runbo.ptt.key.up":
                        _receiver.PttUp();
                        return;
                    case "com.runbo.ptt.key.down":
                        _receiver.PttDown();
                        return;
                    // Both Aina PTT buttons drive the same PttDown/PttUp calls; nothing tells the
                    // two buttons apart.
                    case "com.ainawireless.intent.action.PTT1_DOWN":
                        _receiver.PttDown();
                        return;
                    case "com.ainawireless.intent.action.PTT1_UP":
                        _receiver.PttUp();
                        return;
                    case "com.ainawireless.intent.action.PTT2_DOWN":
                        _receiver.PttDown();
                        return;
                    case "com.ainawireless.intent.action.PTT2_UP":
                        _receiver.PttUp();
                        return;
                    // Emergency buttons that report both press and release call SosDown and SosUp;
                    // single-shot emergency actions further down call SosClicked instead.
                    case "com.ainawireless.intent.action.EMERG_UP":
                        _receiver.SosUp();
                        return;
                    case "com.ainawireless.intent.action.EMERG_DOWN":
                        _receiver.SosDown();
                        return;
                    // Standard media-button broadcasts carry the key in EXTRA_KEY_EVENT. Up
                    // releases PTT and Down presses it. Any other key-event action, such as
                    // Multiple, is ignored, as is a missing extra. The key code is not checked, so
                    // any media key acts as PTT.
                    case Intent.ActionMediaButton:
                        event2 = (KeyEvent)intent.GetParcelableExtra(Intent.ExtraKeyEvent);
                        if (event2 != null)
                        {
                            // Two separate ifs are used, but only one can match because a KeyEvent
                            // has a single action.
                            if (event2.Action == KeyEventActions.Up)
                            {
                                _receiver.PttUp();
                            }
                            if (event2.Action == KeyEventActions.Down)
                            {
                                _receiver.PttDown();
                            }
                        }
                        return;
                    case "android.intent.action.ACTION_PTT_BUTTON_DOWN":
                        _receiver.PttDown();
                        return;
                    case "android.intent.action.ACTION_PTT_BUTTON_UP":
                        _receiver.PttUp();
                        return;
                    // Previous maps to ChannelUp and next to ChannelDown here and in every other
                    // channel pair below, and the raw action string is passed along with each
                    // call.
                    case "com.kodiak.intent.action.ACTION_BUTTON_PREVIOUS":
                        _receiver.ChannelUp(action);
                        return;
                    case "android.intent.action.PTT.CHANNEL.prev":
                        _receiver.ChannelUp(action);
                        return;
                    case "com.vendor.intent.action.PTT_PRESS":
                        _receiver.PttDown();
                        return;
                    case "com.vendor.intent.action.PTT_RELEASE":
                        _receiver.PttUp();
                        return;
                    // Knox sends every hard key under this one action. The key-code extra picks
                    // the button and the report-type extra picks the edge; both default to -1 when
                    // absent, so a missing extra matches nothing. Example: key code 0x3f7 with
                    // report type 1 calls PttDown, and the same code with type 2 calls PttUp.
                    // 0x437 does the same for SosDown and SosUp. Any other code or type is
                    // ignored.
                    case "com.samsung.android.knox.intent.action.HARD_KEY_REPORT":
                        {
                            int intExtra = intent.GetIntExtra("com.samsung.android.knox.intent.extra.KEY_CODE", -1);
                            int num2 = intent.GetIntExtra("com.samsung.android.knox.intent.extra.KEY_REPORT_TYPE", -1);
                            if (intExtra == 0x3f7)
                            {
                                if (num2 == 1)
                                {
                                    _receiver.PttDown();
                                }
                                else if (num2 == 2)
                                {
                                    _receiver.PttUp();
                                }
                            }
                            else if (intExtra == 0x437)
                            {
                                if (num2 == 1)
                                {
                                    _receiver.SosDown();
                                }
                                else if (num2 == 2)
                                {
                                    _receiver.SosUp();
                                }
                            }
                            // Uses break rather than return, so control reaches the trailing
                            // checks, which do not match this action.
                            break;
                        }
                    // This Honeywell action calls ChannelDown without reading any extras.
                    case "com.honeywell.intent.action.AUDIO_PTT_STATE_CHANGE":
                        _receiver.ChannelDown(action);
                        return;
                    case "com.kodiak.intent.action.ACTION_BUTTON_NEXT":
                        _receiver.ChannelDown(action);
                        return;
                    case "android.intent.action.PTT.CHANNEL.next":
                        _receiver.ChannelDown(action);
                        return;
                    // The plain CHANNELUP/CHANNELDOWN actions and their .up variants call the same
                    // method, and each broadcast received counts as one separate call.
                    case "android.intent.action.CHANNELUP":
                        _receiver.ChannelUp(action);
                        return;
                    case "android.intent.action.CHANNELDOWN":
                        _receiver.ChannelDown(action);
                        return;
                    case "android.intent.action.CHANNELDOWN.up":
                        _receiver.ChannelDown(action);
                        return;
                    case "android.intent.action.CHANNELUP.up":
                        _receiver.ChannelUp(action);
                        return;
                    case "android.intent.action.KNOB_MINUS":
                        _receiver.ChannelDown(action);
                        return;
                    case "android.intent.action.KNOB_PLUS":
                        _receiver.ChannelUp(action);
                        return;
                    case "com.airbus.pmr.action.GROUP_SELECT_NEXT":
                        _receiver.ChannelDown(action);
                        return;
                    case "com.airbus.pmr.action.GROUP_SELECT_PREVIOUS":
                        _receiver.ChannelUp(action);
                        return;
                    case "com.cybertel.android.keyevent.KEY_PTT_RELEASE":
                        _receiver.PttUp();
                        return;
                    case "com.cybertel.android.keyevent.KEY_PTT_PRESS":
                        _receiver.PttDown();
                        return;
                    case "com.cybertel.android.keyevent.KEY_EMER_PRESS":
                        _receiver.SosUp();
                        return;
                    case "com.chivin.action.MEDIA_PTT_UP":
                        _receiver.PttUp();
                        return;
                    case "com.chivin.action.MEDIA_PTT_DOWN":
                        _receiver.PttDown();
                        return;
                    // Single-shot emergency actions that have no separate release call SosClicked
                    // rather than a down/up pair.
                    case "com.airbus.pmr.action.EMERGENCY_START":
                        _receiver.SosClicked();
                        return;
                    case "com.android.action.KEYCODE_FORWARD_NEW":
                        _receiver.ChannelDown(action);
                        return;
                    case "android.intent.action.SOS.keydown":
                        _receiver.SosDown();
                        return;
                    case "android.intent.action.SOS.keyup":
                        _receiver.SosUp();
                        return;
                    case "com.android.action.KEYCODE_BACKWARD":
                        _receiver.ChannelUp(action);
                        return;
                    case "com.elektrobit.pttbutton.PTTBUTTON_DOWN":
                        _receiver.PttDown();
                        return;
                    case "com.elektrobit.pttbutton.PTTBUTTON_UP":
                        _receiver.PttUp();
                        return;
                    case "com.bittium.emergencybutton.EMERGENCY_DOWN":
                        _receiver.SosDown();
                        return;
                    case "com.bittium.emergencybutton.EMERGENCY_UP":
                        _receiver.SosUp();
                        return;
                    // Kyocera speaker-key and camera-key broadcasts both go to SosClicked, so on
                    // those handsets these keys act as emergency buttons.
                    case "com.kyocera.android.intent.action.PHONE_SPEAKER_KEY":
                        _receiver.SosClicked();
                        return;
                    case "com.kyocera.intent.EXTEND_ACTION_CAMERAKEYEVENT":
                        _receiver.SosClicked();
                        return;
                    case "com.kyocera.intent.action.SOS_BUTTON":
                        _receiver.SosClicked();
                        return;
                    case "com.android.ptt.down":
                        _receiver.PttDown();
                        return;
                    case "com.android.ptt.up":
                        _receiver.PttUp();
                        return;
                    case "com.zello.ptt.down":
                        _receiver.PttDown();
                        return;
                    case "com.zello.ptt.up":
                        _receiver.PttUp();
                        return;
                    case "com.zello.intent.buttonSOS.up":
                        _receiver.SosUp();
                        return;
                    case "com.zello.intent.buttonSOS.down":
                        _receiver.SosDown();
                        return;
                    // The Cyrus action carries its edge either as a KeyEvent parcelable or as a
                    // string extra under the same key, and the KeyEvent is preferred when present.
                    // An empty string returns with no call. A non-empty string other than Down or
                    // Up leaves actions null, so actions.Value throws InvalidOperationException
                    // and the outer catch logs it.
                    case "com.cyrus.intent.action.PTT_BUTTON":
                        event2 = (KeyEvent)intent.GetParcelableExtra(Intent.ExtraKeyEvent);
                        if (event2 != null)
                        {
                            actions = event2.Action;
                        }
                        // Falls back to the string form only when no KeyEvent was supplied.
                        if (!actions.HasValue)
                        {
                            var stringExtra = intent.GetStringExtra(Intent.ExtraKeyEvent);
                            if (string.IsNullOrEmpty(stringExtra))
                            {
                                return;
                            }
                            // KeyEventActions.Down.ToString() gives the enum member name, so the
                            // extra must be exactly Down or Up; stringExtra is already known to be
                            // non-empty here.
                            if (TextUtils.Equals(stringExtra, KeyEventActions.Down.ToString()))
                            {
                                actions = KeyEventActions.Down;
                            }
                            else if (TextUtils.Equals(stringExtra, KeyEventActions.Up.ToString()))
                            {
                                actions = KeyEventActions.Up;
                            }
                        }
                        // PTT treats every value except Down as a release, so a KeyEvent whose
                        // action is Multiple calls PttUp.
                        PTT(actions.Value);
                        break;
                    case "android.intent.action.SOS":
                        _receiver.SosClicked();
                        return;
                    case "com.motorolasolutions.intent.action.ACTION_PTT_BUTTON_DOWN":
                        _receiver.PttDown();
                        return;
                    case "com.motorolasolutions.intent.action.ACTION_PTT_BUTTON_UP":
                        _receiver.PttUp();
                        return;
                    case "com.motorolasolutions.intent.action.ACTION_EMERGENCY_ALERT":
                        _receiver.SosClicked();
                        return;
                    case "android.intent.action.SOS_BUTTON":
                        _receiver.SosClicked();
                        return;
                    case "com.kodiak.intent.action.KEYCODE_SOS":
                        _receiver.SosClicked();
                        return;
                    // Clearing a Motorola emergency calls StopTimerAlarm rather than SosUp.
                    case "com.motorolasolutions.intent.action.ACTION_EMERGENCY_CLEAR":
                        _receiver.StopTimerAlarm();
                        return;
                    case "com.sonim.intent.action.PTT_KEY_DOWN":
                        _receiver.PttDown();
                        return;
                    case "com.sonim.intent.action.PTT_KEY_UP":
                        _receiver.PttUp();
                        return;
                    case "com.sonim.intent.action.SOS_KEY_UP":
                        _receiver.SosUp();
                        return;
                    case "com.sonim.intent.action.SOS_KEY_DOWN":
                        _receiver.SosDown();
                        return;
                    // DFL camera-key down/up broadcasts key and release PTT.
                    case "com.dfl.a9.camdown":
                        _receiver.PttDown();
                        return;
                    case "com.dfl.a9.camup":
                        _receiver.PttUp();
                        return;
                    case "android.intent.action.PTT.down":
                        _receiver.PttDown();
                        return;
                    case "android.intent.action.PTT.up":
                        _receiver.PttUp();
                        return;
                    case "android.intent.action.SOS.up":
                        _receiver.SosUp();
                        return;
                    case "android.intent.action.SOS.down":
                        _receiver.SosDown();
                        return;
                    // From here on, cases end in break rather than return. None of these actions
                    // matches the trailing checks, so the effect is the same as returning.
                    case "com.igota.ptt.up":
                        _receiver.PttUp();
                        break;
                    case "com.igota.ptt.down":
                        _receiver.PttDown();
                        break;
                    // The SosLong action calls SosClicked, while the separate SosUp and SosDown
                    // actions call the edge methods.
                    case "com.igota.ptt.SosLong":
                        _receiver.SosClicked();
                        break;
                    case "com.igota.ptt.SosUp":
                        _receiver.SosUp();
                        break;
                    case "com.igota.ptt.SosDown":
                        _receiver.SosDown();
                        break;
                    case "com.caltta.echat.hotkey.sos.down":
                        _receiver.SosDown();
                        break;
                    case "com.caltta.echat.hotkey.sos.up":
                        _receiver.SosUp();
                        break;
                    case "alk.hotkey.sos.up":
                        _receiver.SosUp();
                        break;
                    case "alk.hotkey.sos.down":
                        _receiver.SosDown();
                        break;
                    case "alk.hotkey.rotary.left":
                        _receiver.ChannelUp(action);
                        break;
                    case "alk.hotkey.rotary.right":
                        _receiver.ChannelDown(action);
                        break;
                    case "com.caltta.echat.hotkey.ptt.up":
                        _receiver.PttUp();
                        break;
                    case "com.caltta.echat.hotkey.ptt.down":
                        _receiver.PttDown();
                        break;
                    case "alk.hotkey.ptt.up":
                        _receiver.PttUp();
                        break;
                    case "alk.hotkey.ptt.down":
                        _receiver.PttDown();
                        break;
                    case "com.talkpod.channel.left":
                        _receiver.ChannelUp(action);
                        break;
                    case "com.talkpod.channel.right":
                        _receiver.ChannelDown(action);
                        break;
                    // CHANNELUP.down and CHANNELDOWN.down are handled here even though GetFilters
                    // does not add them.
                    case "android.intent.action.CHANNELUP.down":
                        _receiver.ChannelUp(action);
                        break;
                    case "android.intent.action.CHANNELDOWN.down":
                        _receiver.ChannelDown(action);
                        break;
                    case "com.talkpod.ptt.down":
                        _receiver.PttDown();
                        break;
                    case "com.talkpod.ptt.up":
                        _receiver.PttUp();
                        break;
                    case "com.talkpod.sos.up":
                        _receiver.SosUp();
                        break;
                    case "com.talkpod.sos.down":
                        _receiver.SosDown();
                        break;
                    case "com.talkpod.sos.long":
                        _receiver.SosClicked();
                        break;
                    // talkpod.b2.long calls SosClicked, like sos.long.
                    case "com.talkpod.b2.long":
                        _receiver.SosClicked();
                        break;
                    // These two actions change channel rather than keying PTT: pttUp.down calls
                    // ChannelUp and pttDown.down calls ChannelDown.
                    case "android.intent.action.pttUp.down":
                        _receiver.ChannelUp(action);
                        break;
                    case "android.intent.action.pttDown.down":
                        _receiver.ChannelDown(action);
                        break;
                    case "android.intent.action.BSOS.up":
                        _receiver.SosUp();
                        break;
                    case "android.intent.action.BSOS.down":
                        _receiver.SosDown();
                        break;
                }
                // Reached after a break-case or when no case matched. The four Kodiak/Kyocera PTT
                // actions have no switch case, so they arrive here and decode their edge the same
                // way as the Cyrus case, returning when the string extra is empty.
                if ((action == "com.kodiak.intent.action.PTT_BUTTON") || (action == "com.kyocera.DMDM.android.intent.action.PTT_BUTTON") || ((action == "com.kyocera.android.intent.action.PHONE_PTT_KEY") || (action == "com.kyocera.android.intent.action.PTT_BUTTON")))
                {
                    // event2 and actions are still null here for these actions, because no switch
                    // case that assigns them ran for them.
                    event2 = (KeyEvent)intent.GetParcelableExtra(Intent.ExtraKeyEvent);
                    if (event2 != null)
                    {
                        actions = event2.Action;
                    }
                    if (!actions.HasValue)
                    {
                        var stringExtra = intent.GetStringExtra(Intent.ExtraKeyEvent);
                        if (string.IsNullOrEmpty(stringExtra))
                        {
                            return;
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
                    // All four actions end in PTT. A non-empty but unrecognised string leaves
                    // actions null, and actions.Value throws into the outer catch.
                    switch (action)
                    {
                        case "com.kodiak.intent.action.PTT_BUTTON":
                            PTT(actions.Value);
                            return;
                        case "com.kyocera.android.intent.action.PTT_BUTTON":
                            PTT(actions.Value);
                            return;
                        case "com.kyocera.DMDM.android.intent.action.PTT_BUTTON":
                            PTT(actions.Value);
                            return;
                        case "com.kyocera.android.intent.action.PHONE_PTT_KEY":
                            PTT(actions.Value);
                            break;
                    }
                }
                else if ((action.Equals("com.symbol.button.L2", StringComparison.InvariantCultureIgnoreCase)) || (action.Equals("com.motorolasolutions.button.L2", StringComparison.InvariantCultureIgnoreCase)))
                {
                    // L2 names are compared ignoring case and culture, so any capitalisation
                    // matches. A KeyEvent extra is used when present; otherwise the string extra
                    // is read, and only if the intent has extras at all.
                    event2 = (KeyEvent)intent.GetParcelableExtra(Intent.ExtraKeyEvent);
                    if (event2 != null)
                    {
                        if (event2.Action == KeyEventActions.Down)
                        {
                            _receiver.PttDown();
                        }
                        else if (event2.Action == KeyEventActions.Up)
                        {
                            _receiver.PttUp();
                        }
                    }
                    else if (intent.Extras != null)
                    {
                        // Unlike the PTT_BUTTON paths, a non-empty string here that is neither
                        // Down nor Up is ignored rather than throwing; only those two strings
                        // produce a call.
                        var stringExtra = intent.GetStringExtra(Intent.ExtraKeyEvent);
                        if (string.IsNullOrEmpty(stringExtra))
                        {
                            return;
                        }
                        if (TextUtils.Equals(stringExtra, KeyEventActions.Down.ToString()))
                        {
                            _receiver.PttDown();
                        }
                        else if (TextUtils.Equals(stringExtra, KeyEventActions.Up.ToString()))
                        {
                            _receiver.PttUp();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Only the stack trace is logged, not the message or exception type. AddLog is
                // invoked with ?. so the entry is dropped when no logger is attached.
                var str = exception.StackTrace;
                EventManager.AddLog?.Invoke(str, LogsState.Error);
            }
        }

        /// <summary>
        /// Maps a decoded edge to the receiver: Down presses, and every other value, including Up
        /// and Multiple, releases. Its own catch logs exceptions from the receiver, so OnReceive's
        /// outer catch never sees them.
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
