/*
 * Shows the registration start screen. From it the user can register by email or phone, scan a QR
 * code, open the server list or go to login. Email and phone both open RegisterPhoneMail with an
 * activation type (New for email, Reset for phone) and this screen's name as PrewWindow, which
 * RegisterActivate later passes back along the chain. ReadKeys runs once at creation and disables
 * both registration buttons when the active profile has no enabled server.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Android.Net;
using AndroidBase;

namespace GartaRo
{
    [Activity(Theme = "@style/MyThemeStart", LaunchMode = LaunchMode.SingleTask, AllowTaskReparenting = true,
      ScreenOrientation = ScreenOrientation.Portrait,
        Icon = "@drawable/icoapp_sos")]

    public class RegisterManual : BaseRegister
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The layout must be set before ReadKeys, because the view properties find their
                // views in it.
                SetContentView(Resource.Layout.register_manual);
                ReadKeys();
                // ReadKeys has already set the server label and button states when the base class
                // creation runs.
                base.OnCreate(savedInstanceState);
                NavigationUi.Instance.SetPushNotification(Intent, true);
                SetStatusBarColor(false);
            });
        }
        /// <summary>
        /// ScanQRButton and QRButton both start the QR scan with this screen's name. Without a
        /// camera the QR icon shows a server image, but the tap still calls ScanQRClick.
        /// </summary>
        protected override void SetButtons()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.SetButtons();
                PhoneButton.Click += delegate { PhoneClick(); };
                EmailButton.Click += delegate { EmailClick(); };
                ScanQRButton.Click += delegate { ScanQRClick(nameof(RegisterManual),  true); };
                RegisteredButton.Click += delegate { OpenLogin(); };
                // The server name label also opens the server list.
                ServerName.Click += delegate { OpenIpServers(); };
                if (!AppData.HasCamera)
				{
                    QRIco.SetImageResource(Resource.Drawable.server);
				}
				QRButton.Click += delegate { ScanQRClick(nameof(RegisterManual), true); };
			});
        }


		/// <summary>
		/// OpenWindow is handed to MainThread.Work with this screen's name as the caller, and
		/// Finish is called right after handing it over.
		/// </summary>
		protected void OpenIpServers()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				MainThread.Work(() =>
				{
					OpenWindow(typeof(IpServersActivity), nameof(RegisterManual), false);
				});
				
				Finish();
			});
		}
        /// <summary>
        /// Static labels only. The server label's text is set by ReadKeys, not here.
        /// </summary>
        protected override void SetLanguage()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.SetLanguage();
                TextRegistration.Text = Localize.CurrentLanguage.Register_Registration.ToUpper();
                ScanQRButton.Text = Localize.CurrentLanguage.AddServerByQR.ToUpper();
                EmailButton.Text = Localize.CurrentLanguage.Register_WithEmail.ToUpper();
                PhoneButton.Text = Localize.CurrentLanguage.Register_WithPhone.ToUpper();
                TextSignIn.Text = Localize.CurrentLanguage.Register_SighIn.ToUpper();
                RegisteredButton.Text = Localize.CurrentLanguage.Register_RegisteredUser.ToUpper();
                IPaddresOrHostLabel.Text = Localize.CurrentLanguage.Server;
            });
        }

        /// <summary>
        /// Email registration uses New, which RegisterActivate treats as the email path.
        /// </summary>
        void EmailClick()
        {
            NextClick(RegisterActivatedType.New);
        }

        /// <summary>
        /// Phone registration starts as Reset. RegisterActivate may later switch it to CallMe and
        /// back.
        /// </summary>
        void PhoneClick()
        {
            NextClick(RegisterActivatedType.Reset);
        }
        /// <summary>
        /// With zero enabled servers for the active profile, the label shows AddServer and both
        /// registration buttons are disabled. Otherwise it shows RedundancyConnection.ServerName
        /// and enables them.
        /// </summary>
        protected void ReadKeys()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
                if (RedundancyConnection.EnabledServersCount(RedundancyConnection.ActiveProfileName) == 0)
                {
                    ServerName.Text = Localize.CurrentLanguage.AddServer;
                    EmailButton.Enabled = false;
                    PhoneButton.Enabled = false;
                }
                else
    			{
					ServerName.Text = RedundancyConnection.ServerName;
					EmailButton.Enabled = true;
					PhoneButton.Enabled = true;
				}

			});
		}

        /// <summary>
        /// No resend extra is sent here, so RegisterPhoneMail opens in its first-send mode. This
        /// screen's name always goes as PrewWindow.
        /// </summary>
        protected void NextClick(RegisterActivatedType registerActivatedType)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Intent intent = new Intent();
                intent.SetClass(ApplicationContext, typeof(RegisterPhoneMail));
                intent.SetFlags(ActivityFlags.NewDocument);
                intent.PutExtra(ExtraPushType, (int)registerActivatedType);
                intent.PutExtra("PrewWindow", nameof(RegisterManual));

                StartActivity(intent);
                OverridePendingTransition(Resource.Animation.slide_fade_in,
                    Resource.Animation.slide_fade_out);
                Finish();
            });
        }


        /// <summary>
        /// Each property looks the view up on every access. A lookup exception is logged and yields
        /// null.
        /// </summary>
        public Button RegisteredButton
        {

            get
            {
                try
                {
                    return base.FindViewById<Button>(Resource.Id.registerManualRegisteredButton);
                }

                catch (System.Exception ex)
                {
                    string stackTrace = ex.StackTrace;

                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Message);

                    return null;
                }
            }
        }

        public Button ScanQRButton
        {

            get
            {
                try
                {
                    return base.FindViewById<Button>(Resource.Id.registerManualScanQRButton);
                }

                catch (System.Exception ex)
                {
                    string stackTrace = ex.StackTrace;

                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Message);

                    return null;
                }
            }
        }

        /// <summary>
        /// A layout used as a second tap target for the QR scan, next to ScanQRButton.
        /// </summary>
        public LinearLayout QRButton
        {

            get
            {
                try
                {
                    return base.FindViewById<LinearLayout>(Resource.Id.registerManualQRButton);
                }

                catch (System.Exception ex)
                {
                    string stackTrace = ex.StackTrace;

                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Message);

                    return null;
                }
            }
        }
        /// <summary>
        /// Shows the current server, or the add-server prompt, and opens the server list when
        /// tapped.
        /// </summary>
        public TextView ServerName
        {

            get
            {
                try
                {
                    return base.FindViewById<TextView>(Resource.Id.registerManualServerName);
                }

                catch (System.Exception ex)
                {
                    string stackTrace = ex.StackTrace;

                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Message);

                    return null;
                }
            }
        }
        public ImageView QRIco
        {

            get
            {
                try
                {
                    return base.FindViewById<ImageView>(Resource.Id.registerManualQRIco);
                }

                catch (System.Exception ex)
                {
                    string stackTrace = ex.StackTrace;

                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Message);

                    return null;
                }
            }
        }
        /// <summary>
        /// Labels the server field with the localized Server text.
        /// </summary>
        public TextView IPaddresOrHostLabel
        {

            get
            {
                try
                {
                    return base.FindViewById<TextView>(Resource.Id.signInIpOrHostAddress);
                }

                catch (System.Exception ex)
                {
                    string stackTrace = ex.StackTrace;

                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Message);

                    return null;
                }
            }
        }

        public TextView TextSignIn
        {

            get
            {
                try
                {
                    return base.FindViewById<TextView>(Resource.Id.registerSignInText);
                }

                catch (System.Exception ex)
                {
                    string stackTrace = ex.StackTrace;

                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Message);

                    return null;
                }
            }
        }
        public TextView TextRegistration
        {

            get
            {
                try
                {
                    return base.FindViewById<TextView>(Resource.Id.registerTextRegistration);
                }

                catch (System.Exception ex)
                {
                    string stackTrace = ex.StackTrace;

                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Message);

                    return null;
                }
            }
        }
        public Button EmailButton
        {

            get
            {
                try
                {
                    return base.FindViewById<Button>(Resource.Id.registerManualEmailButton);
                }

                catch (System.Exception ex)
                {
                    string stackTrace = ex.StackTrace;

                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Message);

                    return null;
                }
            }
        }
        public Button PhoneButton
        {

            get
            {
                try
                {
                    return base.FindViewById<Button>(Resource.Id.registerManualPhoneButton);
                }

                catch (System.Exception ex)
                {
                    string stackTrace = ex.StackTrace;

                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Message);

                    return null;
                }
            }
        }

    }
}
