/*
 * Registration screen where the user enters a phone number or an email address, chosen by the
 * RegisterActivatedType in the intent extra. TextChanged cleans the input as it is typed and
 * decides whether Next is enabled. During a resend countdown to the same address and server, Next
 * is disabled and shows the seconds left. Next either goes straight to RegisterActivate, when the
 * entered value and server match the last successful registration, or starts a register request
 * and waits for the RegisterSuccess or RegisterFailureAlert callback. Progress is kept in
 * AppData.RegisterInfo and RedundancyConnection, which this screen shares with the other
 * registration screens.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using LocalizeBase;
using System;

namespace GartaRo
{
    [Activity(LaunchMode = Android.Content.PM.LaunchMode.SingleTask,
                          ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
                          Theme = "@style/MyThemeStart", Icon = "@drawable/icoapp_sos",
                          AllowTaskReparenting = true
                          )]
    public class RegisterPhoneMail : BaseRegister
    {
        /// <summary>
        /// Read from the ExtraPushType extra in OnCreate. It controls input cleaning, validation,
        /// labels and keyboard type, and is passed on to RegisterActivate.
        /// </summary>
        private RegisterActivatedType _activatedType;
        private static bool _openActivate;

        /// <summary>
        /// Characters allowed in phone and WhatsApp input. Every other character is removed in
        /// TextChanged.
        /// </summary>
        protected const string ValidNum = "+0123456789";
        /// <summary>
        /// Seconds left on the resend countdown, set through SetTimer. It only affects the Next
        /// button while it is between 1 and 60.
        /// </summary>
        protected int _time;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The register callbacks are cleared first, so a result from an earlier request
                // cannot reach this new screen.
                RegisterUserSuccess = null;
                OnRegisterFailureAction = null;
                AppData.RegisterInfo.Register = true;
                AppData.RegisterInfo.Activated = false;
                DataValues.Instance.AutoConnect = false;
                SetContentView(Resource.Layout.registerphonemail);

                if (Intent.HasExtra(ExtraPushType))
                {
                    _activatedType = (RegisterActivatedType)Intent.Extras.GetInt(ExtraPushType);
                }

                _prewWindow = string.Empty;
                if (Intent.HasExtra("PrewWindow"))
                {
                    _prewWindow = Intent.Extras.GetString("PrewWindow");
                }
                bool resend = false;
                if (Intent.HasExtra(ExtraResend))
                {
                    resend = Intent.Extras.GetBoolean(ExtraResend);
                }

                SetBlackBg(false);

                NavigationUi.Instance.SetPushNotification(Intent, true);

                StopLoading();
                base.OnCreate(savedInstanceState);

                // From the second attempt on, or on a resend, the saved address is cleared.
                // OpenNext then cannot match the last registration and sends a new register
                // request.
                if ((AppData.RegisterInfo.Count >= 2) || resend)
                {
                    AppData.RegisterInfo.PhoneEmail = string.Empty;
                }

                // A resend submits at once. Otherwise the button countdown is started.
                if (resend)
                {
                    NextClick();
                }
                else
                {
                    StartTimerButton();
                }
            }
            );
        }

        protected override void OnDestroy()
        {
            _openActivate = false;
            AppData.RegisterInfo.Register = false;
            base.OnDestroy();
        }

        protected override void SetButtons()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.SetButtons();

                // Prefills the field with the address of the last registration, if any.
                InputField.Text = AppData.RegisterInfo.PhoneEmail;

                NextButton.Click += delegate
                {
                    NextClick();
                };

                BackButton.Click += delegate
                {
                    BackClick();
                };

                // The Cancel button is hidden on this screen.
                CancelButtonButton.Visibility = ViewStates.Invisible;
                InputField.TextChanged += delegate
                {
                    TextChanged();
                };
                // Called once here so the Next button state matches the prefilled text before any
                // typing.
                TextChanged();

            }
            );
        }

        protected override void TextChanged()
        {
            base.TextChanged();
             
            string val = InputField.Text;
            bool changeExtra = false;
            // Spaces are stripped for every type, email included.
            if((val.Length >= 1) && val.Contains(" "))
            {
                val = val.Replace(" ", "");
                changeExtra = true;
            }
            if ((_activatedType == RegisterActivatedType.Phone) || (_activatedType == RegisterActivatedType.WhatsApp))
            {
                int index = -1;
                if (val.Length > 0)
                {
                    index = val.LastIndexOf("+");
                }
                // An index other than 0 means there is no '+', or a '+' is not at the start. All
                // '+' are then removed and one is put in front, so "1234+5" becomes "+12345" and
                // an empty field becomes "+".
                if (index != 0)
                {
                    val = val.Replace("+", "");
                    val = "+" + val;
                    changeExtra = true;
                }
                string cont = "";
                foreach(char item in val)
                {
                    if(!ValidNum.Contains(item))
                    {
                        cont += item.ToString();
                    }
                }
                // Every character outside ValidNum is removed, so "+12a3" becomes "+123".
                if(cont.Length > 0)
                {
                    foreach(char item in cont)
                    {
                        val = val.Replace(item.ToString(), "");
                    }
                    changeExtra = true;
                }
            }

            // Writing Text raises TextChanged again, but that pass finds nothing left to change,
            // so changeExtra stays false and the calls stop. The cursor is moved to the end after
            // the rewrite.
            if(changeExtra)
            {
                InputField.Text = val;
                InputField.SetSelection(InputField.Text.Length);
            }

            // At least 7 characters are needed for any type, the leading '+' included. Phone and
            // WhatsApp input gets no further check.
            bool enabled = (val.Length >= 7);

            if (enabled)
            { 
                switch (_activatedType)
                {
                    case RegisterActivatedType.EMail:
                        int index = val.IndexOf("@");
                        if((index == -1) || (index == 0) || ((val.Length - index) < 5))
                        {
                            enabled = false;
                        }
                        else if(val.LastIndexOf("@") != index)
                        {
                            enabled = false;
                        }
                        else
                        {
                            int indexD = val.LastIndexOf(".");
                            // The last '.' must come after the '@' and must not be the final
                            // character. Input containing ".." or "," is refused.
                            if ((indexD == -1) || (indexD < index) || (indexD == (val.Length -1)))
                            {
                                enabled = false;
                            }
                            else if (val.Contains("..") || val.Contains(","))
                            {
                                enabled = false;
                            }
                        }
                        break;
                }
            }

            string val2 = InputField.Text + RedundancyConnection.IpAdressValue;
            string val3 = AppData.RegisterInfo.PhoneEmail + AppData.RegisterInfo.Server;

            string val4 = Localize.CurrentLanguage.Register_Next.ToUpper();
            // During the countdown (_time 1 to 60), from the second attempt on, and only while the
            // field plus current server still equals the saved address plus server, Next is
            // disabled and labelled, for example, with "(42 " and the localized seconds word and
            // ")". Editing the address ends this lock at once.
            if ((AppData.RegisterInfo.Count >= 2) && (_time > 0) && (_time <= 60) && (val2 == val3))
            {
                NextButton.Text = val4 + " (" + _time.ToString() + " " + Localize.CurrentLanguage.Sec + ")";
                NextButton.Enabled = false;
            }
            else
            {
                NextButton.Text = val4;
                NextButton.Enabled = enabled;
            }
        }

        protected override void SetLanguage()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.SetLanguage();

                BackButton.Text = Localize.CurrentLanguage.Back.ToUpper();
                NextButton.Text = Localize.CurrentLanguage.Register_Next.ToUpper();
                switch (_activatedType)
                {
                    case RegisterActivatedType.EMail:
                        TextVerification.Text = Localize.CurrentLanguage.Register_VerificationEmail.ToUpper();
                        TextVerificationInfo.Text = Localize.CurrentLanguage.Register_VerificationEmailInfo;
                        TextInput.Text = Localize.CurrentLanguage.Email;
                        InputField.InputType = InputTypes.TextVariationEmailAddress;
                        break;

                    // Phone and WhatsApp share the same labels and the phone keyboard.
                    case RegisterActivatedType.Phone:
                        TextVerification.Text = Localize.CurrentLanguage.Register_VerificationPhone.ToUpper();
                        TextVerificationInfo.Text = Localize.CurrentLanguage.Register_VerificationPhoneInfo;
                        TextInput.Text = Localize.CurrentLanguage.Register_PhoneNumber;
                        InputField.InputType = InputTypes.ClassPhone;
                        break;

                    case RegisterActivatedType.WhatsApp:
                        TextVerification.Text = Localize.CurrentLanguage.Register_VerificationPhone.ToUpper();
                        TextVerificationInfo.Text = Localize.CurrentLanguage.Register_VerificationPhoneInfo;
                        TextInput.Text = Localize.CurrentLanguage.Register_PhoneNumber;
                        InputField.InputType = InputTypes.ClassPhone;
                        break;
                }
            }
            );
        }

        private void NextClick()
        {
            StartAnimationWait();
            OpenNext();
        }

        private void OpenActivate()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The callbacks are cleared so no register result reaches this screen after it
                // finishes. RegisterManual's name and the PrewWindow value are passed on to the
                // activation screen.
                _openActivate = true;
                RegisterUserSuccess = null;
                OnRegisterFailureAction = null;
                Intent intent = new Intent();
                intent.SetClass(ApplicationContext, typeof(RegisterActivate));
                intent.SetFlags(ActivityFlags.NewDocument);
                intent.PutExtra(ExtraPushType, (int)_activatedType);
                intent.PutExtra(ExtraPrewType, typeof(RegisterManual).Name);
                intent.PutExtra("PrewWindow", _prewWindow);
                StartActivity(intent);
                this.OverridePendingTransition(Resource.Animation.trans_left_in, Resource.Animation.trans_left_out);
                Finish();
            }
            );
        }

        protected override void SetTimer(int time)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _time = time;
                // Re-evaluates the Next button so the countdown label updates on every tick.
                TextChanged();
            }
            );
        }

        private void RegisterSuccess(string sipMessage)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                OnRegisterFailureAction = null;
                RegisterUserSuccess = null;
                Unregister();
                // The count is reset and the registered address and server are saved. OpenNext
                // compares against this pair to skip a new request next time.
                AppData.RegisterInfo.Count = 0;
                AppData.RegisterInfo.PhoneEmail = RedundancyConnection.SipValue;
                AppData.RegisterInfo.Server = RedundancyConnection.IpAdressValue;
                AppData.RegisterInfo.LastConnect = DateTime.UtcNow;
                AppData.RegisterInfo.Register = false;

                var parseRegMessage = ParseInfo.MessageStrParse(sipMessage);
                var registerCode = ParseInfo.ParseCallInfo(parseRegMessage, "registerCode");
                var activateCode = ParseInfo.ClearSymbols(registerCode);
                // A reply without a usable registerCode is reported through RegisterFailureAlert
                // with code 408. Otherwise the code is stored and activation opens.
                if (string.IsNullOrEmpty(activateCode))
                {
                    RegisterFailureAlert("", 408, "");
                }
                else
                {
                    AppData.RegisterInfo.RegisterCode = activateCode;
                    OpenActivate();
                }

            }
            );
        }

        private void OpenNext()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                string name = InputField.Text.Trim();
                AppData.RegisterInfo.CurrentRegisteType = _activatedType;
                AppData.RegisterInfo.Register = true;
                // The SIP value and an empty password are set before the empty check, so they
                // change even when nothing is submitted.
                RedundancyConnection.SetSip = name;
                RedundancyConnection.SetPassword = "";
                OnRegisterFailureAction = null;

                string value1 = name + RedundancyConnection.IpAdressValue;
                string value2 = AppData.RegisterInfo.PhoneEmail + AppData.RegisterInfo.Server;

                if (string.IsNullOrEmpty(name))
                    return;

                // Same address and server as the last successful registration: no new request is
                // sent and activation opens directly.
                if (value1 == value2)
                {
                    OpenActivate();
                    return;
                }

                // The callbacks are attached before the service is started so the reply is not
                // missed. SIPRegistered is reset before connecting.
                RegisterUserSuccess = RegisterSuccess;
                OnRegisterFailureAction = RegisterFailureAlert;
                MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.Register);
                AppData.SIPRegistered = false;
                ConnectionClick();
            }
            );
        }

        public override void OnBackPressed()
        {
            // Back is ignored while a connection attempt is in progress.
            if(_connectionState)
            {
                return;
            }
            BackClick();
        }

        protected override void BackClick()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Clearing the saved pair means a later visit always sends a fresh request. Back
                // leads to RegisterStart only when that was the previous window; otherwise it
                // leads to RegisterManual.
                AppData.RegisterInfo.PhoneEmail = string.Empty;
                AppData.RegisterInfo.Server = string.Empty;
                Intent intent = new Intent();
                if (_prewWindow == typeof(RegisterStart).Name)
                {
                    intent.SetClass(ApplicationContext, typeof(RegisterStart));
                }
                else
                {
                    intent.SetClass(ApplicationContext, typeof(RegisterManual));
                }
                intent.SetFlags(ActivityFlags.NewDocument);
                StartActivity(intent);
                this.OverridePendingTransition(Resource.Animation.trans_left_in, Resource.Animation.trans_left_out);
                Finish();
            }
            );
        }

        /// <summary>
        /// Each view property looks the view up again on every access. On an exception it logs the
        /// stack trace and returns null.
        /// </summary>
        public Button BackButton
        {
            get
            {
                try
                {
                    return FindViewById<Button>(Resource.Id.BackButton);
                }
                catch (Exception exp)
                {
                    string stack = exp.StackTrace;
                    EventManager.AddLog?.Invoke(stack, LogsState.Error);
                }
                return null;
            }
        }

        public TextView TextInput
        {
            get
            {
                try
                {
                    return FindViewById<TextView>(Resource.Id.textinput);
                }
                catch (Exception exp)
                {
                    string stack = exp.StackTrace;
                    EventManager.AddLog?.Invoke(stack, LogsState.Error);
                }
                return null;
            }
        }

        public Google.Android.Material.TextField.TextInputEditText InputField
        {
            get
            {
                try
                {
                    return FindViewById<Google.Android.Material.TextField.TextInputEditText>(Resource.Id.inputEditTextField);
                }
                catch (Exception exp)
                {
                    string stack = exp.StackTrace;
                    EventManager.AddLog?.Invoke(stack, LogsState.Error);
                }
                return null;
            }
        }

        public TextView TextVerification
        {
            get
            {
                try
                {
                    return FindViewById<TextView>(Resource.Id.textverification);
                }
                catch (Exception exp)
                {
                    string stack = exp.StackTrace;
                    EventManager.AddLog?.Invoke(stack, LogsState.Error);
                }
                return null;
            }
        }

        public TextView TextVerificationInfo
        {
            get
            {
                try
                {
                    return FindViewById<TextView>(Resource.Id.textverificationinfo);
                }
                catch (Exception exp)
                {
                    string stack = exp.StackTrace;
                    EventManager.AddLog?.Invoke(stack, LogsState.Error);
                }
                return null;
            }
        }

        public Button NextButton
        {
            get
            {
                try
                {
                    return FindViewById<Button>(Resource.Id.NextButton);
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
