/*
 * Shows a dialog for renaming a saved profile and editing its SIP ID and password, then stores the
 * change through RedundancyConnection. ShowAlert fills the dialog from the stored profile and
 * remembers the old name in _editProfileName. On OK, AddValue validates the input, renames the
 * profile under that old name, saves its IPs and raises Rename with the new name. The focus
 * handler also reads _editProfileName to reload the stored password.
 */
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using Google.Android.Material.TextField;
using System;

namespace GartaRo
{
    public class AlertRenameProfile : AlertAddBase
    {
        /// <summary>
        /// Name of the profile as it is stored; it is the key for every lookup and for the rename
        /// itself.
        /// </summary>
        string _editProfileName;

        public static AlertRenameProfile _instance;

        /// <summary>
        /// Creates the single shared dialog on first access and returns the same one afterwards.
        /// </summary>
        public static AlertRenameProfile Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AlertRenameProfile();
                }
                return _instance;
            }
        }

        protected override void PasswordEventFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            TryCatchMethod.ActionTryCatch(() => {
                // When the password field loses focus and no password is held, the stored password
                // for the profile being edited is loaded back before the base handler runs.
                if (!e.HasFocus && string.IsNullOrEmpty(_pl))
                {
                    _pl = RedundancyConnection.PasswordProfile(_editProfileName);
                }
            });

            base.PasswordEventFocusChange(sender, e);
        }
        void AddValue(string profileName, string sipId, string password)
        {
            TryCatchMethod.ActionTryCatch(() => {

                // Surrounding spaces are dropped, so "  Home " becomes "Home"; a name that is then
                // empty is replaced by RedundancyConnection.GetProfileName().
                profileName = profileName.Trim();

                if (string.IsNullOrEmpty(profileName))
                {
                    profileName = RedundancyConnection.GetProfileName();
                }

                // Reopens the dialog with the entered name after an error. ShowAlert overwrites
                // _editProfileName with that new name, so the old name is put back; otherwise the
                // next OK would look up a profile that does not exist yet.
                Action action = () => {
                    var previousName = _editProfileName;
                    ShowAlert(profileName);
                    _editProfileName = previousName;
                };

                if (string.IsNullOrEmpty(sipId))
                {
                    MainController.Instance.ShowDialogOk(LoginControllerBaseSOS.SIPIDEmpty, action);

                    return;
                }

                // An empty password field keeps the stored password found under the old name.
                if (string.IsNullOrEmpty(password))
                {
                    password = RedundancyConnection.PasswordProfile(_editProfileName);
                }

                // The old name finds the stored entry and profileName replaces it.
                RedundancyConnection.RenameProfileName(_editProfileName, profileName, sipId, password);
                MessageParser.Instance.SaveAllIps(profileName);

                Rename?.Invoke(profileName);
            });
        }

        public void ShowAlert(string profileName)
        {
            TryCatchMethod.ActionTryCatch(() => {
                _editProfileName = profileName;
                var nightMode = MainController.Instance.NightMode;

                // Any dialog already open is closed before a new layout is inflated, so each
                // showing gets fresh views and handlers.
                CloseDialogeIp();
                var addLayout = LayoutInflater.From(NavigationUi.Instance.CurrentContext).Inflate(Resource.Layout.view_alert_addprofile, null);

                var alert = new AlertDialog.Builder(NavigationUi.Instance.CurrentContext, nightMode ? Resource.Style.dialogRedStyle : Resource.Style.dialogRedStyle);
                alert.SetView(addLayout);

                var profileInput = addLayout.FindViewById<TextInputEditText>(Resource.Id.profileIp);
                var profileLabel = addLayout.FindViewById<TextView>(Resource.Id.label_profileName);
                var sipIdLabel = addLayout.FindViewById<TextView>(Resource.Id.labelSipOrIp); 
                var passwordLabel = addLayout.FindViewById<TextView>(Resource.Id.label_Password);

                _userInput = addLayout.FindViewById<TextInputEditText>(Resource.Id.logoin);
                _passwordInput = addLayout.FindViewById<TextInputEditText>(Resource.Id.password);

                _hidePass = addLayout.FindViewById<LinearLayout>(Resource.Id.hidePass);
                _hidePassIco = addLayout.FindViewById<ImageView>(Resource.Id.hidePassIco);

                profileLabel.Text = Localize.CurrentLanguage.ProfileName;
                profileInput.Text = profileName;

                sipIdLabel.Text = AppData.SipIdLabel;
                passwordLabel.Text = Localize.CurrentLanguage.Login_Password;

                // The stored password is read into _pl before the password field is filled.
                _pl = RedundancyConnection.PasswordProfile(profileName);

                var userLabel = RedundancyConnection.UserProfile(profileName);
                _userInput.Text = userLabel;

                _passwordInput.Text = GetPassLabel;

                // The password starts hidden; each tap on the eye area toggles it.
                _passHide = true;
                _hidePass.Click += (sender, e) =>
                {
                    SetPassState(!_passHide);
                };

                SetPassState(_passHide);
                _passwordInput.FocusChange += PasswordEventFocusChange;
                _passwordInput.TextChanged += PasswordTextChanged;
                var color = nightMode ? Color.White : Color.Black;
                profileLabel.SetTextColor(color);
                sipIdLabel.SetTextColor(color);
                passwordLabel.SetTextColor(color);

                alert.SetCancelable(false)
                .SetPositiveButton(Localize.CurrentLanguage.Ok.ToUpper(), (c, e) => {
                    // The reference is cleared before AddValue, which may open a new dialog on a
                    // validation error.
                    _dialogShowInput = null;

                    AddValue(profileInput.Text, _userInput.Text, _passwordInput.Text);
                    
                })
                 .SetNegativeButton(Localize.CurrentLanguage.Cancel.ToUpper(), (c, e) => {
                     CloseDialogeIp();
                 });

                _dialogShowInput = alert.Create();

                _dialogShowInput.Show();
            });
        }
    }
}
