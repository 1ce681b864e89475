using System;
using System.Collections.Generic;

/// <summary>
/// Base for the login form: it validates the server address, port and SIP ID, starts the connection
/// and turns registration failures into alert text.
/// </summary>
public class LoginControllerBase
{
	/// <summary>
	/// Cleared when a connection attempt starts; only derived controllers use it.
	/// </summary>
	protected bool _waiteMessageRegister;
	protected bool _blackState;
	protected bool _connectionState;

	/// <summary>
	/// DidAppear this instance.
	/// </summary>
	public virtual void DidAppear()
	{
		AppData.LoginActive = true;
		SetBlackBg(false);
		StatusBarBlack(false);
	}

	/// <summary>
	/// Raises the view will appear event.
	/// </summary>
	public virtual void ViewWillAppear()
	{
		// Restores the dimmed background that was active before the view was hidden, as recorded
		// by SetBlackBg.
		SetBlackBg(_blackState);
		StatusBarBlack(_blackState);
	}

	/// <summary>
	/// Raises the view did disappear event.
	/// </summary>
	public virtual void ViewDidDisappear()
	{
		AppData.LoginActive = false;
	}

	/// <summary>
	/// Sets the language.
	/// </summary>
	protected virtual void SetLanguage()
	{
		try
		{
			string _text = Localize.CurrentLanguage.Login_Version + " " + BundleVersion;
			if (MainControllersBase.DebugMode)
			{
				_text += " Debug";
			}
			VersionID = _text;

			Login_IPaddresOrHost = Localize.CurrentLanguage.Login_IPaddresOrHost;
			Login_Port = Localize.CurrentLanguage.Login_Port;
			Login_SIPId = Localize.CurrentLanguage.Login_SIPId;
			Login_Password = Localize.CurrentLanguage.Login_Password;
			Login_FirstVoIPLabel = Localize.CurrentLanguage.Login_FirstVoIpPort;

			EstablishingConnection = Localize.CurrentLanguage.Login_EstablishingConn;

			SetVoIPPortLabelHint(PortValue);
			// These hints only describe the ranges; GetSipPort enforces 1024-65535 for the server
			// port, and nothing here checks the VoIP range.
			VoIPPortLabelHint = 16384.ToString() + "-" + 32665.ToString();
			PortLabelHint = 1024.ToString() + "-" + 65535.ToString();

			SetCancelBtn();
			SetConnectBtn();
		}
		catch
		{
		}
	}

	protected virtual void SetVoIPPortLabelHint(int portSip)
	{
	}

	/// <summary>
	/// CancelClick the specified sender and e.
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="e">E.</param>
	protected virtual void CancelClick(object sender, System.EventArgs e)
	{
		try
		{
			// Cancelling is ignored once registration has succeeded.
			if (AppData.SIPRegistered)
			{
				return;
			}

			EstablishingConnection = Localize.CurrentLanguage.Login_CancelConn;
			ConnectionFailure();
		}
		catch
		{
		}
	}

	/// <summary>
	/// Stops the waite server answer.
	/// </summary>
	public virtual void StopWaiteServerAnswer()
	{
	}

	/// <summary>
	/// Firsts the init.
	/// </summary>
	public virtual void FirstInit()
	{
		InitEvent();
	}

	/// <summary>
	/// Reads the ips.
	/// </summary>
	public virtual void ReadIps()
	{
		if (AppData.Ips.Count == 0)
		{
			SetForward(0.0f);
			return;
		}
		SetForward(1.0f);
	}

	/// <summary>
	/// Connects the ok.
	/// </summary>
	public virtual void ConnectOk()
	{
	}

	/// <summary>
	/// Connections the failure.
	/// </summary>
	public virtual void ConnectFailure()
	{
	}

	/// <summary>
	/// Starts the service.
	/// </summary>
	protected virtual void StartService()
	{
	}

