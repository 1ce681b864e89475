using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// Static state shared by all button screens.
/// </summary>
public class ButtonControllBase
{
	public static Dictionary<string, string> TextMessages = new Dictionary<string, string>();

	public static List<SendingType> WaiteAnswerButtons = new List<SendingType>();
	protected static int _waiteConnectionCounter =0;

		public static bool CheckToStart=false;
        /// <summary>
        /// Choices for the timer setting, in ascending order.
        /// </summary>
        public static readonly List<int> Timers = new List<int> { 5, 10, 15, 20, 25, 30, 45, 60, 90 };

	protected static int WaiteConnectionCounter
	{
		get { return _waiteConnectionCounter; }
		set { _waiteConnectionCounter = value; }
	}

	/// <summary>
	/// The file picked for the report. It is static, so the static button handlers can clear it.
	/// </summary>
	protected static OpenFileResultType Attach;
	protected bool _inited;
	/// <summary>
	/// Seconds left in the pre-alarm countdown.
	/// </summary>
	protected int _counter;
	/// <summary>
	/// Time of the last location fix; LocationText counts from here.
	/// </summary>
	protected DateTime StartTime = DateTime.Now;

	/// <summary>
	/// Marks the type as waiting for the server's answer. A type is listed once.
	/// </summary>
	public static void AddButton(SendingType type)
	{
		if (!WaiteAnswerButtons.Contains(type))
		{
			WaiteAnswerButtons.Add(type);
		}
	}

	public static void RemoveButton(SendingType type)
	{
		WaiteAnswerButtons.Remove(type);
	}

	public virtual void DidAppear()
	{ }

	public virtual void ViewWillAppear()
	{ }

	public virtual void ViewDidDisappear()
	{ }

	protected virtual void Check()
	{ }

	/// <summary>
	/// The form of EventManager.WaiteAlarmTypeState: an answer that arrived is an answer.
	/// </summary>
	protected void AlarmTypeAnswer(bool state, int type, string actionName, int code, MessageKeyType messageKey)
	{
		AlarmTypeAnswer(state, type, true, actionName, code, messageKey);
	}

	protected virtual void AlarmTypeAnswer(bool state, int type, bool answer, string typeEvent, int code, MessageKeyType messageKey)
	{ }

	public virtual long SendMessageOutDialog(string message)
	{
		return -1;
	}

	/// <summary>
	/// Sends a text message to the default target (the register reply's, as the PTT key talks to) with the
	/// attach lines after it; true when the send went out.
	/// </summary>
	protected virtual bool SendMessage(string text, string subject = "", long requestId = -1, string attach = "")
	{
		string message = AppData.GetAddressMessage(AppData.AllUserKey);
		message += "requestId=" + requestId.ToString() + "\r\n";
		message += "subject=" + subject + "\r\n";
		message += "text=" + text + "\r\n";
		message += attach;
		return SendMessageOutDialog(message) >= 0;
	}

	protected virtual int IndexTimer { get; set; }

	/// <summary>
	/// Steps the chosen timer one place up or down in Timers; the ends stay where they are.
	/// </summary>
	public void SetTimerNext()
	{
		if (IndexTimer < Timers.Count - 1)
		{
			IndexTimer++;
		}
	}

	public void SetTimerPrew()
	{
		if (IndexTimer > 0)
		{
			IndexTimer--;
		}
	}

	/// <summary>
	/// Seconds of the pre-alarm effect at the end of a countdown.
	/// </summary>
	protected virtual int DurationEffect { get { return 0; } }

	/// <summary>
	/// Starts the pre-alarm effect for the seconds left; the base has no effect of its own.
	/// </summary>
	public virtual bool StartEffect(int sec)
	{
		return sec > 0 && sec <= DurationEffect;
	}

	protected virtual void ShowInputTextDialog(OpenFileResultType file)
	{ }

	public virtual void ShowCheckInTimerNotification(string message)
	{ }

