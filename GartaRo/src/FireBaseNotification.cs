/*
 * Handles incoming push broadcasts. It copies the message extras into a RemoteNotificationType and
 * acts only when loc_key equals the app's marker string. A message carrying a command goes first
 * to ParseInfo and produces a notification only while neither the mobile service nor a login is
 * active. Otherwise SendNotification builds a system notification whose channel, color, sound and
 * timestamp come from the priority, sound and server_message fields, and CloseFCM then removes
 * notifications posted by the messaging library. Tapping the notification sends the title and
 * body, or the command, to NotificationReceiver. CreateNotificationChannels pre-creates the same
 * three channels, and vibration plus asset playback handle the two custom sounds.
 */
using System;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Util;
using AndroidX.Core.App;
using Android.Media;
using Java.Lang;
using AndroidX.Core.Content;
using Android.OS;
using System.Timers;
using System.Globalization;
using AndroidBase;

namespace GartaRo
{
    /// <summary>
    /// Only senders holding the given permission can deliver here. Boot and quick-boot actions
    /// share this OnReceive, and it does nothing unless the extras carry the matching loc_key.
    /// </summary>
    [BroadcastReceiver(Enabled = true,
       Permission = "com.google.android.c2dm.permission.SEND",
        Exported = true)]
    [IntentFilter(new[] 
    {
            Android.Content.Intent.ActionBootCompleted,
            "com.google.firebase.MESSAGING_EVENT",
            "com.google.android.c2dm.intent.RECEIVE",
            "android.intent.action.QUICKBOOT_POWERON"}, 
        Categories = new[] { Android.Content.Intent.CategoryDefault })]
    public class FireBaseNotification: BroadcastReceiver
    {
        // Single-shot timer owned by CloseFCM; each call stops the previous one and replaces it.
        Timer _timerFCM = null;
        // Backing fields for the lazily built AtAlarm, AtVoice and AtNotify properties; AtVoice
        // uses _atRing.
        AudioAttributes _atAlarm, _atRing, _atNotify;

        // Extra keys shared with NotificationReceiver, which reads them back from the tap intent.
        public const string ExtraPushTitle = "ExtraPushTitle";
        public const string ExtraPushBody = "ExtraPushBody";
        public const string ExtraPushCommand = "ExtraPushCommand";