	/// <summary>
	/// Starts the animation wait.
	/// </summary>
	protected void StartAnimationWait()
	{
		try
		{
			_waiteMessageRegister = false;
			_connectionState = true;
			SetCancelButtonAlpha(1f);
			EstablishingConnection = Localize.CurrentLanguage.Login_EstablishingConn;
			SetBlackBg(true);
			StatusBarBlack(true);
			AnimationImageTimer();
		}
		catch
		{
		}
	}

	/// <summary>
	/// Connections the server.
	/// </summary>
	protected virtual void ConnectionServer()
	{
		try
		{
			if (!AvailableConnection())
			{
				// With no network, the failure is reported as 503 and shows the
				// service-unavailable text.
				onRegisterFailure("", 503);
				ConnectionFailure();
				return;
			}
			AppData.InternetConnection = true;

			string _serverIp = IpAdressValue;
			// An empty address or "0" counts as unset and is reported as 408.
			if (string.IsNullOrEmpty(_serverIp) || _serverIp.Equals("0"))
			{
				onRegisterFailure("", 408);
				ConnectionFailure();
				return;
			}
			_serverIp = _serverIp.Trim();
			ConnectToServer(_serverIp);
		}
		catch
		{
		}
	}

	/// <summary>
	/// Gets the sip port.
	/// </summary>
	/// <returns>The sip port.</returns>
	protected int GetSipPort()
	{
		try
		{
			string _message = string.Empty;
			int _resultPort = 0;

			if (PortLabel.Length < 1)
			{
				_message = Localize.CurrentLanguage.AlertMessage_PleaseEnterAPort;
				_resultPort = 0;
			}
			else
			{
				try
				{
					_resultPort = Convert.ToInt32(PortLabel);
					if (_resultPort > 65535 || _resultPort < 1024)
					{
						_message = Localize.CurrentLanguage.AlertMessage_IncorrectPort;
						_resultPort = 0;
					}
				}
				catch
				{
					_message = Localize.CurrentLanguage.AlertMessage_IncorrectPort;
					_resultPort = 0;
				}
			}

			PortValue = _resultPort;
			// Writes the normalised value back, so an invalid entry leaves the field empty and
			// PortValue set to 0.
			PortLabel = _resultPort == 0 ? "" : _resultPort.ToString();

			if (!string.IsNullOrEmpty(_message))
			{
				ShowAlert(_message);
				return -1;
			}

			return _resultPort;
		}
		catch
		{
			string _message = Localize.CurrentLanguage.AlertMessage_PleaseEnterAPort;

			ShowAlert(_message);
			return -1;
		}
	}

	/// <summary>
	/// Connections the click.
	/// </summary>
	protected virtual void ConnectionClick()
	{
		try
		{
			EndEditing();

			if(IpAdressLabel.Length > 0)
			{
				IpAdressLabel = IpAdressLabel.Replace(" ", "");
				IpAdressLabel = IpAdressLabel.Replace(",", ".");
			}

			if (IpAdressLabel.Length < 1)
			{
				ShowAlert(Localize.CurrentLanguage.AlertMessage_PleaseEnterAServerAddress);
				return;
			}

			int _resultPort = GetSipPort();
			if (_resultPort == -1)
			{
				return;
			}
				
			if (SipLabel.Length < 1)
			{
				ShowAlert(Localize.CurrentLanguage.AlertMessage_PleaseEnterYourSIPID);
				return;
			}
				
			// The form values are copied to the stored settings only after all checks pass.
			IpAdressValue = IpAdressLabel;
			PortValue = _resultPort;
			SipValue = SipLabel;
			PasswordValue = PasswordLabel;

			// While an incoming call holds the lock, the attempt is refused with 503 before any
			// animation or service starts.
			if (AppData.IncomingCallLocked)
			{
				onRegisterFailure("", 503);
				return;
			}

			StartAnimationWait();
			StartService();
		}
		catch
		{
		}
	}

