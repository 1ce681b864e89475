// Stand-in for Firebase (Firebase, Firebase.Iid, Firebase.Messaging). There is no push server. As the service does,
// the app's first FirebaseApp.InitializeApp gives the device a token (kept under the device root, so a restart has the
// same one); a new token reaches the app's FirebaseMessagingService (OnNewToken). A host can give another one
// (AndroidHost.Firebase.Token). No message arrives unless a host sends one (AndroidHost.Firebase.Message), which
// reaches the app's FirebaseMessagingService.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Firebase
{
    public sealed class FirebaseApp : Java.Lang.Object
    {
        static FirebaseApp _instance;

        public static FirebaseApp Instance => _instance ?? throw new Java.Lang.IllegalStateException("Default FirebaseApp is not initialized in this process.");

        public static FirebaseApp InitializeApp(Context context)
        {
            if (_instance == null)
            {
                _instance = new FirebaseApp();
                AndroidHost.Firebase.DeviceToken();
            }
            return _instance;
        }

        public string Name => "[DEFAULT]";
    }
}

namespace Firebase.Iid
{
    public interface IInstanceIdResult : IJavaObject
    {
        string Id { get; }
        string Token { get; }
    }

    sealed class InstanceIdResult : Java.Lang.Object, IInstanceIdResult
    {
        public InstanceIdResult(string token) { Token = token; }
        public string Id => "stand-in";
        public string Token { get; }
    }

    public sealed class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        /// <summary>The token a host gave, or null.</summary>
        public string Token => AndroidHost.Firebase.Token;

        public string Id => "stand-in";

        /// <summary>Succeeds with the host's token; without one it succeeds with no result (null), so listeners still run.</summary>
        public Android.Gms.Tasks.Task GetInstanceId() => Android.Gms.Tasks.Task.FromResult(AndroidHost.Firebase.Token != null ? new InstanceIdResult(AndroidHost.Firebase.Token) : null);

        public void DeleteInstanceId() { }
    }
}

namespace Firebase.Messaging
{
    public sealed class RemoteMessage : Java.Lang.Object, IParcelable
    {
        public sealed class Notification : Java.Lang.Object
        {
            internal Notification(string title, string body) { Title = title; Body = body; }
            public string Title { get; }
            public string Body { get; }
        }

        readonly Notification _notification;

        internal RemoteMessage(IDictionary<string, string> data, string title, string body)
        {
            Data = data ?? new Dictionary<string, string>();
            _notification = title == null && body == null ? null : new Notification(title, body);
            MessageId = Guid.NewGuid().ToString("N");
        }

        public IDictionary<string, string> Data { get; }

        public string From => "stand-in";

        public string MessageId { get; }

        public long SentTime => Java.Lang.JavaSystem.CurrentTimeMillis();

        public Notification GetNotification() => _notification;
    }

    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }

        public virtual void OnNewToken(string token) { }

        public virtual void OnDeletedMessages() { }

        public override IBinder OnBind(Intent intent) => null;
    }

    public sealed class FirebaseMessaging : Java.Lang.Object
    {
        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

        public bool AutoInitEnabled { get; set; } = true;

        public Android.Gms.Tasks.Task GetToken() => Android.Gms.Tasks.Task.FromResult(AndroidHost.Firebase.Token != null ? new Java.Lang.String(AndroidHost.Firebase.Token) : null);

        public Android.Gms.Tasks.Task SubscribeToTopic(string topic) => Android.Gms.Tasks.Task.FromResult(null);

        public Android.Gms.Tasks.Task UnsubscribeFromTopic(string topic) => Android.Gms.Tasks.Task.FromResult(null);
    }
}

namespace AndroidHost
{
    /// <summary>The push service's side: a host sets the device token and sends data messages.</summary>
    public static class Firebase
    {
        static string _token;

        static IEnumerable<Type> MessagingServices() => AppDomain.CurrentDomain.GetAssemblies()
            .Where(a => !a.IsDynamic)
            .SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
            .Where(t => typeof(global::Firebase.Messaging.FirebaseMessagingService).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(global::Firebase.Messaging.FirebaseMessagingService));

        /// <summary>The device's push token (null: none). Setting it tells the app's messaging services (OnNewToken).</summary>
        public static string Token
        {
            get => _token;
            set
            {
                _token = value;
                if (value != null)
                    Deliver(s => s.OnNewToken(value));
            }
        }

        /// <summary>The token the device has (kept under the device root); a new one is made on the first start.</summary>
        internal static void DeviceToken()
        {
            if (_token != null)
                return;
            var file = System.IO.Path.Combine(Device.Dir("data", "firebase"), "token");
            if (System.IO.File.Exists(file))
            {
                _token = System.IO.File.ReadAllText(file);
                return;
            }
            var token = Guid.NewGuid().ToString("N").Substring(0, 11) + ":APA91b" + Guid.NewGuid().ToString("N");
            System.IO.File.WriteAllText(file, token);
            Token = token;
        }

        /// <summary>A data message from the push server: the app's messaging services get OnMessageReceived on the main thread.</summary>
        public static void Message(IDictionary<string, string> data, string title = null, string body = null) =>
            Deliver(s => s.OnMessageReceived(new global::Firebase.Messaging.RemoteMessage(data, title, body)));

        static void Deliver(Action<global::Firebase.Messaging.FirebaseMessagingService> action)
        {
            foreach (var type in MessagingServices())
            {
                var t = type;
                Android.OS.Looper.MainLooper.Enqueue(() =>
                {
                    var service = (global::Firebase.Messaging.FirebaseMessagingService)(Services.Get(t) ?? Activator.CreateInstance(t, true));
                    action(service);
                }, 0, null);
            }
        }
    }
}
