/*
 * Keeps a tabbed list of radios, talk groups and dispatchers in step with the shared AppData
 * tables, and hooks this controller into EventManager. Static setter-only properties hold one
 * handler per EventManager event. Setting one detaches the old handler first, so all instances
 * share a single live subscription. RadioWindowOpend and RadioWindowClosed attach and detach these
 * handlers as the window opens and closes. Each AddData* method turns AppData entries into
 * TypeItem rows and runs them through the search filter. It then asks the view to remove rows and
 * add new ones, and rebuilds the whole tab when a targeted removal fails. The view work is left to
 * virtual hooks that subclasses override.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using RalsaVio;

public class RadioControllerBase
    {
        protected bool _animation;
        /// <summary>
        /// Each AddData*Inited flag gates its AddData* method. A tab click sets the flag on first
        /// use, which also clears that table and fills it in full. Init resets all three flags, so
        /// the next click rebuilds from scratch.
        /// </summary>
        protected bool AddDataRadioInited = false;
		protected bool AddDataDispatchInited = false;
		protected bool AddDataGroupInited = false;
		protected bool _eventInited = false;
		protected bool _adapterCreated;
		public TypeSwich _currentTypeSwitch = TypeSwich.Radio;
		/// <summary>
		/// The search text used by FindedList. FindedList lowercases it in place when it filters a
		/// non-empty list.
		/// </summary>
		protected string _findText = "";

		public RadioControllerBase ()
		{
		}

		/// <summary>
		/// Handlers are attached before InitEvent and UpdateWindow, so list events raised while the
		/// tab is being filled reach this controller.
		/// </summary>
		public virtual void ViewWillAppear ()
		{
			RadioWindowOpend ();
			InitEvent ();
			SetLanguage ();
			SetButtonInterface (_currentTypeSwitch);
			_animation = false;
			UpdateWindow ();
		}

		public virtual void Init(){
			AddDataRadioInited = false;
			AddDataDispatchInited = false;
			AddDataGroupInited = false;
		}

		/// <summary>
		/// Sets _adapterCreated before UpdateWindow, because the tab click methods only fill a
		/// table once the adapter exists.
		/// </summary>
		public virtual void ViewDidLoad(){
			_adapterCreated = true;
			UpdateWindow ();
		}

		/// <summary>
		/// Re-runs the click handler of the current tab, which fills or refreshes that tab's table.
		/// Any other TypeSwich value does nothing.
		/// </summary>
		public void UpdateWindow(){
			switch (_currentTypeSwitch) {
			case TypeSwich.Radio:
				RadioClick ();
				break;
			case TypeSwich.Group:
				TalkGroupClick ();
				break;
			case TypeSwich.Dispatcher:
				DispatchersClick ();
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Drops reason and code and only refreshes the group row tied to the failed session.
		/// </summary>
		protected void InviteFailure(long sessionId, string reason, int code)
		{
			UpdatValues (sessionId);
		}

		/// <summary>
		/// Swapping subscriptions here through a static backing field means a second controller
		/// that sets this replaces the first one's handler instead of adding another. Setting null
		/// just detaches.
		/// </summary>
		protected static Action OnInviteIncomingEvent {
			set {
				if (_onInviteIncomingEvent != null) {
					EventManager.OnInviteIncomingEvent -= _onInviteIncomingEvent;
				}

				if (value != null) {
					EventManager.OnInviteIncomingEvent += value;
				}

				_onInviteIncomingEvent = value;
			}
		}
		protected static Action _onInviteIncomingEvent;

		/// <summary>
		/// Runs once until Disconnect clears _eventInited. Pending alarm and call-alert flags in
		/// AppData are shown once and then cleared, so a later call does not show them again.
		/// </summary>
		protected void InitEvent()
		{
			if (_eventInited) {
				return;
			}

			_eventInited = true;

			MicState ();

			AppData.RadioInited = true;

			OnInviteIncomingEvent = OpenPTT;
			PTTBoxWindowInit ();
			GroupInit ();

			SetTimerLocation ();

			if (AppData.ShowAlarm) {
				ShowAlarmWindow ();
				AppData.ShowAlarm = false;
			}
			if (AppData.ShowCallAlert) {
				ShowCallAlertWindow ();
				AppData.ShowCallAlert = false;
			}

			VerifyConnection ();

		}

		/// <summary>
		/// Once this is false, the tab click methods update buttons and state but no longer fill
		/// tables.
		/// </summary>
		public virtual void OnDestroy(){
			_adapterCreated = false;
		}

		/// <summary>
		/// The reconnect handler is not detached by RadioWindowClosed or Disconnect; it stays until
		/// InitLoad runs again or another instance sets it.
		/// </summary>
		public virtual void InitLoad ()
		{
			ReconnectEvent = Reconnect;
		}

		protected static Action ReconnectEvent{
			set {
				if (_reconnectEvent != null) {
					EventManager.ReconnectEvent -= _reconnectEvent;
				}

				if (value != null) {
					EventManager.ReconnectEvent += value;
				}

				_reconnectEvent = value;
			}
		}
		protected static Action _reconnectEvent;

		protected static Action<string> ParseAction{
			set {
				if (_parseAction != null) {
					EventManager.ParseAction -= _parseAction;
				}

				if (value != null) {
					EventManager.ParseAction += value;
				}

				_parseAction = value;
			}
		}
		protected static Action<string> _parseAction;

		protected static Action<List <string>> AddGroupActionList{
			set {
				if (_addGroupActionList != null) {
					EventManager.AddGroupActionList -= _addGroupActionList;
				}
				if (value != null) {
					EventManager.AddGroupActionList += value;
				}
				_addGroupActionList = value;
			}
		}
		protected static Action<List<string>> _addGroupActionList;

		protected static Action<List <string>> AddRadioActionList {
			set {
				if (_addRadioActionList != null) {
					EventManager.AddRadioActionList -= _addRadioActionList;
				}
				if (value != null) {
					EventManager.AddRadioActionList += value;
				}
				_addRadioActionList = value;
			}
		}
		protected static Action<List <string>> _addRadioActionList;

		protected static Action<List<string>> AddDispatcherActionList {
			set {
				if (_addDispatcherActionList != null) {
					EventManager.AddDispatcherActionList -= _addDispatcherActionList;
				}
				if (value != null) {
					EventManager.AddDispatcherActionList += value;
				}
				_addDispatcherActionList = value;
			}
		}
		protected static Action<List<string>> _addDispatcherActionList;

		protected static Action<long> OnInviteClosedAction{
			set {
				if (_onInviteClosedEvent != null) {
					EventManager.OnInviteClosedEvent -= _onInviteClosedEvent;
				}
				if (value != null) {
					EventManager.OnInviteClosedEvent += value;
				}
				_onInviteClosedEvent = value;
			}
		}
		protected static Action<long> _onInviteClosedEvent;

		/// <summary>
		/// Detaches the list and invite handlers attached in RadioWindowOpend. The alarm-alert,
		/// reconnect and incoming-invite handlers stay attached. It is itself the handler for
		/// OpenPttWindowEvent, so when that event fires it also detaches itself.
		/// </summary>
		public virtual void RadioWindowClosed ()
		{
			AddRadioActionList = null;
			AddGroupActionList = null;
			AddDispatcherActionList = null; 
			InviteFailureAction = null;
			OnInviteClosedAction = null;
			OpenPttWindowEvent = null;
			WarningTrboAction = null;
		}

		protected static Action OpenPttWindowEvent{
			set {
				if (_openPttWindowEvent != null) {
					EventManager.OpenPttWindowEvent -= _openPttWindowEvent;
				}

				if (value != null) {
					EventManager.OpenPttWindowEvent += value;
				}

				_openPttWindowEvent = value;
			}
		}
		protected static Action _openPttWindowEvent;

		/// <summary>
		/// The base version never invokes the action. All work wrapped in ActionTryCatch in this
		/// class runs only when a subclass overrides this to call it.
		/// </summary>
		public virtual void ActionTryCatch(Action action){
		}

		/// <summary>
		/// Rebuilds the given tab in full with dontReload set, but only if that tab is the one
		/// shown.
		/// </summary>
		protected void AddRange (TypeSwich currentType)
		{
			if (_currentTypeSwitch != currentType) {
				return;
			}

			switch (currentType) {
			case TypeSwich.Radio:
				AddDataRadio (null, true, false);
				break;
			case TypeSwich.Group:
				AddDataGroup (null, true);
				break;
			case TypeSwich.Dispatcher:
				AddDataDispatch (null, true);
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Splits list by the search text. Matches go to add and non-matches are appended to
		/// removed, which may already hold items. Null or empty list gives an empty add and leaves
		/// removed untouched. Empty search text passes everything. The match is a case-insensitive
		/// substring test on TextInfo followed by DetailTextInfo. Example: search "AB" and TextInfo
		/// "Abc" with DetailTextInfo "#12" gives "abc#12", which contains "ab", so the item is
		/// added.
		/// </summary>
		protected void FindedList(out List<TypeItem> add, ref List<TypeItem> removed, List <TypeItem> list){
			add = new List<TypeItem> ();
			if (list == null || list.Count == 0) {
				return;
			}
			if (string.IsNullOrEmpty (_findText)) {
				add.AddRange (list);
				return;
			}
			foreach (TypeItem item in list) {
				string searchString = item.TextInfo + item.DetailTextInfo;
				_findText = _findText.ToLower ();
				if (searchString.Length > 0) {
					searchString = searchString.ToLower ();
				}
				if (searchString.Contains (_findText)) {
					add.Add (item);
				} else {
					removed.Add (item);
				}
			}
		}

		/// <summary>
		/// Resets to the state before InitEvent, so the next ViewWillAppear runs the full event
		/// setup again and opens on the Radio tab.
		/// </summary>
		public virtual void Disconnect(){
			_eventInited = false;
			RadioWindowClosed ();
			StopTimerLocation ();
			OnInviteIncomingEvent = null;
			_currentTypeSwitch = TypeSwich.Radio;
			ClearList ();
		}

		protected static Action<long, string, int> InviteFailureAction{
			set {
				if (_inviteFailure != null) {
					EventManager.InviteFailure -= _inviteFailure;
				}
				if (value != null) {
					EventManager.InviteFailure += value;
				}
				_inviteFailure = value;
			}
		}
		protected static Action<long, string, int> _inviteFailure;

		/// <summary>
		/// AlarmAlertWindowOpend and OpenPttWindowEvent are wired to RadioWindowClosed, so opening
		/// either of those windows detaches this controller's list handlers.
		/// </summary>
		protected void RadioWindowOpend ()
		{
			AddRadioActionList = AddDataRadio;
			AddGroupActionList = AddDataGroup;
			AddDispatcherActionList = AddDataDispatch;
			InviteFailureAction = InviteFailure;	
			WarningTrboAction = WarningTrbo;
			OnInviteClosedAction = UpdatValues;
			AlarmAlertWindowOpend = RadioWindowClosed;
			OpenPttWindowEvent = RadioWindowClosed;
		}

		protected static Action AlarmAlertWindowOpend{
			set {
				if (_alarmAlertWindowOpend != null) {
					EventManager.AlarmAlertWindowOpend -= _alarmAlertWindowOpend;
				}

				if (value != null) {
					EventManager.AlarmAlertWindowOpend += value;
				}

				_alarmAlertWindowOpend = value;
			}
		}
		protected static Action _alarmAlertWindowOpend;

		protected static Action WarningTrboAction{
			set {
				if (_warningTrbo != null) {
					EventManager.WarningTrbo -= _warningTrbo;
				}

				if (value != null) {
					EventManager.WarningTrbo += value;
				}

				_warningTrbo = value;
			}
		}
		protected static Action _warningTrbo;

		/// <summary>
		/// Also the handler for closed invites. It maps a session to its group connection and
		/// refreshes just that group's row by its UniqueKey. Unknown sessions and the state before
		/// RadioInited are ignored.
		/// </summary>
		protected void UpdatValues (long sessionId)
		{
			ActionTryCatch (delegate {
				if (AppData.RadioInited) {
					GrouControllerType value;
					if(AppData.GroupConnections.TryGetValue (sessionId, out value)){
						AddDataGroup(new List<string> { value.userKey.UniqueKey });
					}
				}
			});
		}

		public virtual int GetCountRado(){
			return 0;
		}

		/// <summary>
		/// Appends rows to the caller's lists by category. ids null means every radio, and the
		/// method returns early if AppData.RadioList is null or empty. Otherwise only listed ids
		/// that exist are used, and unknown ids are skipped. The disable list receives offline
		/// radios.
		/// </summary>
		public void AddSortedRadio (ref List <TypeItem> alarm, ref List <TypeItem> withGps, ref List <TypeItem> noGps, ref List <TypeItem> disable, ref List <TypeItem> removed, ref List <TypeItem> beacons, List <string> ids = null)	
		{
			List<RadioType> list = new List<RadioType>();
			if (ids == null) {
				if (AppData.RadioList == null || AppData.RadioList.Count == 0) {
					return;
				} 
				ActionTryCatch (delegate {
					List <string> keys = new List<string>();
					keys.AddRange(AppData.RadioList.Keys);
					foreach (string valueKey in keys) {
						ActionTryCatch (delegate {
							list.Add (AppData.RadioList[valueKey]);
						});
					}
				});
			} else {
				foreach (string idsItem in ids) {
					ActionTryCatch (delegate {
						if (AppData.RadioList.ContainsKey(idsItem)) {
							list.Add (AppData.RadioList[idsItem]);
						}
					});
				}
			}
			// Checks run in priority order: unregistered, alarm, disconnected, indoor beacon, map
			// info, outdoor beacon, then no GPS. Example: an indoor radio with a beacon and
			// reliable map info lands in beacons. The same radio outdoors lands in withGps, and in
			// beacons only if its location is unreliable.
			foreach (RadioType value in list) {
				if (value.State == RadioState.Unregister) {
					removed.Add (AddDataInTable (value, ElementTableType.non));
				} else if (value.Alarm) {
					alarm.Add (AddDataInTable (value, ElementTableType.alarm));
				} else if (value.State == RadioState.Disconnect) {
					disable.Add (AddDataInTable (value, ElementTableType.offline));
				} else if (AppData.CurrentLocationType == LocationTypePriority.Indoor && !string.IsNullOrEmpty(value.BeaconId)) {
					beacons.Add (AddDataInTable (value, ElementTableType.beacon));
				} else if (!string.IsNullOrEmpty(value.MapInfo)) {
					if (LocationConvertor.GetReliableLocation(value.MapInfo)) {
						withGps.Add (AddDataInTable (value, ElementTableType.gps));
					}else if(!string.IsNullOrEmpty(value.BeaconId)){
						beacons.Add (AddDataInTable (value, ElementTableType.beacon));
					}else{
						noGps.Add (AddDataInTable (value, ElementTableType.no_gps));
					}
				} else if (AppData.CurrentLocationType == LocationTypePriority.Outstairs && !string.IsNullOrEmpty(value.BeaconId)) {
                    beacons.Add(AddDataInTable(value, ElementTableType.beacon));
                } else {
					noGps.Add (AddDataInTable (value, ElementTableType.no_gps));
				} 
			}
		}

		/// <summary>
		/// Builds the row text from the radio's SipId and beacon. Example: SipId 42 with a
		/// registered beacon named Lobby gives DetailTextInfo "#42 / Beacon: Lobby". An
		/// unregistered or unnamed beacon uses the localized default name.
		/// </summary>
		protected TypeItem AddDataInTable (RadioType valueElement, ElementTableType typeElement = ElementTableType.non)
		{
			string uniqueKey = CustomizeData.CreateGroupKey (valueElement.SipId.ToString (), "");
			string beaconName = string.Empty;
			if (!string.IsNullOrEmpty (valueElement.BeaconId)) {
				beaconName ="";
				if (AppData.BeaconRegisterList.ContainsKey (valueElement.BeaconId)) {
					beaconName = AppData.BeaconRegisterList [valueElement.BeaconId].Name;
				}
				if (string.IsNullOrEmpty (beaconName)) {
					beaconName = Localize.CurrentLanguage.BeaconDefautName;
				}
				beaconName = " / Beacon: " + beaconName;
			} 
			return new TypeItem () {
				IndexUpdate 	= valueElement.IndexUpdate,
				CurrentTypeCell = TypeSwich.Radio,
				ID  			= valueElement.SipId,
				IcoName 		= valueElement.IcoPath,
				UserName 		= valueElement.UserName,
				TextInfo 		= valueElement.UserName,
				DetailTextInfo	= "#" + valueElement.SipId.ToString () + beaconName,
				UniqueKey 		= uniqueKey,
				CurrentType 	= typeElement,
			};
		}

		/// <summary>
		/// The single-argument overloads are the ones attached to EventManager and the ones used
		/// for full reloads. They always pass dontReload false.
		/// </summary>
		protected virtual void AddDataGroup(List<string> ids){
			AddDataGroup (ids, false);
		}

		protected virtual GroupConnectionState StateGroup(string uniqueKey){
			return GroupConnectionState.Disconnected;
		}

		/// <summary>
		/// As async void, callers cannot await this or see its exceptions. Entries are keyed by
		/// group id, so a duplicate id in ids makes Dictionary.Add throw inside that item's
		/// delegate.
		/// </summary>
		public virtual async void AddDataGroup(List <string> ids, bool dontReload)	
		{
			if (!AddDataGroupInited) {
				return;
			}
			List <TypeItem> groupValues = new List <TypeItem> ();
			List <TypeItem> tableRemovedItems = new List <TypeItem> ();
			Dictionary<string, RadioType> list = new Dictionary<string, RadioType>();
			if (ids == null) {
				List <string> keys = new List<string>();
				keys.AddRange(AppData.GroupList.Keys);
				foreach (string valueKey in keys) {
					ActionTryCatch (delegate {
						list.Add(valueKey, AppData.GroupList [valueKey]);
					});
				}
			} else {
				ActionTryCatch (delegate {
					foreach (string idItems in ids) {
						ActionTryCatch (delegate {
							if (AppData.GroupList.ContainsKey(idItems)) {
								list.Add(idItems, AppData.GroupList [idItems]);
							}
						});
					}
				});
			}
			foreach (KeyValuePair<string, RadioType> valueGroup in list) {
				ActionTryCatch (delegate {
					string userName = valueGroup.Value.UserName;

					string serverName = "";
					serverName = valueGroup.Value.ServerName;

					GroupConnectionState state = StateGroup(valueGroup.Key);
					bool isMainGroup = AppData.GetHomeGroupState(valueGroup.Key);
					// Picks ElementTableType value 6 for an active, connected group, 7 for an
					// active group that is not connected, and 8 for any other state. A home group
					// overrides all three with subscribe.
					ElementTableType TypeGroup = (ElementTableType) ((valueGroup.Value.State == RadioState.Active) ? ((state == GroupConnectionState.Connected) ? 6: 7) : 8);

					if (isMainGroup) {
						TypeGroup = ElementTableType.subscribe;
					}

					TypeItem groupItem = new TypeItem (){
						IndexUpdate 	= valueGroup.Value.IndexUpdate,
						CurrentTypeCell = TypeSwich.Group,
						CurrentType     = TypeGroup,
						ID  			= valueGroup.Value.SipId,
						IcoName 		= valueGroup.Value.IcoPath,
						UserName 		= valueGroup.Value.UserName,
						TargetSystem  	= valueGroup.Value.TargetSystem,
						TextInfo 		= userName,
						DetailTextInfo	= serverName,
					};
					// Unregistered groups go to the removal list, and FindedList later appends
					// rows that fail the search.
					if (valueGroup.Value.State == RadioState.Unregister) {
						tableRemovedItems.Add (groupItem);
					} else {
						groupValues.Add (groupItem);
					}
				});
			}

			List <TypeItem> tableItemsAdd = new List <TypeItem> ();

			FindedList (out tableItemsAdd, ref tableRemovedItems, groupValues);

			// If removal fails for a targeted update the group table is rebuilt in full rather
			// than applying a partial change.
			if (!await RemoveRange (TypeSwich.Group, tableRemovedItems)) {
				if (ids != null) {
					AddDataGroup (null);
					return;
				}
			}
			AddRangeTable (TypeSwich.Group, tableItemsAdd, dontReload);
		}

		protected virtual void AddDataRadio(List <string> ids){
			AddDataRadio (ids, false, false);
		}

		/// <summary>
		/// As async void, callers cannot await this. A failed removal with ids null still goes on
		/// to add rows.
		/// </summary>
		public async void AddDataRadio(List <string> ids, bool dontReload, bool reloadOnlyAdded, bool filter = false)	
		{
			if (!AddDataRadioInited) {
				return;
			}

			// A large targeted update becomes a full reload. Example: 600 ids with dontReload
			// false sets ids to null and clears the radio table first. With dontReload true, the
			// 600 ids are processed as given.
			if (!dontReload && ids != null && ids.Count > 500) {
				ids = null;
				ClearTableData (TypeSwich.Radio);
			}
			if (ids == null) {
				CloseTimerAddDataRange ();
			}
			List <TypeItem> radioValuesAlarm = new List <TypeItem> ();
			List <TypeItem> radioValuesGps = new List <TypeItem> ();
			List <TypeItem> radioValuesNoGps = new List <TypeItem> ();
			List <TypeItem> radioValues = new List <TypeItem> ();
			List <TypeItem> radioRemovedValues = new List <TypeItem> ();	
			List <TypeItem> radioValuesBeacons = new List<TypeItem> ();
			AddSortedRadio (ref radioValuesAlarm, ref radioValuesGps, ref radioValuesNoGps, ref radioValues, ref radioRemovedValues, ref radioValuesBeacons, ids);

			List <TypeItem> tableItemsAddAlarm = new List <TypeItem> ();
			List <TypeItem> tableItemsAddGPS = new List <TypeItem> ();
			List <TypeItem> tableItemsAddNoGPS = new List <TypeItem> ();		
			List <TypeItem> tableItemsAddOffline = new List <TypeItem> ();
			List <TypeItem> tableItemsAddBeacon = new List <TypeItem> ();
			FindedList (out tableItemsAddAlarm, ref radioRemovedValues, radioValuesAlarm);
			FindedList (out tableItemsAddBeacon, ref radioRemovedValues, radioValuesBeacons);
			FindedList (out tableItemsAddGPS, ref radioRemovedValues, radioValuesGps);
			FindedList (out tableItemsAddNoGPS, ref radioRemovedValues, radioValuesNoGps);
			FindedList (out tableItemsAddOffline, ref radioRemovedValues, radioValues);
			// for items with visibility is false
			if (!BEACONON) {
				radioRemovedValues.AddRange (tableItemsAddBeacon);
				tableItemsAddBeacon.Clear ();
			}
			if (!ONGPSON) {
				radioRemovedValues.AddRange (tableItemsAddGPS);
				tableItemsAddGPS.Clear ();
			}
			if (!ONGPSOFF) {
				radioRemovedValues.AddRange (tableItemsAddNoGPS);
				tableItemsAddNoGPS.Clear ();;
			}
			if (!OFF) {
				radioRemovedValues.AddRange (tableItemsAddOffline);
				tableItemsAddOffline.Clear ();
			}
			if (!ALARM) {
				radioRemovedValues.AddRange (tableItemsAddAlarm);
				tableItemsAddAlarm.Clear ();
			}

			// A failed removal during a targeted update discards it and reloads the radio tab in
			// full through the one-argument overload.
			if (!await RemoveRange (TypeSwich.Radio, radioRemovedValues)) {
				if (ids != null) {
					AddDataRadio (null);
					return;
				}
			}

			AddRangeTable (TypeSwich.Radio, null, dontReload, reloadOnlyAdded, tableItemsAddAlarm, tableItemsAddBeacon, tableItemsAddGPS, tableItemsAddNoGPS, tableItemsAddOffline);
		}

		protected virtual void AddDataDispatch(List <string> ids){
			AddDataDispatch (ids, false);
		}

		/// <summary>
		/// ids does not limit what is read: every dispatcher in AppData is rebuilt. ids only
		/// chooses whether a failed or large removal falls back to a full reload. Only active
		/// dispatchers are shown, and all others are removed.
		/// </summary>
		public async void AddDataDispatch(List <string> ids, bool dontReload)
		{
			if (!AddDataDispatchInited) {
				return;
			}

			List <TypeItem> dispatcherValues = new List <TypeItem>();
			List <TypeItem> dispatcherRemovedValues = new List <TypeItem>();

			ActionTryCatch (delegate {
				List <string> keys = new List<string>();
				keys.AddRange(AppData.DispatcherList.Keys);
				foreach (string keyValue in keys) {
					ActionTryCatch (delegate {
						RadioType value = AppData.DispatcherList [keyValue];
						TypeItem dispacherItem = new TypeItem () {
							IndexUpdate 	= value.IndexUpdate,
							CurrentTypeCell = TypeSwich.Dispatcher,
							ID  			= value.SipId,
							IcoName 		= value.IcoPath,
							TextInfo 		= value.UserName,
							DetailTextInfo	= "#" + value.SipId.ToString (),
						};
						if (value.State == RadioState.Active) {
							dispatcherValues.Add (dispacherItem);
						} else {
							dispatcherRemovedValues.Add (dispacherItem);
						}
					});
				}
			});

			List <TypeItem> tableItemsAdd = new List <TypeItem> ();
			FindedList (out tableItemsAdd, ref dispatcherRemovedValues, dispatcherValues);
			// Example: a targeted update that ends with 101 rows to remove switches to a full
			// reload, while 100 goes ahead as a targeted update.
			if (ids != null && dispatcherRemovedValues != null && dispatcherRemovedValues.Count > 100) {
				AddDataDispatch (null);
				return;
			}

			if (!await RemoveRange (TypeSwich.Dispatcher, dispatcherRemovedValues)) {
				if (ids != null) {
					AddDataDispatch (null);
					return;
				}
			}
			AddRangeTable (TypeSwich.Dispatcher, tableItemsAdd, dontReload);
		}

		public virtual void AddRangeTable(TypeSwich currentTypeSwitch, List<TypeItem> list = null, bool dontReload = false, bool reloadOnlyAdded = false, List<TypeItem> tableItemsAddAlarm = null, List<TypeItem> tableItemsAddBeacons = null, List<TypeItem> tableItemsAddGPS = null, List<TypeItem> tableItemsAddNoGPS = null, List<TypeItem> tableItemsAddOffline = null){
		}
		protected virtual bool AllFilters {
			get {
				return false;
			}
		}

		public virtual void CloseTimerAddDataRange ()
		{
		}
		/// <summary>
		/// The non-short-circuit | still evaluates filter. A true filter forces the table to be
		/// cleared and rebuilt even after the first load. The radio tab alone also stops the
		/// pending add-range timer.
		/// </summary>
		public virtual void RadioClick(bool filter = false){
			SetButtonInterface (TypeSwich.Radio);
			CloseTimerFilter ();
			CloseTimerAddDataRange ();
			_currentTypeSwitch = TypeSwich.Radio;
			HideSearch ();
			if (_adapterCreated) {
				if (!AddDataRadioInited | filter) {
					AddDataRadioInited = true;
					ClearTableData (TypeSwich.Radio);
					AddDataRadio (null);
				} else {
					AddDataRadio (null, dontReload :true, reloadOnlyAdded :false);
				}
			}
		}
		/// <summary>
		/// The first visit clears the group table and fills it in full. Later visits refresh it
		/// with dontReload set.
		/// </summary>
		public virtual void TalkGroupClick(){
			SetButtonInterface (TypeSwich.Group);
			CloseTimerFilter ();
			_currentTypeSwitch = TypeSwich.Group;
			HideSearch ();
			if (_adapterCreated) {
				if (!AddDataGroupInited) {
					AddDataGroupInited = true;
					ClearTableData (TypeSwich.Group);
					AddDataGroup (null);
				} else {
					AddDataGroup (null, dontReload :true);
				}
			}
		}
		/// <summary>
		/// Same first-visit and later-visit pattern as TalkGroupClick, for the dispatcher table.
		/// </summary>
		public virtual void DispatchersClick(){
			SetButtonInterface (TypeSwich.Dispatcher);
			CloseTimerFilter ();
			_currentTypeSwitch = TypeSwich.Dispatcher;
			HideSearch ();
			if (_adapterCreated) {
				if (!AddDataDispatchInited) {
					AddDataDispatchInited = true;
					ClearTableData (TypeSwich.Dispatcher);
					AddDataDispatch (null);
				} else {
					AddDataDispatch (null ,dontReload :true);
				}
			}
		}
			

		public virtual void MicState(){
		}

		public virtual void SetLanguage(){
		}

		public virtual void WarningTrbo(){
		}

		public virtual void PTTBoxWindowInit(){
		}

		public virtual void GroupInit(){
		}

		public virtual void CloseTimerFilter(){
		}

		public virtual void ShowCallAlertWindow(){
		}

		public virtual void VerifyConnection(){
		}

		public virtual void ShowAlarmWindow(){
		}

		public virtual void Reconnect(){
		}

		public virtual void ResetPosition (TypeSwich currentType)
		{
		}

		/// <summary>
		/// The base always yields false. Without an override, every targeted update falls back to a
		/// full reload.
		/// </summary>
		public virtual async Task<bool>RemoveRange(TypeSwich currentTypeSwitch, List <TypeItem> list){
			return await Task.Run (() => {
				return false;
			});
		}

		public virtual void ClearTableData(TypeSwich currentTypeSwitch){
		}

		public virtual void SetButtonInterface(TypeSwich typeSwich){
		}

		public virtual void ClearList(){
		}

		/// <summary>
		/// These visibility flags decide which radio categories AddDataRadio keeps. All return
		/// false unless overridden.
		/// </summary>
		public virtual bool ONGPSON{
			get {
				return false;
			}
		}
		public virtual bool BEACONON{
			get {
				return false;
			}
		}
		public virtual bool ONGPSOFF{
			get {
				return false;
			}
		}
		public virtual bool OFF{
			get {
				return false;
			}
		}
		public virtual bool ALARM{
			get {
				return false;
			}
		}

		public virtual void HideSearch(){
		}

		public virtual void SetTimerLocation ()
		{
		}
		public virtual void StopTimerLocation ()
		{
		}

		public virtual void OpenPTT(){
		}

	}