	/// <summary>
	/// Animations the image timer.
	/// </summary>
	protected virtual void AnimationImageTimer()
	{
		TimerAnimationStop();
	}


	protected virtual void StopLoading()
	{
		try
		{
			InvokeOnMainThreadStart(() => {
				SetBlackBg(false);
				StatusBarBlack(false);
			});
		}
		catch
		{
		}
	}

	/// <summary>
	/// Reads the keys.
	/// </summary>
	protected void ReadKeys()
	{
		IpAdressLabel = IpAdressValue;
		PortLabel = PortValue == 0 ? "" : PortValue.ToString();
		SipLabel = SipValue;
		PasswordLabel = PasswordValue;
	}

	/// <summary>
	/// Connections the failure.
	/// </summary>
	protected virtual void ConnectionFailure()
	{
		StopWaiteServerAnswer();
		Unregister();
	}

	/// <summary>
	/// Shows the protocol error.
	/// </summary>
	protected virtual void ShowProtocolError()
	{
		SetBlackBg(false);
		StatusBarBlack(false);

		ShowAlert(Localize.CurrentLanguage.AlertMessage_CurrentMobileClientIsNotCompatibleWithThisTRBOnetServerVersion + "\n" + Localize.CurrentLanguage.AlertMessage_PleaseContactYourNetworkAdministrator);
	}

	/// <summary>
	/// Raises the register failure event.
	/// </summary>
	/// <param name="statusText">Status text.</param>
	/// <param name="statusCode">Status code.</param>
	public virtual void onRegisterFailure(string statusText, int statusCode)
	{
		try
		{
			string _message = "";
			// statusText must not be null, or the Trim call throws and the empty catch hides the
			// failure. An empty text falls back to a localized message.
			statusText = statusText.Trim();

			switch (statusCode)
			{
				case 401:
					_message = !string.IsNullOrEmpty(statusText) ? (statusCode.ToString() + " - " + statusText) : Localize.CurrentLanguage.AlertMessage_YourPasswordIsIncorrect;
					break;
				
				case 404:
					// 404 never falls back, so an empty text shows only "404 - ".
					_message = statusCode.ToString() + " - " + statusText;
					break;
				
				case 503:
					_message = !string.IsNullOrEmpty(statusText) ? (statusCode.ToString() + " - " + statusText) : Localize.CurrentLanguage.AlertMessage_ServiceUnavailable + "\n" + Localize.CurrentLanguage.AlertMessage_PleaseCheckYouConnectionSettings;
						break;

				case 603:
					_message = !string.IsNullOrEmpty(statusText) ? (statusCode.ToString() + " - " + statusText) : (statusCode.ToString() + " - " + Localize.CurrentLanguage.AlertMessage_603);
					break;

				case 408:
					_message = !string.IsNullOrEmpty(statusText) ? (statusCode.ToString() + " - " + statusText) : Localize.CurrentLanguage.AlertMessage_UnableToConnectToTheServer + ".\n" + Localize.CurrentLanguage.AlertMessage_PleaseCheckTRBOnetConf;
						break;

				default:
					_message = !string.IsNullOrEmpty(statusText) ? (statusCode.ToString() + " - " + statusText) : Localize.CurrentLanguage.AlertMessage_UnableToConnectToTheServer + " (" + statusCode.ToString() + ").\n" + Localize.CurrentLanguage.AlertMessage_PleaseCheckTRBOnetConf;
						break;
			}
			// The failure is cleaned up before the alert, so the alert appears over the reset
			// form.
			ConnectionFailure();
			ShowAlert(_message);
		}
		catch
		{
		}
	}

	/// <summary>
	/// Saves the ip.
	/// </summary>
	public virtual void SaveIp()
	{
		try
		{
			string _ipName = IpAdressValue + ":" + PortValue.ToString();

			if (AppData.Ips.ContainsKey(_ipName))
			{
				AppData.Ips.Remove(_ipName);
			}
			AppData.Ips.Add(_ipName, new IpsType(){Port = PortValue, SipId = SipValue, Password = PasswordValue, IP = IpAdressValue});
			AddIp(_ipName);
		}
		catch
		{
		}
	}

