using System;

/// <summary>
/// Base for the emergency-alarm and call-alert screen; platform views override the empty virtual
/// members, while this class keeps the shared state in AppData.AlarmSourse and the static
/// EventManager subscriptions.
/// </summary>
public class AlarmCallAlertBase
{
	protected bool						_left;
	protected int						_index;
	protected bool						_animationStart;
	protected bool						_writeMessage;

	/// <summary>
	/// Last hard PTT button state passed to HardPTTClick; true means pressed.
	/// </summary>
	protected bool	pttstate = false;

	/// <summary>
	/// Backing fields are static, so at most one handler of each kind is hooked to EventManager at
	/// a time, across all instances.
	/// </summary>
	protected static Action<bool> _pTTBOXOpenedAction;
	protected static Action<MessageKeyType> _addRadioAction;
	protected static Action<MessageKeyType> _addDispatcherAction;
	protected static Action<bool> _pTTHardButtonEvent;
	protected static Action<PhoneCall> _phoneCallAction;
	protected static Action _openPttWindowEvent;

	public static event Action<string, string> AlarmInfoEvent;

	/// <summary>
	/// Actions the try catch.
	/// </summary>
	/// <param name="action">Action.</param>
	public virtual void ActionTryCatch(Action action)
	{
	}


	public virtual void DiscartButton()
	{
		CloseWindow();
	}

	protected virtual long GetRequestID
	{
		get
		{
			return -1l;
		}
	}


	protected virtual void CloseWindow()
	{
		_writeMessage = false;

		ChooseCancelImage(false);

		BackWindow();

		DisappearWindow();

		ActivateGroup();
	}

	/// <summary>
	/// Open the ptt windows event.
	/// </summary>
	/// <param name="state">If set to <c>true</c> state.</param>
	protected virtual void OpenPttWindowsEvent(bool state)
	{
	}

	protected static Action<bool > PTTBOXOpenedAction
	{
		set{
			// Unhook the previous handler first so that assigning the property repeatedly never
			// stacks duplicate subscriptions; assigning null only unsubscribes.
			if (_pTTBOXOpenedAction != null) {
				EventManager.PTTBOXOpened -= _pTTBOXOpenedAction;
			}
			if (value != null) {
				EventManager.PTTBOXOpened += value;
			}
			_pTTBOXOpenedAction = value;
		}
	}

	/// <summary>
	/// Hards the ptt click.
	/// </summary>
	/// <param name="click">If set to <c>true</c> click.</param>
	protected void HardPTTClick(bool click)
	{
		// Only a press (true) opens the talk session; a release only records the state.
		ActionTryCatch(() => {
			this.pttstate = click;
			if (click)
			{
				OpenPTT();
				// Subscribes after the session is opened, and the setter replaces any earlier
				// PTTBOXOpened handler instead of adding a second one.
				PTTBOXOpenedAction = OpenPttWindowsEvent;
			}
		});
	}

	/// <summary>
	/// Opens the P tt.
	/// </summary>
	protected void OpenPTT()
	{
		_writeMessage = false;

		// The message id is built from the alarm source so that the matching pending alarm and
		// call alert entries can both be cleared before the talk window opens.
		var id = CustomizeData.GetMessageId(new MessageKeyType(){
			UniqueKey = AppData.AlarmSourse.UniqueKey,
			TypeUser = AppData.AlarmSourse.CurrentType,
			UserName = AppData.AlarmSourse.Name
		});
			RemoveAlarm(id);
			RemoveCallAlert(id);

		OpenPTTClick();
	}

	/// <summary>
	/// Disconnects the task group.
	/// </summary>
	public virtual void DisconnectTaskGroup()
	{
	}

	/// <summary>
	/// Phones the call event.
	/// </summary>
	/// <param name="state">State.</param>
	protected virtual void PhoneCallEvent(PhoneCall state)
	{
	}

