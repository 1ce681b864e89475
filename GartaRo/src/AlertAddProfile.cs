/*
 * Shows a dialog for adding or editing a connection profile, then checks the entries and stores
 * the profile. ShowAlert fills the inflated layout from its arguments and wires the password
 * field. The OK button passes the fields to CheckValue. When the user, address or port is missing,
 * CheckValue shows a message whose OK action calls ShowAlert again with the values entered so far;
 * when all are present, it calls AddClick. AddClick stores the profile, saves it, and then raises
 * AddData on the main thread. The dialog and its input fields are kept in instance fields, so each
 * ShowAlert call replaces those of the previous one.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace GartaRo
{
	public class AlertAddProfile : AlertAddBase
	{
		#region Instance

		/// <summary>
		/// Created on first read of Instance. The field is public, so code can also assign it
		/// directly.
		/// </summary>
		public static AlertAddProfile _instance;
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
		#endregion

		#region CheckValue
		void CheckValue(TextView textProfileName, TextView textServerName, TextView textIp, TextView textPort,
			string user, string password, bool lockProfile)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				var name = textServerName.Text;
				// The address passes through ReplaceIp and then isValidUrl before any checks. The
				// checks and the reopened dialog both use that processed value.
				var ip = ReplaceIp(textIp.Text);
				var port = textPort.Text;
				ip = isValidUrl(ip);
				var profileName = textProfileName.Text;
				profileName = profileName.Trim();
				// The trimmed profile name goes through GetProfileName and is written back into
				// the field. The reopened dialog and the stored profile then both use the adjusted
				// name.
				profileName = RedundancyConnection.GetProfileName(profileName);
				textProfileName.Text = profileName;
				// ReplacePort can change the port text through ref, and the result is shown in the
				// field on the next line.
				var intPort = ReplacePort(ref port);

				textPort.Text = port;
				// A processed address of two characters or fewer counts as no address. For
				// example, "ab" is cleared here, so the address message below appears unless the
				// user check comes first.
				if (ip.Length < 3)
				{
					ip = string.Empty;
					textIp.Text = string.Empty;
				}
				if (string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(ip) && !string.IsNullOrEmpty(port))
				{
					textServerName.Text = Localize.CurrentLanguage.Server;
				}
				// This closure captures name before it is defaulted, so a reopened dialog still
				// shows an empty server name. The field itself already holds the default text from
				// the step above.
				Action action = () => { ShowAlert(profileName, name, ip, port, user, password, lockProfile); };
				// Only one message appears, checked in this order: user, then address, then port.
				// Its OK reopens the form.
				if (string.IsNullOrEmpty(user))
				{
					MainController.Instance.ShowDialogOk(LoginControllerBaseSOS.SIPIDEmpty, action);
				}
				else if (string.IsNullOrEmpty(ip))
				{
					MainController.Instance.ShowDialogOk(Localize.CurrentLanguage.AlertMessage_PleaseEnterAServerAddress, action);
				}
				else if (string.IsNullOrEmpty(port))
				{
					MainController.Instance.ShowDialogOk(Localize.CurrentLanguage.AlertMessage_PleaseEnterAPort, action);
				}
				else
				{

					if (string.IsNullOrEmpty(name))
					{
						name = Localize.CurrentLanguage.Server;
						textServerName.Text = name;
					}
					AddClick(profileName, name, ip, intPort, user, password, lockProfile);
				}
			});
		}
		#endregion

		#region AddClick
		void AddClick(string profileName, string name, string ip, int portValue, string user, string password,
			bool lockProfile)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				// Credentials go to AddOrUpdateProfile as separate arguments. The entry itself
				// keeps Password and SipId empty and sets UseDefaultCredentials. The lock checkbox
				// becomes ByQr.
				RedundancyConnection.AddOrUpdateProfile(new IpsType
				{
					IP = ip,
					Name = name,
					Password = string.Empty,
					SipId = string.Empty,
					Port = portValue,
					UseDefaultCredentials = true,
					ByQr = lockProfile
				}, profileName, user, password);
				// Runs after the profile is added or updated, using the same profile name.
				MessageParser.Instance.SaveAllIps(profileName);
				AndroidBase.MainThread.Work(() =>
				{
					// Raised on the main thread so that subscribers can touch views. With no
					// subscriber, nothing happens.
					AddData?.Invoke();
				});
			});
		}

		#endregion

		#region ShowAlert
		public void ShowAlert(string profileName, string serverNameValue, string ip, string port, string user, string password, bool lockProfile = false)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				var nightMode = MainController.Instance.NightMode;
				// Called before the new dialog is built, so only one dialog reference is held at a
				// time.
				CloseDialogeIp();
				var layoutInflater = LayoutInflater.From(NavigationUi.Instance.CurrentContext);
				var promptView = layoutInflater.Inflate(Resource.Layout.LayoutChangeProfile, null);
				var alert = new AlertDialog.Builder(NavigationUi.Instance.CurrentContext, nightMode ? Resource.Style.AlertDialogStyle_Dark : Resource.Style.AlertDialogStyle_Light);
				alert.SetView(promptView);
				var profileNameInput = promptView.FindViewById<TextInputEditText>(Resource.Id.input_profile_name);
				var pnl = promptView.FindViewById<TextView>(Resource.Id.profileNameLabel);
				var serverName = promptView.FindViewById<TextInputEditText>(Resource.Id.server_name);
				var serverIP = promptView.FindViewById<TextInputEditText>(Resource.Id.server_ip);
				var serverPort = promptView.FindViewById<TextInputEditText>(Resource.Id.server_port);
				_userInput = promptView.FindViewById<TextInputEditText>(Resource.Id.userInput);
				_passwordInput = promptView.FindViewById<TextInputEditText>(Resource.Id.passwordInput);
				var userLabel = promptView.FindViewById<TextView>(Resource.Id.userLabel);
				var passwordLabel = promptView.FindViewById<TextView>(Resource.Id.passwordLabel);
				_hidePass = promptView.FindViewById<LinearLayout>(Resource.Id.passwordHide);
				_hidePassIco = promptView.FindViewById<ImageView>(Resource.Id.passwordHideIco);
				var hpnl = promptView.FindViewById<TextView>(Resource.Id.hpnl);
				var sname = promptView.FindViewById<TextView>(Resource.Id.sname);
				var sip = promptView.FindViewById<TextView>(Resource.Id.sip);
				var sport = promptView.FindViewById<TextView>(Resource.Id.sport);
				var lockCheckBox = promptView.FindViewById<CheckBox>(Resource.Id.lockCheckBox);
				// Every opening starts with the password hidden and its new field unfocused (a closed
				// dialog's field keeps the focus it had).
				_passHide = true;
				_focusable = false;
				_hidePass.Click += (sender, e) => { SetPassState(!_passHide); };
				// Applies the initial hidden state. The click handler above flips it on each tap.
				SetPassState(_passHide);
				lockCheckBox.Checked = lockProfile;
				profileNameInput.Text = profileName;
				serverName.Text = serverNameValue;
				serverIP.Text = ip;
				serverPort.Text = port;
				hpnl.Text = Localize.CurrentLanguage.PrimaryServer;
				pnl.Text = Localize.CurrentLanguage.ProfileName;
				sname.Text = Localize.CurrentLanguage.ServerName;
				sip.Text = Localize.CurrentLanguage.Login_IPaddresOrHost;
				sport.Text = Localize.CurrentLanguage.Login_Port;
				// Label text is white in night mode and black otherwise, to match the dark or
				// light dialog style chosen above.
				var bg = nightMode
					? Android.Graphics.Color.White
					: Android.Graphics.Color.Black;
				userLabel.Text = AppData.SipIdLabel;
				passwordLabel.Text = Localize.CurrentLanguage.Login_Password;
				lockCheckBox.Text = Localize.CurrentLanguage.LockProfile;
				lockCheckBox.SetTextColor(bg);
				pnl.SetTextColor(bg);
				hpnl.SetTextColor(bg);
				sname.SetTextColor(bg);
				passwordLabel.SetTextColor(bg);
				sport.SetTextColor(bg);
				sip.SetTextColor(bg);
				userLabel.SetTextColor(bg);

				// These handlers are attached to the field that was just inflated, so each opening
				// wires its own field.
				_passwordInput.FocusChange += PasswordEventFocusChange;
				_passwordInput.TextChanged += PasswordTextChanged;

				lockCheckBox.Click += (o, e) =>
				{
					var txt = (CheckBox)o;
					var chk = txt.Checked;
				};

				_userInput.Text = user;
				// The real password goes into both _pl and _passwordValue, while the field
				// displays GetPassLabel instead. On OK, _pl is sent when it is non-empty, and
				// _passwordValue otherwise.
				_pl = password;
				_passwordInput.Text = GetPassLabel;
				_passwordValue = password;
				// The hint shows the range 1024-65535. Nothing in this method enforces it.
				serverPort.Hint = 1024.ToString() + @"-" + 65535.ToString();
				// Because the dialog is not cancelable, only OK or Cancel can close it.
				alert
					.SetCancelable(false)
					.SetPositiveButton(Localize.CurrentLanguage.Ok.ToUpper(),
						(a, c) =>
						{
							// The reference is cleared before CheckValue runs, since CheckValue
							// may reopen the form through ShowAlert.
							_dialogShowInput = null;
							CheckValue(profileNameInput, serverName, serverIP, serverPort, _userInput.Text,
								!string.IsNullOrEmpty(_pl) ? _pl : _passwordValue, lockCheckBox.Checked);
						})
					.SetNegativeButton(Localize.CurrentLanguage.Cancel.ToUpper(),
						(a, c) => { CloseDialogeIp(); });
				_dialogShowInput = alert.Create();
				_dialogShowInput.Show();
			});
		}
		#endregion


	}
}
