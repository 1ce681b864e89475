/*
 * Shows the app's notices on Android and tracks whether the connection has a problem. The notices
 * are system notifications for messages, calls, alerts and file transfers, a snackbar toast pinned
 * to the top of the screen, and the ongoing foreground-service notification.
 * NotificationController is a lazily created singleton reached through Instance, and it overrides
 * PushControllerBase hooks. SendNotify posts each notification under a channel-key tag and an id
 * from GetNotifyId, and ClearByType cancels that id under both tags. InternetProblemShow and
 * InternetProblemHide move AppData.ConnectionState between NoProblem, ConnectionProblem and
 * WaitingForConnection, and they start the service with a matching parameter.
 */
using System;
using System.Collections.Generic;
using Android;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Core.Content;
using Google.Android.Material.Snackbar;
using AndroidBase;
using Android.Views.Animations;
using Android.Widget;

namespace GartaRo
{
    /// <summary>
    /// Singleton that turns base-class push requests into Android notifications and snackbars, and
    /// holds the cached NotificationManager, the current snackbar and its gesture detector.
    /// </summary>
    public class NotificationController : PushControllerBase
    {
        private const int ServiveId = 1;

        //normal notification, no sound
        private const string ChanelName = "Push Notification";

        //notification with standart sound
        private const string ChanelNameSound = "Push Notification With Sound";

        /// <summary>
        /// The channel keys are used twice: as Android channel ids and as the tag passed to
        /// NotificationManager.Notify. A posted notification can only be cancelled with the same
        /// tag it was posted with.
        /// </summary>
        private const string ChannelNoSondKey = "1";

        /// <summary>
        /// Used instead of "1" whenever SendNotify is called with soundEnable true, so sounding and
        /// silent notices live on separate channels.
        /// </summary>
        private const string ChannelWithSondKey = "2";

        //notification for foreground service
        private const string ChannelTRBOnetKey = "3";

        /// <summary>
        /// Backing field for Instance, created on the first read and then shared by every caller.
        /// </summary>
        private static NotificationController _instance;

        public static NotificationController Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Creation is deferred until the first access, so no Android service is
                    // touched before something asks for the controller.
                    _instance = new NotificationController();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Cached system NotificationManager; UpdateActivity resets it to null so the next
        /// GetNotificationManager call fetches it again from the current activity.
        /// </summary>
        NotificationManager _notificationManager;
        /// <summary>
        /// Rebuilt by each ToastApi call; OnTouch feeds touch events to whichever detector belongs
        /// to the latest snackbar.
        /// </summary>
        GestureDetector _gestureDetector;
        /// <summary>
        /// The snackbar currently shown, or null; HideSnack dismisses it and clears the field, so
        /// at most one toast is kept.
        /// </summary>
        Snackbar _snackbar;

        /// <summary> Set while the main screen's search input is open. </summary>
        public bool SearchShow = false;

        /// <summary>
        /// Keeps the builder of the most recent AttNameVerify (determinate progress) notification
        /// posted by SendNotify.
        /// </summary>
        Notification.Builder builderLoading;
        /// <summary>
        /// Cancels the message, attachment, call, info and conference-timeout notices first, then
        /// the alert and alarm group, and then runs the base clearing.
        /// </summary>
        public override void ClearAll()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ClearByType(TypeNotify.MessageOther, true);
                ClearByType(TypeNotify.AttNameWait);
                ClearByType(TypeNotify.AttNameCancel);
                ClearByType(TypeNotify.CallIncoming);
                ClearByType(TypeNotify.CallMissed);
                ClearByType(TypeNotify.CallOutgoing);
                ClearByType(TypeNotify.Info);
                ClearByType(TypeNotify.AddToConferenceTimeOut);

