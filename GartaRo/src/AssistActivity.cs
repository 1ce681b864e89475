/*
 * Takes assist, search long-press and voice-command intents, sends the user on to another screen
 * and closes itself at once. If both the mobile service instance and the main app activity exist,
 * it reopens AppActivity. In that case, when the hardware PTT button setting is on, it also clears
 * the Bluetooth SCO timestamps and raises a PTT key-down event. Otherwise it starts the loading
 * screen in a new task. The whole decision runs inside TryCatchMethod.ActionTryCatch, and the key
 * overrides only defer to the base class.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Content;
using AndroidX.AppCompat.App;
using AndroidX.DrawerLayout.Widget;
using static Android.Views.GestureDetector;
using Android.Content.PM;
using AndroidX.Core.View;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using Android.Graphics;
using AndroidX.Core.Widget;
using AndroidX.RecyclerView.Widget;
using Android.Views.InputMethods;
using AndroidX.ViewPager.Widget;
using Android.Locations;
using Android.Telephony;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.App;
using Android.Net;
using Android.Runtime;
using static Android.Provider.Settings;
using Android.Text;
using Android.Text.Style;
using AndroidX.Core.Graphics;

namespace GartaRo
{
    /// <summary>
    /// No layout is ever set, because OnCreate finishes the activity in both branches.
    /// </summary>
    [Activity(LaunchMode = LaunchMode.SingleInstance, Exported = true, Theme = "@style/Theme.AppCompat.Translucent")]
    [IntentFilter(
        new[] { Android.Content.Intent.ActionAssist, Android.Content.Intent.ExtraAssistContext, Android.Content.Intent.ActionSearchLongPress, Android.Content.Intent.ActionVoiceCommand },
        Categories = new[] { Android.Content.Intent.CategoryDefault })]
    public class AssistActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            TryCatchMethod.ActionTryCatch(()=> {
                if (TRBOnetMobileService.Instance != null && NavigationUi.Instance.AppActivityMain != null)
                {
                    Intent intent = new Intent();
                    intent = new Intent(this.ApplicationContext, typeof(AppActivity));
                    intent.SetFlags(ActivityFlags.NewDocument);
                    StartActivity(intent);
                    Finish();
                    // Both SCO timestamps are nulled before the PTT down event is raised, so its
                    // handler sees no earlier connect or disconnect time.
                    if (MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ptt_hard_btn_enable))
                    {
                        BluetoothSCO.ConnectedSCOTime = null;
                        BluetoothSCO.DisconnectSCOTime = null;
                        EventManager.PTTHardButtonEvent?.Invoke(true, PTTModeType.keyevent_acion_down);
                    }
                }
                else
                {
                    Intent intent = LoadingActivity.GetLoadingIntent(this.ApplicationContext);
                    // NewTask puts the loading screen in its own task, apart from this
                    // single-instance activity.
                    intent.AddFlags(ActivityFlags.NewTask);
                    this.StartActivity(intent);
                    Finish();
                }
            });
        }

        public override bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            return base.OnKeyUp(keyCode, e);
        }

        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            return base.OnKeyDown(keyCode, e);
        }
    }
}