        public override void OnReceive(Context context, Intent intent)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                RemoteNotificationType notificationType = new RemoteNotificationType();
                string loc_key = string.Empty;
                // With no extras every field keeps its default and loc_key stays empty, so the
                // gate below skips all work.
                if (!(intent.Extras is null))
                {
                    foreach (var key in intent.Extras.KeySet())
                    {
                        Console.WriteLine("key==========" + key);
                        // Per-key try: a non-numeric priority or message_id makes Convert.ToInt32
                        // throw, and only that key is skipped.
                        try
                        {
                            // The listed messaging keys with empty cases are ignored, the same as
                            // any unlisted key.
                            switch (key)
                            {
                                case "body":
                                    notificationType.Body = intent.Extras.GetString(key);
                                    break;
                                case "title":
                                    notificationType.Title = intent.Extras.GetString(key);
                                    break;
                                case "sound":
                                    notificationType.Sound = intent.Extras.GetString(key);
                                    break;
                                case "icon":
                                    notificationType.Ico = intent.Extras.GetString(key);
                                    break;
                                case "loc_key":
                                    loc_key = intent.Extras.GetString(key);
                                    break;
                                case "uid":
                                    notificationType.UUID = intent.Extras.GetString(key);
                                    break;
                                case "priority":
                                    notificationType.Priority = System.Convert.ToInt32(intent.Extras.GetString(key));
                                    break;
                                case "server_message":
                                    notificationType.Server_message = intent.Extras.GetString(key);
                                    break;
                                case "google.message_id":
                                    break;
                                case "message_id":
                                    notificationType.ID = System.Convert.ToInt32(intent.Extras.GetString(key));
                                    break;
                                case "command":
                                    notificationType.Command = intent.Extras.GetString(key);
                                    break;
                                case "gcm.notification.title":
                                    break;
                                case "gcm.notification.body":
                                    break;
                                case "google.sent_time":
                                    break;
                                case "google.ttl":
                                    break;
                                case "google.original_priority":
                                    break;
                                case "gcm.notification.e":
                                    break;
                                case "gcm.notification.sound":
                                    break;
                                case "from":
                                    break;
                                case "gcm.notification.sound2":
                                    break;
                                case "gcm.notification.icon":
                                    break;
                                case "google.c.a.e":
                                    break;
                                case "collapse_key":
                                    break;
                            }

                        }
                        catch (System.Exception)
                        {

                        }
                    }
                }
                // Marker check, case-insensitive; messages without it are dropped after their
                // extras are read.
                if (!string.IsNullOrWhiteSpace(loc_key) && loc_key.Equals("TRBOnet Mobile Notification", StringComparison.OrdinalIgnoreCase))
                {
                    // Replaces any message_id from the payload with the time-based ID, which also
                    // becomes the notification id and the PendingIntent request code.
                    notificationType.ID = ID;
                    bool startApp = false;
                    if (!string.IsNullOrEmpty(notificationType.Command))
                    {
                        startApp = true;
                        // The command is handed to ParseInfo first; no notification follows while
                        // the mobile service instance exists or a login is active.
                        ParseInfo.InputMessage(notificationType.Command, 0);
                        if (TRBOnetMobileService.Instance != null)
                        return;

                        if (startApp && AppData.LoginActive)
                            return;
                    }
                    //send notification
                    SendNotification(notificationType, context, startApp);
                    // Runs even when SendNotification returned early for an empty title and body.
                    CloseFCM(context);
                }
            });
        }

        // Stops and drops the current timer; its Elapsed handler is not detached.
        private void StopFCMTimet()
        {
           TryCatchMethod.ActionTryCatch(() =>
           {
                if (_timerFCM != null)
                {
                    _timerFCM.Stop();
                    _timerFCM = null;
                }
           });
        }

        public void CloseFCM(Context context)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopFCMTimet();
                // Fires once after 50 ms, because AutoReset is set false below, and the cleanup
                // runs on the main thread.
                _timerFCM = new Timer(50);
                _timerFCM.Elapsed += (sender, e) => AndroidBase.MainThread.Work(() =>
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        NotificationManager manager = context.GetSystemService(Context.NotificationService) as NotificationManager;
                        // Only this app's active notifications are returned.
                        var _notificationList = manager.GetActiveNotifications();
                        foreach (var notification in _notificationList)
                        {                            
                            TryCatchMethod.ActionTryCatch(() =>
                            {
                                // Cancels id-0 notifications whose tag contains "fcm". Ones posted
                                // by SendNotification use the tag "Remote Notification" and stay.
                                // A null tag throws inside the inner try and that entry is
                                // skipped.
                                if ((notification.Id == 0) && (notification.Tag.Contains("fcm", StringComparison.OrdinalIgnoreCase)))
                                    manager.Cancel(notification.Tag, 0);
                            });
                        }
                    });
                 });
                _timerFCM.AutoReset = false;
                _timerFCM.Start();
            });
        }

        // Creates the three channels SendNotification uses, on Android O and later only. Iteration
        // 0 gives Information (9103, default importance), 1 gives Alarm (9101) and 2 gives Warning
        // (9102), both high. The id and name are rebuilt each pass because they are declared
        // inside the loop. Each channel gets the default notification sound.
        public static void CreateNotificationChannels(Context context)
        {
            try
            {
                Notification.Builder builder;

                NotificationManager manager = context.GetSystemService(Context.NotificationService) as NotificationManager;

                Android.Net.Uri notificationSound = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
                NotificationImportance ni = NotificationImportance.High;

                for (int i = 0; i <= 2; i++)
                {
                    string channelId = "notification_";
                    string channelName = "TRBOnet";
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        switch (i)
                        {
                            case 1:
                                channelName += " Alarm";
                                ni = NotificationImportance.High;
                                channelId += 9101;
                                break;
                            case 2:
                                channelName += " Warning";
                                ni = NotificationImportance.High;
                                channelId += 9102;
                                break;
                            default:
                                channelName += " Information";
                                ni = NotificationImportance.Default;
                                channelId += 9103;
                                break;
                        }



                        if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.O)
                        {
                            NotificationChannel notificationChannel = new NotificationChannel(channelId, channelName, ni);
                            notificationChannel.SetSound(notificationSound, new AudioAttributes.Builder().SetUsage(AudioUsageKind.NotificationCommunicationInstant).Build());

                            notificationChannel.LockscreenVisibility = NotificationVisibility.Public;

                            manager.CreateNotificationChannel(notificationChannel);

                            builder = new Notification.Builder(context, channelId);
                        }
                    });
                }
            }
            catch (System.Exception)
            {
            }
        }

        void StartApp(Context context)
        {
             Intent intent = LoadingActivity.GetLoadingIntent(context);
             // NewTask is required when starting an activity from a non-activity context such as a
             // receiver.
             intent.AddFlags(ActivityFlags.NewTask);
             context.StartActivity(intent);
        }


        // Fallback counter used by ID only when the time-based value cannot be parsed.
        static int _id = 1;

        // Built on first read; setting null makes the next read rebuild the default attributes.
        AudioAttributes AtAlarm
        {
            set { _atAlarm = value; }
            get
            {
                if (_atAlarm is null)
                {
                    _atAlarm = new AudioAttributes.Builder()
                                     .SetUsage(AudioUsageKind.Alarm)
                                    .SetLegacyStreamType(global::Android.Media.Stream.Alarm)
                                    .SetContentType(AudioContentType.Sonification)
                                    .Build();
                }
                return _atAlarm;
            }
        }

        AudioAttributes AtVoice
        {
            set { _atRing = value; }
            get
            {
                if (_atRing is null)
                {
                    _atRing = new AudioAttributes.Builder()
                                    .SetUsage(AudioUsageKind.VoiceCommunication)
                                    .SetLegacyStreamType(global::Android.Media.Stream.VoiceCall)
                                    .SetContentType(AudioContentType.Sonification)
                                    .Build();
                }
                return _atRing;
            }
        }

        AudioAttributes AtNotify
        {
            set { _atNotify = value; }
            get
            {
                if (_atNotify is null)
                {
                    _atNotify = new AudioAttributes.Builder()
                                    .SetUsage(AudioUsageKind.Notification)
                                    .SetLegacyStreamType(global::Android.Media.Stream.Notification)
                                    .SetContentType(AudioContentType.Sonification)
                                    .Build();
                }
                return _atNotify;
            }
        }

        // Time of day read as digits: 14:05:09.123 gives "140509123", which is 140509123. The
        // largest value is 235959999, so it fits in an int. Values repeat each day, and two calls
        // in the same millisecond get the same ID.
        public static int ID
        {
            get
            {
                try
                {
                    return System.Convert.ToInt32(AppData.DataTimeNow.ToString("HHmmssfff", AppData.Culture));
                }
                catch 
                {
                    _id++;
                    return  _id;
                }
            }
        }


        // Android O and later use a one-shot VibrationEffect at default amplitude; older versions
        // use the millisecond overload. Failures, including a missing vibrator service, are
        // logged.
        public void Vibrate(Context context, long miliseconds = 100)
        {
            try {

                Vibrator vibrator = (Vibrator)context.GetSystemService(Context.VibratorService);
                if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    vibrator.Vibrate(VibrationEffect.CreateOneShot(miliseconds, VibrationEffect.DefaultAmplitude));
                }
                else
                {
                    vibrator.Vibrate(miliseconds);
                }
            }
            catch (System.Exception ex)
            {
                EventManager.AddLog?.Invoke($"{ex.StackTrace}", LogsState.Error);
            }
        }

        // Priority picks the vibration length: 1 gives 100 ms, 2 gives 80 ms and anything else 60
        // ms. The sound name maps to an asset, so "notification_sound_high" plays
        // Sounds/notification_sound_high.mp3. A missing asset makes OpenFd throw, and only the
        // message is printed.
        public void StartPlayerHight(Context context, string sound, int priority)
        {
            try
            {
                switch (priority)
                {
                    case 1:
                        Vibrate(context, 100);
                        break;
                    case 2:
                        Vibrate(context, 80);
                        break;
                    default:
                        Vibrate(context, 60);
                        break;

                }
                var _assetName = $"Sounds/{sound}.mp3";
                var player = context.Assets.OpenFd(_assetName);
                if (player is null) return;

                MediaPlayer mediaPlayer = new MediaPlayer();
                mediaPlayer.SetDataSource(player.FileDescriptor, player.StartOffset, player.Length);


                // Priority 1 or lower plays as an alarm; higher priorities play as a notification.
                // Before Lollipop this is done by stream type, and afterwards by audio attributes.
                if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
                    mediaPlayer.SetAudioStreamType(priority <= 1 ?
                                global::Android.Media.Stream.Alarm :
                                global::Android.Media.Stream.Notification);
                else
                {
                    AudioManager audioManager = (AudioManager)context.GetSystemService(Context.AudioService);
                    if (audioManager is null) return;

                    var currentVolume1 = (int)audioManager.GetStreamVolume(Android.Media.Stream.VoiceCall);
                    var currentVolume2 = (int)audioManager.GetStreamVolume(Android.Media.Stream.Alarm);
                    var currentVolume3 = (int)audioManager.GetStreamVolume(Android.Media.Stream.Ring);
                    // For priority 1 or lower, alarm attributes are used only when the alarm
                    // volume is above 0; otherwise voice-call attributes are used, so the sound is
                    // not silenced by a muted alarm stream.
                    mediaPlayer.SetAudioAttributes(priority <= 1 ? (currentVolume2 > 0 ? AtAlarm : AtVoice) : AtNotify);
                }
                mediaPlayer.Prepare();
                // Prepare is synchronous and must finish before Start; the player releases itself
                // when playback completes.
                mediaPlayer.Completion += (s, e) => mediaPlayer.Release();
                mediaPlayer.Start();
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        // Posts one notification for the message. It returns silently when both title and body are
        // empty, and any later failure is swallowed by the catch.
        private void SendNotification(RemoteNotificationType notify, Context context, bool command = false)
        {
            try
            {
                if (string.IsNullOrEmpty(notify.Title) && string.IsNullOrEmpty(notify.Body))
                {

                    return;
                }
                var _defaultSound = true;
                NotificationManager manager = context.GetSystemService(Context.NotificationService) as NotificationManager;

                Bundle extra = new Bundle();
                Intent notifyIntent = new Intent(context, typeof(NotificationReceiver));


                // The tap intent carries either title and body or the command, never both;
                // NotificationReceiver tells them apart by which keys are present.
                if (!command)
                {
                    extra.PutString(ExtraPushTitle, notify.Title);
                    extra.PutString(ExtraPushBody, notify.Body);
                }
                else
                {
                    extra.PutString(ExtraPushCommand, notify.Command);
                }

                notifyIntent.PutExtras(extra);


                // notify.ID is the request code, and UpdateCurrent refreshes the extras of a
                // matching PendingIntent. Android 12 (S) and later require an explicit mutability
                // flag, so Immutable is added there.
                PendingIntent pendingIntent = Build.VERSION.SdkInt >= BuildVersionCodes.S ? PendingIntent.GetBroadcast(context, notify.ID, notifyIntent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable) :
                    PendingIntent.GetBroadcast(context, notify.ID, notifyIntent, PendingIntentFlags.UpdateCurrent);

                Notification.Builder builder;
                Android.Net.Uri notificationSound = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
                // Only the two named sounds are played from assets and turn off the channel or
                // builder sound; any other name keeps the default sound.
                if (!string.IsNullOrEmpty(notify.Sound) && !notify.Sound.Equals("default"))
                {

                    switch (notify.Sound)
                    {
                        case "notification_sound_high":
                            StartPlayerHight(context, notify.Sound, notify.Priority);
                            _defaultSound = false;
                            break;
                        case "notification_sound_medium":
                            StartPlayerHight(context, notify.Sound, notify.Priority);
                            _defaultSound = false;
                            break;
                    }
                }

                // Same priority-to-channel mapping as CreateNotificationChannels: 1 gives 9101, 2
                // gives 9102, anything else gives 9103.
                string channelId = "notification_";
                NotificationImportance ni = NotificationImportance.High;
                string channelName = "TRBOnet";
                switch (notify.Priority)
                {
                    case 1:
                        channelName += " Alarm";
                        ni = NotificationImportance.High;
                        channelId += 9101;
                        break;
                    case 2:
                        channelName += " Warning";
                        ni = NotificationImportance.High;
                        channelId += 9102;
                        break;
                    default:
                        channelName += " Information";
                        ni = NotificationImportance.Default;
                        channelId += 9103;
                        break;
                }
                if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    NotificationChannel notificationChannel = new(channelId, channelName, ni);
                    if (_defaultSound)
                    {
                        notificationChannel.SetSound(notificationSound, new AudioAttributes.Builder().SetUsage(AudioUsageKind.NotificationCommunicationInstant).Build());
                        notificationChannel.EnableVibration(true);
                    }
                    else
                    {
                        notificationChannel.EnableVibration(false);
                        notificationChannel.SetSound(null, null);
                    }
                    notificationChannel.LockscreenVisibility = NotificationVisibility.Public;

                    // Creating a channel whose id already exists only updates its name and
                    // description. Its importance and sound stay as they were first created.
                    manager.CreateNotificationChannel(notificationChannel);

                    builder = new Notification.Builder(context, channelId);
                }
                else
                {
                    builder = new Notification.Builder(context);
                    if (_defaultSound)
                    {
                        builder.SetSound(notificationSound, new AudioAttributes.Builder().SetUsage(AudioUsageKind.NotificationCommunicationInstant).Build());
                    }
                    else
                    {
                        builder.SetSound(null, null);
                    }
                }

                // Accent color by priority: alarm for 1, warning for 2, info for everything else.
                if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                {
                    var color = 0;
                    switch (notify.Priority)
                    {
                        case 1:
                            color = ContextCompat.GetColor(context, Resource.Color.nc_alarm1);
                            break;
                        case 2:
                            color = ContextCompat.GetColor(context, Resource.Color.nc_warning1);
                            break;
                        default:
                            color = ContextCompat.GetColor(context, Resource.Color.nc_info1);
                            break;
                    }
                    builder.SetColor(color);
                }



                var inboxStyle = new Notification.InboxStyle();
                inboxStyle.AddLine(notify.Body);

                long time = 0;
                long nw = JavaSystem.CurrentTimeMillis();
                try
                {
                    // server_message must match the pattern with an offset such as "+02:00". A
                    // local 10:00:00 at +02:00 becomes 08:00:00 UTC, then milliseconds since the
                    // Unix epoch. Null or any other format throws and falls back to now.
                    DateTime dt = DateTime.ParseExact(notify.Server_message, "yyyy-MM-dd HH:mm:ss zzz", System.Globalization.CultureInfo.InvariantCulture);
                    time = (long)TimeZoneInfo.ConvertTimeToUtc(dt).Subtract(new DateTime(1970, 1, 1, 0, 0, 0)).TotalMilliseconds;
                }
                catch
                {
                    time = nw;
                }

                // Future timestamps are clamped to the current time.
                if (time > nw)
                {
                    time = nw;
                }
                PendingIntent fullScreenPendingIntent = Build.VERSION.SdkInt >= BuildVersionCodes.S ? PendingIntent.GetActivity(context, notify.ID, new Intent(),
                             PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable) : PendingIntent.GetActivity(context, notify.ID, new Intent(), PendingIntentFlags.UpdateCurrent);
                builder.SetContentTitle(notify.Title).SetContentText(notify.Body).SetContentIntent(pendingIntent)
                                .SetSmallIcon(Resource.Drawable.trbonet_small)
                                .SetWhen(time)
                                .SetShowWhen(true)
                                .SetAutoCancel(true)
                                .SetStyle(inboxStyle);
                // Only priorities 1 and 2 get the full-screen intent and alert-once behavior; all
                // other priorities post a normal notification.
                if (notify.Priority == 1)
                    builder.SetOnlyAlertOnce(true).SetFullScreenIntent(fullScreenPendingIntent, true);
                else if (notify.Priority == 2)
                    builder.SetOnlyAlertOnce(true).SetFullScreenIntent(fullScreenPendingIntent, true);
                var notification = builder.Build();
                // Tag plus ID identify the notification, so a repeated ID replaces the earlier
                // one. This tag does not contain "fcm", so CloseFCM leaves it alone.
                manager.Notify("Remote Notification", notify.ID, notification);
            }
            catch (System.Exception)
            {
            }

        }
    }
}