	/// <summary>
	/// Adds the ip.
	/// </summary>
	/// <param name="ip">Ip.</param>
	protected virtual void AddIp(string ip)
	{
	}

	public virtual void OpenHomePage()
	{
	}

	/// <summary>
	/// Sets the connect button.
	/// </summary>
	protected virtual void SetConnectBtn()
	{
	}

	/// <summary>
	/// Sets the cancel button.
	/// </summary>
	protected virtual void SetCancelBtn()
	{
	}

	/// <summary>
	/// Connections to server.
	/// </summary>
	/// <param name="serverIp">Server ip.</param>
	protected virtual void ConnectToServer(string serverIp)
	{
	}

	/// <summary>
	/// Availables the connection.
	/// </summary>
	/// <returns><c>true</c>, if connection was availabled, <c>false</c> otherwise.</returns>
	protected virtual bool AvailableConnection()
	{
		return false;
	}

	/// <summary>
	/// Inits the event.
	/// </summary>
	protected virtual void InitEvent()
	{
	}

	/// <summary>
	/// Ons the register success.
	/// </summary>
	public virtual void OnRegisterSuccess()
	{
		SetCancelButtonAlpha(0f);
	}

	/// <summary>
	/// Timers the animation stop.
	/// </summary>
	protected virtual void TimerAnimationStop()
	{
	}

	/// <summary>
	/// Shows the alert.
	/// </summary>
	/// <param name="textMessage">Text message.</param>
	protected virtual void ShowAlert(string textMessage)
	{
	}

	/// <summary>
	/// Sets the sidebar controller disable state.
	/// </summary>
	/// <param name="value">If set to <c>true</c> value.</param>
	protected virtual void SetSidebarControllerDisableState(bool value)
	{
	}

	/// <summary>
	/// Opens the radio.
	/// </summary>
	protected virtual void OpenRadio()
	{
	}

	/// <summary>
	/// Invokes the on main thread start.
	/// </summary>
	/// <param name="method">Method.</param>
	protected virtual void InvokeOnMainThreadStart(Action method)
	{
	}

	/// <summary>
	/// Threads the start method.
	/// </summary>
	/// <param name="method">Method.</param>
	protected virtual void ThreadStartMethod(Action method)
	{
	}

	/// <summary>
	/// Gets or sets the sip value.
	/// </summary>
	/// <value>The sip value.</value>
	protected virtual string SipValue
	{
		get
		{
			return "";
		}
		set
		{
		}
	}

	/// <summary>
	/// Gets or sets the port value.
	/// </summary>
	/// <value>The port value.</value>
	protected virtual int PortValue
	{
		get
		{
			return 0;
		}
		set
		{
		}
	}

	/// <summary>
	/// Gets or sets the password value.
	/// </summary>
	/// <value>The password value.</value>
	protected virtual string PasswordValue
	{
		get
		{
			return "";
		}
		set
		{
		}
	}

	/// <summary>
	/// Gets or sets the ip adress value.
	/// </summary>
	/// <value>The ip adress value.</value>
	protected virtual string IpAdressValue
	{
		get
		{
			return "";
		}
		set
		{
		}
	}

	/// <summary>
	/// Clears all notifivation.
	/// </summary>
	protected virtual void ClearAllNotifivation()
	{
	}

	/// <summary>
	/// Unregister this instance.
	/// </summary>
	protected virtual void Unregister()
	{
	}

	/// <summary>
	/// Sets the black background.
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	protected virtual void SetBlackBg(bool enable)
	{
		// Records the state so that ViewWillAppear can restore it.
		_blackState = enable;
	}
		
