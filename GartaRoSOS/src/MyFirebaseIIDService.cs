/*
 * Firebase messaging service registered for the messaging and instance-ID intents. When a new
 * registration token arrives, it calls the base method and then hands the token to
 * MainController.AddToken, swallowing any exception so a token refresh cannot crash the service.
 */
using AndroidBase;

using Android.App;
using Android.Content;
using Android.Gms.Tasks;
using Android.Util;
using Firebase.Messaging;
using Task = System.Threading.Tasks.Task;
namespace GartaRo
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class MyFirebaseIIDService : FirebaseMessagingService
    {
        const string TAG = "MyFirebaseIIDService";
        public override void OnNewToken(string token)
        {
            base.OnNewToken(token);
            try
            {
                MainController.Instance.AddToken(token);
            }
            catch { }
        }
        void SendRegistrationToServer(string token)
        {
        }
    }
}
