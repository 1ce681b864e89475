/*
 * Receives push-message broadcasts and turns them into local Android notifications. OnReceive
 * copies the message extras into a RemoteNotificationType and acts only on messages whose loc_key
 * is "TRBOSOS Notification". A message with a command goes to ParseInfo when the service is
 * running; otherwise the app is started and a notification is shown. SendNotification picks a
 * channel, colour and sound by priority: priority 1 and 2 play bundled sounds through
 * StartPlayerHight, and the channel is kept silent for them. A tap on the notification is sent to
 * NotificationReceiver. CloseFCM then removes the notification that the messaging library itself
 * posted.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using System.Diagnostics;
using System;
using Android;
using Android.Gms.Tasks;
using AndroidBase;
using AndroidX.Core.Content;
using AndroidX.Core.App;
using System.Globalization;

namespace GartaRo
{
    [BroadcastReceiver(Enabled = true, Exported = true, Permission = "com.google.android.c2dm.permission.SEND")]
    [IntentFilter(new[] { "android.intent.action.BOOT_COMPLETED",
        "com.google.firebase.MESSAGING_EVENT", //  Уведомление Firebase к приемнику намерений
        "com.google.android.c2dm.intent.RECEIVE" ,//  Google Clound Message
        "android.intent.action.QUICKBOOT_POWERON"  },
        Categories = new[] { "android.intent.category.DEFAULT" })]
    public class FireBaseNotification : BroadcastReceiver
    {
        // Extra keys that SendNotification writes into the tap intent and NotificationReceiver
        // reads back.
        public const string ExtraPushTitle = "ExtraPushTitle";
        public const string ExtraPushBody = "ExtraPushBody";
        public const string ExtraPushCommand = "ExtraPushCommand";
        // Fallback counter for ID, used only when building the clock-based id fails.
        private static int _id = 1;


        // Shows a notification with a priority-based sound.
        public void ShowLocalPush(string subjectMessage, string userMessage, int priority, string userRadioID, TypeSwich typeRadioUser, string userRadioName)
        {


            // Builds a local notification with a fresh clock-based id. Priority 1 or 2 selects a
            // bundled sound, and any other priority keeps the default sound.
            RemoteNotificationType notify = new RemoteNotificationType();
            notify.ID = ID;
            notify.Priority = priority;
            notify.Body = userMessage;
            notify.Title = subjectMessage;
           
            switch (priority)
            {
                case 1:
                    notify.Sound = "notification_sound_high";
                    break;
                case 2:
                    notify.Sound = "notification_sound_medium";
                    break;
                default:
                    break;
            }
            SendNotification(notify, Application.Context);
        }

        #region Переопределение вызова Вловушки

        
        /// <summary>
        /// Получение данных от FCM
        /// </summary>
        /// <param name="context"></param>
        /// <param name="intent"></param>
        
        public override void OnReceive(Context context, Intent intent)
        {
            // loc_key stays empty unless the message carries one, so a broadcast without extras,
            // such as a boot broadcast, does nothing here.
            var notify = new RemoteNotificationType();
            string loc_key = string.Empty;
            if (intent.Extras != null)
            {
                foreach (var key in intent.Extras.KeySet())
                {     
                    System.Console.WriteLine("key==========" + key);
                    
                    // Each key is read in its own try block. A value that fails to convert, such
                    // as a non-numeric priority, is skipped and leaves that field at its default.
                    try
                    {
                        switch (key)
                        {
                            case "body":
                                notify.Body = intent.Extras.GetString(key);
                                break;
                            case "title":
                                notify.Title = intent.Extras.GetString(key);
                                break;
                            case "sound":
                                notify.Sound = intent.Extras.GetString(key);
                                break;
                            case "icon":
                                notify.Ico = intent.Extras.GetString(key);
                                break;
                            case "loc_key"://Категория сообщения
                                loc_key = intent.Extras.GetString(key);
                                break;
                            case "uid":
                                notify.UUID = intent.Extras.GetString(key);
                                break;
                            case "priority":
                                notify.Priority = Convert.ToInt32(intent.Extras.GetString(key));
                                break;
                            case "server_message":
                                notify.Server_message =  intent.Extras.GetString(key);
                                break;
                            case "message_id":
                                notify.ID = Convert.ToInt32(intent.Extras.GetString(key));
                                break;

                            case "command":
                                notify.Command = intent.Extras.GetString(key);
                                break;
                            // Keys added by the messaging library are recognised here only so they
                            // are ignored.
                            case "gcm.notification.title":
                            case "gcm.notification.body":
                            case "google.sent_time":
                            case "google.ttl":
                            case "google.original_priority":
                            case "gcm.notification.e":
                            case "gcm.notification.sound":
                            case "from":
                            case "gcm.notification.sound2":
                            case "gcm.notification.icon":
                            case "google.c.a.e":
                            case "collapse_key":

                                break;

                        }

                    }
                    catch(Exception)
                    {
                        
                    }
                }
            }
         
            if (loc_key.Equals("TRBOSOS Notification", StringComparison.InvariantCultureIgnoreCase))
            {
                // The message_id from the payload is replaced by a clock-based id, so each
                // notification gets its own slot and pending intent.
                notify.ID = FireBaseNotification.ID;
                bool command = false;
                if (!string.IsNullOrEmpty(notify.Command))
                {
                    command = true;
                    // With the service running, the command is handled at once and no notification
                    // is shown. Returning here also skips CloseFCM.
                    if (TRBOSOSService.Instance != null)
                    {
                        ParseInfo.InputMessage(notify.Command, 0);
                        return;
                    }                    
                    else
                    {
                        // With the service not running, the app is started and the command rides
                        // on the notification's tap intent.
                        StartApp(context);
                    }
                }
                SendNotification(notify, context, command);
                //Закрытие уведомления FCM Java
                CloseFCM(context);
            }
        }
        #endregion
        /// <summary>
        /// Задержка следующего закрытия уведомления FCM Java
        /// </summary>
        System.Timers.Timer _timerFCM = null;
        // Stops and drops any pending close timer, so repeated CloseFCM calls leave only the
        // latest one.
        void StopFCMTimet()
        {
            TryCatchMethod.ActionTryCatch(
            () =>
            {
                if (_timerFCM != null)
                {
                    _timerFCM.Stop();
                    _timerFCM = null;
                }
            }
            );
        }
        /// <summary>
        /// Закрытие уведомления FCM Java
        /// </summary>
        public void CloseFCM(Context context)
        {
            TryCatchMethod.ActionTryCatch(
               () =>
               {
                StopFCMTimet();
                // Runs once, 50 ms later, through MainThread.Work. It searches only the
                // notifications that are active at that moment.
                _timerFCM = new System.Timers.Timer(50);
                _timerFCM.Elapsed += delegate
                {
                    MainThread.Work(() =>
                    {
                        TryCatchMethod.ActionTryCatch(
                            () =>
                            {
                                
                                var notificationManager = context.GetSystemService(Context.NotificationService) as NotificationManager;
                                var notifications = notificationManager.GetActiveNotifications();
                                for (int i = 0; i < notifications.Length; i++)
                                {
                                    var notification = notifications[i];
                                    TryCatchMethod.ActionTryCatch(
                                    () =>
                                    {
                                        //Закрыть только FCM Java уведомление
                                        if (notification.Id ==0 && notification.Tag.Contains("fcm", StringComparison.InvariantCultureIgnoreCase))
                                        {
                                             notificationManager.Cancel(notification.Tag, 0);
                                        }
                                    }
                                    );
                                }
                            }
                        );
                    }
                    );
                };
                // One-shot: without this the timer would cancel notifications every 50 ms.
                _timerFCM.AutoReset = false;
                _timerFCM.Start();
               }
             );
        }
        // Starts LoadingActivity from a receiver context. That needs NewTask because there is no
        // calling activity.
        void StartApp(Context context)
        {
            Intent intent = new Intent(context, typeof(LoadingActivity));
            intent.AddFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
        }

        #region Подача звукового сигнала

        Android.Media.AudioAttributes _atAlarm;
        // Audio attributes are built on first use and cached per receiver instance. This one
        // routes sound through the alarm stream.
        Android.Media.AudioAttributes AtAlarm
        {
            get
            {
                if (_atAlarm == null)
                {
                    _atAlarm = new AudioAttributes.Builder().SetUsage(AudioUsageKind.Alarm).SetLegacyStreamType(Android.Media.Stream.Alarm).SetContentType(AudioContentType.Sonification).Build();
                }
                return _atAlarm;
            }
            set
            {
                _atAlarm = value;
            }
        }
        Android.Media.AudioAttributes _atRing;
        // Voice-call routing, used by StartPlayerHight for priority 1 when the alarm stream volume
        // is zero.
        Android.Media.AudioAttributes AtVoice
        {
            get
            {
                if (_atRing == null)
                {
                    _atRing = new AudioAttributes.Builder().SetUsage(AudioUsageKind.VoiceCommunication).SetLegacyStreamType(Android.Media.Stream.VoiceCall).SetContentType(AudioContentType.Sonification).Build();
                }
                return _atRing;
            }
            set
            {
                _atRing = value;
            }
        }
        Android.Media.AudioAttributes _atNotify;
        // Notification-stream routing, used for priorities above 1.
        Android.Media.AudioAttributes AtNotify
        {
            get
            {
                if (_atNotify == null)
                {
                    _atNotify = new AudioAttributes.Builder().SetUsage(AudioUsageKind.Notification).SetLegacyStreamType(Android.Media.Stream.Notification).SetContentType(AudioContentType.Sonification).Build();
                }
                return _atNotify;
            }
            set 
            { 
                _atNotify = value; 
            }
        }
        // Uses a one-shot VibrationEffect on Android O and later and the older duration overload
        // below that. Any failure is logged at debug level with its stack trace.
        public void Vibrate(Context context, long miliseconds = 100)
        {
            try
            {
                Android.OS.Vibrator vibrator = (Vibrator)context.GetSystemService(Context.VibratorService);
                if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.O)
                {
                    vibrator.Vibrate(Android.OS.VibrationEffect.CreateOneShot(miliseconds, Android.OS.VibrationEffect.DefaultAmplitude));
                }
                else
                {
                    vibrator.Vibrate(miliseconds);
                }
            }
            catch (Exception ex)
            {
                string s = ex.StackTrace;
                EventManager.AddLog?.Invoke(s, LogsState.Debug);
            }
        }
        // The vibration length drops with priority: 100 ms for priority 1, 80 ms for priority 2
        // and 60 ms otherwise. The sound is then played from the app asset Sounds/<sound>.mp3.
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

                string s = "Sounds/" + sound + ".mp3";
                global::Android.Content.Res.AssetFileDescriptor afd = context.Assets.OpenFd(s);
                if (afd == null)
                {
                    return;
                }

                global::Android.Media.MediaPlayer mp = new global::Android.Media.MediaPlayer();
                mp.SetDataSource(afd.FileDescriptor, afd.StartOffset, afd.Length);
                if (global::Android.OS.Build.VERSION.SdkInt < global::Android.OS.BuildVersionCodes.Lollipop)
                {
                    // Before Lollipop only a stream type can be set: alarm for priority 1 or
                    // lower, notification otherwise.
                    mp.SetAudioStreamType(priority <= 1 ? global::Android.Media.Stream.Alarm : global::Android.Media.Stream.Notification);
                }
                else
                {
                    AudioManager audio = (AudioManager)context.GetSystemService(Context.AudioService);
                    //vol on range of (0 - 15)                    
                    int voice = audio.GetStreamVolume(Android.Media.Stream.VoiceCall);
                    int notify = audio.GetStreamVolume(Android.Media.Stream.Alarm);
                    int media = audio.GetStreamVolume(Android.Media.Stream.Ring);

                    // For priority 1 or lower, sound goes to the alarm stream when its volume is
                    // above zero, and otherwise to the voice-call stream so it can still be heard.
                    // Higher priorities use the notification stream.
                    mp.SetAudioAttributes(priority <= 1 ? (notify > 0 ? AtAlarm : AtVoice) : AtNotify);
                }
                mp.Prepare();
                // Each call makes a new player that frees itself when playback ends.
                mp.Completion += (o, a) => mp.Release();
                mp.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
           
        }
        #endregion
        // Создание нотификаций

        /// <summary>
        /// Генератор идентификатора VoiceID
        /// </summary>
        /// <returns></returns>
        public static int ID
        {
            // Builds an int from the current time of day with millisecond precision. For example,
            // 13:45:07.123 gives 134507123; the largest value, 235959999, fits in an int.
            get
            {
                try
                {
                    DateTime dt = AppData.DataTimeNow;
                    return Convert.ToInt32(dt.ToString("HHmmssfff", AppData.Culture));
                }
                catch { }
                // Used only if the clock-based value cannot be produced.
                _id++;
                return _id;
                
            }
        }

        public static void CreateNotificationChannels(Context context)
        {
            try
            {
                var manager = context.GetSystemService(Context.NotificationService) as NotificationManager;
                var notificationSound = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
                
                var ni = NotificationImportance.High;
                // Pass 0 creates the information channel (9103, default importance), pass 1 the
                // alarm channel (9101) and pass 2 the warning channel (9102). These ids match the
                // ones SendNotification picks for priority 1, 2 and other values.
                for (int i = 0; i < 3; i++)
                {
                    string channelId = "notification_";
                    string channelName = "RalreNex";

                    TryCatchMethod.ActionTryCatch(
                        () =>
                        {
                            switch (i)
                            {
                                case 1:
                                    channelName += " Alarm";
                                    ni = NotificationImportance.High;
                                    channelId += 9101.ToString();
                                    break;
                                case 2:
                                    channelName += " Warning";
                                    ni = NotificationImportance.High;
                                    channelId += 9102.ToString();
                                    break;
                                default:
                                    channelName += " Information";
                                    ni = NotificationImportance.Default;
                                    channelId += 9103.ToString();
                                    break;
                            }
                            // Channels exist only from Android O. On older versions the loop only
                            // builds the names.
                            if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.O)
                            {
                                var channel = new NotificationChannel(channelId, channelName, ni);
                                channel.SetSound(notificationSound, new AudioAttributes.Builder()
                                    .SetUsage(AudioUsageKind.NotificationCommunicationInstant).Build());
                                channel.LockscreenVisibility = NotificationVisibility.Public;
                                manager.CreateNotificationChannel(channel);
                                var notificationBuilder = new Notification.Builder(context, channelId);
                            }
                        }
                    );
                    
                }
            }            
            catch(Exception e)
            {
            }
        }
        /// <summary>
        /// Создание оповещения
        /// </summary>
        /// <param name="notify"></param>
        /// <param name="context"></param>
        /// <param name="command"></param>
        void SendNotification(RemoteNotificationType notify, Context context, bool command = false)
        {
            try
            {
                bool playSound = true;

                // A message with neither title nor body produces no notification.
                if (string.IsNullOrEmpty(notify.Title) && string.IsNullOrEmpty(notify.Body))
                {
                    return;
                }
                var notificationManager = context.GetSystemService(Context.NotificationService) as NotificationManager;
                var intentNotify = new Intent(context, typeof(NotificationReceiver));
                // The tap intent carries either the text or the command, and NotificationReceiver
                // reads whichever is present.
                if (!command)
                {
                    intentNotify.PutExtra(ExtraPushTitle, notify.Title);
                    intentNotify.PutExtra(ExtraPushBody, notify.Body);
                }
                else
                {
                    intentNotify.PutExtra(ExtraPushCommand, notify.Command);
                }


                // Using the notification id as request code with UpdateCurrent keeps one pending
                // intent per notification. Android S and later require the mutability flag.
                PendingIntent pendingIntent = (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.S) ?
                    PendingIntent.GetBroadcast(context, notify.ID, intentNotify, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable)
                : PendingIntent.GetBroadcast(context, notify.ID, intentNotify, PendingIntentFlags.UpdateCurrent);
                Notification.Builder builder;

                //Devices on O + need to use Notification Channels
                Android.Net.Uri alarmSound = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
                // Only the two bundled sound names play through StartPlayerHight and silence the
                // channel. Any other non-default name keeps the system notification sound.
                if (!string.IsNullOrEmpty(notify.Sound) && !notify.Sound.Equals("default"))
                {
                    switch (notify.Sound)
                    {
                        case "notification_sound_high":
                            StartPlayerHight(context, notify.Sound, notify.Priority);
                            playSound = false;
                            break;
                        case "notification_sound_medium":
                            StartPlayerHight(context, notify.Sound, notify.Priority);
                            playSound = false;
                            break;
                    }
                }
                string channelId = "notification_";
                NotificationImportance ni = NotificationImportance.High;
                string channelName = "RalreNex";
                switch (notify.Priority)
                {
                    case 1:
                        channelName += " Alarm";
                        ni = NotificationImportance.High;
                        channelId += 9101.ToString();
                        break;
                    case 2:
                        channelName += " Warning";
                        ni = NotificationImportance.High;
                        channelId += 9102.ToString();
                        break;
                    default:
                        channelName += " Information";
                        ni = NotificationImportance.Default;
                        channelId += 9103.ToString();
                        break;
                }
                // On Android O and later the sound is set on the channel, and before that on the
                // builder. Before Lollipop neither is set.
                if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.O)
                {
                    var channel = new NotificationChannel(channelId, channelName, ni);
                    if (playSound)
                    {
                        channel.SetSound(alarmSound, new AudioAttributes.Builder()
                               .SetUsage(AudioUsageKind.NotificationCommunicationInstant).Build());
                    }
                    else
                    {
                        channel.SetSound(null, null);
                    }
                    channel.LockscreenVisibility = NotificationVisibility.Public;
                    notificationManager.CreateNotificationChannel(channel);
                    builder = new Notification.Builder(context, channelId);
                }
                else
                {
                    builder = new Notification.Builder(context);
                    if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.Lollipop)
                    {
                        if (playSound)
                        {
                            builder.SetSound(alarmSound, new AudioAttributes.Builder()
                               .SetUsage(AudioUsageKind.NotificationCommunicationInstant).Build());
                        }
                        else
                        {
                            builder.SetSound(null,null);
                        }
                    }
                }
                if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.Lollipop)
                {
                    int idColor = 0;
                    switch (notify.Priority)
                    {
                        case 1:
                            idColor = ContextCompat.GetColor(context, Resource.Color.PrinorenAlarm);
                            break;
                        case 2:
                            idColor = ContextCompat.GetColor(context, Resource.Color.PrinorenWarning);
                            break;
                        default:
                            idColor = ContextCompat.GetColor(context, Resource.Color.PrinorenInformation);
                            break;
                    }
                    builder.SetColor(idColor);
                }
                
                // The body is repeated as one inbox-style line, which is the expanded view of the
                // notification.
                var wearableStyle = new Notification.InboxStyle().AddLine(notify.Body);
                long a = 0;
                long nowtimestamp = Java.Lang.JavaSystem.CurrentTimeMillis();
                try
                {
                    // Server_message is parsed as "yyyy-MM-dd HH:mm:ss zzz", converted to UTC and
                    // turned into milliseconds since the Unix epoch. A missing or malformed value
                    // falls back to the current time.
                    a=(long)TimeZoneInfo.ConvertTimeToUtc(DateTime.ParseExact(notify.Server_message, "yyyy-MM-dd HH:mm:ss zzz",
                System.Globalization.CultureInfo.InvariantCulture))
                .Subtract(new DateTime(1970, 1, 1, 0, 0, 0)).TotalMilliseconds;
                }
                catch { a =nowtimestamp; }
                // A server time later than the device clock is capped at now, so the shown time is
                // never in the future.
                if(a>nowtimestamp)
                {
                    a = nowtimestamp;
                }
                var callIntent = (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.S) ?
                PendingIntent.GetActivity(context, notify.ID, new Intent(), PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable)
            : PendingIntent.GetActivity(context, notify.ID, new Intent(), PendingIntentFlags.UpdateCurrent);
                builder.SetContentTitle(notify.Title)
                    .SetContentText(notify.Body)
                   .SetContentIntent(pendingIntent)
                   .SetSmallIcon(Resource.Mipmap.ic_notification_app)
                   .SetWhen(a)
                   .SetShowWhen(true)
                   .SetAutoCancel(true)
                   .SetStyle(wearableStyle);
                // Priority 1 and 2 alert only once per id and ask for a full-screen display. Other
                // priorities post a plain notification.
                if (notify.Priority == 1)
                {                    
                    builder.SetOnlyAlertOnce(true);
                    builder.SetFullScreenIntent(callIntent, true);
                }                
                else if (notify.Priority == 2)
                {
                    builder.SetOnlyAlertOnce(true);
                    builder.SetFullScreenIntent(callIntent, true);
                }
                var notification = builder.Build();
                // Clears the vibration pattern, since StartPlayerHight already vibrates for the
                // bundled sounds.
                notification.Vibrate = null;
                // The fixed tag together with the clock-based id keeps these notifications apart
                // from the library's own, which CloseFCM cancels.
                notificationManager.Notify("Remote Notification", notify.ID, notification);
            }
            catch (Exception ex)
            {

            }

        }
    }
}