	/// <summary>
	/// Statuses the bar.
	/// </summary>
	/// <param name="black">If set to <c>true</c> black.</param>
	protected virtual void StatusBarBlack(bool black)
	{
	}

	/// <summary>
	/// Sets the forward.
	/// </summary>
	/// <param name="alpha">Alpha.</param>
	protected virtual void SetForward(float alpha)
	{
	}

	/// <summary>
	/// Sets the cancel button alpha.
	/// </summary>
	/// <param name="alpha">Alpha.</param>
	protected virtual void SetCancelButtonAlpha(float alpha)
	{
	}

	/// <summary>
	/// Gets or sets the version identifier.
	/// </summary>
	/// <value>The version identifier.</value>
	protected virtual string VersionID
	{
		get
		{
			return "";
		}
		set
		{
		}
	}

	/// <summary>
	/// Gets or sets the login_ IPaddres or host.
	/// </summary>
	/// <value>The login_ IPaddres or host.</value>
	protected virtual string Login_IPaddresOrHost
	{
		get
		{
			return "";
		}
		set
		{
		}
	}

	/// <summary>
	/// Gets or sets the login_ port.
	/// </summary>
	/// <value>The login_ port.</value>
	protected virtual string Login_Port
	{
		get
		{
			return "";
		}
		set
		{
		}
	}

	/// <summary>
	/// Gets or sets the login_ SI pI.
	/// </summary>
	/// <value>The login_ SI pI.</value>
	protected virtual string Login_SIPId
	{
		get
		{
			return "";
		}
		set
		{
		}
	}

	/// <summary>
	/// Gets or sets the login_ password.
	/// </summary>
	/// <value>The login_ password.</value>
	protected virtual string Login_Password
	{
		get
		{
			return "";
		}
		set
		{
		}
	}

	/// <summary>
	/// Sets the login_ first Vo I p label.
	/// </summary>
	/// <value>The login_ first Vo I p label.</value>
	protected virtual string Login_FirstVoIPLabel
	{
		set
		{
		}
	}

	/// <summary>
	/// Gets or sets the establishing connection.
	/// </summary>
	/// <value>The establishing connection.</value>
	protected virtual string EstablishingConnection
	{
		get
		{
			return "";
		}
		set
		{
		}
	}

	/// <summary>
	/// Gets the bundle version.
	/// </summary>
	/// <value>The bundle version.</value>
	protected virtual string BundleVersion
	{
		get
		{
			return "";
		}
	}

	/// <summary>
	/// Gets or sets the label password.
	/// </summary>
	/// <value>The label password.</value>
	protected virtual string PasswordLabel
	{
		get
		{
			return "";
		}
		set
		{
		}
	}

	/// <summary>
	/// Gets or sets the label ip adress.
	/// </summary>
	/// <value>The label ip adress.</value>
	protected virtual string IpAdressLabel
	{
		get
		{
			return "";
		}
		set
		{
		}
	}

	/// <summary>
	/// Gets or sets the label port.
	/// </summary>
	/// <value>The label port.</value>
	protected virtual string PortLabel
	{
		get
		{
			return "";
		}
		set
		{
		}
	}

	/// <summary>
	/// Gets or sets the port label hint.
	/// </summary>
	/// <value>The port label hint.</value>
	protected virtual string PortLabelHint
	{
		get
		{
			return "";
		}
		set
		{
		}
	}

	/// <summary>
	/// Sets the vo I pport label hint.
	/// </summary>
	/// <value>The vo I pport label hint.</value>
	protected virtual string VoIPPortLabelHint
	{
		set
		{
		}
	}

	/// <summary>
	/// Gets or sets the label sip.
	/// </summary>
	/// <value>The label sip.</value>
	protected virtual string SipLabel
	{
		get
		{
			return "";
		}
		set
		{
		}
	}

	/// <summary>
	/// Ends the editing.
	/// </summary>
	protected virtual void EndEditing()
	{
	}
}
