/*
 * Shows an Android dialog for adding or editing one server entry of a profile (name, address,
 * port, login, password and two checkboxes), then checks and stores what was entered. ShowAlert
 * builds the dialog from the values passed in, and OK hands the fields to CheckValue. CheckValue
 * normalizes the address and port. If the address, port or required login is missing, it shows a
 * message whose OK button reopens the dialog with the entered values. Valid input goes to
 * AddClick, which updates the stored entry or replaces it, saves the profile's list and raises
 * AddData. The static EditServer carries the edited entry's name from ShowAlert to AddClick.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using AndroidX.AppCompat.App;
using Java.Lang;
using Google.Android.Material.TextField;
using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;

namespace GartaRo
{
     public class AlertAddServer: AlertAddBase
     {
        /// <summary>
        /// Name of the server entry being edited. ShowAlert sets it and AddClick clears it after
        /// saving. AddClick updates in place only when this is non-empty, equals the entered name
        /// and is found in the profile.
        /// </summary>
        public static string EditServer;
        /// <summary>
        /// Profile that every RedundancyConnection call and SaveAllIps in AddClick works on.
        /// ShowAlert resets it to empty when called with a null or empty profile name.
        /// </summary>
        public string ProfileName = string.Empty;
        #region Instance
        public static AlertAddServer _instance;
        /// <summary>
        /// Lazily created shared instance. The backing field is public, so it can also be assigned
        /// directly.
        /// </summary>
        public static AlertAddServer Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AlertAddServer();
                }
                return _instance;
            }
        }
        #endregion
        /// <summary>
        /// textField1, textField2 and textField3 are the name, address and port fields. Login and
        /// password arrive as plain strings, already read by the OK handler.
        /// </summary>
        void CheckValue(TextView textField1, TextView textField2, TextView textField3, bool useDefaultCredentials, string user, string password, bool lockProfile)
        {
            TryCatchMethod.ActionTryCatch(new Action(() =>
            {
                var name = textField1.Text;
                // The address passes through ReplaceIp and then isValidUrl, and only the result of
                // both is length-checked below.
                var ip = ReplaceIp(textField2.Text);
                ip = isValidUrl(ip);
                var port = textField3.Text;
                // ReplacePort may rewrite the port text through ref and returns the numeric port
                // used by AddClick. The rewritten text is shown back in the field on the next
                // line.
                var portValue = ReplacePort(ref port);

                textField3.Text = port;

                // An address shorter than three characters counts as missing, so "ab" is cleared
                // here and leads to the "enter a server address" message below.
                if (ip.Length < 3)
                {
                    ip = string.Empty;
                    textField2.Text = string.Empty;
                }

                // This only fills the visible name field. The local name stays empty until the
                // final branch sets it, so a dialog reopened after an error still gets the empty
                // name.
                if (string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(ip) && !string.IsNullOrEmpty(port))
                {
                    textField1.Text = Localize.CurrentLanguage.Server;
                }

                // ActionOk reopens the dialog with the normalized values plus the current
                // ProfileName and EditServer. EditServer is still set at this point because
                // AddClick has not run.
                var message = new Action(ActionOk);

                void ActionOk()
                {
                    ShowAlert(ProfileName, name, ip, port, EditServer, user, password, useDefaultCredentials, lockProfile);
                }
                // The checks run in order (address, port, then login) and only the first failure
                // is shown. A login is required only when default credentials are turned off.
                if (string.IsNullOrEmpty(ip))
                {

                    MainController.Instance.ShowDialogOk(Localize.CurrentLanguage.AlertMessage_PleaseEnterAServerAddress, message, "TRBOnet Mobile", "");
                }
                else if (string.IsNullOrEmpty(port))
                {
                    MainController.Instance.ShowDialogOk(Localize.CurrentLanguage.AlertMessage_PleaseEnterAPort, message, "TRBOnet Mobile", "");
                }
                else if (!useDefaultCredentials && string.IsNullOrEmpty(user))
                {
                    MainController.Instance.ShowDialogOk(LoginControllerBaseSOS.SIPIDEmpty, message, "TRBOnet Mobile", "");
                }
                else
                {
                    if (string.IsNullOrEmpty(name))
                    {
                        name = Localize.CurrentLanguage.Server;
                        textField1.Text = name;
                    }

                    AddClick(name, ip, portValue, user, password, useDefaultCredentials, lockProfile);
                }
            }));
        }

        /// <summary>
        /// An in-place update needs all of the following: an entry was being edited, its name is
        /// unchanged and it still exists in the profile. Any other case removes EditServer's entry
        /// and inserts a new one.
        /// </summary>
        void AddClick(string name, string ip, int portValue, string user, string password, bool useDefaultCredentials, bool lockProfile)
        {
            TryCatchMethod.ActionTryCatch(new Action(() =>
            {
                IpsType infoProfile = null;
                if (!string.IsNullOrEmpty(EditServer)
                    && EditServer == name)
                {
                    infoProfile = RedundancyConnection.GetServerInfoByName(name, ProfileName);
                }

                if (infoProfile != null)
                {
                    // The stored entry's Used flag is carried over. Every other field comes from
                    // the dialog.
                    RedundancyConnection.AddOrUpdate(new IpsType()
                    {
                        IP = ip,
                        Name = name,
                        Password = password,
                        SipId = user,
                        Port = portValue,
                        Used = infoProfile.Used,
                        UseDefaultCredentials = useDefaultCredentials,
                        ByQr = lockProfile
                    }, ProfileName);
                }
                else
                {
                    // The index returned by RemoveServer is passed to InsertValue together with
                    // the new entry. The inserted entry's Used is left at its default.
                    var ind = RedundancyConnection.RemoveServer(EditServer, ProfileName);
                    RedundancyConnection.InsertValue(new IpsType()
                    {
                        IP = ip,
                        Name = name,
                        Password = password,
                        SipId = user,
                        Port = portValue,
                        UseDefaultCredentials = useDefaultCredentials,
                        ByQr = lockProfile
                    }, ind, ProfileName);
                }

                // Cleared so that a later add, which has no edit target, cannot match the old
                // name.
                EditServer = string.Empty;
                MessageParser.Instance.SaveAllIps(ProfileName);
                // AddData subscribers are called through AndroidBase.MainThread.Work rather than
                // directly, after the list has been saved.
                AndroidBase.MainThread.Work(new Action(() =>
                {
                    AddData?.Invoke();
                }));
            }));
        }

        /// <summary>
        /// A true state (default credentials in use) hides the login and password block, and false
        /// shows it.
        /// </summary>
        private void UpdateLayoutUserLogin(bool state, LinearLayout layout)
        {
            TryCatchMethod.ActionTryCatch(new Action(() =>
            {
                layout.Visibility = state ? ViewStates.Gone : ViewStates.Visible; 
            }));
        }

        public void ShowAlert(string profileName, string serverNameValue, string ip, string port, string editServer, string user, string password, bool usedDefault, bool lockProfile = false)
        {
             TryCatchMethod.ActionTryCatch(new Action(() =>
             {
                 // Reset first, so that a call without a profile name does not keep the previous
                 // dialog's profile.
                 ProfileName = string.Empty;

                 var nightMode = MainController.Instance.NightMode;
                 if (!string.IsNullOrEmpty(profileName))
                 {
                     ProfileName = profileName;
                 }

                 // Cancels any dialog this instance still holds before a new one replaces it.
                 CloseDialogeIp();

                 EditServer = editServer;

                 var _inflater = LayoutInflater.From(NavigationUi.Instance.CurrentContext);
                 View _layout = _inflater.Inflate(Resource.Layout.dialog_input_add_server, null);
                 var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(NavigationUi.Instance.CurrentContext, nightMode ? Resource.Style.TealMyThemeBlack : Resource.Style.TealMyTheme);
                 builder.SetView(_layout);

                 var serverName = _layout.FindViewById<TextInputEditText>(Resource.Id.serverName);
                 var serverIP = _layout.FindViewById<TextInputEditText>(Resource.Id.serverIP);
                 var serverPort = _layout.FindViewById<TextInputEditText>(Resource.Id.serverPort);
                 // These are instance fields, so the password handlers and the OK callback can
                 // reach the current dialog's inputs.
                 _userInput = _layout.FindViewById<TextInputEditText>(Resource.Id.inputUser);
                 _passwordInput = _layout.FindViewById<TextInputEditText>(Resource.Id.input_pass);

                 var userLabel = _layout.FindViewById<TextView>(Resource.Id.userLabel);
                 var passLabel = _layout.FindViewById<TextView>(Resource.Id.passwordLabel);

                 var usedLoginPassword = _layout.FindViewById<CheckBox>(Resource.Id.usedLoginPassword);
                 var lockCheckBox = _layout.FindViewById<CheckBox>(Resource.Id.lockCheckBox);
                 var layoutLoginPassword = _layout.FindViewById<LinearLayout>(Resource.Id.layoutLoginPassword);

                 _hidePass = _layout.FindViewById<LinearLayout>(Resource.Id.hide_pass);
                 _hidePassIco = _layout.FindViewById<ImageView>(Resource.Id.hide_pass_ico);

                 usedLoginPassword.Checked = usedDefault;
                 lockCheckBox.Checked = lockProfile;
                 // The Click handler below runs only on user taps, so the initial visibility has
                 // to be set here from usedDefault.
                 UpdateLayoutUserLogin(usedDefault, layoutLoginPassword);

                 // The password starts masked and its new field unfocused each time the dialog opens
                 // (a closed dialog's field keeps the focus it had).
                 _passHide = true;
                 _focusable = false;
                 // Every call inflates new views, so these handlers attach to fresh controls
                 // instead of stacking on old ones.
                 _hidePass.Click += delegate
                 {
                     SetPassState(!_passHide);
                 };
                
                 _passwordInput.FocusChange += PasswordEventFocusChange;
                 _passwordInput.TextChanged += PasswordTextChanged;

                 usedLoginPassword.Click += delegate (object o, EventArgs e)
                 {
                     var checkBox = (CheckBox)o;
                     var state = checkBox.Checked;
                     UpdateLayoutUserLogin(state, layoutLoginPassword);
                 };
                 
                 lockCheckBox.Click += delegate (object o, EventArgs e)
                 {
                     var checkBox = (CheckBox)o;
                     var state = checkBox.Checked;
                 };

                 // Applies the masked state before any text is put into the fields.
                 SetPassState(_passHide);

                 serverName.Text = serverNameValue;
                 serverIP.Text = ip;
                 serverPort.Text = port;

                 var nameLabel = _layout.FindViewById<TextView>(Resource.Id.nameLabel);
                 var serverIPLabel = _layout.FindViewById<TextView>(Resource.Id.serverIPLabel);
                 var portLabel = _layout.FindViewById<TextView>(Resource.Id.portLabel);

                 nameLabel.Text = Localize.CurrentLanguage.ServerName;
                 serverIPLabel.Text = Localize.CurrentLanguage.Login_IPaddresOrHost;
                 portLabel.Text = Localize.CurrentLanguage.Login_Port;

                 var labelColor = nightMode ? Android.Graphics.Color.White : Android.Graphics.Color.Black;
                 userLabel.Text = AppData.SipIdLabel;
                 passLabel.Text = Localize.CurrentLanguage.Login_Password;
                 nameLabel.SetTextColor(labelColor);
                 passLabel.SetTextColor(labelColor);
                 portLabel.SetTextColor(labelColor);
                 serverIPLabel.SetTextColor(labelColor);
                 userLabel.SetTextColor(labelColor);

                 usedLoginPassword.Text = Localize.CurrentLanguage.UseDefaultCredentials;
                 usedLoginPassword.SetTextColor(labelColor);

                 lockCheckBox.Text = Localize.CurrentLanguage.LockProfile;
                 lockCheckBox.SetTextColor(labelColor);

                 _userInput.Text = user;
                 // _pl and _passwordValue hold the actual password, while the password field is
                 // given GetPassLabel instead.
                 _pl = password;
                 _passwordValue = password;
                 _passwordInput.Text = GetPassLabel;
                 // The hint text reads "1024-65535".
                 serverPort.Hint = 1024.ToString() + "-" + 65535.ToString();

                 // The dialog cannot be cancelled, so only the two buttons close it. The password
                 // sent is _pl, or the password originally passed in when _pl is empty.
                 builder.SetCancelable(false).SetPositiveButton(Localize.CurrentLanguage.Ok.ToUpper(), delegate (object a, DialogClickEventArgs c)
                 {
                     // Cleared before CheckValue, so that a reopen from an error message does not
                     // cancel a dialog that is already closing.
                     _dialogShowInput = null;
                     CheckValue(serverName, serverIP, serverPort, usedLoginPassword.Checked, _userInput.Text, string.IsNullOrEmpty(_pl) ? password : _pl, lockCheckBox.Checked);
                 }).SetNegativeButton(Localize.CurrentLanguage.Cancel.ToUpper(), delegate (object a, DialogClickEventArgs c)
                 {
                     CloseDialogeIp();
                 });

                 // Kept so that CloseDialogeIp and the next ShowAlert can cancel it.
                 _dialogShowInput = builder.Create();
                _dialogShowInput.Show();
             }));
        }
    }
}