	public virtual string LabelTimerText { set { } }

	public virtual bool LabelTimerColorAlarm { set { } }

	/// <summary>
	/// A picked file goes to the text dialog of the report.
	/// </summary>
	protected void ActivityResultOk(List<OpenFileResultType> files)
	{
		if (files != null && files.Count > 0)
		{
			ShowInputTextDialog(files[0]);
		}
	}

	/// <summary>
	/// Safety-check countdown tick, in milliseconds left: shows mm:ss, and in the last
	/// DurationEffect seconds marks the label, starts the effect and shows the notification.
	/// </summary>
	protected void TimerTick(double left)
	{
		int sec = (int)(left / 1000);
		string text = TimeSpan.FromSeconds(sec).ToString(@"mm\:ss");
		LabelTimerText = text;
		bool alarm = sec > 0 && sec <= DurationEffect;
		LabelTimerColorAlarm = alarm;
		if (alarm)
		{
			StartEffect(sec);
			ShowCheckInTimerNotification(text);
		}
	}

	/// <summary>
	/// Text and title of the pre-alarm dialog; the title counts down with _counter.
	/// </summary>
	protected void GetInfoAlarm(AlarmEventType alarm, ref string message, ref string user)
	{
		switch (alarm)
		{
			case AlarmEventType.ManDown: message = Localize.CurrentLanguage.Dialog_ManDownText; break;
			case AlarmEventType.NoMovements: message = Localize.CurrentLanguage.Dialog_NoMovementsText; break;
			case AlarmEventType.Shake: message = Localize.CurrentLanguage.Dialog_ShakeText; break;
		}
		user = Localize.CurrentLanguage.Dialog_AlarmTitle + _counter + " " + Localize.CurrentLanguage.Sec;
	}

	protected static SendingType GetSendingTypeByAlarm(AlarmEventType alarm)
	{
		switch (alarm)
		{
			case AlarmEventType.ManDown: return SendingType.Mandown;
			case AlarmEventType.NoMovements: return SendingType.NoMovements;
			case AlarmEventType.Shake: return SendingType.Shake;
			case AlarmEventType.LowBattery: return SendingType.LowBattery;
			case AlarmEventType.CheckIn: return SendingType.ChekInTimerAlarm;
			case AlarmEventType.Alarm: return SendingType.Alarm;
			default: return SendingType.None;
		}
	}

	/// <summary>
	/// How long ago the last location fix came.
	/// </summary>
	protected string LocationText
	{
		get
		{
			var ago = DateTime.Now - StartTime;
			if (ago.TotalSeconds < 60)
			{
				return (int)ago.TotalSeconds + " " + Localize.CurrentLanguage.SecAgo;
			}
			return (int)ago.TotalMinutes + " " + Localize.CurrentLanguage.MinAgo;
		}
	}

	/// <summary>
	/// A caption shortened for a prompt.
	/// </summary>
	protected static string MaxText(string text)
	{
		const int max = 30;
		return text.Length > max ? text.Substring(0, max) + "..." : text;
	}

	// Each setter below drops the handler it set before and subscribes the new one, so assigning
	// null unsubscribes.
	static Action<string, string> _eventAlarm;
	protected static Action<string, string> EventAlarmAction
	{
		set
		{
			if (_eventAlarm != null) EventManager.EventAlarm -= _eventAlarm;
			if (value != null) EventManager.EventAlarm += value;
			_eventAlarm = value;
		}
	}

	static Action<int, LWStateType> _lwAlarm;
	protected static Action<int, LWStateType> LWAlarmAction
	{
		set
		{
			if (_lwAlarm != null) EventManager.LWAction -= _lwAlarm;
			if (value != null) EventManager.LWAction += value;
			_lwAlarm = value;
		}
	}

