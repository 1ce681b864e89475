/*
 * A dialog that renames a stored profile and changes its login and password. ShowAlert records the
 * profile being edited and prefills its stored login and password from RedundancyConnection. On OK
 * it passes the name, login and _pl to AddValue. AddValue normalizes the name, requires a login
 * and falls back to the stored password. It then renames through RenameProfileName, saves under
 * the new name and raises Rename with that name. The focus override reloads the stored password
 * into _pl when the password field loses focus while _pl is empty.
 */
using System;
using AndroidX.AppCompat.App;
using Android.Content;
using Android.Views;
using Google.Android.Material.TextField;
using Android.Widget;
using Java.Lang;

namespace GartaRo
{
    public class AlertRenameProfile : AlertAddBase
    {
        /// <summary>
        /// The profile's name as it was when the dialog opened. It is the source name for the
        /// rename and for password lookups.
        /// </summary>
        private string _editProfileName;

        #region Instance
        public static AlertRenameProfile _instance;
        /// <summary>
        /// Lazily created shared instance. The backing field is public and can also be assigned
        /// directly.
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
        #endregion

        /// <summary>
        /// The name is trimmed, and a blank name becomes GetProfileName(""). A login is required.
        /// An empty password is replaced with what PasswordProfile returns for the edited profile.
        /// </summary>
        void AddValue(string profileName, string sipId, string password)
        {
            TryCatchMethod.ActionTryCatch(new Action(() =>
            {
                // For example, "  Work " becomes "Work", and a name of only spaces becomes
                // GetProfileName("").
                profileName = profileName.Trim();
                if (string.IsNullOrEmpty(profileName))
                {
                    profileName = RedundancyConnection.GetProfileName("");
                }

                var message = new Action(ActionOk);
                // ShowAlert overwrites _editProfileName with the new name. Saving and restoring it
                // keeps the rename source as the original profile when the dialog reopens after an
                // error.
                void ActionOk()
                {
                    var edit = _editProfileName;
                    ShowAlert(profileName);
                    _editProfileName = edit;
                }

                if (string.IsNullOrEmpty(sipId))
                {
                    MainController.Instance.ShowDialogOk(LoginControllerBaseSOS.SIPIDEmpty, message, "TRBOnet Mobile", "");
                }
                else
                {
                    if (string.IsNullOrEmpty(password))
    					password = RedundancyConnection.PasswordProfile(_editProfileName);
    
                    // The rename runs first, then the list is saved under the new name, and then
                    // Rename subscribers get that name.
                    RedundancyConnection.RenameProfileName(_editProfileName, profileName, sipId, password);
                    MessageParser.Instance.SaveAllIps(profileName);
                    Rename?.Invoke(profileName);
                }

            }));
        }

        /// <summary>
        /// Runs before the base handler. When focus leaves the field and _pl is empty, the stored
        /// password of the edited profile is reloaded.
        /// </summary>
        protected override void PasswordEventFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            TryCatchMethod.ActionTryCatch(new Action(() =>
            {
                if (!e.HasFocus)
                {
                    if (string.IsNullOrEmpty(_pl)) _pl = RedundancyConnection.PasswordProfile(_editProfileName);
                }
                
            }));
            
            base.PasswordEventFocusChange(sender, e);
        }
        
        public void ShowAlert(string profileName)
        {
            TryCatchMethod.ActionTryCatch(new System.Action(() =>
            {
                // Set first so that AddValue and the focus handler refer to the profile shown in
                // this dialog.
                _editProfileName = profileName;

                var nightMode = MainController.Instance.NightMode;

                CloseDialogeIp();

                var _inflater = Android.Views.LayoutInflater.From(NavigationUi.Instance.CurrentContext);
                View _layout = _inflater.Inflate(Resource.Layout.dialog_input_rename_profile, null);
                var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(NavigationUi.Instance.CurrentContext, nightMode ? Resource.Style.TealMyThemeBlack : Resource.Style.TealMyTheme);
                builder.SetView(_layout);

                var profileInput = _layout.FindViewById<TextInputEditText>(Resource.Id.profileName);
                var profileNameLabel = _layout.FindViewById<TextView>(Resource.Id.profileNameLabel);
                
                var userLabel = _layout.FindViewById<TextView>(Resource.Id.userLabel);
                var passwordLabel = _layout.FindViewById<TextView>(Resource.Id.passwordLabel);

                _userInput = _layout.FindViewById<TextInputEditText>(Resource.Id.inputUser);
                _passwordInput = _layout.FindViewById<TextInputEditText>(Resource.Id.input_pass);

                _hidePass = _layout.FindViewById<LinearLayout>(Resource.Id.hide_pass);
                _hidePassIco = _layout.FindViewById<ImageView>(Resource.Id.hide_pass_ico);

                profileNameLabel.Text = Localize.CurrentLanguage.ProfileName;

                profileInput.Text = profileName;

                userLabel.Text = AppData.SipIdLabel;
                passwordLabel.Text = Localize.CurrentLanguage.Login_Password;

                // _pl holds the stored password, while the field is given GetPassLabel instead.
                _pl = RedundancyConnection.PasswordProfile(profileName);
                var user = RedundancyConnection.UserProfile(profileName);
                _userInput.Text = user;
                _passwordInput.Text = GetPassLabel;
                _passHide = true;

                // Each call inflates new views, so this handler attaches to a fresh control.
                _hidePass.Click += delegate {
                    SetPassState(!_passHide);
                };

                SetPassState(_passHide);

                var labelColor = nightMode ? Android.Graphics.Color.White : Android.Graphics.Color.Black;
                profileNameLabel.SetTextColor(labelColor);
                userLabel.SetTextColor(labelColor);
                passwordLabel.SetTextColor(labelColor);

                _passwordInput.FocusChange += PasswordEventFocusChange;
                _passwordInput.TextChanged += PasswordTextChanged;
                
                // The dialog cannot be cancelled. OK sends _pl rather than the field text as the
                // password, and clears _dialogShowInput first so that a reopen does not cancel it.
                builder.SetCancelable(false).SetPositiveButton(Localize.CurrentLanguage.Ok.ToUpper(), delegate (object a, DialogClickEventArgs c)
                {
                    _dialogShowInput = null;
                    AddValue(profileInput.Text, _userInput.Text, _pl);

                }).SetNegativeButton(Localize.CurrentLanguage.Cancel.ToUpper(), delegate (object a, DialogClickEventArgs c)
                {
                    CloseDialogeIp();
                });
                
                _dialogShowInput = builder.Create();
                _dialogShowInput.Show();
            }));
        }
    }
}