	protected static Action<MessageKeyType> AddRadioAction
	{
		set{
			if (_addRadioAction != null) {
				EventManager.AddRadioAction -= _addRadioAction;
			}
			if (value != null) {
				EventManager.AddRadioAction += value;
			}
			_addRadioAction = value;
		}
	}

	protected static Action<MessageKeyType> AddDispatcherAction
	{
		set{
			if (_addDispatcherAction != null) {
				EventManager.AddDispatcherAction -= _addDispatcherAction;
			}
			if (value != null) {
				EventManager.AddDispatcherAction += value;
			}
			_addDispatcherAction = value;
		}
	}

	protected static Action<bool> PTTHardButtonEvent
	{
		set{
			if (_pTTHardButtonEvent != null) {
				EventManager.PTTHardButtonEvent -= _pTTHardButtonEvent;
			}
			if (value != null) {
				EventManager.PTTHardButtonEvent += value;
			}
			_pTTHardButtonEvent = value;
		}
	}

	/// <summary>
	/// Raises the view will appear event.
	/// </summary>
	public virtual void ViewWillAppear()
	{
		// The PhoneCallEvent subscription is not cleared in DisappearWindow, so it stays hooked
		// until another assignment replaces it.
		PhoneCallAction = PhoneCallEvent;

		SetLanguage();

		Animation();

		RegisterMapEvent();

		ChoosePTTImage(false);

		ChooseCancelImage(false);

		// The dispatcher and radio rename handlers are hooked here and unhooked in
		// DisappearWindow, so they only run while an alert window is active.
		AddDispatcherAction = UpdateDispatcher;

		AddRadioAction = UpdateRadio;

		// Passing true marks this as the first draw; later refreshes from ReInit and the update
		// handlers pass false.
		DrawMap(true);

		UserInfo();

		SetWindow();
	}

	/// <summary>
	/// Raises the view did load event.
	/// </summary>
	public virtual void ViewDidLoad()
	{
		InitEventInterface();
	}

	protected static Action<PhoneCall > PhoneCallAction
	{
		set{
			if (_phoneCallAction != null) {
				EventManager.PhoneCallEvent -= _phoneCallAction;
			}
			if (value != null) {
				EventManager.PhoneCallEvent += value;
			}
			_phoneCallAction = value;
		}
	}
		
	protected static Action OpenPttWindowEvent
	{
		set{
			if (_openPttWindowEvent != null) {
				EventManager.OpenPttWindowEvent -= _openPttWindowEvent;
			}
			if (value != null) {
				EventManager.OpenPttWindowEvent += value;
			}
			_openPttWindowEvent = value;
		}
	}

	/// <summary>
	/// Inits the event.
	/// </summary>
	public void InitEvent()
	{
		// Another request to open the PTT window closes this alert first; the subscription is
		// cleared again in DisappearWindow.
		OpenPttWindowEvent = DisappearWindow;

		DisconnectTaskGroup();

		// Arms a single log write, which DisappearWindow performs and then clears; CloseWindow and
		// OpenPTT clear it first, so those paths skip the log.
		_writeMessage = true;
	}

	/// <summary>
	/// Res the init.
	/// </summary>
	public virtual void ReInit()
	{
		// ReInit reuses the open window for a new alarm source, hiding the map alarm and navigate
		// controls and forcing a radio name refresh.
		var tmpUser = new MessageKeyType(){
			TypeUser = AppData.AlarmSourse.CurrentType,
			UniqueKey = AppData.AlarmSourse.UniqueKey,
			UserName = AppData.AlarmSourse.Name
		};

		MapAlarmAlpha = 0f;
		NavigateMeAlpha = 0f;

		SetLanguage();

		Animation();

		UpdateRadio(tmpUser);

		DrawMap(false);

		UserInfo();

		SetWindow();
	}

	/// <summary>
	/// Sets the language.
	/// </summary>
	protected virtual void SetLanguage()
	{
		LabelOpenPttText = Localize.CurrentLanguage.Alarm_OpenPTT;
		LabelCancelText = Localize.CurrentLanguage.Alarm_Dismiss;
	}
		