	static Action<bool, int, string, int, MessageKeyType> _waiteAlarmTypeState;
	protected static Action<bool, int, string, int, MessageKeyType> WaiteAlarmTypeStateAction
	{
		set
		{
			if (_waiteAlarmTypeState != null) EventManager.WaiteAlarmTypeState -= _waiteAlarmTypeState;
			if (value != null) EventManager.WaiteAlarmTypeState += value;
			_waiteAlarmTypeState = value;
		}
	}

	static Action<long> _expiredTime;
	protected static Action<long> ExpiredTimeAction
	{
		set
		{
			if (_expiredTime != null) EventManager.ExpiredTime -= _expiredTime;
			if (value != null) EventManager.ExpiredTime += value;
			_expiredTime = value;
		}
	}

	static Action<string, FileStateType> _uploadDownloadEvent;
	protected static Action<string, FileStateType> UploadDownloadEventAction
	{
		set
		{
			if (_uploadDownloadEvent != null) EventManager.UploadDownloadEvent -= _uploadDownloadEvent;
			if (value != null) EventManager.UploadDownloadEvent += value;
			_uploadDownloadEvent = value;
		}
	}

	static Action<string, string, MessageKeyType> _eventUserAlarm;
	protected static Action<string, string, MessageKeyType> EventUserAlarmAction
	{
		set
		{
			if (_eventUserAlarm != null) EventManager.EventUserAlarm -= _eventUserAlarm;
			if (value != null) EventManager.EventUserAlarm += value;
			_eventUserAlarm = value;
		}
	}

	static Action<int> _battery;
	protected static Action<int> BatteryAction
	{
		set
		{
			if (_battery != null) EventManager.BatteryEvent -= _battery;
			if (value != null) EventManager.BatteryEvent += value;
			_battery = value;
		}
	}

	static Action<AlarmEventType> _cancelAlarm;
	protected static Action<AlarmEventType> CancelAlarmAction
	{
		set
		{
			if (_cancelAlarm != null) EventManager.CancelAlarmEvent -= _cancelAlarm;
			if (value != null) EventManager.CancelAlarmEvent += value;
			_cancelAlarm = value;
		}
	}

	static Action _chechApp;
	protected static Action ChechAppEvent
	{
		set
		{
			if (_chechApp != null) EventManager.Check -= _chechApp;
			if (value != null) EventManager.Check += value;
			_chechApp = value;
		}
	}

	static Action<List<OpenFileResultType>> _activityResultOk;
	protected static Action<List<OpenFileResultType>> ActivityResultOkAction
	{
		set
		{
			if (_activityResultOk != null) EventManager.ActivityResultOk -= _activityResultOk;
			if (value != null) EventManager.ActivityResultOk += value;
			_activityResultOk = value;
		}
	}

	static Action<AlarmEventType> _playFail;
	protected static Action<AlarmEventType> PlayFailAction
	{
		set
		{
			if (_playFail != null) EventManager.PlayFail -= _playFail;
			if (value != null) EventManager.PlayFail += value;
			_playFail = value;
		}
	}

	static Action _mandownState;
	protected static Action MandownState
	{
		set
		{
			if (_mandownState != null) EventManager.ManDownState -= _mandownState;
			if (value != null) EventManager.ManDownState += value;
			_mandownState = value;
		}
	}

	static Action _noMovementsState;
	protected static Action NoMovementsState
	{
		set
		{
			if (_noMovementsState != null) EventManager.NoMovementsState -= _noMovementsState;
			if (value != null) EventManager.NoMovementsState += value;
			_noMovementsState = value;
		}
	}

	static Action _shakeState;
	protected static Action ShakeState
	{
		set
		{
			if (_shakeState != null) EventManager.ShakeState -= _shakeState;
			if (value != null) EventManager.ShakeState += value;
			_shakeState = value;
		}
	}

	/// <summary>
	/// The screen's GPS icon handler; null clears it.
	/// </summary>
	protected static Action GPSAction
	{
		set { EventManager.GPSAction = value; }
	}
}
