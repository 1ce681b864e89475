/*
 * Firebase Cloud Messaging service registered under a fixed Java class name. For each new token,
 * it calls the base handler and then passes the token to MainController.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Firebase.Messaging;

namespace GartaRo {

    // Register MyFirebaseMessagingService to receive FCM notifications
    [Service(Name = "com.trbonet.android.MyFirebaseMessagingService", Enabled = true, Exported = false), IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        private const string TAG = "MyFirebaseMsgService";

        public override void OnMessageReceived(RemoteMessage message)
        {
        }

        public override void OnNewToken(string token)
        {
            base.OnNewToken(token);
            // If MainController.Instance is null, the token is not passed on, and any exception is
            // swallowed so that it does not propagate out of OnNewToken.
            try
            {
                MainController.Instance?.AddToken(token);
            }
            catch { }
        }

        void SendRegistrationToServer(string token)
        {
        }
    }
}