	/// <summary>
	/// Chooses the cancel image.
	/// </summary>
	/// <param name="statePressed">If set to <c>true</c> state pressed.</param>
	protected virtual void ChooseCancelImage(bool statePressed)
	{
		var pathPngImage = statePressed ? "Alarm/alarm_button_red_2.png" : "Alarm/alarm_button_red_1.png";
		var stateAlpha = statePressed ? 0.6f : 1.0f;

		LabelCancelAlpha = stateAlpha;

		SetButtonImageRight(pathPngImage);
	}

	/// <summary>
	/// Chooses the ptt image.
	/// </summary>
	/// <param name="statePressed">If set to <c>true</c> state pressed.</param>
	protected virtual void ChoosePTTImage(bool statePressed)
	{
		var pathPngImage = statePressed ? "Alarm/alarm_button_green_2.png" : "Alarm/alarm_button_green_1.png";
		var stateAlpha = statePressed ? 0.6f : 1.0f;

		LabelOpenPttAlpha = stateAlpha;

		SetButtonImageLeft(pathPngImage);
	}

	/// <summary>
	/// Updates the radio.
	/// </summary>
	/// <param name="userKey">User key.</param>
	protected virtual void UpdateRadio(MessageKeyType userKey)
	{
		// Ignores updates unless the alarm source is a radio with this same key. The RadioList
		// indexer below assumes the key is present.
		if (AppData.AlarmSourse.CurrentType != TypeSwich.Radio || AppData.AlarmSourse.UniqueKey != userKey.UniqueKey)
		{
			return;
		}
		AppData.AlarmSourse.Name = AppData.RadioList[AppData.AlarmSourse.UniqueKey].UserName;
		DrawMap(false);
	}

	/// <summary>
	/// Draws the map.
	/// </summary>
	/// <param name="navigateUser">If set to <c>true</c> navigate.</param>
	protected virtual void DrawMap(bool navigateUser = false)
	{
		AppData.MapSource = new SourseConnect(){CurrentType = AppData.AlarmSourse.CurrentType,UniqueKey = AppData.AlarmSourse.UniqueKey, Name = AppData.AlarmSourse.Name};
	}

	/// <summary>
	/// Updates the dispatcher.
	/// </summary>
	/// <param name="userKey">User key.</param>
	protected virtual void UpdateDispatcher(MessageKeyType userKey)
	{
		// Same guard as UpdateRadio, but for dispatchers; DispatcherList must contain the key.
		if (AppData.AlarmSourse.CurrentType != TypeSwich.Dispatcher || AppData.AlarmSourse.UniqueKey != userKey.UniqueKey)
		{
			return;
		}
		AppData.AlarmSourse.Name = AppData.DispatcherList[AppData.AlarmSourse.UniqueKey].UserName;
		DrawMap(false);
	}

	/// <summary>
	/// Raises the view will disappear event.
	/// </summary>
	public virtual void ViewWillDisappear()
	{
		RemoveAllAnimations();

		UnRegisterMapEvent();
		DisappearWindow();
	}

	/// <summary>
	/// Disappears the window.
	/// </summary>
	public virtual void DisappearWindow()
	{
		// TypeWindow.None means the window is already closed, so repeated calls from CloseWindow,
		// ViewWillDisappear and OpenPttWindowEvent do nothing.
		if (AppData.AlarmSourse.CurrentWindow == TypeWindow.None)
		{
			return;
		}

		AddDispatcherAction = null;
		AddRadioAction = null;



		// Clearing this flag before stopping makes a pending AnimatiomShow or AnimatiomHide
		// callback return without starting another step.
		_animationStart = false;
		AlarmStop();
		CallAlertStop();


		// The alarm or alert is logged at most once per window, and only while CurrentWindow still
		// tells which kind it was, so this must run before the reset below.
		if (_writeMessage)
		{
			switch (AppData.AlarmSourse.CurrentWindow)
			{
				case TypeWindow.Alarm:
					ParseInfo.WriteAlarmMessage(AppData.AlarmSourse);
					break;
				case TypeWindow.AlertCall:
					ParseInfo.WriteAlertMessage(AppData.AlarmSourse);
					break;
			}

			_writeMessage = false;
		}


		OpenPttWindowEvent = null;
		// Must stay last: the checks above read CurrentWindow.
		AppData.AlarmSourse.CurrentWindow = TypeWindow.None;
	}



