/*
 * First registration screen, offering a QR scan or manual entry. On creation it loads all stored
 * servers. If the activity was started, or reached again, with the ExtraPushType extra, it goes
 * straight to RegisterManual and finishes. Otherwise it calls NavigationUi.Battery. As a
 * SingleTask activity, a later launch while it exists arrives through OnNewIntent, which repeats
 * the same extra check.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Provider;
using LocalizeBase;
using System;

namespace GartaRo
{
    [Activity(LaunchMode = Android.Content.PM.LaunchMode.SingleTask,
                          ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
                          Theme = "@style/MyThemeStart", Icon = "@drawable/icoapp_sos",
                          AllowTaskReparenting = true
                          )]
    public class RegisterStart : BaseRegister
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                SetContentView(Resource.Layout.registerstart);
            base.OnCreate(savedInstanceState);
                    
                MessageParser.Instance.ReadAllServers();
                             
                NavigationUi.Instance.SetPushNotification(Intent, true);

                SetStatusBarColor(false);
                // Only the presence of the extra is checked; its value is not read here.
                if(Intent.HasExtra(ExtraPushType))
                {
                    RegistereManual();
                }
                else
                {
                    NavigationUi.Instance.Battery();
                }
            }
            );
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            // This checks the intent parameter, not the activity's current Intent property. That
            // property is not updated here, so for this SingleTask activity it would still hold
            // the extra the activity was started with.
            if (intent.HasExtra(ExtraPushType))
            {
                RegistereManual();
            }
        }

        protected override void SetButtons()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.SetButtons();

                ScanQRButton.Click += delegate
                {
                    // Passes this screen's type name along with the scan request.
                    ScanQRClick(typeof(RegisterStart).Name, true);
                };

                ManualButton.Click += delegate
                {
                    RegistereManual();
                };
            }
            );
        }

        protected override void SetLanguage()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.SetLanguage();

                ScanQRButton.Text = Localize.CurrentLanguage.AddServerByQR.ToUpper();
                ManualButton.Text = Localize.CurrentLanguage.Register_RegisterManualy.ToUpper();
                TextOr.Text = Localize.CurrentLanguage.Register_Or.ToUpper();
            }
            );
        }

        private void RegistereManual()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Opens RegisterManual with this screen's type name as the previous window, then
                // finishes so this screen does not stay behind it.
                OpenWindow(typeof(RegisterManual), typeof(RegisterStart).Name, false);
                Finish();
            }
            );
        }

        /// <summary>
        /// Each view property looks the view up on every access. On an exception it logs the stack
        /// trace and returns null.
        /// </summary>
        public TextView TextOr
        {
            get
            {
                try
                {
                    return FindViewById<TextView>(Resource.Id.textor);
                }
                catch (Exception exp)
                {
                    string stack = exp.StackTrace;
                    EventManager.AddLog?.Invoke(stack, LogsState.Error);
                }
                return null;
            }
        }

        public Button ScanQRButton
        {
            get
            {
                try
                {
                    return FindViewById<Button>(Resource.Id.ScanQRButton);
                }
                catch (Exception exp)
                {
                    string stack = exp.StackTrace;
                    EventManager.AddLog?.Invoke(stack, LogsState.Error);
                }
                return null;
            }
        }

        public Button ManualButton
        {
            get
            {
                try
                {
                    return FindViewById<Button>(Resource.Id.ManualButton);
                }
                catch (Exception exp)
                {
                    string stack = exp.StackTrace;
                    EventManager.AddLog?.Invoke(stack, LogsState.Error);
                }
                return null;
            }
        }
    }
}
