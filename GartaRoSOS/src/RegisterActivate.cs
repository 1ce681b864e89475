/*
 * Runs the activation-code step of registration: it shows where the code was sent, accepts a
 * four-character code, and on Activate derives a connection password from it and asks the shared
 * connection service to activate the user. The reply comes back through the RegisterUserSuccess
 * and OnRegisterFailureAction delegates from BaseRegister. ActivateClick points them at OpenRadio,
 * which resets registration data and opens MainActivity, and at Failure, which counts wrong codes
 * and limits the input. Resend, call-me and back all return to RegisterPhoneMail with the current
 * activation type. Registration state shared with other screens lives in AppData.RegisterInfo.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Text;
using Google.Android.Material.TextField;
using AndroidBase;

namespace GartaRo
{
    [Activity(Theme = "@style/MyThemeStart", AlwaysRetainTaskState = true, LaunchMode = LaunchMode.SingleTask ,
        ScreenOrientation = ScreenOrientation.Portrait, 
        Icon = "@drawable/icoapp_sos")]

    public class RegisterActivate : BaseRegister
    {
        /// <summary>
        /// Selects the email path (New) or the phone path (any other value). It is read from the
        /// intent in OnCreate, may be changed by ResendSMS and СallMe, and is passed on to
        /// RegisterPhoneMail.
        /// </summary>
        RegisterActivatedType _activatedType;
        /// <summary>
        /// Starts false and nothing in this class sets it true, so by default the call button gets
        /// no click handler, its panel stays gone and its text is never written.
        /// </summary>
        protected bool EnableCallMe = false;
        /// <summary>
        /// Set by OpenRadio before Finish, so OnDestroy leaves Activated true after a successful
        /// activation.
        /// </summary>
        private bool _openRadio;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // No reply handlers are set until ActivateClick assigns them, so handlers from an
                // earlier request are dropped here.
                RegisterUserSuccess = null;
                OnRegisterFailureAction = null;

                AppData.RegisterInfo.Activated = true;
                AppData.RegisterInfo.Register = false;

                _prewWindow = string.Empty;
                _prewPrewWindow = string.Empty;
                _activatedType = default(RegisterActivatedType);

                SetContentView(Resource.Layout.register_activate);

                // Reading Extras assumes the intent carries extras. The int is cast back to the
                // enum that RegisterPhoneMail callers write under the same ExtraPushType key.
                _activatedType = (RegisterActivatedType)Intent.Extras.GetInt(ExtraPushType);

                // When these extras are absent the fields stay empty, and OpenPhoneMail then sends
                // no PrewWindow extra.
                if (Intent.HasExtra("PrewWindow"))
                {
                    _prewWindow = Intent.Extras.GetString("PrewWindow");
                }

                if (Intent.HasExtra(PrewPrewWindowStr))
                {
                    _prewPrewWindow = Intent.Extras.GetString(PrewPrewWindowStr);
                }

                SetBlackBg(false);
                // The layout, activation type and previous-window names are in place before the
                // base class runs its creation steps.
                base.OnCreate(savedInstanceState);
                StopLoading();
                NavigationUi.Instance.SetPushNotification(Intent, true);

                StartTimerButton();

                // Clears the field and applies the wrong-attempt limit from
                // AppData.RegisterInfo.Count.
                SetInput();

            });
        }

		protected override void OnDestroy()
		{
			// Activated is cleared here, unless activation succeeded, so no other screen sees the
			// activation state after this one closes.
			if (!_openRadio)
			{
				AppData.RegisterInfo.Activated = false;
			}
            _openRadio = false;
            base.OnDestroy();
		}
		/// <summary>
		/// Handlers are attached with +=, so each call adds another subscription. The single
		/// TextChanged call near the end sets the Activate button for the empty field.
		/// </summary>
		protected override void SetButtons()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.SetButtons();
                ActivateButton.Click += delegate { ActivateClick(); };
                BackButton.Click += delegate { BackClick(); };
                ResendButton.Click += delegate { ResendSMS(); };
                if (EnableCallMe)
                {
                    CallButton.Click += delegate { СallMe(); };
                }
                CancelButtonButton.Click += CancelClick;
                CancelButtonButton.Visibility = ViewStates.Visible;
                // This lookup is wrapped on its own, so an exception here does not skip the
                // text-change hookup and input type below.
                TryCatchMethod.ActionTryCatch(() =>
                {
                    // Shown only when call-me is enabled and the code went by phone, because the
                    // email path (New) has no call option.
                    FindViewById(Resource.Id.registerActivateButtonPanel2).Visibility =
                    (EnableCallMe && _activatedType != RegisterActivatedType.New) ? ViewStates.Visible
                    : ViewStates.Gone;
				});
                InputField.TextChanged += (sender, e) => { TextChanged(); };
                TextChanged();
                InputField.InputType = InputTypes.ClassNumber;
            });
        }

        /// <summary>
        /// AppData.RegisterInfo.Count is the number of wrong codes, raised by Failure on status
        /// 401. From 0 to 2 the field stays enabled, with no hint at 0, ActivateAttempts2 at 1 and
        /// ActivateAttempts1 at 2. At 3 or more, and also for a negative count, the field is
        /// disabled and ActivateRequest is shown, so a new code must be requested. Example: after
        /// one wrong code Count is 1 and the hint is ActivateAttempts2.
        /// </summary>
        protected void SetInput()
        {
            InputField.Text = string.Empty;

            switch (AppData.RegisterInfo.Count)
            {
                case 0:
                    InputField.Enabled = true;
                    InputField.Hint = string.Empty;
                    break;
                case 1:
                    InputField.Enabled = true;
                    InputField.Hint = Localize.CurrentLanguage.ActivateAttempts2;
                    break;
                case 2:
                    InputField.Enabled = true;
                    InputField.Hint = Localize.CurrentLanguage.ActivateAttempts1;
                    break;
                default:
                    InputField.Enabled = false;
                    InputField.Hint = Localize.CurrentLanguage.ActivateRequest;
                    break;
            }
        }

        /// <summary>
        /// Activate is enabled only when the field holds exactly four characters. For example "123"
        /// disables it and "1234" enables it.
        /// </summary>
        protected override void TextChanged()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.TextChanged();
                int len = 4;

                ActivateButton.Enabled = InputField.Text.Length == len;
            });
        }

        /// <summary>
        /// Back is ignored while the inherited _connectionState flag is set. Otherwise it acts like
        /// the Back button.
        /// </summary>
        public override void OnBackPressed()
        {
            if (_connectionState)
            {
                return;
            }
            BackClick();
        }

        /// <summary>
        /// time is the remaining countdown. Above zero, resend (and call, on the phone path) are
        /// disabled and labelled with the count, for example 30 gives sendText + " (30 " + Sec +
        /// ")". At zero or below they are re-enabled with plain labels. The call button's text is
        /// written only when EnableCallMe is true.
        /// </summary>
        protected override void SetTimer(int time)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string callText = Localize.CurrentLanguage.Register_ResendCallMe.ToUpper();
                string sendText = _activatedType == RegisterActivatedType.New
               ? Localize.CurrentLanguage.Register_ResendEmail.ToUpper()
               : Localize.CurrentLanguage.Register_ResendSMS.ToUpper();
                if (time <= 0)
                {
                    ResendButton.Text = sendText;
                    ResendButton.Enabled = true;
                    if (_activatedType != RegisterActivatedType.New)
                    {
                        CallButton.Enabled = true;
                    }
                }
                else
                {
                    ResendButton.Text = sendText + " (" + time.ToString() + " " + Localize.CurrentLanguage.Sec + ")";
                    ResendButton.Enabled = false;
                    if (_activatedType != RegisterActivatedType.New)
                    {
                        callText += " (" + time.ToString() + " " + Localize.CurrentLanguage.Sec + ")";
                        CallButton.Enabled = false;
                    }
                }

                if (EnableCallMe)
                {
                    CallButton.Text = callText;
                }
            });
        }

        /// <summary>
        /// New selects the email wording and anything else the phone wording. Either way, the
        /// address the code was sent to is read from AppData.RegisterInfo.PhoneEmail and appended
        /// after a newline.
        /// </summary>
        protected override void SetLanguage()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.SetLanguage();
                BackButton.Text = Localize.CurrentLanguage.Back.ToUpper();
                ActivateButton.Text = Localize.CurrentLanguage.Register_Activate.ToUpper();
                TextInput.Text = Localize.CurrentLanguage.Register_ActivatedCode;
                TextActivated.Text = Localize.CurrentLanguage.Register_Activation.ToUpper();

                string txt = string.Empty;
                if (_activatedType == RegisterActivatedType.New)
                {
                    txt = Localize.CurrentLanguage.Register_ActivateEmailInfo;
                    ResendButton.Text = Localize.CurrentLanguage.Register_ResendEmail.ToUpper();
                    txt += "\n" + Localize.CurrentLanguage.Email + ":" + AppData.RegisterInfo.PhoneEmail;
                }
                else
                {
                    txt = Localize.CurrentLanguage.Register_ActivatePhoneInfo;
                    ResendButton.Text = Localize.CurrentLanguage.Register_ResendSMS.ToUpper();
                    txt += "\n" + Localize.CurrentLanguage.Register_PhoneNumber + ":" + AppData.RegisterInfo.PhoneEmail;
                }

                TextActivatedInfo.Text = txt;
                if (EnableCallMe)
                {
                    CallButton.Text = Localize.CurrentLanguage.Register_ResendCallMe.ToUpper();
                }
            });
        }



		/// <summary>
		/// After a successful activation, stores the server addresses of the active redundancy
		/// profile through MessageParser.
		/// </summary>
		public void SaveLoginPassword()
		{
			AddIp(RedundancyConnection.ActiveProfileName);
		}

		protected void AddIp(string profileName)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{

				MessageParser.Instance.SaveAllIps(profileName);

			});
		}
		/// <summary>
		/// Success handler assigned in ActivateClick. It stops waiting for the server answer and
		/// stops the port first, then replaces the registration record and clears the handlers.
		/// Only after that does it start AutoConnect, save the addresses and move to MainActivity.
		/// </summary>
		public void OpenRadio(string code)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _openRadio = true;

                MainController.Instance.StopWaiteServerAnswer();
                MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.StopPort);
                // A fresh record drops the entered code, contact and attempt count. Activated and
                // Count are then set explicitly on it.
                AppData.RegisterInfo = new RegisteDataType();
                RegisterUserSuccess = null;
                OnRegisterFailureAction = null;

                AppData.RegisterInfo.Activated = true;
                AppData.RegisterInfo.Register = false;
                AppData.RegisterInfo.Count = 0;

                Intent intent = new Intent(ApplicationContext, typeof(MainActivity));
                intent.SetFlags(ActivityFlags.NewDocument);
                MainController.Instance.AutoConnect();
                SaveLoginPassword();
                StartActivity(intent);
                OverridePendingTransition(Resource.Animation.slide_fade_in,
                    Resource.Animation.slide_fade_out);
                Finish();
            });
        }

        /// <summary>
        /// Failure handler assigned in ActivateClick. Status 401 counts as a wrong code, so the
        /// attempt counter rises and a localized message replaces the server text. Any other status
        /// shows the server's statusText. SetInput then re-applies the limit, so the third 401
        /// (Count 0→1→2→3) disables the field.
        /// </summary>
        void Failure(string statusText, int statusCode, string sipMessage)
        {
            if (statusCode == 401)
            {
                AppData.RegisterInfo.Count++;

                RegisterFailureAlert(Localize.CurrentLanguage.RegisterActivatedIsIncorrect, statusCode);
            }
            else
            {
                RegisterFailureAlert(statusText, statusCode);
            }

            SetInput();
        }
		/// <summary>
		/// Stores the typed code, assigns the reply handlers and derives the connection password.
		/// It then asks the service to drop the current SIP registration and to send the
		/// activation, in that order.
		/// </summary>
		void ActivateClick()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
                AppData.RegisterInfo.ActivateCode = InputField.Text;
				AppData.RegisterInfo.Activated = true;

				RegisterUserSuccess = OpenRadio;
				OnRegisterFailureAction = Failure;

				AppData.RemoveAllAction();
				RegisterCode.Decode(MainController.Instance.SipValue, AppData.RegisterInfo.SendRegister);
				// The third ';'-separated field of the decoded RegisterCode is combined with the
				// typed code by CalcPass. If there are fewer than three fields, an exception ends
				// the method before any service request.
				string cod = RegisterCode.Decode(MainController.Instance.SipValue, AppData.RegisterInfo.RegisterCode).Split(';')[2];
				RedundancyConnection.SetPassword = RegisterCode.CalcPass(AppData.RegisterInfo.ActivateCode, cod);
				AppData.SIPRegistered = false;

				MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.UnregistrationSip);
				MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.ActivateUser);

				// The wait animation and dark background stay up while the inherited connection
				// step runs.
				StartAnimationWait();
				ConnectionClick();
				SetBlackBg(true);
			});
		}

		/// <summary>
		/// A CallMe type turns back into Reset, so the resend goes by SMS. New stays New and
		/// resends the email.
		/// </summary>
		protected void ResendSMS()
        {
            if (_activatedType == RegisterActivatedType.CallMe)
            {
				_activatedType = RegisterActivatedType.Reset;
			}
            OpenPhoneMail(true);
        }

        /// <summary>
        /// Switches to CallMe and returns to RegisterPhoneMail in resend mode.
        /// </summary>
        protected void СallMe()
        {
            _activatedType = RegisterActivatedType.CallMe;
            OpenPhoneMail(true);
        }

        /// <summary>
        /// Clears the reply handlers, then returns to RegisterPhoneMail without the resend flag.
        /// </summary>
        protected override void BackClick()
        {
            RegisterUserSuccess = null;
			OnRegisterFailureAction = null;

			OpenPhoneMail();
        }

        /// <summary>
        /// The window before this one's predecessor becomes RegisterPhoneMail's PrewWindow, so a
        /// return path such as RegisterManual is kept. This activity finishes after starting the
        /// next.
        /// </summary>
        protected void OpenPhoneMail(bool resend = false)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Intent intent = new Intent();
                intent.SetClass(ApplicationContext, typeof(RegisterPhoneMail));
                intent.SetFlags(ActivityFlags.NewDocument);
                intent.PutExtra(ExtraPushType, (int)_activatedType);
                intent.PutExtra(ExtraResend, resend);
                if (!string.IsNullOrEmpty(_prewPrewWindow))
                {
                    intent.PutExtra("PrewWindow", _prewPrewWindow);
                }

                StartActivity(intent);
                OverridePendingTransition(Resource.Animation.slide_fade_in,
                    Resource.Animation.slide_fade_out);
                Finish();
            });
        }


        /// <summary>
        /// Each view property looks the view up again on every access. If the lookup throws, it
        /// logs the stack trace and returns null.
        /// </summary>
        public Button ResendButton
        {
            
            get
            {
                try
                {
                    return base.FindViewById<Button>(Resource.Id.registerActivateResend);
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
        /// Its text length decides whether ActivateButton is enabled, and SetInput may disable it
        /// after too many wrong codes.
        /// </summary>
        public TextInputEditText InputField
        {

            get
            {
                try
                {
                    return base.FindViewById<TextInputEditText>(Resource.Id.activateInputField);
                }

                catch (System.Exception ex)
                {
                    string stackTrace = ex.StackTrace;

                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Message);

                    return null;
                }
            }
        }
        public TextView TextInput
        {

            get
            {
                try
                {
                    return base.FindViewById<TextView>(Resource.Id.activateInputHint);
                }

                catch (System.Exception ex)
                {
                    string stackTrace = ex.StackTrace;

                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Message);

                    return null;
                }
            }
        }
        public TextView TextActivated
        {

            get
            {
                try
                {
                    return base.FindViewById<TextView>(Resource.Id.registerActivateTextActivated);
                }

                catch (System.Exception ex)
                {
                    string stackTrace = ex.StackTrace;

                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Message);

                    return null;
                }
            }
        }
        public TextView TextActivatedInfo
        {

            get
            {
                try
                {
                    return base.FindViewById<TextView>(Resource.Id.registerActivateTextActivatedInfo);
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
        /// Wired and labelled only when EnableCallMe is true, and enabled by SetTimer only on the
        /// phone path.
        /// </summary>
        public Button CallButton
        {

            get
            {
                try
                {
                    return base.FindViewById<Button>(Resource.Id.registerActivateCall);
                }

                catch (System.Exception ex)
                {
                    string stackTrace = ex.StackTrace;

                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Message);

                    return null;
                }
            }
        }
        public Button BackButton
        {

            get
            {
                try
                {
                    return base.FindViewById<Button>(Resource.Id.registerActivateBackButton);
                }

                catch (System.Exception ex)
                {
                    string stackTrace = ex.StackTrace;

                    EventManager.AddLog?.Invoke(stackTrace, LogsState.Message);

                    return null;
                }
            }
        }
        public Button ActivateButton
        {

            get
            {
                try
                {
                    return base.FindViewById<Button>(Resource.Id.registerActivateActivateButton);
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