	/// <summary>
	/// Animation this instance.
	/// </summary>
	protected virtual void Animation()
	{
		// Starting with _index at 2 makes the first AnimatiomShow swap the image and flip _left to
		// true at once.
		_index = 2;
		_left = false;
		_animationStart = true;
		AnimatiomShow();
	}

	/// <summary>
	/// Animatiomhide this instance.
	/// </summary>
	protected void AnimatiomHide()
	{
		if (!_animationStart)
		{
			return;
		}
		AnimatiomHideStart();
	}

	/// <summary>
	/// Animatiomshow this instance.
	/// </summary>
	protected void AnimatiomShow()
	{
		if (!_animationStart)
		{
			return;
		}
		// The image is swapped on every second show step: _index runs 0, 1, 2, and only the reach
		// of 2 resets it and flips _left.
		if (_index >= 2)
		{
			_index = 0;
			SetImageObj();
			_left = !_left;
		}
		_index++;
		AnimatiomShowStart();
	}

	/// <summary>
	/// Sets the image object.
	/// </summary>
	protected virtual void SetImageObj()
	{
		
	}

	/// <summary>
	/// Registers the map event.
	/// </summary>
	protected virtual void RegisterMapEvent()
	{
		AppData.MapSource = new SourseConnect(){CurrentType = AppData.AlarmSourse.CurrentType,UniqueKey = AppData.AlarmSourse.UniqueKey, Name = AppData.AlarmSourse.Name};
	}

	/// <summary>
	/// Uns the register map event.
	/// </summary>
	protected virtual void UnRegisterMapEvent()
	{
	}

	/// <summary>
	/// Users the info.
	/// </summary>
	protected void UserInfo()
	{
		var icoState = "";
		var ico = "";
		var icoColor = "";

		ico = GetIco(AppData.AlarmSourse.UniqueKey, AppData.AlarmSourse.CurrentType, ref icoColor);
		icoState = GetIcoState(AppData.AlarmSourse.UniqueKey, AppData.AlarmSourse.CurrentType);

		// Icons start hidden and are shown only when the platform returns a non-empty path or
		// colour.
		UserIcoAlpha = 0f;
		UserIcoBgAlpha = 0f;

		if (!string.IsNullOrEmpty(ico))
		{
			UserIcoAlpha = 1f;
			SetUserIco(ico);
		}
		if (!string.IsNullOrEmpty(icoState))
		{
			UserIcoBgAlpha = 1f;
			SetUserIcoBg(icoState);
		}

		LabelNameText = AppData.AlarmSourse.Name;
		// Example: key "1234" gives "#1234", so the event name reads "Name(#1234)".
		LabelIdText = "#" + AppData.AlarmSourse.UniqueKey;

		string name = LabelNameText + "(" + LabelIdText + ")";

		string title = AppData.AlarmSourse.CurrentWindow == TypeWindow.Alarm ? Localize.CurrentLanguage.Alarm_EmergencyCall:Localize.CurrentLanguage.Alarm_CallAlert;

		AlarmInfoEvent?.Invoke(title, name);
	}

	/// <summary>
	/// Sets the window.
	/// </summary>
	protected void SetWindow()
	{
		// Defaults to white and an empty title when CurrentWindow is neither Alarm nor AlertCall.
		var statusBarColor = "FFFFFF";
		var windowTitle = "";


		switch (AppData.AlarmSourse.CurrentWindow)
		{
			case TypeWindow.Alarm:
				statusBarColor = "F44336";
				windowTitle = Localize.CurrentLanguage.Alarm_EmergencyCall;
				break;
			case TypeWindow.AlertCall:
				statusBarColor = "16860B";
				windowTitle = Localize.CurrentLanguage.Alarm_CallAlert;
				break;
		}

		SetWindowConfiguration(windowTitle, statusBarColor);
	}


