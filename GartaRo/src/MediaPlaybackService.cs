/*
 * Hosts a media browser service whose real job is to own a MediaSession that receives transport
 * controls and media-button presses, such as from a headset. Browse clients always get an empty
 * root, so no media items are ever listed. OnCreate builds the session, gives it a
 * MediaSessionCallback, publishes its token, sets the static State flag and subscribes a handler
 * to BluetoothSCO.BleAction. OnDestroy undoes this in reverse: it clears State, unsubscribes the
 * handler and releases the session. The handler activates the session and calls PlayWaite when a
 * BLE device connects, and calls StopWaite when it disconnects.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using AndroidBase;
using AndroidX.Core.App;
using Android.Media;
using Android.Media.Browse;
using Android.Media.Session;
using Android.OS;
using Android.Runtime;
using Android.Text;

namespace GartaRo
{
    [global::Android.App.ServiceAttribute(Exported = true, Permission = global::Android.Manifest.Permission.ForegroundService),
        global::Android.App.IntentFilterAttribute(new string[] { "android.media.browse.MediaBrowserService", "android.intent.action.MEDIA_BUTTON", "android.intent.action.CALL_BUTTON" },
        Priority = 999)]
    public class MediaPlaybackService : global::Android.Service.Media.MediaBrowserService
    {
        // Null until OnCreate builds it, again after OnDestroy, and also if construction throws;
        // the BLE handler checks for null before touching it.
        private MediaSession mediaSession;

        public static bool ConnectedState;

        private static string MY_MEDIA_ROOT_ID = "media_root_id";
        private static string MY_EMPTY_MEDIA_ROOT_ID = "empty_root_id";

        // Static, so other code can read it without an instance. It becomes true only after every
        // setup step above it in OnCreate has run.
        public static bool State = false;

        // Kept so that OnDestroy can remove exactly the delegate that OnCreate added to
        // BluetoothSCO.BleAction.
        private Action<bool> bleHandler;

        [return: GeneratedEnumAttribute]
        public override StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum]StartCommandFlags flags, int startId)
        {
            return base.OnStartCommand(intent, flags, startId);
        }

        public override BrowserRoot OnGetRoot(string clientPackageName, int clientUid, Bundle rootHints)
        {
            // Every client gets the empty root id, so OnLoadChildren always takes its early null
            // branch.
            return new BrowserRoot(MY_EMPTY_MEDIA_ROOT_ID, null);
        }

        //Not important for general audio service, required for class
        public override void OnLoadChildren(string parentId, Result result)
        {

            // Sending null for the empty root tells the browser there are no children.
            if (TextUtils.Equals(MY_EMPTY_MEDIA_ROOT_ID, parentId))
            {
                result.SendResult(null);
                return;
            }

            List<MediaBrowser.MediaItem> mediaItems = new List<MediaBrowser.MediaItem>();
            if (MY_MEDIA_ROOT_ID.Equals(parentId))
            {

            }
            else
            {

            }

            // No branch above adds items, so the array sent for any other id is empty.
            result.SendResult(mediaItems.ToArray());
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            State = false;

            // Unsubscribing keeps a destroyed instance from reacting to BLE events through the
            // static event.
            if (bleHandler != null)
                BluetoothSCO.BleAction -= bleHandler;
            bleHandler = null;

            TryCatchMethod.ActionTryCatch(() =>
            {
                mediaSession?.Release();
                // Set to null after Release so that a late BLE callback finds no session and skips
                // setting Active.
                mediaSession = null;
            });
        }

        public override void OnCreate()
        {
            base.OnCreate();

            TryCatchMethod.ActionTryCatch(() =>
            {
                // Needs TRBOnetMobileService.Instance to exist. If this throws, the rest of the
                // lambda is skipped, including State = true and the BLE subscription.
                mediaSession = new MediaSession(TRBOnetMobileService.Instance.ApplicationContext, "MediaButtonService");
                mediaSession.SetFlags(MediaSessionFlags.HandlesTransportControls | MediaSessionFlags.HandlesMediaButtons); //https://stackoverflow.com/questions/31606807/androids-new-support-media-compat-mediabuttonreceiver

                // The session accepts only the actions listed in its playback state, so these
                // decide which button presses reach the callback.
                long actions = PlaybackState.ActionPlay | PlaybackState.ActionPause | PlaybackState.ActionPlayPause | PlaybackState.ActionSkipToNext | PlaybackState.ActionSkipToPrevious;
                PlaybackState.Builder stateBuilder = new PlaybackState.Builder().SetActions(actions);
                mediaSession.SetPlaybackState(stateBuilder.Build());
                MediaSessionCallback callback = new MediaSessionCallback();
                mediaSession.SetCallback(callback);
                // Publishing the token links browser clients to this session.
                SessionToken = mediaSession.SessionToken;

                var _test = new MButtonReceiver();
                var buttonReceiver = new ComponentName(TRBOnetMobileService.Instance.PackageName, _test.Class.SimpleName);
                var startPlayerIntent = new Intent(Intent.ActionMediaButton);
                startPlayerIntent.SetComponent(buttonReceiver);

#pragma warning disable
                PendingIntent mediaButtonPendingIntent;
                // On API 31 and later, a PendingIntent must declare whether it is mutable, so
                // Immutable is passed; older versions get no flags.
                if ((int)Build.VERSION.SdkInt >= 31)
                    mediaButtonPendingIntent = PendingIntent.GetBroadcast(NavigationUi.Instance.CurrentContext, 0, startPlayerIntent, PendingIntentFlags.Immutable);
                else
                    mediaButtonPendingIntent = PendingIntent.GetBroadcast(NavigationUi.Instance.CurrentContext, 0, startPlayerIntent, 0);
#pragma warning restore
                State = true;

                // The handler is added on every OnCreate and removed in OnDestroy, so only the
                // live instance stays subscribed.
                bleHandler = state =>
                {
                    // The handler receives true on connect and false on disconnect.
                    if (state)
                    {
                        EventManager.AddLog?.Invoke("BleAction connected", LogsState.Debug);
                        MainController.Instance.OnMainThread(() =>
                        {
                            // Activating the session makes it a candidate for receiving
                            // media-button events from the connected device.
                            TryCatchMethod.ActionTryCatch(() => { if (mediaSession != null) mediaSession.Active = state; });
                            Console.WriteLine("BleAction state true 2");
                            MainController.Instance.SoundControl.PlayWaite();
                        });
                    }
                    else
                    {
                        EventManager.AddLog?.Invoke("BleAction dicconnected", LogsState.Debug);
                        MainController.Instance.OnMainThread(() =>
                        {
                            // The call is ended only when the OnlyOneBluetoothConnection setting
                            // is on and Bluetooth SCO audio is still on. This uses the same
                            // callback instance that was registered on the session.
                            if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.OnlyOneBluetoothConnection))
                                if (AudioSessionReceiver.SystemAudioService.BluetoothScoOn)
                                {
                                    callback?.EndCallClick();
                                }

                            MainController.Instance.SoundControl.StopWaite();
                        });
                    }
                };
                BluetoothSCO.BleAction += bleHandler;
            });
        }
    }
}
