/*
 * Two dialogs for editing stored server settings: AlertAddProfile creates a profile together with
 * its first server, and AlertAddServer adds or edits one server inside an existing profile. In
 * both, ShowAlert builds and shows the form, and its OK button passes the field values to
 * CheckValue. CheckValue normalizes the values, writes them back into the fields and validates
 * them. A failed check shows a message whose OK action calls ShowAlert again with the values
 * entered so far. When every check passes, AddClick stores the server through
 * RedundancyConnection, saves the profile with MessageParser.SaveAllIps and raises AddData on the
 * main thread. Both classes keep their password and dialog state in AlertAddBase fields, and
 * AlertAddServer also uses the static EditServer.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using Google.Android.Material.TextField;
using AndroidBase;

namespace GartaRo
{
    /// <summary>
    /// Dialog that creates a profile with one server; the entered user and password go to the
    /// profile, while the server entry itself gets empty credentials and UseDefaultCredentials set
    /// to true.
    /// </summary>
    public class AlertAddProfile : AlertAddBase
    {
        public static AlertAddProfile _instance;
        /// <summary>
        /// Created on first access and reused afterwards, so every showing works on the same
        /// base-class fields.
        /// </summary>
        public static AlertAddProfile Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AlertAddProfile();
                }
                return _instance;
            }
        }


        /// <summary>
        /// Checks run in a fixed order: SIP user (TRBO_SOS only), then address, then port. The
        /// first one that fails shows its message and stops; AddClick runs only when all of them
        /// pass.
        /// </summary>
        void CheckValue(TextView textProfileName, TextView textServerName, TextView textIp, TextView textPort, string user, string password)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var name = textServerName.Text;
                var ip = ReplaceIp(textIp.Text);
                var port = textPort.Text;
                ip = isValidUrl(ip);
                var profileName = textProfileName.Text;
                profileName = profileName.Trim();
                // The trimmed name is passed through GetProfileName and written back to the field,
                // so the user sees the profile name that will actually be stored.
                profileName = RedundancyConnection.GetProfileName(profileName);
                textProfileName.Text = profileName;
                // ReplacePort takes the text by ref and returns the number; the returned number is
                // what gets stored, while the rewritten text is shown back and tested for
                // emptiness below.
                var portValue = ReplacePort(ref port);
                textPort.Text = port;

                // An address shorter than three characters counts as missing. For example, "ab"
                // clears the field and leads to the "please enter a server address" message.
                if (ip.Length < 3)
                {
                    ip = string.Empty;
                    textIp.Text = string.Empty;
                }


                // Only the field gets the default name here; the local name stays empty, so a
                // failing check reopens the form with an empty server name.
                if (string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(ip) && !string.IsNullOrEmpty(port))
                    textServerName.Text = Localize.CurrentLanguage.Server;

                // Passed as the OK action of each validation message, so the form comes back
                // filled with the normalized profile name, address and port plus the given user
                // and password.
                void ShowAlert()
                {
                    this.ShowAlert(profileName, name, ip, port, user, password);
                }

                // The SIP user is mandatory only for the TRBO_SOS app, and it is checked before
                // the address and the port.
                if (AppData.CurrentApp == AppType.TRBO_SOS && string.IsNullOrEmpty(user))
                {
                    MainController.Instance.ShowDialogOk(LoginControllerBaseSOS.SIPIDEmpty, ShowAlert, "TRBO.SOS");
                    return;
                }

                if (string.IsNullOrEmpty(ip))
                {
                    MainController.Instance.ShowDialogOk(Localize.CurrentLanguage.AlertMessage_PleaseEnterAServerAddress, ShowAlert, "TRBO.SOS");
                    return;
                }

                if (string.IsNullOrEmpty(port))
                {
                    MainController.Instance.ShowDialogOk(Localize.CurrentLanguage.AlertMessage_PleaseEnterAPort, ShowAlert, "TRBO.SOS");
                    return;
                }


                // The default name is applied only after all checks have passed, so it is both
                // stored and shown.
                if (string.IsNullOrEmpty(name))
                {
                    name = Localize.CurrentLanguage.Server;
                    textServerName.Text = name;
                }

                AddClick(profileName, name, ip, portValue, user, password);

            });

        }



        /// <summary>
        /// Stores the server under the profile with AddOrUpdateProfile, then persists that profile
        /// with SaveAllIps. After that it raises AddData on the main thread so subscribers can
        /// refresh their views; nothing happens when AddData has no subscriber.
        /// </summary>
        void AddClick(string profileName, string name, string ip, int portValue, string user, string password)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {

                RedundancyConnection.AddOrUpdateProfile(new IpsType()
                {
                    IP = ip,
                    Name = name,
                    Password = string.Empty,
                    SipId = string.Empty,
                    Port = portValue,
                    UseDefaultCredentials = true
                }, profileName, user, password);
                // Runs after the in-memory update, so the saved data already contains the new
                // server.
                MessageParser.Instance.SaveAllIps(profileName);

                MainThread.Work(() =>
                {
                    AddData?.Invoke();
                });
            });
        }

        /// <summary>
        /// Closes any dialog still open, inflates alert_add_profiles, fills it with the given
        /// values and shows it. Used both for the first showing and for reopening after a failed
        /// check.
        /// </summary>
        public void ShowAlert(string profileName, string serverNameValue, string ip, string port, string user, string password)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var nightMode = MainController.Instance.NightMode;
                CloseDialogeIp();
                View view = LayoutInflater.From(NavigationUi.Instance.CurrentContext).Inflate(Resource.Layout.alert_add_profiles, null);
                var builder = new AlertDialog.Builder(NavigationUi.Instance.CurrentContext, nightMode ? Resource.Style.AlertDialogCustom
                 : Resource.Style.AlertDialogCustom);
                builder.SetView(view);
                var profileNameInput = view.FindViewById<TextInputEditText>(Resource.Id.nameProfile);
                var labelProfileName = view.FindViewById<TextView>(Resource.Id.labelProfileName);
                var serverName = view.FindViewById<TextInputEditText>(Resource.Id.name);
                var serverIP = view.FindViewById<TextInputEditText>(Resource.Id.server);
                var serverPort = view.FindViewById<TextInputEditText>(Resource.Id.port);
                var labelSipId = view.FindViewById<TextView>(Resource.Id.labelSipId);
                var labelPassword = view.FindViewById<TextView>(Resource.Id.labelpassword);
                view.FindViewById<LinearLayout>(Resource.Id.layout_port);
                view.FindViewById<ImageView>(Resource.Id.port_ico);
                var labelServer = view.FindViewById<TextView>(Resource.Id.labelServer);
                var labelServerName = view.FindViewById<TextView>(Resource.Id.labelServerName);
                var labelIp = view.FindViewById<TextView>(Resource.Id.labelIp);
                var labelIpHost = view.FindViewById<TextView>(Resource.Id.labelIpOrHost);
                // These views go into base-class fields so that SetPassState and the password
                // handlers wired below work on this dialog's views.
                _hidePass = view.FindViewById<LinearLayout>(Resource.Id.layout_port);
                _hidePassIco = view.FindViewById<ImageView>(Resource.Id.port_ico);
                _userInput = view.FindViewById<TextInputEditText>(Resource.Id.user);
                _passwordInput = view.FindViewById<TextInputEditText>(Resource.Id.password);

                // The password starts hidden and its new field unfocused on each showing (a closed
                // dialog's field keeps the focus it had), and the toggle area flips the state.
                _passHide = true;
                _focusable = false;

                _hidePass.Click += delegate
                {
                    // Each tap flips the current hidden state.
                    SetPassState(!_passHide);
                };

                // Applies the hidden state before the field is filled.
                SetPassState(_passHide);

                profileNameInput.Text = profileName;
                serverName.Text = serverNameValue;
                serverIP.Text = ip;
                serverPort.Text = port;

                labelServer.Text = Localize.CurrentLanguage.PrimaryServer;
                labelProfileName.Text = Localize.CurrentLanguage.ProfileName;
                labelServerName.Text = Localize.CurrentLanguage.ServerName;
                labelIp.Text = Localize.CurrentLanguage.Login_IPaddresOrHost;
                labelIpHost.Text = Localize.CurrentLanguage.Login_Port;
                // White labels in night mode, black otherwise.
                var color = nightMode ? Android.Graphics.Color.White : Android.Graphics.Color.Black;
                labelSipId.Text = AppData.SipIdLabel;
                labelPassword.Text = Localize.CurrentLanguage.Login_Password;
                labelProfileName.SetTextColor(color);
                labelServer.SetTextColor(color);
                labelServerName.SetTextColor(color);
                labelPassword.SetTextColor(color);
                labelIpHost.SetTextColor(color);
                labelIp.SetTextColor(color);
                labelSipId.SetTextColor(color);


                // The handlers are attached before the password text is set, so setting that text
                // already raises TextChanged.
                _passwordInput.FocusChange += PasswordEventFocusChange;
                _passwordInput.TextChanged += PasswordTextChanged;

                _userInput.Text = user;
                // The real password is kept in _pl while the field shows GetPassLabel; OK sends
                // _pl when it is non-empty, otherwise _passwordValue, which is set to the password
                // passed in.
                _pl = password;
                _passwordInput.Text = GetPassLabel;
                _passwordValue = password;
                // Hint text only, reading "1024-65535".
                serverPort.Hint = 1024.ToString() + "-" + 65535.ToString();

                // Non-cancelable: back or an outside tap do not close it, only the two buttons do.
                builder.SetCancelable(false)
                .SetPositiveButton(Localize.CurrentLanguage.Ok.ToUpper(), (c, e) =>
                 {
                     // Android already closes the dialog on a button press; clearing the reference
                     // means a CloseDialogeIp call while reopening the form does not act on this
                     // closed dialog.
                     _dialogShowInput = null;
                     CheckValue(profileNameInput, serverName, serverIP, serverPort, _userInput.Text, !string.IsNullOrEmpty(_pl) ?
                     _pl : _passwordValue);
                 })
                .SetNegativeButton(Localize.CurrentLanguage.Cancel.ToUpper(), (c, e) =>
                {
                    CloseDialogeIp();
                });

                // The reference is kept so that CloseDialogeIp can cancel it later.
                _dialogShowInput = builder.Create();

                _dialogShowInput.Show();
            });
        }


    }


    /// <summary>
    /// Dialog that adds a server to a profile, or edits one when EditServer holds that server's
    /// name.
    /// </summary>
    public class AlertAddServer : AlertAddBase
    {
        /// <summary>
        /// Static; set by each ShowAlert call and cleared to an empty string after a save.
        /// </summary>
        public static string EditServer = null;
        /// <summary>
        /// Target profile; reset to an empty string on each ShowAlert call unless a name is given.
        /// </summary>
        public string ProfileName = string.Empty;

        public static AlertAddServer _instance;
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

        /// <summary>
        /// Same normalization as the profile dialog, but here the order is address, then port, then
        /// the SIP user, which is required only when default credentials are unchecked. On a
        /// failure the reopened form passes EditServer along, so edit mode is kept.
        /// </summary>
        void CheckValue(TextView textField1, TextView textField2, TextView textField3,
            bool useDefaultCredentials, string user, string password)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var name = textField1.Text;
                var ip = ReplaceIp(textField2.Text);
                ip = isValidUrl(ip);
                var port = textField3.Text;
                var portValue = ReplacePort(ref port);
                textField3.Text = port;
                if (ip.Length < 3)
                {
                    ip = string.Empty;
                    textField2.Text = string.Empty;
                }


                if (string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(ip) && !string.IsNullOrEmpty(port))
                    textField1.Text = Localize.CurrentLanguage.Server;

                void ShowAlert()
                {
                    this.ShowAlert(ProfileName, name, ip, port, AlertAddServer.EditServer, user, password, useDefaultCredentials);
                }

                if (string.IsNullOrEmpty(ip))
                {
                    MainController.Instance.ShowDialogOk(Localize.CurrentLanguage.AlertMessage_PleaseEnterAServerAddress, ShowAlert, "TRBO.SOS");
                    return;
                }


                if (string.IsNullOrEmpty(port))
                {
                    MainController.Instance.ShowDialogOk(Localize.CurrentLanguage.AlertMessage_PleaseEnterAPort, ShowAlert, "TRBO.SOS");
                    return;
                }

                // With default credentials checked, an empty user is accepted.
                if (!useDefaultCredentials && string.IsNullOrEmpty(user))
                {
                    MainController.Instance.ShowDialogOk(LoginControllerBaseSOS.SIPIDEmpty, ShowAlert, "TRBO.SOS");
                    return;
                }


                if (string.IsNullOrEmpty(name))
                {
                    name = Localize.CurrentLanguage.Server;
                    textField1.Text = name;
                }

                AddClick(name, ip, portValue, user, password, useDefaultCredentials);
            });
        }



        /// <summary>
        /// An update in place happens only when editing without a rename and the entry exists; it
        /// keeps the old Used flag. In every other case the entry named EditServer is removed and
        /// the new entry is inserted at the returned index i, so renaming "Server" to "Backup"
        /// removes "Server" and inserts "Backup" at that index.
        /// </summary>
        void AddClick(string name, string ip, int portValue, string user, string password, bool useDefaultCredentials)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                IpsType server = null;

                if (!string.IsNullOrEmpty(EditServer) && EditServer == name)
                {
                    server = RedundancyConnection.GetServerInfoByName(name, ProfileName);
                }

                if (server != null)
                {
                    RedundancyConnection.AddOrUpdate(new IpsType()
                    {
                        IP = ip,
                        Name = name,
                        Password = password,
                        SipId = user,
                        Port = portValue,
                        Used = server.Used,
                        UseDefaultCredentials = useDefaultCredentials
                    }, ProfileName);
                }
                else
                {
                    var i = RedundancyConnection.RemoveServer(EditServer, ProfileName);
                    RedundancyConnection.InsertValue(new IpsType()
                    {
                        IP = ip,
                        Name = name,
                        Password = password,
                        SipId = user,
                        Port = portValue,
                        UseDefaultCredentials = useDefaultCredentials
                    }, i, ProfileName);

                }

                // Cleared so that the next save is not treated as an edit of this server.
                EditServer = string.Empty;
                MessageParser.Instance.SaveAllIps(ProfileName);
                MainThread.Work(() =>
                {
                    AddData?.Invoke();
                });
            });
        }

        /// <summary>
        /// A checked box hides the user and password block (Gone, so it takes no space); an
        /// unchecked box shows it.
        /// </summary>
        void UpdateLayoutUserLogin(bool state, LinearLayout layout)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                layout.Visibility = state ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;
            }); 
        }

        /// <summary>
        /// Sets the target profile and EditServer, closes any open dialog, inflates
        /// alert_add_server and fills it. CheckValue calls it again with the entered values when a
        /// check fails.
        /// </summary>
        public void ShowAlert(string profileName, string serverNameValue, string ip, string port, string editServer, string user, string password, bool usedDefault)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _passwordValue = password;
                // Reset so that a null or empty profileName never reuses the profile from an
                // earlier showing.
                ProfileName = string.Empty;
                var nightMode = MainController.Instance.NightMode;
                if (!string.IsNullOrEmpty(profileName))
                {
                    ProfileName = profileName;
                }
                CloseDialogeIp();
                EditServer = editServer;
                View view = LayoutInflater.From(NavigationUi.Instance.CurrentContext).Inflate(Resource.Layout.alert_add_server, null);
                var builder = new AlertDialog.Builder(NavigationUi.Instance.CurrentContext, nightMode ? Resource.Style.AlertDialogCustom
                 : Resource.Style.AlertDialogCustom);
                builder.SetView(view);
                var serverName = view.FindViewById<TextInputEditText>(Resource.Id.name);
                var serverIP = view.FindViewById<TextInputEditText>(Resource.Id.server);
                var serverPort = view.FindViewById<TextInputEditText>(Resource.Id.port);
                var labelSipId = view.FindViewById<TextView>(Resource.Id.labelSipId);
                var labelPassword = view.FindViewById<TextView>(Resource.Id.labelpassword);
                var usedLoginPassword = view.FindViewById<CheckBox>(Resource.Id.usedLoginPassword);
                var layoutLoginPassword = view.FindViewById<LinearLayout>(Resource.Id.layoutLoginPassword);
                _userInput = view.FindViewById<TextInputEditText>(Resource.Id.user);
                _passwordInput = view.FindViewById<TextInputEditText>(Resource.Id.password);
                _hidePass = view.FindViewById<LinearLayout>(Resource.Id.layout_port);
                _hidePassIco = view.FindViewById<ImageView>(Resource.Id.port_ico);

                // The box and the block visibility start from the stored flag; later taps update
                // the visibility through the handler below.
                usedLoginPassword.Checked = usedDefault;
                UpdateLayoutUserLogin(usedDefault, layoutLoginPassword);

                _passHide = true;
                _focusable = false;

                _hidePass.Click += delegate
                {
                    SetPassState(!_passHide);
                };

                _passwordInput.FocusChange += PasswordEventFocusChange;
                _passwordInput.TextChanged += PasswordTextChanged;

                usedLoginPassword.Click += (o, e) =>
                {
                    // Click fires after the box has toggled, so Checked already holds the new
                    // state.
                    bool state = ((CheckBox)o).Checked;
                    UpdateLayoutUserLogin(state, layoutLoginPassword);
                };

                SetPassState(_passHide);



                serverName.Text = serverNameValue;
                serverIP.Text = ip;
                serverPort.Text = port;
                var labelServerName = view.FindViewById<TextView>(Resource.Id.labelServerName);
                var labelIpHost = view.FindViewById<TextView>(Resource.Id.labelIpOrHost);
                var labelIp = view.FindViewById<TextView>(Resource.Id.labelIp);
                labelServerName.Text = Localize.CurrentLanguage.ServerName;
                labelIp.Text = Localize.CurrentLanguage.Login_IPaddresOrHost;
                labelIpHost.Text = Localize.CurrentLanguage.Login_Port;
                var color = nightMode ? Android.Graphics.Color.White : Android.Graphics.Color.Black;
                labelSipId.Text = AppData.SipIdLabel;
                labelPassword.Text = Localize.CurrentLanguage.Login_Password;
                labelServerName.SetTextColor(color);
                labelPassword.SetTextColor(color);
                labelIpHost.SetTextColor(color);
                labelIp.SetTextColor(color);
                labelSipId.SetTextColor(color);
                usedLoginPassword.Text = Localize.CurrentLanguage.UseDefaultCredentials;
                usedLoginPassword.SetTextColor(color);

                _userInput.Text = user;
                _pl = password;
                _passwordInput.Text = GetPassLabel;
                serverPort.Hint = 1024.ToString() + "-" + 65535.ToString();
                builder.SetCancelable(false)
                .SetPositiveButton(Localize.CurrentLanguage.Ok.ToUpper(), (c, e) =>
                {
                    _dialogShowInput = null;
                    // When _pl is empty, this falls back to the password parameter captured when
                    // the form was built, not to _passwordValue.
                    CheckValue(serverName, serverIP, serverPort, usedLoginPassword.Checked, _userInput.Text, !string.IsNullOrEmpty(_pl) ? _pl : password);

                })
                .SetNegativeButton(Localize.CurrentLanguage.Cancel.ToUpper(), (c, e) =>
                {
                    CloseDialogeIp();
                });

                _dialogShowInput = builder.Create();

                _dialogShowInput.Show();
            });
        }
    }
}