	/// <summary>
	/// Removes all animations.
	/// </summary>
	public virtual void RemoveAllAnimations()
	{
	}


	/// <summary>
	/// Sets the button image right.
	/// </summary>
	/// <param name="path">Path.</param>
	protected virtual void SetButtonImageRight(string path)
	{
	}

	/// <summary>
	/// Sets the button image left.
	/// </summary>
	/// <param name="path">Path.</param>
	protected virtual void SetButtonImageLeft(string path)
	{
	}

	/// <summary>
	/// Sets the user-ico.
	/// </summary>
	/// <param name="imagePathMain">Image path main.</param>
	protected virtual void SetUserIco(string imagePathMain)
	{
	}

	/// <summary>
	/// Sets the user-ico bg.
	/// </summary>
	/// <param name="imageColor">Image color.</param>
	protected virtual void SetUserIcoBg(string imageColor)
	{
	}

	/// <summary>
	/// Animatiomshow the start.
	/// </summary>
	protected virtual void AnimatiomShowStart()
	{
	}

	/// <summary>
	/// Animatiomhides the start.
	/// </summary>
	protected virtual void AnimatiomHideStart()
	{
	}

	/// <summary>
	/// Gets the ico.
	/// </summary>
	/// <returns>The ico.</returns>
	/// <param name="uniqueKey">Unique key.</param>
	/// <param name="typeIco">Type ico.</param>
	/// <param name="colorIco">Ico color.</param>
	/// <param name="PTT">If set to <c>true</c> P.</param>
	protected virtual string GetIco(string uniqueKey, TypeSwich typeIco, ref string colorIco, bool PTT = false)
	{
		return "";
	}

	/// <summary>
	/// Gets the ico state.
	/// </summary>
	/// <returns>The ico state.</returns>
	/// <param name="uniqueKey">Unique key.</param>
	/// <param name="typeUser">Type user.</param>
	protected virtual string GetIcoState(string uniqueKey, TypeSwich typeUser)
	{
		return "";
	}

	/// <summary>
	/// Gets or sets the user-ico alpha.
	/// </summary>
	/// <value>The user-ico alpha.</value>
	protected virtual float UserIcoAlpha
	{
		get
		{
			return 0f;
		}
		set
		{
		}
	}

	/// <summary>
	/// Gets or sets the user-ico bg alpha.
	/// </summary>
	/// <value>The user-ico bg alpha.</value>
	protected virtual float UserIcoBgAlpha
	{
		get
		{
			return 0f;
		}
		set
		{
		}
	}

	/// <summary>
	/// Sets the window configuration.
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="color">Color.</param>
	protected virtual void SetWindowConfiguration(string title, string color)
	{
	}

	/// <summary>
	/// Starts the timer navigation.
	/// </summary>
	protected virtual void StartTimerNavigation()
	{
	}

	/// <summary>
	/// Stops the timer navigation.
	/// </summary>
	protected virtual void StopTimerNavigation()
	{
	}

	/// <summary>
	/// Gets or sets the label name text.
	/// </summary>
	/// <value>The label name text.</value>
	protected virtual string LabelNameText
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
	/// Gets or sets the label identifier text.
	/// </summary>
	/// <value>The label identifier text.</value>
	protected virtual string LabelIdText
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
	/// Sets the label open PTT text.
	/// </summary>
	/// <value>The label open PTT text.</value>
	protected virtual string LabelOpenPttText
	{
		set
		{
		}
	}

	/// <summary>
	/// Gets or sets the label cancel text.
	/// </summary>
	/// <value>The label cancel text.</value>
	protected virtual string LabelCancelText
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
	/// Gets or sets the label cancel alpha.
	/// </summary>
	/// <value>The label cancel alpha.</value>
	protected virtual float LabelCancelAlpha
	{
		get
		{
			return 0f;
		}
		set
		{
		}
	}

