/*
 * Handles the widget's toggle requests and then tells the widget to redraw. For the man-down,
 * shake and no-movements actions, it reads the current setting through
 * MainController.Instance.Settings and writes back its negation. After any action, even one it
 * doesn't recognise, it sends an explicit APPWIDGET_UPDATE broadcast to AppWidget with three state
 * extras from AppData.CurrentRegisterService. Every exception is swallowed.
 */
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.OS;

namespace GartaRo
{
    [BroadcastReceiver(Enabled = true)]
    [IntentFilter(new string[] { ControllButtons.UpdateWidget })]
    public class ControllButtons : BroadcastReceiver
    {
        // These action strings are how AppWidget addresses this receiver; UpdateWidget is also its
        // declared intent filter.
        public const string MandownIntent = "com.trbonet.trbosos.Mandown";
        public const string NoMovementsIntent = "com.trbonet.trbosos.NoMovements";
        public const string ShakeIntent = "com.trbonet.trbosos.Shake";
        public const string UpdateWidget = "com.trbonet.trbosos.APPWIDGET_UPDATE";

        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                var action = intent.Action;

                switch (action)
                {
                    case MandownIntent:
                        // This is a read-then-write toggle: a stored true becomes false and the
                        // reverse. Two taps processed in a row leave the setting unchanged.
                        var manDawn = !MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ManDown);
                        MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ManDown, manDawn);

                        break;

                    case ShakeIntent:
                        var shake = !MainController.Instance.Settings.ValueSetting(SwitchElemetnName.Shake);
                        MainController.Instance.Settings.ValueSetting(SwitchElemetnName.Shake, shake);
                        break;

                    case NoMovementsIntent:
                        var noMovements = !MainController.Instance.Settings.ValueSetting(SwitchElemetnName.NoMovements);
                        MainController.Instance.Settings.ValueSetting(SwitchElemetnName.NoMovements, noMovements);
                        break;
                }



                // Setting the component makes this an explicit broadcast, so it reaches AppWidget
                // whatever its intent filters are. If anything above throws, execution jumps to
                // the catch and no redraw is sent.
                Intent actionintent = new Intent(context, typeof(AppWidget));

                actionintent.SetAction(AppWidgetManager.ActionAppwidgetUpdate);

                actionintent.PutExtra("ManDown", AppData.CurrentRegisterService.ManDown);

                actionintent.PutExtra("NoMovenets", AppData.CurrentRegisterService.NoMovements);

                actionintent.PutExtra("Shake", AppData.CurrentRegisterService.Shake);

                context.SendBroadcast(actionintent);

                if ((int)Build.VERSION.SdkInt >= 23)
                {
                    if (action.Equals("android.app.action.INTERRUPTION_FILTER_CHANGED"))
                    {
                        var notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
                    }
                }
            }
            catch
            {

            }
        }
    }
}
