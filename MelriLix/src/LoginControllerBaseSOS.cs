/*
 * Drives a login screen: it checks the entered profile, SIP id and password, stores them in
 * RedundancyConnection and starts the connection, while subclasses override the empty virtual
 * members that touch the real views. ConnectionClick validates the input, then calls
 * StartAnimationWait and StartService; ConnectionServer checks the network and the address before
 * ConnectToServer. Register failures reach onRegisterFailure through
 * EventManager.OnRegisterFailure, which DidAppear subscribes and ViewDidDisappear drops. That
 * handler either reruns ConnectionClick or shows RegisterFailureAlert and calls ConnectionFailure,
 * which unregisters. The subscription fields and status fields are static, so all instances share
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

public class LoginControllerBaseSOS
{
	/// <summary>
	/// Cleared by StartAnimationWait when a new connection attempt begins.
	/// </summary>
	protected bool _waiteMessageRegister;
	/// <summary>
	/// Last value passed to SetBlackBg; ViewWillAppear reapplies it, so the dark background and
	/// status bar come back with the screen.
	/// </summary>
	protected bool _blackState;
	public bool TextChanged;
	protected bool _connectionState;
	/// <summary>
	/// StatusText, StatusCode and ServerName are static and are reset to empty and 0 at the start
	/// of every RegisterFailureAlert.
	/// </summary>
	public static string StatusText;
	public static int StatusCode;
	public static string ServerName;
	

    /// <summary>
    /// Handlers subscribed through the static setters at the end of the class, kept so the next
    /// assignment can unsubscribe them.
    /// </summary>
    protected static System.Action _chechApp;
    protected static System.Action<string,int,string> _onRegisterFailure;
    protected static System.Action<List<OpenFileResultType>> _activityResultOk;

    public LoginControllerBaseSOS()
    {}

    protected virtual void Check()
    {        
        // The flag is static on ButtonControllBase, so every button controller sees it.
        ButtonControllBase.CheckToStart=true;
    }

    public virtual void DidAppear()
    {
        SetBlackBg(false);
        StatusBarBlack(false);
        OnRegisterFailureAction=onRegisterFailure;
        ChechAppEvent=Check;
        
        // Server selection restarts at the first entry each time the screen appears.
        RedundancyConnection.IndexServer=0;
    }

    public virtual void ViewWillAppear()
    {
		TryCatchMethod.ActionTryCatch(()=>
		{
			// Null leaves the TLS choice open; onRegisterFailure falls back to a non-TLS retry
			// only while this has no value.
			AppData.TLSEnable=null;
			AppData.LoginActive=true;
			SetBlackBg(_blackState);
			StatusBarBlack(_blackState);
		});
    }

    public virtual void ViewDidDisappear()
    {
        // Assigning null unsubscribes the handlers set in DidAppear, so register failures go
        // unhandled here while the screen is hidden.
        OnRegisterFailureAction=null;
        ChechAppEvent=null;
    }

    protected void SetVersion()
    {
        // The result is the version label, a space, BundleVersion and, in debug mode, " Debug";
        // the base BundleVersion is empty.
        string date = Localize.CurrentLanguage.Login_Version + " " + BundleVersion;
        if (AppData.DebugMode)
        {
            date += " Debug";
        }
        VersionID = date;
    }
    protected virtual void SetLanguage()
    {
        SetVersion();

        // Captions and field labels are set in two separate wrapped calls, so a failure in one
        // group does not stop the other.
        TryCatchMethod.ActionTryCatch(()=>
		{
			Login_OR = Localize.CurrentLanguage.Register_Or.ToUpper();
			Login_SignIn = Localize.CurrentLanguage.Register_SighIn.ToUpper();
			Login_NewSignIn =
				Localize.CurrentLanguage.SignInDifferent.ToUpper();
			Login_NewUser = Localize.CurrentLanguage.Register_NewUser.ToUpper();
		});

        TryCatchMethod.ActionTryCatch(()=>
		{

			Login_IPaddresOrHost = Localize.CurrentLanguage.ProfileName;
			Login_SIPId = AppData.SipIdLabel;
			Login_Password = Localize.CurrentLanguage.Login_Password;
			Login_FirstVoIPLabel =
				Localize.CurrentLanguage.Login_FirstVoIpPort;
			EstablishingConnection =
				Localize.CurrentLanguage.Login_EstablishingConn;
			EncryptConnection = Localize.CurrentLanguage.EncryptConnection;
			// An int plus a string concatenates, giving the text "1024-65535".
			PortLabelHint = 1024 + "-" + 65535;
            
            SetCancelBtn();
			SetConnectBtn();
		});
	}

    protected virtual void CancelClick(object sender, EventArgs e)
    {
        TryCatchMethod.ActionTryCatch(()=>
        {
            // Waiting stops in every case; an already registered session is left alone, otherwise
            // the cancel text is shown and ConnectionFailure unregisters.
            StopWaiteServerAnswer();

            if (AppData.SIPRegistered) return;
            EstablishingConnection = Localize.CurrentLanguage.Login_CancelConn;
            ConnectionFailure();
        });
    }

    public virtual void FirstInit()
    {
        InitEvent();
    }

    public void ReadIps()
    {
        // A negative first index means no profile is selected, so the forward control gets alpha
        // 0; otherwise it gets 1.
        TryCatchMethod.ActionTryCatch(()=>
        {
            if (RedundancyConnection.GetFirstIndex < 0)
            {
                SetForward(0);
            }
            else
            {
                SetForward(1);
            }
        });
        // Runs in its own step after the wrapped block, so the stored port, SIP id and password
        // fill the fields either way.
        ReadKeys();
    }

	public virtual void ConnectFailure()
	{		
        StopWaiteServerAnswer();
    }

    protected void StartAnimationWait()
    {
        TryCatchMethod.ActionTryCatch(()=>

        {
            // Starts a new attempt: the cancel button appears, the wait text is shown, the screen
            // darkens and the animation starts; the base AnimationImageTimer only stops the timer.
            _waiteMessageRegister = false;
            _connectionState = true;
            SetCancelButtonAlpha(1);
            EstablishingConnection = Localize.CurrentLanguage.Login_EstablishingConn;
            SetBlackBg(true);
            StatusBarBlack(true);
            AnimationImageTimer();
        });

        
    }

	public virtual void UserDisabled()
	{}

    protected virtual void ConnectionServer()
    {
        // Each early exit reports a failure through onRegisterFailure with a local code, 504 for
        // no network and 408 for a missing address; the base AvailableConnection returns false, so
        // without an override the 504 path is taken.
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!AvailableConnection())
            {
                StopWaiteServerAnswer();

                onRegisterFailure("", 504, "");
                ConnectionFailure();
                return;
            }
            AppData.InternetConnection = true;
            string ip = RedundancyConnection.IpAdressValue;

            // An address of "0" counts as empty.
            if (string.IsNullOrEmpty(ip) || ip.Equals("0"))
            {
                StopWaiteServerAnswer();
                onRegisterFailure("", 408, "");
                ConnectionFailure();

                return;
            }

            ip = ip.Trim();

            ConnectToServer(ip);
        });

    }

    public static string SIPIDEmpty
    {
        // The SOS app asks for an email address, the other apps for a SIP id.
        get { return AppData.CurrentApp != AppType.SOS ? Localize.CurrentLanguage.AlertMessage_PleaseEnterYourSIPID : Localize.CurrentLanguage.AlertMessage_PleaseEnterYourEmail; }
    } 

	protected virtual void ConnectionClick()
	{
		TryCatchMethod.ActionTryCatch(()=>
		{

			// Checks run in order (profile selected, SIP id entered, address known); a failed
			// check shows its alert and stops waiting before anything is stored.
			EndEditing();

			if (RedundancyConnection.GetFirstIndex < 0)
			{
				// With no profile there is no server name yet, so the alert title comes from the
				// app type and stays empty for other types.
				string str = string.Empty;
				switch (AppData.CurrentApp)
				{
					case AppType.MobileClient:
						str = "TRBOnet Mobile";
						break;
					case AppType.SOS:
						str = "RALNENEX.SOS";
						break;
					case AppType.WatchClient:
						str = "TRBOnet Watch Mobile";
						break;
					default:
						break;
				}

				ShowAlert(Localize.CurrentLanguage.AlertMessage_PleaseEnterAServerAddress, str);
				StopWaiteServerAnswer();
				return;
			}

			if (SipLabel.Length < 1)
			{
				ShowAlert(SIPIDEmpty, RedundancyConnection.ServerName);
				StopWaiteServerAnswer();
				return;
			}
			if(string.IsNullOrEmpty(RedundancyConnection.IpAdressValue))
			{
				ShowAlert(Localize.CurrentLanguage.AlertMessage_PleaseEnterAServerAddress, RedundancyConnection.ServerName);
				StopWaiteServerAnswer();
				return;
			}
			RedundancyConnection.SetSip = SipLabel;
			// An empty password field keeps the password already stored for the profile.
			if (!string.IsNullOrEmpty(PasswordLabel))
			{
				RedundancyConnection.SetPassword = PasswordLabel;
			}
			AddIp(RedundancyConnection.ActiveProfileName);

			StartAnimationWait();
			StartService();
            SaveLoginPassword();
		});
    }

	protected virtual void AnimationImageTimer()
    {
        TimerAnimationStop();
    }

	protected virtual void StopLoading()
    {
        TryCatchMethod.ActionTryCatch(()=>
        {
            // The base InvokeOnMainThreadStart does nothing, so the background is restored only
            // where a subclass runs the action.
            InvokeOnMainThreadStart(()=>
            {
                SetBlackBg(false);
                StatusBarBlack(false);
            });
        });
    }

    protected virtual void ReadKeys()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            
            // A stored port of 0 shows an empty field, and the SIP/password state is enabled only
            // when an active profile name exists.
            PortLabel = RedundancyConnection.PortValue == 0 ? "" : RedundancyConnection.PortValue.ToString();
            SipLabel = RedundancyConnection.SipValue;
            PasswordLabel = RedundancyConnection.PasswordValue;
            SetStateSipPassword();
            SetPassSipState = !string.IsNullOrEmpty(RedundancyConnection.ActiveProfileName);

        });
    }

    public virtual void ConnectOk()
    {   
    }

    public virtual void StopWaiteServerAnswer()
    {        
    }

	protected virtual bool SetPassSipState
	{
        set
        {

        }
	}

	protected virtual void ConnectionFailure()
	{
		// The base failure handling only unregisters.
		Unregister();
	}
    
	protected virtual void ShowProtocolError()
	{
		TryCatchMethod.ActionTryCatch(()=>
		{
		    // The dark background is cleared before the alert, and waiting stops after it.
		    SetBlackBg(false);
		    StatusBarBlack(false);
		    ShowAlert(Localize.CurrentLanguage.AlertMessage_CurrentMobileClientIsNotCompatibleWithThisTRBOnetServerVersion +
		                    "\n" +
		                    Localize.CurrentLanguage.AlertMessage_PleaseContactYourNetworkAdministrator,
		        RedundancyConnection.ServerName);
		    StopWaiteServerAnswer();
		});
	}

	protected virtual void ReconnectConnectType(bool tls)
	{
		// Stops the animation and runs the whole ConnectionClick sequence again, including
		// validation and saving.
		TimerAnimationStop();
        ConnectionClick();
	}
	
	public virtual void onRegisterFailure(string statusText, int statusCode, string sipMessage)
	{
		TryCatchMethod.ActionTryCatch(()=>
		{
			if (statusCode == 380)
			{
				var tls = sipMessage.Contains("TLS://");
				
				ReconnectConnectType(tls);
			}
			else if (statusCode == 408||statusCode== 1)
			{
			    // For 408 or 1, while the TLS choice is unset and the profile uses TLS, a retry
			    // runs instead of an alert; otherwise the alert and ConnectionFailure follow, as
			    // for all other codes.
			    if (!AppData.TLSEnable.HasValue && RedundancyConnection.TLSState)
			    {
			        ReconnectConnectType(false);
			        return;
			    }
			    RegisterFailureAlert(statusText, statusCode, RedundancyConnection.ServerName);
			    ConnectionFailure();
			}
            else
            {
				RegisterFailureAlert(statusText, statusCode, RedundancyConnection.ServerName);
				ConnectionFailure();
            }
		});
	}

	public void RegisterFailureAlert(string statusText, int statusCode, string serverName)
	{
		TryCatchMethod.ActionTryCatch(()=>
		{

			StatusText = string.Empty;
			ServerName = string.Empty;
			StatusCode = 0;


			// The alert title falls back from the argument to the profile's server name, then to a
			// name chosen by app type.
			if (string.IsNullOrEmpty(serverName))
			{
				serverName = RedundancyConnection.ServerName;
			}

			if (string.IsNullOrEmpty(serverName))
			{
				switch (AppData.CurrentApp)
				{
					case AppType.MobileClient:
						serverName = "TRBOnet Mobile";
						break;
					case AppType.SOS:
						serverName = "RALNENEX.SOS";
						break;
					case AppType.WatchClient:
						serverName = "TRBOnet Watch Mobile";
						break;
					default:
						break;
				}
			}

			string text = "";
			// Trimmed so that a blank status text counts as empty in the checks below.
			statusText = statusText.Trim();

			// Most codes show "code - statusText" and fall back to a localized message when the
			// text is empty. For example, 503 with "Busy" gives "503 - Busy", and 500 with no text
			// gives the unable-to-connect message with " (500)" and the configuration hint. 404
			// always uses the code form, so an empty text gives "404 - ".
			switch (statusCode)
			{
				case 1:
					text = Localize.CurrentLanguage.AlertMessage_UnableToConnectToTheServer+" (" +
					       Localize.CurrentLanguage.AlertMessage_CouldNotResilveHost + ").\n" +
					       Localize.CurrentLanguage.AlertMessage_PleaseCheckYouConnectionSettings;
					break;
				case 401:
					text = !string.IsNullOrEmpty(statusText)
					    ? statusCode.ToString() + " - " + statusText
					    : Localize.CurrentLanguage.AlertMessage_YourPasswordIsIncorrect;
					break;
				case 404:
					text = statusCode.ToString() + " - " + statusText;
					break;
				case 503:
					text = !string.IsNullOrEmpty(statusText)
                        ? statusCode.ToString() + " - " + statusText
                        : Localize.CurrentLanguage.AlertMessage_ServiceUnavailable+ "\n" +
					       Localize.CurrentLanguage.AlertMessage_PleaseCheckYouConnectionSettings;
					break;
                case 504:
                    text = !string.IsNullOrEmpty(statusText)
                        ? statusCode.ToString() + " - " + statusText
                        : Localize.CurrentLanguage.NoInternet + "\n" +
                              Localize.CurrentLanguage.AlertMessage_PleaseCheckYouConnectionSettings;
                    break;
				case 604:
					text = Localize.CurrentLanguage.AlertMessage_UnableToConnectToTheServer+" (" +
					       Localize.CurrentLanguage.Call + ").\n";
					break;
                case 603:
                    text = !string.IsNullOrEmpty(statusText) ? statusCode.ToString() + " - " + statusText : statusCode.ToString() + " - " + Localize.CurrentLanguage.AlertMessage_603;
                    break;
                case 408:
					text = !string.IsNullOrEmpty(statusText)
					    ? statusCode.ToString() + " - " + statusText
					    : Localize.CurrentLanguage.AlertMessage_UnableToConnectToTheServer + ".\n" +
					      Localize.CurrentLanguage.AlertMessage_PleaseCheckTRBOnetConf;
					break;
				default:
					text = !string.IsNullOrEmpty(statusText)
                        ? statusCode.ToString() + " - " + statusText
                        : Localize.CurrentLanguage.AlertMessage_UnableToConnectToTheServer+" (" +
					       statusCode.ToString() + ").\n" +
					       Localize.CurrentLanguage.AlertMessage_PleaseCheckTRBOnetConf;
					break;
			}
			// Waiting stops after the alert for every code.
			ShowAlert(text, serverName);
			StopWaiteServerAnswer();
		});
	}

	
	public virtual void OnRegisterSuccess()
	{
		// Hides the cancel button once registration succeeds.
		SetCancelButtonAlpha(0);
	}

	protected virtual void SetBlackBg(bool enable)
	{
		_blackState=enable;
		// The encryption view follows the active profile's TLS state each time the background
		// changes.
		SetEncryptView(RedundancyConnection.TLSState);
	}

	protected virtual void SetEncryptView(bool enable)
	{}

	public void SaveLoginPassword()
	{
	    // Same storing rules as ConnectionClick: the SIP id and the password are each stored only
	    // if non-empty, then the profile is recorded with AddIp.
	    if (SipLabel.Length > 0)
	        RedundancyConnection.SetSip = SipLabel;
	    if (!string.IsNullOrEmpty(PasswordLabel))
	        RedundancyConnection.SetPassword = PasswordLabel;

	    AddIp(RedundancyConnection.ActiveProfileName);
	}

	protected virtual void StartService()
	{
    }
    
	protected virtual void SetStateSipPassword()
    {
    }

	protected virtual void AddIp(string profileName)
    {
    }

	public virtual void OpenHomePage()
    {
    }

	protected virtual void SetConnectBtn()
	{
	}

	protected virtual void SetCancelBtn()
    {
    }

	protected virtual void ConnectToServer(string serverIp)
	{
	}

	protected virtual bool AvailableConnection()
	{
		// Reports no connection unless overridden, so ConnectionServer fails with 504.
		return false;
	}


	protected virtual void InitEvent()
	    { }

    protected virtual string VersionID
    {
        get { return ""; }
    set { } }
    protected virtual string Login_IPaddresOrHost
    {
        get { return ""; }
    set { } }
    protected virtual string Login_SIPId
    {
        get { return ""; }
    set { } }
    protected virtual string Login_OR
    {
        set { }
    }
    protected virtual string Login_SignIn
    {
        set { }
    }
    protected virtual string Login_NewUser
    {
        set { }
    }
    protected virtual string Login_NewSignIn
    {
        set { }
    }
    protected virtual string Login_Password
    {
        get { return ""; }
    set { } }
    protected virtual string Login_FirstVoIPLabel
    {
        set { }
    }
    protected virtual string EstablishingConnection
    {
        get { return ""; }
    set { } }
    
    protected virtual string EncryptConnection
    {
        get { return ""; }
    set { } }
    protected virtual string BundleVersion
    {
        get { return ""; }
    }
    protected virtual string PasswordLabel
    {
        get { return ""; }
    set { } }
    protected virtual string PortLabel
    {
		set
		{}
	}

    protected virtual string PortLabelHint
    {
		set
		{}			
	}

    protected virtual string SipLabel
    {
        get { return ""; }
    set { } }

    protected virtual void EndEditing()
    { }

	protected virtual void TimerAnimationStop()
	{}

    protected virtual void ShowAlert(string textMessage,string serverName)
    {}

    protected virtual void SetSidebarControllerDisableState(bool value)
	    { }

	protected virtual void OpenRadio()
    { }

    protected virtual void InvokeOnMainThreadStart(Action method)
    { }

    protected virtual void ClearAllNotifivation()
    { }

    protected virtual void Unregister()
    { }
    protected virtual void StatusBarBlack(bool black)
    { }

    protected virtual void SetForward(float alpha)
    { }

    protected virtual void SetCancelButtonAlpha(float alpha)
	   { }

    /// <summary>
    /// Each setter below removes the handler it stored before and subscribes the new one, so
    /// assigning null unsubscribes and reassigning never subscribes twice.
    /// </summary>
    protected  static System.Action ChechAppEvent {
    set {
        if (_chechApp != null)
            EventManager.Check -= _chechApp;
        if (value != null)
            EventManager.Check += value;
        
        _chechApp = value;
    } 
    }

        protected static System.Action<string,int,string> OnRegisterFailureAction {
    set {
        if (_onRegisterFailure != null)
            EventManager.OnRegisterFailure -= _onRegisterFailure;
        if (value != null)
            EventManager.OnRegisterFailure += value;
        
        _onRegisterFailure = value;
    } 
    }

        protected static System.Action<List<OpenFileResultType>> ActivityResultOk {
    set {
        if (_activityResultOk != null)
            EventManager.ActivityResultOk -= _activityResultOk;
        if (value != null)
            EventManager.ActivityResultOk += value;
        
        _activityResultOk = value;
    } 
    }
    }