	/// <summary>
	/// Gets or sets the label open PTT alpha.
	/// </summary>
	/// <value>The label open PTT alpha.</value>
	protected virtual float LabelOpenPttAlpha
	{
		get
		{
			return 0f;
		}
		set
		{
		}
	}

	/// <summary>
	/// Removes the alarm.
	/// </summary>
	/// <param name="key">Key.</param>
	protected virtual void RemoveAlarm(string key)
	{
	}

	/// <summary>
	/// Removes the call alert.
	/// </summary>
	/// <param name="key">Key.</param>
	protected virtual void RemoveCallAlert(string key)
	{
	}

	/// <summary>
	/// Opens the PT t click.
	/// </summary>
	void OpenPTTClick()
	{
		// With no TargetId the talk session opens with the alarm sender; otherwise it opens with
		// the target, which is added to GroupList as an unregistered entry if missing.
		ActionTryCatch(() => {
			var idGroup = "";
			var name = "";
			var key = "";
			var targetServer = "";
			var targetType = TypeSwich.None;
			if (string.IsNullOrEmpty(AppData.AlarmSourse.TargetId))
			{
				idGroup = AppData.AlarmSourse.UniqueKey;
				name = AppData.AlarmSourse.Name;
				targetServer = AppData.AlarmSourse.ServerName;
				targetType = AppData.AlarmSourse.CurrentType;
			}
			else
			{
				string nId = CustomizeData.CreateGroupKey(AppData.AlarmSourse.TargetId, AppData.AlarmSourse.ServerName);
				idGroup = AppData.AlarmSourse.TargetId;
				name = AppData.AlarmSourse.TargetName;
				targetServer = AppData.AlarmSourse.ServerName;
				targetType = AppData.AlarmSourse.TargetType;
				// GetOrAdd keeps any existing group entry. TargetId must parse as a number: "1001"
				// gives SipId 1001, and a fractional value is truncated.
				AppData.GroupList.GetOrAdd(nId, new RadioType(){State = RadioState.Unregister, TargetSystem = targetServer, UserName = name, ServerName = Localize.CurrentLanguage.PTT_Unknown, SipId = (long)Convert.ToDouble(AppData.AlarmSourse.TargetId)});
			}

			// key is always empty here, so the last argument, userName, is passed as an empty
			// string.
			OpenPTTWindow(idGroup, true, targetServer, targetType, key);
		});
	}

	/// <summary>
	/// Opens the PTT window.
	/// </summary>
	protected virtual void OpenPTTWindow(string id, bool userOpen, string targetSystem, TypeSwich currentType, string userName)
	{
	}

	/// <summary>
	/// Activates the group.
	/// </summary>
	protected virtual void ActivateGroup()
	{
	}

	/// <summary>
	/// Inits the event interface.
	/// </summary>
	protected virtual void InitEventInterface()
	{
	}

	/// <summary>
	/// Backs the window.
	/// </summary>
	protected virtual void BackWindow()
	{
	}

	/// <summary>
	/// Alarms stop.
	/// </summary>
	protected virtual void AlarmStop()
	{
	}

	/// <summary>
	/// Navigates the user.
	/// </summary>
	/// <param name="autoZoom">If set to <c>true</c> auto zoom.</param>
	public virtual void NavigateUser(bool autoZoom)
	{
	}

	/// <summary>
	/// Calls the alert stop.
	/// </summary>
	protected virtual void CallAlertStop()
	{
	}

	/// <summary>
	/// Sets the map ALRM alpha.
	/// </summary>
	/// <value>The map ALRM alpha.</value>
	protected virtual float MapAlarmAlpha
	{
		set
		{
		}
	}

	/// <summary>
	/// Sets the navigate me alpha.
	/// </summary>
	/// <value>The navigate me alpha.</value>
	protected virtual float NavigateMeAlpha
	{
		set
		{
		}
	}
}