                ClearAlertAlarmCall();
                base.ClearAll();
            });
        }

        /// <summary>
        /// Clears the alarm and alert-call group. The Android cancels run inside the wrapped
        /// action, while the base call runs after it.
        /// </summary>
        public override void ClearAlertAlarmCall()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ClearByType(TypeNotify.CallerDisconnch);
                // ClearByType cancels each notice by the tag and id that SendNotify posted it with.
                ClearByType(TypeNotify.AlaramError);
                ClearByType(TypeNotify.CallAlert);
                ClearByType(TypeNotify.AlertCallPop);
                ClearByType(TypeNotify.AutoAnswerError);
            });
            base.ClearAlertAlarmCall();
        }


        /// <summary>
        /// Handler attached to BaseActivity.UpdateActivity; dropping the cached manager makes the
        /// next access read it from the activity that is current then.
        /// </summary>
        private void UpdateActivity()
        {
            _notificationManager = null;
        }

        /// <summary>
        /// Lazy getter for the NotificationManager. It subscribes UpdateActivity on first use, so a
        /// change of activity invalidates the cache.
        /// </summary>
        private NotificationManager GetNotificationManager
        {
            get 
            {
                if (_notificationManager == null)
                {
                    // Assigning null before += leaves UpdateActivity as the only handler on that
                    // delegate, so repeated cache refills never stack subscriptions.
                    BaseActivity.UpdateActivity = null;
                    BaseActivity.UpdateActivity += UpdateActivity;
                    _notificationManager = NavigationUi.Instance.CurrentActivity.GetSystemService(Context.NotificationService) as NotificationManager;
                }
                return _notificationManager;
            }
        }

        /// <summary>
        /// The id must come from GetNotifyId with the same type and infoId that SendNotify used,
        /// otherwise Cancel misses the posted notice.
        /// </summary>
        public override void ClearByType(TypeNotify notifyType, bool clearList = true, string infoId = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var id = GetNotifyId(notifyType, infoId, true);
                // Android cancels by tag and id together, so each channel-key tag is tried for
                // the same id.
                GetNotificationManager.Cancel(ChannelNoSondKey, id);
                GetNotificationManager.Cancel(ChannelWithSondKey, id);
            });

            base.ClearByType(notifyType, clearList);
        }

        /// <summary>
        /// Entry point for in-app toasts. Nothing is shown in simplified mode, or when the
        /// ShowNotification setting behind ToastNotification is off.
        /// </summary>
        public override void ShowToast(string textTitle, string textMessage, TypeNotify type = default(TypeNotify), string info = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.SimplifiedMode)
                    return;


                if (!ToastNotification)
                {
                    return;
                }

                ToastApi(textTitle, textMessage, type, info);

            });
        }

        /// <summary>
        /// Builds a top-anchored snackbar on the main activity's header and returns it. It returns
        /// null if building fails after HideSnack has cleared the field.
        /// </summary>
        public Snackbar ToastApi(string textTitle, string textMessage, TypeNotify type, string info = "")
        {
            // Dismisses any earlier toast first, so a new message replaces the old one instead of
            // stacking.
            HideSnack();
            TryCatchMethod.ActionTryCatch(() =>
            {
                var message = $"{textMessage}";
                // With a title the snackbar shows two parts, title then message on the next line.
                // With a null or empty title it shows only the message.
                if (!String.IsNullOrEmpty(textTitle))
                    message = $"{textTitle}\n{message}";

                Color color;

                var nightMode = MainController.Instance.NightMode;

                // Night mode picks the nav-bar colour, otherwise the dark red app colour is used.
                if (nightMode)
                    color = ColorInfo.NavBarLogin;
                else
                    color = ColorInfo.AppBasedarkRed;

                // LengthIndefinite is only the starting duration; SetDuration(3000) further down
                // limits the toast to 3000 ms.
                _snackbar =
                Snackbar.Make(NavigationUi.Instance.AppActivityMain.LayoutHeader, message, Snackbar.LengthIndefinite);
                View layoutFill = _snackbar.View;

                TextView txt = (TextView)_snackbar.View.FindViewById(Resource.Id.snackbar_text);

                txt.TextAlignment = TextAlignment.Center;
                txt.Gravity = GravityFlags.Center;

                // Long messages are cut at four lines of text.
                txt.SetMaxLines(4);


                new SnackBarOnTouchListener(NavigationUi.Instance.CurrentContext, _snackbar);

                var instanceMain = new GestureListener();
                // Every swipe on the text view is routed through ActionSwipe together with this
                // toast's type and info.
                instanceMain.SwipeEvent += (SwipeDirection action) =>
                {
                    ActionSwipe(action, type, info);
                };
                _gestureDetector = new GestureDetector(NavigationUi.Instance.CurrentContext, instanceMain);

                // Touches on the text go to OnTouch, which hands them to _gestureDetector. That
                // detector must be assigned before the first touch arrives.
                txt.SetOnTouchListener(new TouchListener() { Touch = OnTouch });


                // The cast assumes the snackbar view sits in a FrameLayout parent; gravity Top and
                // full width move the bar from the bottom to the top edge.
                FrameLayout.LayoutParams layoutParams = (FrameLayout.LayoutParams)layoutFill.LayoutParameters;
                layoutParams.Gravity = GravityFlags.Top;
                layoutParams.Width = ViewGroup.LayoutParams.MatchParent;
                layoutFill.LayoutParameters = layoutParams;

                _snackbar.SetDuration(3000);

                layoutFill.SetBackgroundColor(color);
                // Alpha 217 of 255 leaves the background about 85% opaque.
                layoutFill.Background.Alpha = 217;
                layoutFill.TextAlignment = TextAlignment.Center;

                var callback = new MySnackbarCallback();
                _snackbar.SetCallback(callback);
                _snackbar.AddCallback(callback);
                // Plays slide_out_top on the bar view before Show. MySnackbarCallback plays
                // slide_in_top when it is dismissed.
                layoutFill.StartAnimation(AnimationUtils.LoadAnimation(NavigationUi.Instance.CurrentContext, Resource.Animation.slide_out_top));
                _snackbar.SetAnimationMode(BaseTransientBottomBar.AnimationModeSlide);
                _snackbar.Show();
            });
            return _snackbar;
        }

        /// <summary>
        /// Dismisses the toast on a right, up or down swipe or on a click. Any other direction
        /// leaves it on screen.
        /// </summary>
        void ActionSwipe(SwipeDirection swipe, TypeNotify type, string info = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (swipe)
                {
                    case SwipeDirection.Right:

                        HideSnack();

                        break;
                    case SwipeDirection.Up:

                        HideSnack();

                        break;
                    case SwipeDirection.Down:

                        HideSnack();

                        break;
                    case SwipeDirection.Click:

                        HideSnack();

                        break;
                }
            });
        }

        /// <summary>
        /// One-argument variant wired to the toasts of the title-and-message ToastApi overload. It
        /// maps the same directions to HideSnack.
        /// </summary>
        void ActionSwipe(SwipeDirection swipe)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (swipe)
                {
                    case SwipeDirection.Right:

                        HideSnack();

                        break;
                    case SwipeDirection.Up:

                        HideSnack();

                        break;
                    case SwipeDirection.Down:

                        HideSnack();

                        break;
                    case SwipeDirection.Click:

                        HideSnack();

                        break;
                }
            });
        }

        /// <summary>
        /// Safe to call with no toast showing. The field is set to null in both cases, so a later
        /// ToastApi starts clean.
        /// </summary>
        private void HideSnack()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_snackbar != null)
                    _snackbar.Dismiss();

                _snackbar = null;
            });
        }

        /// <summary>
        /// Bridge from TouchListener to the gesture detector of the latest toast, which raises the
        /// SwipeEvent handled by ActionSwipe.
        /// </summary>
        public void OnTouch(View v, MotionEvent e)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _gestureDetector.OnTouchEvent(e);
            });
        }

        /// <summary>
        /// Same toast as the four-argument overload, but anchored to TopLayoutPanel. The colour is
        /// always AppBasedarkRed, whatever the night mode.
        /// </summary>
        public Snackbar ToastApi(string textTitle, string textMessage)
        {
            HideSnack();
            TryCatchMethod.ActionTryCatch(() =>
            {
                var message = $"{textMessage}";
                if (!String.IsNullOrEmpty(textTitle))
                    message = $"{textTitle}\n{message}";

                var color = ColorInfo.AppBasedarkRed;

                var nightMode = MainController.Instance.NightMode;

                _snackbar =
                Snackbar.Make(NavigationUi.Instance.AppActivityMain.TopLayoutPanel, message, Snackbar.LengthIndefinite);
                View layout = _snackbar.View;

                TextView txt = (TextView)_snackbar.View.FindViewById(Resource.Id.snackbar_text);

                txt.TextAlignment = TextAlignment.Center;
                txt.Gravity = GravityFlags.Center;

                txt.SetMaxLines(4);
                new SnackBarOnTouchListener(NavigationUi.Instance.CurrentContext, _snackbar);

                var instanceMain = new GestureListener();
                // Swipes here go to the one-argument ActionSwipe, since this overload carries no
                // notification type or info.
                instanceMain.SwipeEvent += ActionSwipe;
                _gestureDetector = new GestureDetector(NavigationUi.Instance.CurrentContext, instanceMain);

                txt.SetOnTouchListener(new TouchListener() { Touch = OnTouch });

                FrameLayout.LayoutParams layoutParams = (FrameLayout.LayoutParams)layout.LayoutParameters;
                layoutParams.Gravity = GravityFlags.Top;
                layoutParams.Width = ViewGroup.LayoutParams.MatchParent;
                layout.LayoutParameters = layoutParams;

                _snackbar.SetDuration(3000);

                layout.SetBackgroundColor(color);
                layout.Background.Alpha = 217;
                layout.TextAlignment = TextAlignment.Center;

                var callback = new MySnackbarCallback();
                _snackbar.SetCallback(callback);
                _snackbar.AddCallback(callback);
                layout.StartAnimation(AnimationUtils.LoadAnimation(NavigationUi.Instance.CurrentContext, Resource.Animation.slide_out_top));

                _snackbar.SetAnimationMode(BaseTransientBottomBar.AnimationModeSlide);
                _snackbar.Show();
            });
            return _snackbar;
        }

        /// <summary>
        /// Reposts the download notice with progress for the file whose UUID is _dowloadingUUID.
        /// The else binds to the inner if.
        /// </summary>
        protected override void UpdateAttachments(string uuid)
        {
            // If the protocol UUID is set and matches, progress is recomputed. If it is set but
            // different, the method returns. If it is empty, the method reposts with the old
            // _valProgress.
            if(!String.IsNullOrEmpty(SendFileBase.CurrentProtocol.AttUUID))
                if (SendFileBase.CurrentProtocol.AttUUID == _dowloadingUUID)
                    _valProgress = (int)((float)SendFileBase.CurrentProtocol.TimeStamp / (float)SendFileBase.CurrentProtocol.FileLenght * 100);
                else
                    return;

            var info = SendFileBase.CurrentProtocol.ChatId;
            // The notice goes out as AttNameVerify with showInForeground true, so it is posted
            // even while the app is in front. The chat id becomes infoId, and uuid picks the
            // notification id.
            SendNotify(GetRangeItem(new List<string> { _dowloadingName }), 1, TypeNotify.AttNameVerify, true, false, true,"","", info, uuid);
        }

        /// <summary>
        /// Builds and posts one system notification. It picks the channel by soundEnable and the
        /// icon, colour and title by notifyType, and posts under tag channelKey and id from
        /// GetNotifyId.
        /// </summary>
        public override void SendNotify(string[] messages, int countList, TypeNotify notifyType, bool clickable, bool soundEnable, bool showInForeground = false,string title = "",string sound = "",string infoId = "", string uuid = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Notification.Builder builder;

                // Download and upload notices are the only ones posted regardless of foreground
                // state.
                bool loadingActivityShow = notifyType == TypeNotify.AttNameVerify || notifyType == TypeNotify.AttNameWait || notifyType == TypeNotify.AttNameCancel;
                // Other notices are posted only when the caller passes showInForeground or
                // AppData.AppInBackground is true; otherwise the method returns early.
                if (!showInForeground && !AppData.AppInBackground && !loadingActivityShow)
                {
                    return;
                }

                NotificationChannel chan;

                // Prefers the running service's application context and falls back to the current
                // activity when no service instance exists.
                Context context = TRBOSOSService.Instance != null ? TRBOSOSService.Instance.ApplicationContext : NavigationUi.Instance.CurrentActivity;

                var intent = clickable
                       ? new Intent(context, typeof(MainActivity))
                       : new Intent(context, typeof(TRBOSOSService));

                // The inbox summary shows how many lines go beyond five. For example, countList 8
                // gives "+3" followed by the localized "more" text, while 5 or fewer adds no
                // summary.
                var moreCount = countList - 5;
                var logo = 0;
                var color = Color.Purple;

                // The numeric notification type is put into the intent extras under ExtraParam, so
                // the opened target can tell which kind of notice was tapped.
                var param = (int)notifyType;

                var bundle = new Bundle();

                // Some branches replace the caller's title with a localized one. Types not listed
                // keep the passed title and leave logo as 0.
                switch (notifyType)
                {
                    case TypeNotify.AlertCallPop:
                        logo = Resource.Drawable.ic_notify_ptt;
                        color = Color.ParseColor("#79b33d");
                        title = Localize.CurrentLanguage.Notification_PrivateCall;
                        break;
                    case TypeNotify.AutoAnswerError:
                        logo = Resource.Drawable.ic_notify_ptt;
                        color = Color.ParseColor("#79b33d");
                        title = Localize.CurrentLanguage.PTT_Error;
                        break;
                    case TypeNotify.Message:
                        logo = Resource.Drawable.ic_notify_message;
                        color = Color.ParseColor("#299ed2");
                        title = Localize.CurrentLanguage.Notify_Message;
                        break;
                    case TypeNotify.AttNameCancel:
                    case TypeNotify.AttNameVerify:
                    case TypeNotify.AttNameWait:
                        logo = Resource.Drawable.ic_notify_download;
                        color = Color.ParseColor("#299ed2");
                        title = Localize.CurrentLanguage.Notification_DownloadUpload;
                        break;
                    case TypeNotify.AlaramError:
                    case TypeNotify.CallConnecting:
                    case TypeNotify.CallRinging:
                    case TypeNotify.CallBusy:
                    case TypeNotify.CallRejected:
                    case TypeNotify.CallFailed:
                    case TypeNotify.CallHold:
                    case TypeNotify.CallOutgoing:
                    case TypeNotify.CallIncoming:
                    case TypeNotify.CallMissed:
                    case TypeNotify.MessageOther:
                        logo = Resource.Drawable.ic_notify_alert;
                        color = Color.ParseColor("#d71c17");
                        break;
                    case TypeNotify.CallExtension:
                        logo = Resource.Drawable.ic_notify_ptt;
                        color = Color.ParseColor("#79b33d");
                        break;
                    case TypeNotify.CallAlert:
                        logo = Resource.Drawable.ic_notify_alert;
                        color = Color.ParseColor("#25ae7d");
                        title = Localize.CurrentLanguage.Notify_CallAlert;
                        break;
                }

                if (!String.IsNullOrEmpty(infoId))
                    bundle.PutString(TRBOSOSService.ExtraId, infoId);
                bundle.PutInt(TRBOSOSService.ExtraParam, param);
                intent.PutExtras(bundle);

                // NewDocument is the only flag set on the intent, replacing any flags it had.
                intent.SetFlags(ActivityFlags.NewDocument);

                // Transfer notices are keyed by file uuid and all others by infoId. This makes two
                // transfers, or two chats, show as separate notifications.
                var id = GetNotifyId(notifyType, loadingActivityShow ? uuid : infoId, true);

                // CancelCurrent replaces any earlier pending intent with the same request code.
                // Before Android S the code is the type, so notices of one type share it; from S
                // it is the per-notice id, and S requires the Immutable flag.
                PendingIntent pendingIntent = Build.VERSION.SdkInt < BuildVersionCodes.S
                    ? PendingIntent.GetActivity(context, (int)notifyType, intent, PendingIntentFlags.CancelCurrent)
                    : PendingIntent.GetActivity(context, id, intent, PendingIntentFlags.CancelCurrent | PendingIntentFlags.Immutable);


                Android.Net.Uri defaultSoundUri = RingtoneManager.GetDefaultUri(RingtoneType.Notification);

                var channelName = ChanelName;
                var channelKey = ChannelNoSondKey;

                if (soundEnable)
                {
                    channelName = ChanelNameSound;
                    channelKey = ChannelWithSondKey;
                }

                // Default importance is used for both the silent and the sounding channel.
                NotificationImportance importance = NotificationImportance.Default;

                    

                var manager = GetNotificationManager;
            

                // From Android O notifications need a channel, and a channel's sound and vibration
                // apply when it is first created. Changing them later here does not alter a
                // channel that already exists.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {

                
                    {
                        chan = new NotificationChannel(channelKey,
                        channelName, importance);

                        if (soundEnable)
                        {
                            chan.SetSound(defaultSoundUri, new AudioAttributes.Builder()
                               .SetUsage(AudioUsageKind.NotificationCommunicationInstant)
                               .Build());

                            chan.EnableVibration(true);

                        }
                        else
                        {
                            chan.EnableVibration(false);
                            chan.SetSound(null, null);
                        }

                        chan.LockscreenVisibility = NotificationVisibility.Public;

                        // From Android R an existing channel is looked up first and the new one is
                        // created only if the lookup returns null. Below R the lookup is skipped
                        // and the create call runs every time.
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            NotificationChannel channel = null;
                            if (Build.VERSION.SdkInt >= BuildVersionCodes.R)
                                channel = manager.GetNotificationChannel(channelKey, channelName);

                            if (channel == null)
                                manager.CreateNotificationChannel(chan);
                        });

                        builder = new Notification.Builder(context, channelKey);

                    }
                }
                else
                {
                // Before Android O there are no channels, so sound and defaults are set on the
                // builder itself.
                builder = new Notification.Builder(context);

                if (soundEnable)
                {
                        builder.SetDefaults(NotificationDefaults.All);
                        builder.SetSound(defaultSoundUri, new AudioAttributes.Builder()
                           .SetUsage(AudioUsageKind.NotificationCommunicationInstant)
                           .Build());
                    }
                    else
                        builder.SetSound(null, null);
                }
                var s = new Notification.InboxStyle();

                // Every message becomes one inbox line, and messages[0] also serves as the
                // collapsed content text. An empty array makes that index throw inside the wrapped
                // action.
                foreach (var mess in messages)
                    s.AddLine(mess);

                if (moreCount > 0)
                    s.SetSummaryText("+" + moreCount.ToString() + " " + Localize.CurrentLanguage.Notify_More);

                builder.SetAutoCancel(true)
                    .SetContentTitle(title)
                    .SetContentIntent(pendingIntent)
                    .SetStyle(s)
                    .SetContentText(messages[0])
                    .SetSmallIcon(logo);

                // Swiping the notice away sends the type to TRBOSOSService through DeleteIntent.
                builder.SetDeleteIntent(DeleteIntent(notifyType));

                // Verify shows determinate progress out of 100 using _valProgress, which
                // UpdateAttachments last computed. Wait shows an indeterminate bar.
                if (notifyType == TypeNotify.AttNameVerify)
                {
                    builder.SetProgress(100, _valProgress, false);
                    builderLoading = builder;
                }
                if (notifyType == TypeNotify.AttNameWait)
                {
                    builder.SetProgress(100, 0, true);
                }

                var notification = builder.Build();


                // Tag and id together identify the notice, and reposting with the same pair
                // updates it in place. ClearByType cancels this pair under both channel-key tags.
                manager.Notify(channelKey, id, notification);
            });
        }

        /// <summary>
        /// Builds the pending service intent that carries the notification type under
        /// "NotifyTypeExtra". The request code is the type, so each type keeps one delete intent
        /// and CancelCurrent refreshes it.
        /// </summary>
        PendingIntent DeleteIntent(TypeNotify notifyType)
        {
            var deleteIntent = new Intent(NavigationUi.Instance.CurrentContext, typeof(TRBOSOSService));
            deleteIntent.PutExtra("NotifyTypeExtra", (int)notifyType);

            return Build.VERSION.SdkInt < BuildVersionCodes.S
                ? PendingIntent.GetService(NavigationUi.Instance.CurrentContext, (int)notifyType, deleteIntent, PendingIntentFlags.CancelCurrent)
                : PendingIntent.GetService(NavigationUi.Instance.CurrentContext, (int)notifyType, deleteIntent, PendingIntentFlags.CancelCurrent | PendingIntentFlags.Immutable);
        }

        /// <summary>
        /// Leaves the problem state, unless SIP registration data is missing, or the state is
        /// WaitingForConnection and the caller passed ok200messageReceive.
        /// </summary>
        public override void InternetProblemHide(bool ok200messageReceive = false)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!AppData.SIPRegisterData || (AppData.ConnectionState == ProblemType.WaitingForConnection && ok200messageReceive))
                    return;

                // Subscribers are told to hide the problem indicator even when the state is
                // already NoProblem.
                EventManager.InternetProblemHide?.Invoke();

                if (AppData.ConnectionState != ProblemType.NoProblem)
                {
                    // ConnectionRestored fires only when leaving ConnectionProblem, not when
                    // leaving WaitingForConnection.
                    if(AppData.ConnectionState == ProblemType.ConnectionProblem)
                        EventManager.ConnectionRestored?.Invoke();

                    AppData.ConnectionState = ProblemType.NoProblem;
                    // After the reset the service is started with the Unregibster parameter; this
                    // runs only on an actual change of state.
                    MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.Unregibster);
                }
            });
        }

        /// <summary>
        /// Runs on the main thread only while the main activity exists. In the ConnectionProblem
        /// state it raises EventManager.ConnectionProblem, which happens again on every call while
        /// that state lasts.
        /// </summary>
        private void UpdateInfo()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (NavigationUi.Instance.AppActivityMain != null)
                {
                    MainThread.Work(() =>
                    {
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            switch (AppData.ConnectionState)
                            {
                                case ProblemType.ConnectionProblem:
                                    var messageHead = Localize.CurrentLanguage.Notification_ConnectionProblem;

                                    EventManager.ConnectionProblem?.Invoke();
                                    break;
                                case ProblemType.WaitingForConnection:
                                    messageHead = Localize.CurrentLanguage.Notification_WaitingConnection;
                                    break;
                            }

                            var color_text = new Color(ContextCompat.GetColor(NavigationUi.Instance.CurrentContext, Resource.Color.textColorWhite));
                        });
                    });
                }

            });
        }

        /// <summary>
        /// Moves the connection state forward and starts the service with the matching parameter.
        /// </summary>
        public override void InternetProblemShow(bool reconnect = false)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // While already waiting for a connection, repeated calls only refresh the info and
                // change no state.
                if (AppData.ConnectionState == ProblemType.WaitingForConnection)
                {
                    UpdateInfo();

                    return;
                }

                // Not being registered, or an explicit reconnect, moves the state to
                // WaitingForConnection, and this takes priority over ConnectionProblem.
                if (!AppData.SIPRegistered || reconnect)
                    AppData.ConnectionState = ProblemType.WaitingForConnection;

                if (AppData.ConnectionState == ProblemType.ConnectionProblem)
                {
                    UpdateInfo();
                    return;
                }

                // Example: state NoProblem with SIP registered and no reconnect becomes
                // ConnectionProblem. The service then gets InternetProblemUnregibster, and
                // InternetConnection is set false.
                if (AppData.ConnectionState == ProblemType.NoProblem)
                    AppData.ConnectionState = ProblemType.ConnectionProblem;

                UpdateInfo();

                if (AppData.ConnectionState != ProblemType.NoProblem)
                    AppData.InternetConnection = false;

                // The waiting path raises ReconnectEvent and asks the service to register again
                // with InternetProblemRegibster.
                if (AppData.ConnectionState == ProblemType.WaitingForConnection)
                {
                    EventManager.ReconnectEvent?.Invoke();
                    MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.InternetProblemRegibster);
                }
                else
                {
                    MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.InternetProblemUnregibster);
                }
            });

        }

        /// <summary>
        /// Builds the ongoing foreground-service notification from info and promotes TRBOSOSService
        /// to the foreground with it. It requires TRBOSOSService.Instance to be set.
        /// </summary>
        public void SendStateServiceNotify(NotifyStatusType info)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                NotificationChannel chan;

                var intent = info.clickable
                       ? new Intent(TRBOSOSService.Instance, typeof(MainActivity))
                       : new Intent(TRBOSOSService.Instance, typeof(TRBOSOSService));
                intent.SetFlags(ActivityFlags.NewDocument);
                // Request code 0 with no replace flag: another pending intent that matches this
                // one is reused as it is.
                PendingIntent pendingIntent = Build.VERSION.SdkInt < BuildVersionCodes.S
                       ? PendingIntent.GetActivity(TRBOSOSService.Instance, 0, intent, 0)
                       : PendingIntent.GetActivity(TRBOSOSService.Instance, 0, intent, PendingIntentFlags.Immutable);


                Android.Net.Uri defaultSoundUri = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
                var manager = GetNotificationManager;
                Notification.Builder builder;

                if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    // The channel name is the app name with every dot removed plus " Service". For
                    // example, "a.b" gives "ab Service".
                    var channelName = MainController.Instance.AppName.Replace(".", "") + " Service";
                    chan = null;
                    chan = new NotificationChannel(ChannelTRBOnetKey,
                        channelName, NotificationImportance.Default);
                    // The state colour is applied both as the channel light colour and, on Android
                    // O and later, as the notification colour.
                    chan.LightColor = (int)info.stateColor;

                    if (info.soundEnable)
                    {
                        chan.SetSound(defaultSoundUri, new AudioAttributes.Builder()
                            .SetUsage(AudioUsageKind.NotificationCommunicationInstant)
                            .Build());
                    }
                    else
                    {
                        chan.SetSound(null, null);
                    }

                    chan.LockscreenVisibility = NotificationVisibility.Public;

                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        NotificationChannel channel = null;
                        if (Build.VERSION.SdkInt >= BuildVersionCodes.R)
                            channel = manager.GetNotificationChannel(ChannelTRBOnetKey, channelName);

                        if (channel == null)
                            manager.CreateNotificationChannel(chan);
                    });

                    builder = new Notification.Builder(TRBOSOSService.Instance, ChannelTRBOnetKey);
                    builder.SetColor((int)info.stateColor);
                }
                else
                {
                    builder = new Notification.Builder(TRBOSOSService.Instance);
                }


                // Action buttons are only built on Android 4.4W and later, and only when the
                // ForcegroundTimeOutLine setting is on.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.KitkatWatch)
                {
                    var btnLabel = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ForcegroundTimeOutLine);
                    if (btnLabel)
                    {
                        var disconnectIntent = new Intent(NavigationUi.Instance.CurrentContext, typeof(TRBOSOSService));
                        disconnectIntent.PutExtra(TRBOSOSService.ExtraParam, (int)ServiceConnectionParamType.DisconnectNotification);

                        var disconnectApp =  Build.VERSION.SdkInt < BuildVersionCodes.S 
                            ? PendingIntent.GetService(NavigationUi.Instance.CurrentContext, 0, disconnectIntent, 0)
                            : PendingIntent.GetService(NavigationUi.Instance.CurrentContext, 0, disconnectIntent, PendingIntentFlags.Immutable);

                        Notification.Action openAction = new Notification.Action(Resource.Drawable.btn_play_normal, Localize.CurrentLanguage.Notify_DisconnectApp, disconnectApp);

                        // Request code 1 keeps this close intent apart from the disconnect intent
                        // with code 0, because both target the same service class.
                        var disconnectIntent1 = new Intent(NavigationUi.Instance.CurrentContext, typeof(TRBOSOSService));
                        disconnectIntent1.PutExtra(TRBOSOSService.ExtraParam, (int)ServiceConnectionParamType.CloseNotification);
                        
                        var disconnectApp1 = Build.VERSION.SdkInt < BuildVersionCodes.S 
                            ?  PendingIntent.GetService(NavigationUi.Instance.CurrentContext, 1, disconnectIntent1, PendingIntentFlags.UpdateCurrent)
                            : PendingIntent.GetService(NavigationUi.Instance.CurrentContext, 1, disconnectIntent1, PendingIntentFlags.UpdateCurrent
                            | PendingIntentFlags.Immutable);

                        Notification.Action openAction1 = new Notification.Action(Resource.Drawable.btn_play_normal, Localize.CurrentLanguage.CLOSE, disconnectApp1);
                        // The close action goes onto the builder, and tapping it sends
                        // CloseNotification to the service.
                        builder.AddAction(openAction1);

                    }

                }

                var s = new Notification.InboxStyle();
                s.AddLine(info.message);

                // When the ShowUIN setting is on, the address appears as a second inbox line.
                var showUIN = MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ShowUIN);
                if (showUIN)
                {
                    s.AddLine(info.address);
                }

                // Ongoing with no auto-cancel keeps the notice from being swiped away or cleared
                // by a tap while the service runs.
                builder.SetContentTitle(MainController.Instance.AppName)
                    .SetContentText(info.message)
                    .SetSmallIcon(global::GartaRo.Resource.Drawable.LongIcon_small_notification_logo)
                    .SetStyle(s)
                    .SetAutoCancel(false)
                    .SetOngoing(true)
                    .SetContentIntent(pendingIntent);

                var notification = builder.Build();

                // From Android Q the foreground service types are declared; the microphone,
                // location, phone call and data sync types are requested together. Older versions
                // take only the id and notification.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
                {
                    TRBOSOSService.Instance.StartForeground(1, notification, Android.Content.PM.ForegroundService.TypeMicrophone
                        | Android.Content.PM.ForegroundService.TypeLocation
                        | Android.Content.PM.ForegroundService.TypePhoneCall
                        | Android.Content.PM.ForegroundService.TypeDataSync);
                }
                else
                    TRBOSOSService.Instance.StartForeground(1, notification);

            });
        }


        /// <summary>
        /// Hands the log line to the AddLog event, if any subscriber is set.
        /// </summary>
        public override void AddLog(string message, LogsState state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                EventManager.AddLog?.Invoke(message, state);
            });
        }

        /// <summary>
        /// Plays the PTT error sound through the shared sound controller.
        /// </summary>
        public override void PlayError()
        {
            TryCatchMethod.ActionTryCatch(MainController.Instance.SoundControl.PlayErrorPTT);
        }

        /// <summary>
        /// Read from settings on every access, so a change to ShowNotification applies to the next
        /// toast.
        /// </summary>
        public override bool ToastNotification
        {
            get
            {
                return MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ShowNotification);
            }
        }

        /// <summary>
        /// Runs the action through MainThread.Work so that UI code from background callers executes
        /// on the main thread.
        /// </summary>
        public override void OnMainThread(Action action)
        {
            MainThread.Work(action);
        }

        /// <summary>
        /// Callback attached to each toast; on dismissal it plays slide_in_top on the snackbar
        /// view.
        /// </summary>
        public class MySnackbarCallback : Snackbar.Callback
        {
            public override void OnDismissed(Snackbar transientBottomBar, int @event)
            {
                transientBottomBar.View.StartAnimation(AnimationUtils.LoadAnimation(NavigationUi.Instance.CurrentContext, Resource.Animation.slide_in_top));
            }

            public override void OnShown(Snackbar sb)
            {
                base.OnShown(sb);
            }
        }
    }

}
