/*
 * A Firebase messaging service that ignores incoming messages and hands each non-empty new token
 * to MainController, swallowing any exception raised there.
 */
using Firebase.Messaging;

namespace GartaRo
{
    [Android.App.Service(Name = "com.trbonet.trbosos.MyFirebaseMessagingService", Enabled = true, Exported = false)]
    [Android.App.IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    [Android.App.IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]

    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        public override void OnMessageReceived(RemoteMessage message)
        {
        }
        public override void OnNewToken(string token)
        {
            base.OnNewToken(token);
            try
            {
                // An empty or null token is dropped, and MainController is used only if its
                // instance exists.
                if (!string.IsNullOrEmpty(token))
                {
                    MainController.Instance?.AddToken(token);
                }
            }
            catch { }
        }

        void SendRegistrationToServer(string token)
        {
        }
    }
}
