/*
 * Draws a home-screen widget with a "Man Down" label and turns taps on it into toggle requests.
 * BuildRemoteViews fills a RemoteViews in a fixed order: the label text, then a label colour taken
 * from a flag in shared preferences, then the tap handlers. The result is pushed to every instance
 * of this provider at once. A tap comes back to this receiver as a broadcast with a plain action
 * name, and OnReceive forwards it to ControllButtons. ControllButtons flips the setting and sends
 * an update broadcast back here, which redraws the label.
 */
using System;

using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace GartaRo
{
    /// <summary>
    /// The receiver is exported and linked to the manDownWidget provider XML, so the system
    /// launcher can deliver widget updates to it.
    /// </summary>
    [BroadcastReceiver(Label = "AppWidget", Name = "com.trbonet.trboapp.AppWidget", Exported = true)]
    [IntentFilter(new[] { "android.appwidget.action.APPWIDGET_UPDATE" })]
    [MetaData("android.appwidget.provider", Resource = "@xml/manDownWidget")]
    public class AppWidget : AppWidgetProvider
    {
        // A flag counts as on when the stored int is above 0, as DataValuesBase stores it (1); a
        // missing key reads as 0, so it counts as off.
        bool GetValue(Context context, string key)
        {
            ISharedPreferences prefs = context.GetSharedPreferences("MyApp", FileCreationMode.Private);

            return prefs.GetInt(key, 0) > 0;
        }

        public override void OnEnabled(Context context)
        {
            base.OnEnabled(context);
        }

        // These strings serve as the actions of the tap PendingIntents and as the keys OnReceive
        // matches on, so each pair must stay identical.
        static string ManDownClick = "ManDown";
        static string NoMovementsClick = "NoMovements";
        static string ShakeClick = "Shake";

        public override void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
        {
            // Updating by ComponentName redraws every placed instance of this widget, not only the
            // ids passed in.
            ComponentName thisWidget = new ComponentName(context,
               Java.Lang.Class.FromType(typeof(AppWidget)).Name);

            appWidgetManager.UpdateAppWidget(thisWidget, BuildRemoteViews(context, appWidgetIds));
        }

        RemoteViews BuildRemoteViews(Context context, int[] appWidgetIds)
        {
            // The views are rebuilt from scratch on each update, so the label text, colour and tap
            // handlers must all be set again every time.
            RemoteViews widgetView = new RemoteViews(context.PackageName, Resource.Layout.ManDownWidget);

            SetTextViewText(widgetView);

            SetMandown(widgetView, context);

            RegisterClicks(context, appWidgetIds, widgetView);
            return widgetView;
        }

        private void SetTextViewText(RemoteViews widgetView)
        {
            var shotDevices = "Man Down";

            widgetView.SetTextViewText(Resource.Id.label_status_1, shotDevices);
        }

        private void SetMandown(RemoteViews widgetView, Context context)
        {
            // The colour comes from the "ManDownDetectKey" flag in the "MyApp" preferences: when
            // the flag is on, the label uses main_background; otherwise it is white.
            bool val = GetValue(context, "ManDownDetectKey");

            widgetView.SetTextViewText(Resource.Id.label_status_1, "Man Down");

            // The colour is resolved with the widget's own context, as the widget may update
            // before any screen of the app exists.
            widgetView.SetTextColor(Resource.Id.label_status_1, val ? new Color(AndroidX.Core.Content.ContextCompat.GetColor(context, Resource.Color.main_background)) : Color.White);
        }

        private void RemoveNM(Context context)
        {
            RemoteViews thisWidget = new RemoteViews(context.PackageName, Resource.Layout.ManDownWidget);

            AppWidgetManager appWidgetManager = AppWidgetManager.GetInstance(context);

            ComponentName thisWidgetOneShotClickWidget = new ComponentName(context, Java.Lang.Class.FromType(typeof(AppWidget)).Name);

            appWidgetManager.UpdateAppWidget(thisWidgetOneShotClickWidget, thisWidget);
        }

        private void UpdateCurrent(Context context)
        {
            RemoteViews thisWidget = new RemoteViews(context.PackageName, Resource.Layout.ManDownWidget);

            AppWidgetManager appWidgetManager = AppWidgetManager.GetInstance(context);

            ComponentName thisWidgetOneShotClickWidget = new ComponentName(context, Java.Lang.Class.FromType(typeof(AppWidget)).Name);

            appWidgetManager.UpdateAppWidget(thisWidgetOneShotClickWidget, thisWidget);
        }

        private void ManDownState(Context context, bool state)
        {
            RemoteViews thisWidget = new RemoteViews(context.PackageName, Resource.Layout.ManDownWidget);

            if (state)
            {
                thisWidget.SetViewVisibility(Resource.Id.imageViewManDownOn, ViewStates.Visible);

                thisWidget.SetViewVisibility(Resource.Id.imageViewManDownOff, ViewStates.Gone);
            }
            else
            {
                thisWidget.SetViewVisibility(Resource.Id.imageViewManDownOn, ViewStates.Gone);

                thisWidget.SetViewVisibility(Resource.Id.imageViewManDownOff, ViewStates.Visible);
            }
        }

        private void AdNM(Context context)
        {
            RemoteViews thisWidget = new RemoteViews(context.PackageName, Resource.Layout.ManDownWidget);
        }

        // Only the man-down "on" image and the shake image get tap handlers; appWidgetIds is not
        // read here, so callers may pass null.
        void RegisterClicks(Context context, int[] appWidgetIds, RemoteViews widgetView)
        {
            widgetView.SetOnClickPendingIntent(Resource.Id.imageViewManDownOn, GetPendingSelfIntent(context, ManDownClick));

            widgetView.SetOnClickPendingIntent(Resource.Id.imageViewShake, GetPendingSelfIntent(context, ShakeClick));
        }

        PendingIntent GetPendingSelfIntent(Context context, string action)
        {
            Intent intent = new Intent(context, typeof(AppWidget));

            intent.SetAction(action);

            // All tap intents use request code 0. They still stay separate PendingIntents because
            // their actions differ, and the action is part of intent equality. Immutable is
            // required for PendingIntents on newer Android versions.
            return PendingIntent.GetBroadcast(context, 0, intent, PendingIntentFlags.Immutable);
        }

        public override void OnReceive(Context context, Intent intent)
        {
            // For a system update that carries widget ids, base already calls OnUpdate. The app's
            // own update broadcast from ControllButtons carries no ids, so the branch below is
            // what redraws the widget in that case.
            base.OnReceive(context, intent);

            try
            {
                if (AppWidgetManager.ActionAppwidgetUpdate.Equals(intent.Action))
                {
                    RemoteViews thisWidget = BuildRemoteViews(context, null);

                    // These extra keys are spelled exactly as ControllButtons writes them,
                    // including "NoMovenets".
                    Boolean man = intent.HasExtra("ManDown");

                    Boolean nm = intent.HasExtra("NoMovenets");

                    Boolean shake = intent.HasExtra("Shake");

                    AppWidgetManager.GetInstance(context).UpdateAppWidget(new ComponentName(context, Java.Lang.Class.FromType(typeof(AppWidget)).Name), thisWidget);
                }
                else if (ControllButtons.UpdateWidget.Equals(intent.Action))
                {
                    RemoteViews widgetView = BuildRemoteViews(context, null);


                    SetMandown(widgetView, context);

                    AppWidgetManager.GetInstance(context).UpdateAppWidget(new ComponentName(context, Java.Lang.Class.FromType(typeof(AppWidget)).Name), widgetView);
                }
                else if (ManDownClick.Equals(intent.Action))
                {
                    Intent intentMD = new Intent(context, typeof(ControllButtons));

                    intentMD.SetAction(ControllButtons.MandownIntent);

                    context.SendBroadcast(intentMD);
                }
                else if (ShakeClick.Equals(intent.Action))
                {
                    Intent intentS = new Intent(context, typeof(ControllButtons));

                    intentS.SetAction(ControllButtons.ShakeIntent);

                    context.SendBroadcast(intentS);
                }
                else if (NoMovementsClick.Equals(intent.Action))
                {
                    Intent intentNM = new Intent(context, typeof(ControllButtons));

                    intentNM.SetAction(ControllButtons.NoMovementsIntent);

                    context.SendBroadcast(intentNM);
                }
            }
            catch (Exception e)
            {
                // Any failure while building views or sending broadcasts is shown as a short toast
                // instead of crashing the receiver.
                Toast.MakeText(context, e.Message, ToastLength.Short).Show();

            }


        }
    }
}
